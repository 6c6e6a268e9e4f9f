/*
 * Pairs a home and an away team, scores each with the same configuration, and turns the gap
 * between their totals into a win, win/draw or draw verdict for each side. RunPrediction returns
 * both results keyed "HomeTeam" and "AwayTeam". ToJson serializes only the two teams, not any
 * prediction.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace PredictionApp.Model
{
    public class Match
    {
        public Team HomeTeam { get; set; }
        public Team AwayTeam { get; set; }

        public Dictionary<string, SoccerLeagueMatchPrediction> RunPrediction(PredictionConfiguration predictionConfiguration)
        {
            Dictionary<string, SoccerLeagueMatchPrediction> predictions = new Dictionary<string, SoccerLeagueMatchPrediction>();

            SoccerLeagueMatchPrediction homeTeamPrediction = new SoccerLeagueMatchPrediction(this.HomeTeam, predictionConfiguration);
            SoccerLeagueMatchPrediction awayTeamPrediction = new SoccerLeagueMatchPrediction(this.AwayTeam, predictionConfiguration);

            // The gap is taken in both directions, but GetDifference fills a verdict only for a
            // non-negative gap. For example, totals 60 and 45 give home a gap of 15 and away a gap
            // of -15, so the away verdict stays all zero.
            // predictionConfiguration.PredictionDifference must already be set, because
            // GetDifference reads its thresholds.
            homeTeamPrediction.PredictionDifference = predictionConfiguration.GetDifference((double)(homeTeamPrediction.TotalPerecentage - awayTeamPrediction.TotalPerecentage));
            awayTeamPrediction.PredictionDifference = predictionConfiguration.GetDifference((double)(awayTeamPrediction.TotalPerecentage - homeTeamPrediction.TotalPerecentage));

            predictions.Add("HomeTeam", homeTeamPrediction);
            predictions.Add("AwayTeam", awayTeamPrediction);

            return predictions;
        }

        public Match(Team homeTeam, Team awayTeam)
        {
            this.HomeTeam = homeTeam;
            this.AwayTeam = awayTeam;
        }

        public JObject ToJson()
        {
            JObject jObject = new JObject();

            jObject.Add("HomeTeam", this.HomeTeam.ToJson());
            jObject.Add("AwayTeam", this.AwayTeam.ToJson());

            return jObject;
        }
    }
}
