/*
 * Holds the weights and maximums that turn a team's statistics into partial scores, plus the win,
 * win/draw and draw thresholds that turn a score gap into a verdict. SoccerLeagueMatchPrediction
 * reads the weights, and Match calls GetDifference once per side. The PredictionDifference
 * thresholds are not set by the constructor, so they must be assigned before GetDifference is
 * called.
 */
using System;
using Newtonsoft.Json.Linq;

namespace PredictionApp.Model
{
    public class PredictionConfiguration
    {
        /// <summary>
        /// NumberOfHeadtohead, NumberOfLastMatch and PredictionDifference are left at their
        /// defaults here. The int pointPerMatch is widened into the decimal property.
        /// </summary>
        public PredictionConfiguration(decimal leaguePointPercentage,
            decimal leaguePositionPercentage,
            decimal lastMatchPercentage,
            decimal headtoheadPercentage,
            decimal awayHomePercentage,
            decimal headtoheadMaxPoints,
            decimal lastMatchMaxPoints,
            int pointPerMatch)
        {
            this.LeaguePointPercentage = leaguePointPercentage;
            this.LeaguePositionPercentage = leaguePositionPercentage;
            this.LastMatchPercentage = lastMatchPercentage;
            this.HeadtoheadPercentage = headtoheadPercentage;
            this.AwayHomePercentage = awayHomePercentage;
            this.HeadtoheadMaxPoints = headtoheadMaxPoints;
            this.LastMatchMaxPoints = lastMatchMaxPoints;
            this.PointPerMatch = pointPerMatch;
        }

        #region Properties

        public decimal LeaguePointPercentage { get; set; }
        /// <summary>
        /// SoccerLeagueMatchPrediction divides by this value rather than multiplying by it, so zero
        /// raises DivideByZeroException.
        /// </summary>
        public decimal LeaguePositionPercentage { get; set; }
        public decimal LastMatchPercentage { get; set; }
        public decimal HeadtoheadPercentage { get; set; }
        public decimal AwayHomePercentage { get; set; }
        /// <summary>
        /// Used as a divisor for head-to-head points, so zero raises DivideByZeroException.
        /// </summary>
        public decimal HeadtoheadMaxPoints { get; set; }
        /// <summary>
        /// Used as a divisor for last-match points, so zero raises DivideByZeroException.
        /// </summary>
        public decimal LastMatchMaxPoints { get; set; }
        public decimal PointPerMatch { get; set; }
        public int NumberOfHeadtohead { get; set; }
        public int NumberOfLastMatch { get; set; }
        #endregion

        public PredictionDifference PredictionDifference { get; set; } 

        /// <summary>
        /// Returns a fresh object that copies the thresholds, so the shared template is never
        /// written to. The checks run from the largest threshold down and stop at the first match,
        /// so at most one percentage is set. They assume Win ≥ WinDraw ≥ Draw. For example, with
        /// thresholds 20, 10 and 5, a gap of 12 fails the win check and passes the win/draw check,
        /// so WinDrawPercentage = 12/10*100 = 120. A negative gap, or one below the draw threshold,
        /// leaves all three at zero.
        /// </summary>
        public PredictionDifference GetDifference(double percentage)
        {
            PredictionDifference difference = new PredictionDifference(this.PredictionDifference.WinDifference, this.PredictionDifference.WinDrawDifference, this.PredictionDifference.DrawDifference);
             if (percentage >=0)
                {
               if (percentage >= this.PredictionDifference.WinDifference)
                    difference.WinPercentage = Math.Round(percentage / this.PredictionDifference.WinDifference * 100, 2);
                else if (percentage >= this.PredictionDifference.WinDrawDifference)
                    difference.WinDrawPercentage = Math.Round(percentage / this.PredictionDifference.WinDrawDifference * 100, 2);
                else if (percentage >= this.PredictionDifference.DrawDifference)
                    difference.DrawPercentage = Math.Round(percentage / this.PredictionDifference.DrawDifference * 100, 2);
            }
            return difference;
        }


        /// <summary>
        /// Joins the seven weight and maximum values with underscores. PointPerMatch, the two
        /// counts and the thresholds are left out.
        /// </summary>
        public override string ToString()
        {
            return this.LeaguePointPercentage + "_" + this.LeaguePositionPercentage + "_" + this.LastMatchPercentage + "_" + this.HeadtoheadPercentage + "_" + this.AwayHomePercentage + "_" + this.HeadtoheadMaxPoints + "_" + this.LastMatchMaxPoints;
        }

        /// <summary>
        /// Writes all ten properties but not the PredictionDifference thresholds.
        /// </summary>
        public JObject ToJson()
        {
            JObject jObject = new JObject();

            jObject.Add("LeaguePointPercentage", this.LeaguePointPercentage);
            jObject.Add("LeaguePositionPercentage", this.LeaguePositionPercentage);
            jObject.Add("LastMatchPercentage", this.LastMatchPercentage);
            jObject.Add("HeadtoheadPercentage", this.HeadtoheadPercentage);
            jObject.Add("AwayHomePercentage", this.AwayHomePercentage);
            jObject.Add("HeadtoheadMaxPoints", this.HeadtoheadMaxPoints);
            jObject.Add("LastMatchMaxPoints", this.LastMatchMaxPoints);
            jObject.Add("PointPerMatch", this.PointPerMatch);
            jObject.Add("NumberOfHeadtohead", this.NumberOfHeadtohead);
            jObject.Add("NumberOfLastMatch", this.NumberOfLastMatch);

            return jObject;
        }
    }
}
