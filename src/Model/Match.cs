using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace PredictionApp.Model
{
    /// <summary>
    /// Pairs two teams for one prediction run; which side is home comes from Team.IsHome, not from
    /// which property holds the team.
    /// </summary>
    public class Match
    {
        public Team HomeTeam { get; set; }
        public Team AwayTeam { get; set; }

        /// <summary>
        /// Returns two entries keyed "HomeTeam" and "AwayTeam". Each side's difference is its own
        /// total minus the other's, so at most one side gets a positive label unless the totals are
        /// equal.
        /// </summary>
        public Dictionary<string, SoccerLeagueMatchPrediction> RunPrediction(PredictionConfiguration predictionConfiguration)
        {
            Dictionary<string, SoccerLeagueMatchPrediction> tophistory = new Dictionary<string, SoccerLeagueMatchPrediction>();

            SoccerLeagueMatchPrediction topwinsHomeTeam = new SoccerLeagueMatchPrediction(this.HomeTeam, predictionConfiguration);
            SoccerLeagueMatchPrediction topwinsAwayTeam = new SoccerLeagueMatchPrediction(this.AwayTeam, predictionConfiguration);

            // A negative difference yields a PredictionDifference with all percentages zero, so
            // the weaker side's label is empty.
            topwinsHomeTeam.PredictionDifference = predictionConfiguration.GetDifference((double)(topwinsHomeTeam.TotalPerecentage - topwinsAwayTeam.TotalPerecentage));
            topwinsAwayTeam.PredictionDifference = predictionConfiguration.GetDifference((double)(topwinsAwayTeam.TotalPerecentage - topwinsHomeTeam.TotalPerecentage));

            tophistory.Add("HomeTeam", topwinsHomeTeam);
            tophistory.Add("AwayTeam", topwinsAwayTeam);

            return tophistory;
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
