using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using Xunit;
using static PredictionApp.Tests.ProgramRun;

namespace PredictionApp.Tests
{
    public class JobTests
    {
        /// <summary>
        /// Job 1 and job 2: the run with no argument scores today's not-started fixtures with the
        /// weights 40/30/20/7/5 (maxima 15 and 20, 3 points a match) and attaches the scores.
        /// </summary>
        [Fact]
        public void DailyRunScoresTodaysFixturesAndAttachesScores()
        {
            string folder = NewFolder();
            WriteTodaysFeed(folder);
            Write(folder, Today + "_result.json", Schedule(
                Fixture("Finished", 100, "13:00:00", 4, 3, 1, 1),
                Fixture("Finished", 100, "20:00:00", 1, 6, 2, 0),
                Fixture("Finished", 100, "15:00:00", 5, 2, 0, 3)));

            string output = Run(folder);

            Assert.Contains(DateTime.Now.ToString("yyyy-MM-dd"), output);
            Assert.True(File.Exists(Path.Combine(folder, Today + ".json")));
            Assert.Equal(3, Read(folder, Today + "_prediction__40_30_20_7_5_15_20.json").Count());
            JArray predictions = (JArray)Read(folder, Today + ".prediction");
            // Newest kickoff first; the finished fixture 2-1 is left out.
            Assert.Equal(new[] { "16", "52", "43" }, predictions.Select(p => (string)p["UniqueId"]));
            // T1: 5 home + 12/20*20 form + 11/15*7 h2h + 25/30*40 points + 5*5/30 position = 56.30;
            // T6: 20 + 1/15*7 + 3/30*40 = 24.47; the difference 31.83 is a win at 31.83/15.7.
            Assert.Equal("T1 (56.30 Win at 202.74%) - ( 24.47) T6", predictions[0]["Prediction"]);
            // T2's lead of 4.17 over T5 is a draw at 4.17/2.9; T3's lead of 2.84 is below all.
            Assert.Equal("T5 (30.83 ) - (Draw at 143.79% 35.00) T2", predictions[1]["Prediction"]);
            Assert.Equal("Draw at 143.79%", predictions[1]["PredictionLabel"]);
            Assert.Equal("T4 (29.33 ) - ( 32.17) T3", predictions[2]["Prediction"]);
            Assert.Null(predictions[2]["PredictionLabel"]);
            Assert.Equal(new[] { "2-0", "0-3", "1-1" }, predictions.Select(p => p["Score"]["home_score"] + "-" + p["Score"]["away_score"]));
        }

        /// <summary>
        /// Job 1 and job 2 against the service: an error answer is not kept as the schedule, and
        /// today's schedule, fetched before the matches end, is fetched again for the final scores.
        /// </summary>
        [Fact]
        public void DailyRunFetchesAgainAfterAnErrorAndBeforeTheDayIsOver()
        {
            string folder = NewFolder();
            WriteTodaysFeed(folder);
            File.Delete(Path.Combine(folder, Today + "_data.json"));
            using (Service service = new Service())
            {
                service.Status = HttpStatusCode.TooManyRequests;
                service.Body = "{\"message\":\"Too many requests\"}";
                Run(folder);
                service.Status = HttpStatusCode.OK;
                service.Body = Schedule(Fixture("Notstarted", 100, "20:00:00", 1, 6)).ToString();
                Run(folder);
                service.Body = Schedule(Fixture("Finished", 100, "20:00:00", 1, 6, 2, 0)).ToString();
                Run(folder);
            }

            JToken prediction = Read(folder, Today + ".prediction").Single();
            Assert.Equal(2, (int)prediction["Score"]["home_score"]);
        }

        /// <summary>
        /// Job 3: typed 1 day, date 0, exit, exit, with the weights 43/25/22/5/5. T1 wins at 204.27%
        /// at home and T2 draws at 164.14% away: both picked; T3 draws at 123.1% away, which
        /// would pass at home (110) but not away (150).
        /// </summary>
        [Fact]
        public void PerDayWritesCouponsAndEndsOnExit()
        {
            string folder = NewFolder();
            WriteTodaysFeed(folder);

            Run(folder, "perday", "1\n0\nexit\nexit\n");

            JToken coupon = Read(folder, "coupon_" + Today + ".json");
            Assert.Equal(new[] { "16", "52" }, coupon.Select(p => (string)p["UniqueId"]));
            Assert.Equal(new[] { 204.27, 164.14 }, coupon.Select(p => (double)p["Percentage"]));
            Assert.Equal(new[] { "52", "16" }, Read(folder, "s_0_coupon.json").Select(p => (string)p["UniqueId"]));
            // Input that ends without exit ends the program too.
            Run(folder, "perday", "1\n0\n");
        }
    }
}
