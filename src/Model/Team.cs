/*
 * Holds one side of a fixture: identity and display data set as properties, and the numeric
 * statistics the prediction reads as public fields. ToJson writes all of it except nothing beyond
 * these members.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PredictionApp.Model
{
    public class Team
    {
        public Team(string id, string name)
        {
            this.Id = id;
            this.Name = name;
        }
        public string Id { get; set; }
        public string Name { get; set; }
        public string LeagueName { get; set; }
        public bool IsHome { get; set; }
        public string CountryName { get; set; }
        public String CountryFlag { get; set; }
        public String TeamFlag { get; set; }
        public DateTime MatchTime { get; set; }
        /// <summary>
        /// These statistics are not set by the constructor and default to 0 until assigned.
        /// NumberOfTeamsInTheLeague must be greater than 1 for the league-points score to avoid
        /// division by zero.
        /// </summary>
        public int LeaguePosition;
        public decimal LeaguePoints;
        public int LastMatchPoints;
        public int HeadtoheadPoints;
        public int NumberOfTeamsInTheLeague;


        public JObject ToJson()
        {
            JObject jObject = new JObject();

            jObject.Add("Id", this.Id);
            jObject.Add("Name", this.Name);
            jObject.Add("LeagueName", this.LeagueName);
            jObject.Add("CountryName", this.CountryName);
            jObject.Add("LeaguePosition", this.LeaguePosition);
            jObject.Add("LeaguePoints", this.LeaguePoints);
            jObject.Add("LastMatchPoints", this.LastMatchPoints);
            jObject.Add("HeadtoheadPoints", this.HeadtoheadPoints);
            jObject.Add("NumberOfTeamsInTheLeague", this.NumberOfTeamsInTheLeague);
            jObject.Add("IsHome", this.IsHome);
            // An unassigned MatchTime serializes as DateTime.MinValue.
            jObject.Add("MatchTime", this.MatchTime);
            jObject.Add("TeamFlag", this.TeamFlag);
            jObject.Add("CountryFlag", this.CountryFlag);

            return jObject;
        }
    }
}
