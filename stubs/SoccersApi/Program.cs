// Stand-in for the SoccersAPI v2.2 web service, which can't be reached from here. It listens on
// http://127.0.0.1:5080/ and answers the three calls PredictionApp makes (the fixtures schedule,
// a season's standings and head-to-head records) from data.json beside it, filtered by each
// query. data.json gives each fixture's date as days from the day the stand-in runs (0 today,
// -1 yesterday), so the sample works on any day.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace SoccersApi
{
    class Program
    {
        static void Main(string[] args)
        {
            JObject source = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:5080/");
            listener.Start();
            Console.WriteLine("SoccersAPI stand-in on http://127.0.0.1:5080/v2.2/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                JObject answer = Answer(source, context.Request.Url.AbsolutePath, context.Request.QueryString);
                if (answer == null)
                {
                    context.Response.StatusCode = 404;
                }
                else
                {
                    byte[] body = Encoding.UTF8.GetBytes(answer.ToString());
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                context.Response.Close();
            }
        }

        /// <summary>
        /// The answer to one call, or null for a call or season that the data file doesn't hold.
        /// </summary>
        static JObject Answer(JObject source, string path, NameValueCollection query)
        {
            if (path == "/v2.2/fixtures/" && query["t"] == "schedule")
            {
                JArray fixtures = new JArray();
                foreach (JObject fixture in source["fixtures"])
                {
                    string day = DateTime.Today.AddDays((int)fixture["day"]).ToString("yyyy-MM-dd");
                    if (day != query["d"]) continue;
                    JObject row = (JObject)fixture.DeepClone();
                    row.Remove("day");
                    row["time"]["datetime"] = day + " " + row["time"]["time"];
                    fixtures.Add(row);
                }
                return new JObject(new JProperty("data", fixtures));
            }
            if (path == "/v2.2/leagues/" && query["t"] == "standings")
            {
                JArray standings = source["standings"][query["season_id"] ?? ""] as JArray;
                if (standings == null) return null;
                return new JObject(new JProperty("data", new JObject(new JProperty("standings", standings))));
            }
            if (path == "/v2.2/h2h/" && query["t"] == "teams")
            {
                string[] pair = { query["team1"], query["team2"] };
                JArray h2h = new JArray(source["h2h"].Where(m => pair.Contains(m["teams"]["home"]["id"].ToString()) && pair.Contains(m["teams"]["away"]["id"].ToString())));
                return new JObject(new JProperty("data", new JObject(new JProperty("h2h", h2h))));
            }
            return null;
        }
    }
}
