/*
 * Tests the model classes directly, without starting the program. Configuration and Leader build
 * new objects on each call, so no test sees another's changes. The tests cover three things: which
 * threshold GetDifference matches, each weighted factor of SoccerLeagueMatchPrediction, and which
 * side RunPrediction labels.
 */
using PredictionApp.Model;
using Xunit;

namespace PredictionApp.Tests
{
    public class ModelTests
    {
        static PredictionConfiguration Configuration()
        {
            PredictionConfiguration configuration = new PredictionConfiguration(40, 19, 20, 7, 5, 15, 15, 3);
            // The thresholds are 20 for a win, 10 for a win-draw and 5 for a draw; a percentage is
            // the difference divided by the threshold it meets.
            configuration.PredictionDifference = new PredictionDifference(20, 10, 5);
            return configuration;
        }

        /// <summary>
        /// 20 teams, top of the table with 57 points, 9 form points and 6 head-to-head points.
        /// </summary>
        static Team Leader(bool isHome)
        {
            Team team = new Team("1", "Leader") { IsHome = isHome, NumberOfTeamsInTheLeague = 20, LeaguePosition = 1 };
            team.LeaguePoints = 57;
            team.LastMatchPoints = 9;
            team.HeadtoheadPoints = 6;
            return team;
        }

        [Fact]
        public void GetDifferenceChecksWinThenWinDrawThenDraw()
        {
            PredictionConfiguration configuration = Configuration();

            // 25 meets the win threshold of 20, and 25/20 gives 125%.
            Assert.Equal("Win at 125%", configuration.GetDifference(25).GetLabel);
            // 12 is below 20 but meets 10, so only the win-draw percentage is set: 12/10 = 120.
            PredictionDifference winDraw = configuration.GetDifference(12);
            Assert.Equal((0, 120, 0), (winDraw.WinPercentage, winDraw.WinDrawPercentage, winDraw.DrawPercentage));
            Assert.Equal("Draw at 100%", configuration.GetDifference(5).GetLabel);
            // Just below the draw threshold, no label is given.
            Assert.Equal("", configuration.GetDifference(4.99).GetLabel);
            // A negative difference gives a percentage of 0.
            Assert.Equal(0, configuration.GetDifference(-30).Percentage);
        }

        [Fact]
        public void FactorsFollowTheirFormulas()
        {
            SoccerLeagueMatchPrediction home = new SoccerLeagueMatchPrediction(Leader(true), Configuration());

            Assert.Equal(5m, home.GetAwayOrHomePerecentage());
            Assert.Equal(0m, new SoccerLeagueMatchPrediction(Leader(false), Configuration()).GetAwayOrHomePerecentage());
            // 9 of 15 form points at weight 20, 6 of 15 head-to-head points at weight 7.
            Assert.Equal(12m, home.GetLastGamesPerecentage());
            Assert.Equal(2.8m, home.GetLastHeadtoheadPerecentage());
            // 57 of 19 * 2 * 3 = 114 points at weight 40; position 1 of 20 gives 19 * 19 / 19.
            Assert.Equal(20m, home.GetLeaguePointPerecentage());
            Assert.Equal(19m, home.GetLeaguePositionPerecentage());
            // The total is the sum of the five factors: 5 + 12 + 2.8 + 20 + 19 = 58.8.
            Assert.Equal(58.8m, home.TotalPerecentage);
        }

        [Fact]
        public void RunPredictionLabelsOnlyTheStrongerSide()
        {
            // The two teams differ only in IsHome, so the home weight is the only gap between
            // their totals.
            Match match = new Match(Leader(false), Leader(true));

            var prediction = match.RunPrediction(Configuration());

            // The side at home leads by its home weight of 5: a draw at 5 / 5.
            Assert.Equal("", prediction["HomeTeam"].PredictionDifference.GetLabel);
            Assert.Equal("Draw at 100%", prediction["AwayTeam"].PredictionDifference.GetLabel);
        }
    }
}
