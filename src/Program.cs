/*
 * Builds football match predictions from a web API whose base address is set by SoccersapiUrl. It
 * downloads the fixture schedule for a date, then standings and head-to-head records, and caches
 * each raw response as a JSON file. It reduces every not-started match to per-team figures and
 * writes them to a processed fixture file. RunPredition loads that file, runs Match.RunPrediction
 * on each match and writes the results, and then the dump file, the coupon files and UpdateResult
 * build on those results. The fetch step must come before RunPredition for a date, because
 * RunPredition only reads the processed file. All the steps share two static collections:
 * AllPrediction, which holds every prediction made in the process, and PredictionPerDay, which
 * groups predictions by fixture file.
 */
using Newtonsoft.Json.Linq;
using PredictionApp.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace PredictionApp
{
    class Program
    {
        /// <summary>
        /// Token and Username are appended verbatim to every API query string as the token and user
        /// parameters.
        /// </summary>
        static string Token
        {
            get
            {
                return "YOUR_API_TOKEN";
            }
        }
        static string Username
        {
            get
            {
                return "example_user";
            }
        }
        /// <summary>
        /// Dates go to the API's d parameter in this yyyy-MM-dd form. Cache file names use the same
        /// text with hyphens replaced by underscores, so yyyy-MM-dd becomes yyyy_MM_dd.
        /// </summary>
        static string DateFormat
        {
            get
            {
                return "yyyy-MM-dd";
            }
        }
        /// <summary>
        /// The raw console line is compared to this value case-sensitively, so "Exit" is parsed as
        /// a number instead, and the failed parse gives 0.
        /// </summary>
        static string ExitCmd
        {
            get
            {
                return "exit";
            }
        }
        /// <summary>
        /// The clock is read on every access, so the file name follows the current local day and
        /// not any fixture date. GenerateAllDays writes this file, and UpdateResult later finds it
        /// by its .prediction extension.
        /// </summary>
        static string DumpLocation
        {
            get
            {
                return PredictionFileLocation + DateTime.Now.ToString("yyyy_MM_dd") + ".prediction";
            }
        }
        /// <summary>
        /// Each location setting is joined to a file name by plain string concatenation, so the
        /// configured value has to end with its directory separator. A missing key yields null,
        /// which concatenates as empty and leaves the file relative to the working directory.
        /// </summary>
        static string H2HDataLocation
        {
            get
            {
                return System.Configuration.ConfigurationManager.AppSettings["H2HDataLocation"];
            }
        }
        static string FixtureDataLocation
        {
            get
            {
                return System.Configuration.ConfigurationManager.AppSettings["FixtureDataLocation"];
            }
        }
        static string DataResultsLocation
        {
            get
            {
                return System.Configuration.ConfigurationManager.AppSettings["DataResultsLocation"];
            }
        }
        static string PredictionFileLocation
        {
            get
            {
                return System.Configuration.ConfigurationManager.AppSettings["PredictionLocation"];
            }
        }
        static string StandingDataLocation
        {
            get
            {
                return System.Configuration.ConfigurationManager.AppSettings["StandingDataLocation"];
            }
        }
        /// <summary>
        /// The paths "fixtures/", "leagues/" and "h2h/" are appended directly to this value, so it
        /// needs its trailing slash.
        /// </summary>
        static string SoccersapiUrl
        {
            get
            {
                return System.Configuration.ConfigurationManager.AppSettings["SoccersapiUrl"];
            }
        }
        /// <summary>
        /// The "perday" argument runs the interactive mode and returns without updating results.
        /// Otherwise UpdateResult must run after GenerateAllDays, because it scans the .prediction
        /// files, including the one just written.
        /// </summary>
        static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "perday")
            {
                GeneratePerDay();
                return;
            }
            GenerateAllDays();
            UpdateResult();
        }
        /// <summary>
        /// Each call uses a new HttpClient and blocks on .Result for both the request and the body,
        /// so the caller waits for the whole response text.
        /// </summary>
        static string GetData(string url)
        {
            try
            {
                var httpClient = new HttpClient();
                HttpResponseMessage httpResponseMessage = httpClient.GetAsync(url).Result;
                httpResponseMessage.EnsureSuccessStatusCode();
                string data = httpResponseMessage.Content.ReadAsStringAsync().Result;
                return data;
            }
            catch (Exception)
            {
                // Any failure, an error status among them, returns an empty string, and callers
                // treat empty as no data and skip the step.
                return string.Empty;
            }

        }      
        /// <summary>
        /// For each .prediction file, UpdateResult derives the date from the file name and loads
        /// that day's schedule from the result cache or the API. It then copies each schedule
        /// entry's scores object into the prediction row with the same UniqueId and rewrites the
        /// file.
        /// </summary>
        static void UpdateResult()
        {
            // The single catch around the whole loop swallows any failure, whether I/O, malformed
            // JSON or a missing key. It also stops processing for every file after the one that
            // failed.
            try
            {
                var files = Directory.EnumerateFiles(PredictionFileLocation, "*.prediction");
                foreach (string file in files)
                {         
                    string data = "";
                    string fileName = Path.GetFileName(file);
                    // For example, "yyyy_MM_dd.prediction" becomes "yyyy-MM-dd". This value is the
                    // API date parameter and is also parsed for the age check, and the result
                    // cache name turns it back into yyyy_MM_dd_result.json.
                    string date = fileName.Replace(".prediction", "").Replace("_", "-");
                    string dumpResultPath = DataResultsLocation + date.Replace("-", "_") + "_result.json";
                    if (File.Exists(dumpResultPath))
                    {
                        data = File.ReadAllText(dumpResultPath);
                    }
                    else
                    {
                        data = GetData(SoccersapiUrl + "fixtures/?user=" + Username + "&token=" + Token + "&t=schedule&d=" + date);
                    }
                    if (!string.IsNullOrEmpty(data))
                    {
                        // The payload is written back even when it was read from the cache, so a
                        // downloaded schedule is kept for later runs, but only once its day is over:
                        // a schedule of today or later is fetched again for the final scores.
                        DateTime day;
                        if (DateTime.TryParse(date, out day) && day < DateTime.Today)
                            File.WriteAllText(dumpResultPath, data);
                        // The prediction file must be the JSON array written by GenerateAllDays,
                        // in which each row carries a UniqueId from FormatPrediction.
                        var predictions = JArray.Parse(File.ReadAllText(file));                      
                        var json = JObject.Parse(data);
                        for (int i = 0; i < predictions.Count; i++)
                        {
                            var jsonMatchResults = json["data"] as JArray;
                            if (jsonMatchResults != null)
                            {
                                for (var j = 0; j < jsonMatchResults.Count; j++)
                                {
                                    // The ids are concatenated without a separator, the same way
                                    // FormatPrediction builds UniqueId: home "12" and away "345"
                                    // give "12345".
                                    string matchId = jsonMatchResults[j]["teams"]["home"]["id"].ToString() + jsonMatchResults[j]["teams"]["away"]["id"].ToString();
                                    if (predictions[i]["UniqueId"].ToString() == matchId)
                                    {
                                        JObject jsonScore = jsonMatchResults[j]["scores"] as JObject;
                                        JObject row = predictions[i] as JObject;
                                        // An existing Score is overwritten, so each run refreshes
                                        // the scores. Because of the break, the first schedule
                                        // entry with an equal id wins.
                                        if (!row.ContainsKey("Score"))
                                            row.Add("Score", jsonScore);
                                        else
                                            row["Score"] = jsonScore;
                                        predictions[i] = row;
                                        break;
                                    }
                                }
                            }
                        }                                 
                        // The file is rewritten even when no row matched. Rows without a match
                        // keep their earlier Score or have none.
                        File.WriteAllText(file, predictions.ToString());
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        #region Views prediction
        /// <summary>
        /// The interactive mode has two loops. The outer loop asks how many days to offer, and the
        /// inner loop asks for a date index and predicts that date. Typing exit at the date prompt
        /// leaves the inner loop, and coupons are then built from this round's PredictionPerDay.
        /// </summary>
        static void GeneratePerDay()
        {
            // These weights differ from those in GenerateAllDays. The configuration's ToString
            // becomes part of the prediction file name below.
            PredictionConfiguration predictionConfiguration = new PredictionConfiguration(43, 25, 22, 5, 5, 15, 20, 3);
            predictionConfiguration.PredictionDifference = new PredictionDifference(15.7, 6.9, 2.9);
            predictionConfiguration.NumberOfHeadtohead = 4;
            predictionConfiguration.NumberOfLastMatch = 4;

            string date = "";
            while (date != ExitCmd)
            {
                // The dictionary is reset on each outer pass, so coupons only cover dates chosen
                // in this round. AllPrediction is not reset here and keeps growing.
                PredictionPerDay = new Dictionary<string, List<Dictionary<string, SoccerLeagueMatchPrediction>>>();
                int getDaysToPredict = 0;
                Console.WriteLine("Enter number of days: ");
                // The date variable first holds the day-count input and is later overwritten by
                // the selected date text. The outer condition therefore only sees "exit" when it
                // is typed at this prompt. A null from ReadLine, meaning end of input, counts as
                // exit.
                date = Console.ReadLine() ?? ExitCmd;
                // Text that does not parse, zero or a negative number leaves getDaysToPredict at 0
                // or below and skips the date menu. GenerateMatchCoupons still runs but finds the
                // freshly emptied dictionary.
                int.TryParse(date, out getDaysToPredict);
                if (getDaysToPredict > 0)
                {
                    string dateCmd = "";
                    while (dateCmd != ExitCmd)
                    {
                        string dates = "";
                        #region Select Date  
                        // The menu is rebuilt from the current clock on each inner pass, and index
                        // 0 is today. For example, 3 offers 0 for today, 1 for tomorrow and 2 for
                        // the day after.
                        DateTime[] dateRages = GetNextFixtureDates(getDaysToPredict);
                        for (int i = 0; i < dateRages.Length; i++)
                        {
                            dates += i.ToString() + " - " + dateRages[i].ToString(DateFormat) + "\n";
                        }
                        Console.WriteLine("********Date********");
                        Console.WriteLine(dates);
                        Console.WriteLine("Enter Fixture Date : ");

                        int dateSelectOption = 0;
                        dateCmd = Console.ReadLine() ?? ExitCmd;
                        if (dateCmd == ExitCmd)
                        {
                            break;
                        }
                        // A failed parse leaves 0, so any text other than exit selects today. A
                        // number outside the range, such as 5 when 3 days are offered, just
                        // redisplays the menu.
                        int.TryParse(dateCmd, out dateSelectOption);
                        if (dateSelectOption < 0 || dateSelectOption > dateRages.Length - 1)
                        {
                            continue;
                        }

                        date = dateRages[dateSelectOption].ToString(DateFormat);
                        DateTime getSelectedDate;
                        if (DateTime.TryParse(date, out getSelectedDate))
                        {
                            string dumpPath = FixtureDataLocation + date.Replace("-", "_") + ".json";
                            Console.WriteLine("*******" + date + "*******");
                            // The API is contacted only when the processed fixture file is absent.
                            // Once that file exists, its figures are reused for that date.
                            if (!File.Exists(dumpPath))
                            {
                                FetchPredictionFixtureFromSoccersapi(date, predictionConfiguration);
                            }
                            // The prediction file name has no location prefix, so the file is
                            // written to the working directory.
                            RunPredition(dumpPath, date.Replace("-", "_") + "_prediction__" + predictionConfiguration.ToString() + ".json", predictionConfiguration);
                            Console.WriteLine("Done For: " + date);
                        }
                        else
                        {
                            Console.WriteLine("Invalid Date entered try again.");
                        }
                        #endregion
                    }
                }
                // This runs after every outer pass, including the final one where exit was typed.
                // With 2 per day, each combined coupon takes up to three rows per day; see the
                // window trace in GenerateMatchCoupons.
                GenerateMatchCoupons(2, 10, 2);                
            }
        }
        /// <summary>
        /// Every prediction from every RunPredition call in the process is appended here, and the
        /// collection is never cleared. GenerateAllDays writes its entire contents to the dump
        /// file.
        /// </summary>
        static List<Dictionary<string, SoccerLeagueMatchPrediction>> AllPrediction = new List<Dictionary<string, SoccerLeagueMatchPrediction>>();
        /// <summary>
        /// This non-interactive mode predicts only today, because GetNextFixtureDates(1) returns a
        /// single date. It then writes the accumulated predictions to today's .prediction file,
        /// which UpdateResult later fills with scores.
        /// </summary>
        static void GenerateAllDays()
        {
            PredictionConfiguration predictionConfiguration = new PredictionConfiguration(40, 30, 20, 7, 5, 15, 20, 3);
            predictionConfiguration.PredictionDifference = new PredictionDifference(15.7, 6.9, 2.9);
            predictionConfiguration.NumberOfHeadtohead = 4;
            predictionConfiguration.NumberOfLastMatch = 4;



            string date = "";

            PredictionPerDay = new Dictionary<string, List<Dictionary<string, SoccerLeagueMatchPrediction>>>();

            DateTime[] dateRages = GetNextFixtureDates(1);

            for (int d = 0; d < dateRages.Length; d++)
            {
                Console.WriteLine("********Date********");
                Console.WriteLine(dateRages[d].ToString(DateFormat));


                date = dateRages[d].ToString(DateFormat);


                string dumpPath = FixtureDataLocation + date.Replace("-", "_") + ".json";
                Console.WriteLine("*******" + date + "*******");
                if (!File.Exists(dumpPath))
                {
                    FetchPredictionFixtureFromSoccersapi(date, predictionConfiguration);
                }
                RunPredition(dumpPath, date.Replace("-", "_") + "_prediction__" + predictionConfiguration.ToString() + ".json", predictionConfiguration);


                // The dump is rewritten after each date with all predictions so far, sorted by
                // match time with the newest first. With one date it is written once.
                if (AllPrediction.Count > 0)
                {
                    JArray list = new JArray();
                    foreach (var prediction in AllPrediction)
                    {
                        list.Add(FormatPrediction(prediction));
                    }

                    if (list.Count > 0)
                    {
                        // The Date field holds the Team.MatchTime that FormatPrediction stored, so
                        // the cast reads the shifted kickoff time.
                        list = new JArray(list.OrderByDescending(obj => (DateTime)obj["Date"]));
                        File.WriteAllText(DumpLocation, list.ToString());
                        if (File.Exists(DumpLocation))
                        {
                            Console.WriteLine(DumpLocation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The method returns days consecutive values starting at DateTime.Now and keeps the time
        /// of day. For example, 3 gives now, now plus one day and now plus two days, and 0 gives an
        /// empty array.
        /// </summary>
        static DateTime[] GetNextFixtureDates(int days)
        {
            DateTime[] dateRages = new DateTime[days];
            var currentDateTime = DateTime.Now;
            for (int i = 0; i < days; i++)
            {
                dateRages[i] = currentDateTime.AddDays(i);
            }
            return dateRages;
        }
        #endregion
        #region Prediction calculation generate file
        /// <summary>
        /// RunPredition loads the processed fixtures, runs each Match's prediction and writes the
        /// formatted array to distinationDataPath. It appends every result to AllPrediction and
        /// stores the day's list in PredictionPerDay under sourceDataPath. If the source file is
        /// missing, nothing is written and no entry is added.
        /// </summary>
        static void RunPredition(string sourceDataPath, string distinationDataPath, PredictionConfiguration predictionConfiguration)
        {

            var matches = LoadFixtureData(sourceDataPath);
            JArray list = new JArray();
            List<Dictionary<string, SoccerLeagueMatchPrediction>> resultPerDay = new List<Dictionary<string, SoccerLeagueMatchPrediction>>();
            foreach (Match match in matches)
            {
                var prediction = match.RunPrediction(predictionConfiguration);
                JObject json = FormatPrediction(prediction);
                list.Add(json);
                resultPerDay.Add(prediction);
                AllPrediction.Add(prediction);
            }

            if (list.Count > 0)
            {
                File.WriteAllText(distinationDataPath, list.ToString());
                if (File.Exists(distinationDataPath))
                {
                    Console.WriteLine("Processed: " + sourceDataPath);
                    Console.WriteLine("Saved Processed Data : " + distinationDataPath);
                }
            }

            if (resultPerDay.Count > 0)
            {
                // Entries are keyed by source path, so predicting the same date twice replaces the
                // earlier list instead of duplicating it. AllPrediction still receives both
                // copies.
                if (!PredictionPerDay.ContainsKey(sourceDataPath))
                    PredictionPerDay.Add(sourceDataPath, resultPerDay);
                else
                    PredictionPerDay[sourceDataPath] = resultPerDay;
            }
        }
        /// <summary>
        /// The method expects the keys "HomeTeam" and "AwayTeam". It flattens a prediction into the
        /// row shape that the dump file, the coupons and UpdateResult read, in particular UniqueId,
        /// Date and Percentage.
        /// </summary>
        static JObject FormatPrediction(Dictionary<string, SoccerLeagueMatchPrediction> prediction)
        {
            JObject rowData = new JObject();
            rowData.Add("Country", prediction["HomeTeam"].Team.CountryName);
            rowData.Add("League", prediction["HomeTeam"].Team.LeagueName);
            // The text takes the form "Home (homeTotal homeLabel) - (awayLabel awayTotal) Away",
            // with the away figures in mirrored order.
            rowData.Add("Prediction", prediction["HomeTeam"].Team.Name + string.Format(" ({0} {1}) - ({2} {3}) ", prediction["HomeTeam"].TotalPerecentage, prediction["HomeTeam"].PredictionDifference.GetLabel, prediction["AwayTeam"].PredictionDifference.GetLabel, prediction["AwayTeam"].TotalPerecentage) + prediction["AwayTeam"].Team.Name);
            // The home label wins when both labels are non-empty. When both are empty, the two
            // PredictionLabel keys are left out of the row entirely.
            if (!string.IsNullOrEmpty(prediction["HomeTeam"].PredictionDifference.GetLabel))
            {
                rowData.Add("PredictionLabel", prediction["HomeTeam"].PredictionDifference.GetLabel);
                rowData.Add("PredictionLabelFull", prediction["HomeTeam"].Team.Name + " " + prediction["HomeTeam"].PredictionDifference.GetLabel);
            }
            else if (!string.IsNullOrEmpty(prediction["AwayTeam"].PredictionDifference.GetLabel))
            {
                rowData.Add("PredictionLabel", prediction["AwayTeam"].PredictionDifference.GetLabel);
                rowData.Add("PredictionLabelFull", prediction["AwayTeam"].Team.Name + " " + prediction["AwayTeam"].PredictionDifference.GetLabel);
            }

            // Percentage comes from the team with the larger TotalPerecentage, and a tie takes the
            // home value. The key is therefore always present, which the coupon sort relies on
            // when it casts the value to double.
            if (prediction["HomeTeam"].TotalPerecentage > prediction["AwayTeam"].TotalPerecentage)
            {
                rowData.Add("Percentage", prediction["HomeTeam"].PredictionDifference.Percentage);
            }
            else if (prediction["HomeTeam"].TotalPerecentage < prediction["AwayTeam"].TotalPerecentage)
            {
                rowData.Add("Percentage", prediction["AwayTeam"].PredictionDifference.Percentage);
            }
            else
            {
                rowData.Add("Percentage", prediction["HomeTeam"].PredictionDifference.Percentage);
            }
            rowData.Add("Date", prediction["HomeTeam"].Team.MatchTime);
            // The id is built as home id followed by away id, exactly as UpdateResult builds
            // matchId, so the two must stay in step.
            rowData.Add("UniqueId", prediction["HomeTeam"].Team.Id + prediction["AwayTeam"].Team.Id);
            rowData.Add("HomeTeam", prediction["HomeTeam"].ToJson());
            rowData.Add("AwayTeam", prediction["AwayTeam"].ToJson());
            // The contribution figures are read from the away side's configuration object.
            rowData.Add("PredictionContribution", prediction["AwayTeam"].PredictionConfiguration.ToJson());
            return rowData;
        }
        #endregion
        #region Data API
        /// <summary>
        /// The method reads the day's schedule and turns each not-started match into a pair of
        /// Teams. It adds league standing, recent form and head-to-head points to each Team and
        /// writes the processed fixture file that LoadFixtureData reads. Each API response is
        /// cached in its own file and reused on later calls.
        /// </summary>
        static void FetchPredictionFixtureFromSoccersapi(string date, PredictionConfiguration predictionConfiguration)
        {
            if (!string.IsNullOrEmpty(date))
            {
                List<Match> matches = new List<Match>();
                string data = "";
                // The raw schedule cache ends in _data.json. It is a separate file from the
                // processed .json written at the end, which is the file the callers check.
                string dumpPath = FixtureDataLocation + date.Replace("-", "_") + "_data.json";
                if (File.Exists(dumpPath))
                {
                    data = File.ReadAllText(dumpPath);
                }
                else
                {
                    data = GetData(SoccersapiUrl + "fixtures/?user=" + Username + "&token=" + Token + "&t=schedule&d=" + date);
                }
                if (!string.IsNullOrEmpty(data))
                {
                    // The payload is written back even when it was just read from this cache.
                    File.WriteAllText(dumpPath, data);
                    JObject jsonData = JObject.Parse(data);
                    var jsonMatches = jsonData["data"] as JArray;
                    // Standings are cached per season for this call, so matches from the same
                    // season parse them only once. Only successful loads are stored, so a season
                    // that failed is requested again for its next match.
                    Dictionary<string, JObject> standingsDataCache = new Dictionary<string, JObject>();
                    if (jsonMatches != null)
                    {
                        foreach (JToken match in jsonMatches)
                        {
                            // Only status "notstarted" is kept, compared case-insensitively. Other
                            // matches never reach the processed file.
                            if (match["status_name"].ToString().ToLower() != "notstarted") continue;
                            string leagueName = match["group_name"].ToString();
                            string leagueSeasonId = match["season_id"].ToString();
                            // An empty or unparseable time leaves the DateTime default, which is
                            // still shifted by two hours below.
                            DateTime matchTime = new DateTime();
                            if (!string.IsNullOrEmpty(match["time"]["datetime"].ToString()))
                                DateTime.TryParse(match["time"]["datetime"].ToString(), out matchTime);
                            Team homeTeam = new Team(match["teams"]["home"]["id"].ToString(), match["teams"]["home"]["name"].ToString());
                            Team awayTeam = new Team(match["teams"]["away"]["id"].ToString(), match["teams"]["away"]["name"].ToString());
                            homeTeam.TeamFlag = match["teams"]["home"]["img"].ToString();
                            awayTeam.TeamFlag = match["teams"]["away"]["img"].ToString();
                            awayTeam.LeagueName = leagueName;
                            homeTeam.LeagueName = leagueName;
                            // Both teams carry the same match time, two hours later than the value
                            // read from the API.
                            awayTeam.MatchTime = matchTime.AddHours(2);
                            homeTeam.MatchTime = matchTime.AddHours(2);
                            // Country name and flag are read once from the league object and
                            // copied to the home team.
                            awayTeam.CountryName = match["league"]["country_name"].ToString();
                            awayTeam.CountryFlag = match["league"]["country_flag"].ToString();

                            homeTeam.CountryName = awayTeam.CountryName;
                            homeTeam.CountryFlag = awayTeam.CountryFlag;

                            homeTeam.IsHome = true;




                            //Get league Rank 
                            JObject jsonDataStanding = null;
                            if (standingsDataCache.ContainsKey(leagueSeasonId))
                            {
                                jsonDataStanding = standingsDataCache[leagueSeasonId];
                            }
                            else
                            {
                                // The date is part of the cache name, so the same season's
                                // standings are downloaded again for each new date.
                                string dumpStandingPath = StandingDataLocation + date.Replace("-", "_") + "_standing_" + leagueSeasonId + ".json";
                                if (File.Exists(dumpStandingPath))
                                {
                                    // The data variable is reused here and holds standings text
                                    // from now on. It later holds the head-to-head text.
                                    data = File.ReadAllText(dumpStandingPath);
                                }
                                else
                                {
                                    data = GetData(SoccersapiUrl + "leagues/?user=" + Username + "&token=" + Token + "&t=standings&season_id=" + leagueSeasonId);
                                    if (!string.IsNullOrEmpty(data))
                                        File.WriteAllText(dumpStandingPath, data);
                                }

                                if (!string.IsNullOrEmpty(data))
                                {
                                    jsonDataStanding = JObject.Parse(data);
                                    standingsDataCache[leagueSeasonId] = jsonDataStanding;
                                }
                            }
                            // Everything that follows, including matches.Add, sits inside this
                            // check. A match whose standings cannot be loaded is left out of the
                            // processed file.
                            if (jsonDataStanding != null)
                            {
                                // The league size is the number of top-level entries in the
                                // standings array.
                                homeTeam.NumberOfTeamsInTheLeague = jsonDataStanding["data"]["standings"].ToArray().Count();
                                awayTeam.NumberOfTeamsInTheLeague = jsonDataStanding["data"]["standings"].ToArray().Count();







                                foreach (var standingMatch in jsonDataStanding["data"]["standings"].ToArray())
                                {
                                    var standingRow = standingMatch;
                                    // An entry may itself be an array, as in a grouped table. In
                                    // that case only its first row is compared.
                                    JArray tableArray = standingRow as JArray;
                                    if (tableArray != null && tableArray.Count > 0)
                                        standingRow = tableArray[0];

                                    // Each row is tested against both team ids, and a row that
                                    // matches neither is ignored.
                                    if (standingRow["team_id"].ToString() == homeTeam.Id)
                                    {
                                        homeTeam.LeaguePoints = (int)standingRow["overall"]["points"];
                                        homeTeam.LeaguePosition = (int)standingRow["overall"]["position"];
                                        string homeRecentForm = standingRow["recent_form"].ToString();
                                        // Letters are read case-insensitively: w adds 2, d adds 3
                                        // and l adds 5 to LastMatchPoints. Any other character
                                        // adds nothing but still counts toward the limit. For
                                        // example, "WLDWW" with NumberOfLastMatch 4 gives
                                        // 2+5+3+2=12. If NumberOfLastMatch is 0 or less, the break
                                        // never fires and every letter counts.
                                        for (int ir = 0; ir < homeRecentForm.Length; ir++)
                                        {
                                            string formLetter = homeRecentForm[ir].ToString();
                                            if (formLetter.ToLower() == "w")
                                                homeTeam.LastMatchPoints += 2;
                                            else if (formLetter.ToLower() == "d")
                                                homeTeam.LastMatchPoints += 3;
                                            else if (formLetter.ToLower() == "l")
                                                homeTeam.LastMatchPoints += 5;
                                            if (ir == (predictionConfiguration.NumberOfLastMatch - 1)) break;

                                        }



                                    }
                                    else if (standingRow["team_id"].ToString() == awayTeam.Id)
                                    {
                                        // The away team follows the same standing and form rules
                                        // as the home team.
                                        awayTeam.LeaguePoints = (int)standingRow["overall"]["points"];
                                        awayTeam.LeaguePosition = (int)standingRow["overall"]["position"];
                                        string awayRecentForm = standingRow["recent_form"].ToString();
                                        for (int ir = 0; ir < awayRecentForm.Length; ir++)
                                        {
                                            string formLetter = awayRecentForm[ir].ToString();
                                            if (formLetter.ToLower() == "w")
                                                awayTeam.LastMatchPoints += 2;
                                            else if (formLetter.ToLower() == "d")
                                                awayTeam.LastMatchPoints += 3;
                                            else if (formLetter.ToLower() == "l")
                                                awayTeam.LastMatchPoints += 5;
                                            if (ir == (predictionConfiguration.NumberOfLastMatch - 1)) break;
                                        }
                                    }
                                }


                                //Get average headtohead point
                                if (predictionConfiguration.NumberOfHeadtohead > 0)
                                {
                                    // The date and the home id are joined without a separator, for
                                    // example yyyy_MM_dd12_345_h2h_data.json for ids 12 and 345.
                                    dumpPath = H2HDataLocation + date.Replace("-", "_") + homeTeam.Id + "_" + awayTeam.Id + "_h2h_data.json";
                                    if (File.Exists(dumpPath))
                                    {
                                        data = File.ReadAllText(dumpPath);
                                    }
                                    else
                                    {
                                        data = GetData(SoccersapiUrl + "h2h/?user=" + Username + "&token=" + Token + "&t=teams&team1=" + homeTeam.Id + "&team2=" + awayTeam.Id);
                                    }
                                    if (!string.IsNullOrEmpty(data))
                                    {
                                        File.WriteAllText(dumpPath, data);
                                        JObject json = JObject.Parse(data);
                                        if (json.ContainsKey("data"))
                                        {
                                            // The null-conditional reads make a missing h2h array
                                            // skip scoring, and both teams keep their head-to-head
                                            // points unchanged.
                                            JArray jsonH2H = json["data"]?["h2h"] as JArray;
                                            if (jsonH2H != null)
                                            {
                                                for (int i = 0; i < jsonH2H.Count; i++)
                                                {
                                                    string dataHomeID = jsonH2H[i]["teams"]?["home"]?["id"]?.ToString();
                                                    string dataAwayID = jsonH2H[i]["teams"]?["away"]?["id"]?.ToString();
                                                    string dataScore = jsonH2H[i]["ft_score"]?.ToString();
                                                    // "2-1" splits into ["2","1"], and the first number
                                                    // is the goals of the side listed as home in that
                                                    // record.
                                                    string[] scores = dataScore.Split(new char[] { '-' });

                                                    // When the home side of the record wins, 5 goes to
                                                    // whichever of our two teams played home in that
                                                    // record. For example, "2-1" where the record's home
                                                    // id equals awayTeam.Id credits awayTeam.
                                                    if (!string.IsNullOrEmpty(scores[0]) && int.Parse(scores[0]) > int.Parse(scores[1]))
                                                    {
                                                        if (homeTeam.Id == dataHomeID)
                                                        {
                                                            homeTeam.HeadtoheadPoints += 5;
                                                        }
                                                        else if (awayTeam.Id == dataHomeID)
                                                        {
                                                            awayTeam.HeadtoheadPoints += 5;
                                                        }
                                                    }
                                                    else if (!string.IsNullOrEmpty(scores[0]) && int.Parse(scores[0]) < int.Parse(scores[1]))
                                                    {
                                                        // When the away side of the record wins, 5 goes to
                                                        // whichever of our teams appears in that record's
                                                        // away slot.
                                                        if (homeTeam.Id == dataAwayID)
                                                        {
                                                            homeTeam.HeadtoheadPoints += 5;
                                                        }
                                                        else if (awayTeam.Id == dataAwayID)
                                                        {
                                                            awayTeam.HeadtoheadPoints += 5;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A draw, or an empty first score, gives each team 1
                                                        // point.
                                                        homeTeam.HeadtoheadPoints++;
                                                        awayTeam.HeadtoheadPoints++;
                                                    }

                                                    // Only the first NumberOfHeadtohead records, in API
                                                    // order, are scored.
                                                    if (i == predictionConfiguration.NumberOfHeadtohead - 1)
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                }

                                // A Match is added only after the standings, form and head-to-head
                                // steps have all updated both teams.
                                matches.Add(new Match(homeTeam, awayTeam));
                            }
                        }
                    }
                }
                if (matches.Count > 0)
                {
                    JArray matchList = new JArray();
                    foreach (Match match in matches)
                    {
                        matchList.Add(match.ToJson());
                    }
                    if (matchList.Count > 0)
                    {
                        // This path is the same processed file that the callers check. It is
                        // written only when at least one match was kept; otherwise a later run
                        // tries again, though it reuses the raw schedule cache.
                        File.WriteAllText(FixtureDataLocation + date.Replace("-", "_") + ".json", matchList.ToString());
                    }
                }
            }
        }
        static void UpdatePredictionResult(DateTime date, PredictionConfiguration predictionConfiguration)
        {

        }
        #endregion
        #region Cache file data processing for prediction 
        /// <summary>
        /// LoadFixtureData rebuilds Team pairs from the processed fixture file by reading the keys
        /// the fetch step wrote. A missing file or an empty array returns an empty list. There is
        /// no error handling, so malformed JSON or a missing key raises an exception in the caller.
        /// </summary>
        static List<Match> LoadFixtureData(string path)
        {
            List<Match> matches = new List<Match>();

            if (File.Exists(path))
            {
                JArray json = JArray.Parse(File.ReadAllText(path));
                if (json.Count > 0)
                {
                    foreach (JToken o in json)
                    {
                        Team homeTeam = new Team(o["HomeTeam"]["Id"].ToString(), o["HomeTeam"]["Name"].ToString());
                        Team awayTeam = new Team(o["AwayTeam"]["Id"].ToString(), o["AwayTeam"]["Name"].ToString());

                        homeTeam.CountryName = o["HomeTeam"]["CountryName"].ToString();
                        homeTeam.LeagueName = o["HomeTeam"]["LeagueName"].ToString();
                        homeTeam.CountryFlag = o["HomeTeam"]["CountryFlag"].ToString();
                        homeTeam.TeamFlag = o["HomeTeam"]["TeamFlag"].ToString();
                        // LeaguePoints is read as decimal here, while the fetch step assigned it
                        // from an int.
                        homeTeam.LeaguePoints = (decimal)o["HomeTeam"]["LeaguePoints"];
                        homeTeam.LeaguePosition = (int)o["HomeTeam"]["LeaguePosition"];
                        homeTeam.LastMatchPoints = (int)o["HomeTeam"]["LastMatchPoints"];
                        homeTeam.HeadtoheadPoints = (int)o["HomeTeam"]["HeadtoheadPoints"];
                        homeTeam.NumberOfTeamsInTheLeague = (int)o["HomeTeam"]["NumberOfTeamsInTheLeague"];
                        homeTeam.IsHome = (bool)o["HomeTeam"]["IsHome"];
                        homeTeam.MatchTime = (DateTime)o["HomeTeam"]["MatchTime"];

                        awayTeam.CountryName = o["AwayTeam"]["CountryName"].ToString();
                        awayTeam.LeagueName = o["AwayTeam"]["LeagueName"].ToString();
                        awayTeam.CountryFlag = o["AwayTeam"]["CountryFlag"].ToString();
                        awayTeam.TeamFlag = o["AwayTeam"]["TeamFlag"].ToString();
                        awayTeam.LeaguePoints = (decimal)o["AwayTeam"]["LeaguePoints"];
                        awayTeam.LeaguePosition = (int)o["AwayTeam"]["LeaguePosition"];
                        awayTeam.LastMatchPoints = (int)o["AwayTeam"]["LastMatchPoints"];
                        awayTeam.HeadtoheadPoints = (int)o["AwayTeam"]["HeadtoheadPoints"];
                        awayTeam.NumberOfTeamsInTheLeague = (int)o["AwayTeam"]["NumberOfTeamsInTheLeague"];
                        awayTeam.IsHome = (bool)o["AwayTeam"]["IsHome"];
                        awayTeam.MatchTime = (DateTime)o["AwayTeam"]["MatchTime"];
                        matches.Add(new Match(homeTeam, awayTeam));



                    }
                }
            }

            return matches;
        }


        #endregion
        #region Prediction coupon generation
        /// <summary>
        /// The key is the processed fixture file path and the value is that day's predictions.
        /// RunPredition fills it, coupon generation reads it, and both modes reset it.
        /// </summary>
        static Dictionary<string, List<Dictionary<string, SoccerLeagueMatchPrediction>>> PredictionPerDay = new Dictionary<string, List<Dictionary<string, SoccerLeagueMatchPrediction>>>();

        static void GenerateMatchCoupons()
        {
            if (PredictionPerDay.Count > 0)
            {
                foreach (var singlePreditionInADay in PredictionPerDay)
                {
                    JArray list = new JArray();
                    foreach (var listSinglePreditionInADay in singlePreditionInADay.Value)
                    {
                        if (listSinglePreditionInADay["HomeTeam"].PredictionDifference.Percentage > 150)
                        {
                            list.Add(FormatPrediction(listSinglePreditionInADay));
                        }
                        else if (listSinglePreditionInADay["AwayTeam"].PredictionDifference.Percentage > 180)
                        {
                            list.Add(FormatPrediction(listSinglePreditionInADay));
                        }
                    }

                    if (list.Count > 0)
                    {
                        // Coupon files are written to the working directory, named after the file
                        // name of the source path key.
                        File.WriteAllText("coupon_" + Path.GetFileName(singlePreditionInADay.Key), list.ToString());
                        if (File.Exists("coupon_" + Path.GetFileName(singlePreditionInADay.Key)))
                        {
                            Console.WriteLine("coupon_" + Path.GetFileName(singlePreditionInADay.Key));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The method writes one coupon file per day with the selected predictions. It then writes
        /// combined "s_" coupons that take a window of rows from every day on each pass.
        /// </summary>
        static void GenerateMatchCoupons(int numberOfMatchesPerDay, int numberOfMatchesPerCoupons, int numberOfSameLeagueMatchPerCoupon)
        {
            if (PredictionPerDay.Count > 0)
            {
                // This holds one inner array per day that had selections, each ordered by
                // Percentage with the highest first.
                JArray allMatchPredcitionPerDay = new JArray();
                int amountOfMatches = 0;
                foreach (var singlePreditionInADay in PredictionPerDay)
                {
                    JArray list = new JArray();
                    foreach (var listSinglePreditionInADay in singlePreditionInADay.Value)
                    {
                        if (PredictionSelectCheck(listSinglePreditionInADay))
                        {
                            list.Add(FormatPrediction(listSinglePreditionInADay));
                            // This counts selections across all days, and the count bounds the
                            // window loop below.
                            amountOfMatches++;
                        }
                    }
                    if (list.Count > 0)
                    {
                        list = new JArray(list.OrderByDescending(obj => (double)obj["Percentage"]));
                        allMatchPredcitionPerDay.Add(list);
                        // For example, the key ".../yyyy_MM_dd.json" gives coupon_yyyy_MM_dd.json
                        // in the working directory.
                        File.WriteAllText("coupon_" + Path.GetFileName(singlePreditionInADay.Key), list.ToString());
                        if (File.Exists("coupon_" + Path.GetFileName(singlePreditionInADay.Key)))
                        {
                            Console.WriteLine("coupon_" + Path.GetFileName(singlePreditionInADay.Key));
                        }
                    }
                }

                if (allMatchPredcitionPerDay.Count > 0)
                {

                    int index = 0;
                    List<string> dataIds = new List<string>();
                    // The loop runs while index is at most amountOfMatches and steps by
                    // numberOfMatchesPerDay, which must be positive or the loop never ends. For
                    // example, 5 selections with a step of 2 give the indexes 0, 2 and 4.
                    while (!(amountOfMatches < index))
                    {
                        JArray list = new JArray();
                        for (int i = 0; i < allMatchPredcitionPerDay.Count; i++)
                        {
                            JArray array = allMatchPredcitionPerDay[i] as JArray;
                            if (array != null)
                            {
                                int numberOfMatches = 0;
                                if (index < array.Count)
                                {
                                    // The counter starts at 0 and is checked after each add, so a
                                    // window visits numberOfMatchesPerDay+1 positions. With 2,
                                    // index 0 visits positions 0, 1 and 2, and the pass from index
                                    // 2 skips position 2 because it is already taken.
                                    for (int position = index; position < array.Count; position++)
                                    {
                                        string id = array[position]["UniqueId"].ToString();
                                        // dataIds is shared across all passes and days, so each
                                        // UniqueId lands in at most one s_ file.
                                        if (!dataIds.Any(x => x == id))
                                        {
                                            list.Add(array[position]);
                                            dataIds.Add(id);
                                        }

                                        if (numberOfMatches == numberOfMatchesPerDay) break;
                                        numberOfMatches++;
                                    }
                                }
                            }
                        }

                        if (list.Count > 0)
                        {
                            // Rows are ordered by kickoff, earliest first, and the file is named
                            // by index, as in s_0_coupon.json and s_2_coupon.json. A pass with no
                            // rows writes nothing, so the numbering can have gaps.
                            list = new JArray(list.OrderBy(obj => (DateTime)obj["Date"]));
                            File.WriteAllText("s_" + index + "_coupon.json", list.ToString());
                        }
                        index += numberOfMatchesPerDay;
                    }

                }
            }
        }
        static JArray GetNextFromArray(JArray days, int index, int numberOfElement)
        {
            JArray list = new JArray();
            for (int i = 0; i < days.Count; i++)
            {
                JArray array = days[i] as JArray;
                if (array != null)
                {
                    int element = 0;
                    if (index < array.Count)
                    {
                        for (int position = index; position < array.Count; position++)
                        {
                            list.Add(array[position]);
                            if (element == numberOfElement) break;
                            element++;
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// This is the single test that decides whether a prediction is eligible for a coupon, and
        /// it delegates to WindDrawSelection.
        /// </summary>
        static bool PredictionSelectCheck(Dictionary<string, SoccerLeagueMatchPrediction> prediction)
        {
            return WindDrawSelection(prediction);
        }
        static bool WinSelection(Dictionary<string, SoccerLeagueMatchPrediction> prediction)
        {
            if (prediction["HomeTeam"].PredictionDifference.Percentage > 80 || prediction["AwayTeam"].PredictionDifference.Percentage > 80)
            {
                decimal leagueRank = Math.Abs(prediction["HomeTeam"].GetLeaguePositionPerecentage() - Math.Abs(prediction["AwayTeam"].GetLeaguePositionPerecentage()));
                if (leagueRank >= 7)
                {
                    decimal leaguePoint = Math.Abs(prediction["HomeTeam"].GetLeaguePointPerecentage() - Math.Abs(prediction["AwayTeam"].GetLeaguePointPerecentage()));
                    if (leaguePoint >= 10)
                    {
                        decimal lastMath = Math.Abs(prediction["HomeTeam"].GetLastGamesPerecentage() - Math.Abs(prediction["AwayTeam"].GetLastGamesPerecentage()));
                        if (lastMath >= 3)
                        {
                            decimal headTohead = Math.Abs(prediction["HomeTeam"].GetLastHeadtoheadPerecentage() - Math.Abs(prediction["AwayTeam"].GetLastHeadtoheadPerecentage()));
                            if (headTohead >= 1)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The test is strict: the home PredictionDifference.Percentage must be above 110, or the
        /// away one above 150. For example, home 110 with away 160 is selected through the away
        /// test.
        /// </summary>
        static bool WindDrawSelection(Dictionary<string, SoccerLeagueMatchPrediction> prediction)
        {
            if (prediction["HomeTeam"].PredictionDifference.Percentage > 110)
            {
                return true;
            }
            else if (prediction["AwayTeam"].PredictionDifference.Percentage > 150)
            {
                return true;
            }
            return false;
        }



        #endregion
    }
}
