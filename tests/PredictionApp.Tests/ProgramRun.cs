using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace PredictionApp.Tests
{
    /// <summary>
    /// Runs the built program as its users do, in an empty scratch folder, on cache files for
    /// today's date that the test writes there, so nothing reaches the network.
    /// </summary>
    static class ProgramRun
    {
        public static string Today
        {
            get
            {
                return DateTime.Now.ToString("yyyy_MM_dd");
            }
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "predictionapp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Starts `dotnet PredictionApp.dll [argument]` in the folder, types the input and waits
        /// for it to end by itself.
        /// </summary>
        public static string Run(string folder, string argument = null, string input = "")
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "PredictionApp.dll"));
            if (argument != null)
                start.ArgumentList.Add(argument);
            using (Process process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                bool ended = process.WaitForExit(60000);
                if (!ended)
                    process.Kill(true);
                Assert.True(ended, "the program did not end");
                return output.Result;
            }
        }

        public static void Write(string folder, string name, object json)
        {
            File.WriteAllText(Path.Combine(folder, name), json.ToString());
        }

        public static JToken Read(string folder, string name)
        {
            return JToken.Parse(File.ReadAllText(Path.Combine(folder, name)));
        }

        /// <summary>
        /// A fixture of the schedule feed on today's date; team n is named "T" + n.
        /// </summary>
        public static JObject Fixture(string status, int season, string time, int home, int away, int? homeScore = null, int? awayScore = null)
        {
            return JObject.FromObject(new
            {
                status_name = status,
                group_name = "League " + season,
                season_id = season,
                time = new { datetime = DateTime.Now.ToString("yyyy-MM-dd") + " " + time },
                teams = new
                {
                    home = new { id = home, name = "T" + home, img = "t" + home + ".png" },
                    away = new { id = away, name = "T" + away, img = "t" + away + ".png" }
                },
                league = new { country_name = "Country", country_flag = "flag.png" },
                scores = new { home_score = homeScore, away_score = awayScore }
            });
        }

        public static JObject Schedule(params JObject[] fixtures)
        {
            return new JObject(new JProperty("data", new JArray(fixtures)));
        }

        /// <summary>
        /// Standings rows as (team id, points, position, recent form).
        /// </summary>
        public static JObject Standings(params (int team, int points, int position, string form)[] rows)
        {
            JArray standings = new JArray();
            foreach (var row in rows)
                standings.Add(JObject.FromObject(new { team_id = row.team, overall = new { points = row.points, position = row.position }, recent_form = row.form }));
            return new JObject(new JProperty("data", new JObject(new JProperty("standings", standings))));
        }

        /// <summary>
        /// Head-to-head records as (home id, away id, full-time score "h-a").
        /// </summary>
        public static JObject Headtohead(params (int home, int away, string score)[] records)
        {
            JArray h2h = new JArray();
            foreach (var record in records)
                h2h.Add(JObject.FromObject(new { teams = new { home = new { id = record.home }, away = new { id = record.away } }, ft_score = record.score }));
            return new JObject(new JProperty("data", new JObject(new JProperty("h2h", h2h))));
        }

        /// <summary>
        /// Today's feed for the job tests: a six-team season 100, three not-started fixtures (1-6
        /// at 20:00, 5-2 at 15:00, 4-3 at 13:00), one finished (2-1), and head-to-head records
        /// for 1-6 only (team 1 scores 5 + 1 + 5 = 11, team 6 scores 1).
        /// </summary>
        public static void WriteTodaysFeed(string folder)
        {
            Write(folder, Today + "_data.json", Schedule(
                Fixture("Notstarted", 100, "15:00:00", 5, 2),
                Fixture("Finished", 100, "12:00:00", 2, 1, 1, 0),
                Fixture("Notstarted", 100, "20:00:00", 1, 6),
                Fixture("Notstarted", 100, "13:00:00", 4, 3)));
            Write(folder, Today + "_standing_100.json", Standings(
                (1, 25, 1, "WWDL"), (2, 19, 2, "DWWW"), (3, 14, 3, "DDWL"), (4, 12, 4, "WWWW"), (5, 8, 5, "LWLD"), (6, 3, 6, "LLLL")));
            Write(folder, Today + "1_6_h2h_data.json", Headtohead((1, 6, "2-0"), (6, 1, "1-1"), (6, 1, "0-3")));
            // An empty cache file is read as no head-to-head data, so no call is made for these.
            Write(folder, Today + "5_2_h2h_data.json", "");
            Write(folder, Today + "4_3_h2h_data.json", "");
        }

        /// <summary>
        /// Listens at the SoccersapiUrl of App.config (127.0.0.1:5080) and answers every call with
        /// the status and body that the test sets last, until it is disposed.
        /// </summary>
        public sealed class Service : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public HttpStatusCode Status = HttpStatusCode.OK;
            public string Body = "";

            public Service()
            {
                this.listener.Prefixes.Add("http://127.0.0.1:5080/");
                this.listener.Start();
                Task.Run(this.Answer);
            }

            async Task Answer()
            {
                while (this.listener.IsListening)
                {
                    HttpListenerContext context = await this.listener.GetContextAsync();
                    byte[] body = Encoding.UTF8.GetBytes(this.Body);
                    context.Response.StatusCode = (int)this.Status;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                this.listener.Close();
            }
        }
    }
}
