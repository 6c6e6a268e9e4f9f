using Newtonsoft.Json.Linq;
using Xunit;
using static PredictionApp.Tests.ProgramRun;

namespace PredictionApp.Tests
{
    /// <summary>
    /// The rules by which FetchPredictionFixtureFromSoccersapi turns the feed into team data
    /// (NumberOfLastMatch and NumberOfHeadtohead are 4 in the daily run).
    /// </summary>
    public class FeedRulesTests
    {
        [Fact]
        public void FormAndHeadtoheadAreCountedUpToTheirLimitsAndFixturesWithoutStandingsAreLeftOut()
        {
            string folder = NewFolder();
            Write(folder, Today + "_data.json", Schedule(
                Fixture("Notstarted", 200, "15:00:00", 7, 8),
                Fixture("Notstarted", 300, "16:00:00", 9, 10)));
            Write(folder, Today + "_standing_200.json", Standings((7, 10, 1, "wDlXw"), (8, 4, 2, "DL")));
            Write(folder, Today + "_standing_300.json", "");
            Write(folder, Today + "7_8_h2h_data.json", Headtohead((8, 7, "2-1"), (7, 8, "0-1"), (7, 8, "3-0"), (8, 7, "2-2"), (7, 8, "4-0")));

            Run(folder);

            JArray matches = (JArray)Read(folder, Today + ".json");
            Assert.Single(matches);
            // w=2, d=3, l=5, case aside; X counts towards the four characters and scores nothing.
            Assert.Equal(2 + 3 + 5, (int)matches[0]["HomeTeam"]["LastMatchPoints"]);
            Assert.Equal(3 + 5, (int)matches[0]["AwayTeam"]["LastMatchPoints"]);
            // 5 to the winner at home or away, 1 each for the draw; the fifth record is not counted.
            Assert.Equal(5 + 1, (int)matches[0]["HomeTeam"]["HeadtoheadPoints"]);
            Assert.Equal(5 + 5 + 1, (int)matches[0]["AwayTeam"]["HeadtoheadPoints"]);
            Assert.Equal(2, (int)matches[0]["HomeTeam"]["NumberOfTeamsInTheLeague"]);
        }
    }
}
