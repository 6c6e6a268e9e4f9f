/*
 * Scores one team by adding five weighted components: a home bonus, recent form, head-to-head
 * record, league points and league position. Each component combines the team's statistics with
 * the shared configuration's weights and maximums. Match compares the TotalPerecentage of two such
 * objects, and ToJson exposes each part alongside the total.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PredictionApp.Model
{
    public class SoccerLeagueMatchPrediction : ITeamPrediction
    {
        public SoccerLeagueMatchPrediction(Team team, PredictionConfiguration predictionConfiguration)
        {
            this.Team = team;
            this.PredictionConfiguration = predictionConfiguration;
        }

        public PredictionConfiguration PredictionConfiguration;

        public Team Team { get; }
        public PredictionDifference PredictionDifference { get; set; }

        public decimal GetAwayOrHomePerecentage()
        {
            // Only a home team gets the fixed bonus. Team.IsHome defaults to false, so it must be
            // set on the home side.
            if (this.Team.IsHome)
                return this.PredictionConfiguration.AwayHomePercentage;
            else
                return Decimal.Zero;
        }

        public decimal GetLastGamesPerecentage()
        {
            // The int points are promoted to decimal before dividing, so the fraction is kept. For
            // example, 10 points out of a maximum of 15 with weight 20 gives about 13.33.
            decimal lastGamesPerecentage = this.Team.LastMatchPoints / this.PredictionConfiguration.LastMatchMaxPoints * this.PredictionConfiguration.LastMatchPercentage;

            return lastGamesPerecentage;
        }

        public decimal GetLastHeadtoheadPerecentage()
        {
            decimal LastHeadtoheadPerecentage = this.Team.HeadtoheadPoints / this.PredictionConfiguration.HeadtoheadMaxPoints * this.PredictionConfiguration.HeadtoheadPercentage;

            return LastHeadtoheadPerecentage;
        }

        protected decimal TotalLeaguePoints
        {
            get
            {
                // Assumes each team plays every other team twice. For example, 20 teams at 3
                // points per match gives 19*2*3 = 114. A league of one team gives 0, which makes
                // GetLeaguePointPerecentage divide by zero.
                return (this.Team.NumberOfTeamsInTheLeague - 1) * 2 * this.PredictionConfiguration.PointPerMatch;
            }
        }

        public decimal GetLeaguePointPerecentage()
        {
            // For example, 57 points out of 114 with weight 30 gives 0.5*30 = 15.
            decimal LeaguePointPerecentage = (this.Team.LeaguePoints / TotalLeaguePoints) * this.PredictionConfiguration.LeaguePointPercentage;

            return LeaguePointPerecentage;
        }

        public decimal GetLeaguePositionPerecentage()
        {
            // The product is computed in int before conversion. For example, with 20 teams,
            // position 1 gives 19*19 = 361 and position 20 gives 0, before the division by the
            // configured value.
            decimal LeaguePositionPerecentage = (this.Team.NumberOfTeamsInTheLeague - 1) * (this.Team.NumberOfTeamsInTheLeague - this.Team.LeaguePosition);
            LeaguePositionPerecentage /= this.PredictionConfiguration.LeaguePositionPercentage;

            return LeaguePositionPerecentage;
        }

        public decimal TotalPerecentage
        {
            get
            {
                // Only the sum is rounded to two places. The individual parts written by ToJson
                // are unrounded.
                return Math.Round(this.GetAwayOrHomePerecentage() + this.GetLastGamesPerecentage() + this.GetLastHeadtoheadPerecentage() + this.GetLeaguePointPerecentage() + this.GetLeaguePositionPerecentage(), 2);
            }
        }

        public JObject ToJson()
        {
            JObject jObject = new JObject();

            jObject.Add("TeamName", this.Team.Name);
            jObject.Add("AwayOrHomePerecentage", this.GetAwayOrHomePerecentage());
            jObject.Add("LastGamesPerecentage", this.GetLastGamesPerecentage());
            jObject.Add("HeadtoheadPerecentage", this.GetLastHeadtoheadPerecentage());
            jObject.Add("LeaguePointPerecentage", this.GetLeaguePointPerecentage());
            jObject.Add("LeaguePositionPerecentage", this.GetLeaguePositionPerecentage());
            jObject.Add("TotalPerecentage", this.TotalPerecentage);
            jObject.Add("TeamFlag", this.Team.TeamFlag);
            jObject.Add("CountryFlag", this.Team.CountryFlag);


            return jObject;
        }
    }
}
