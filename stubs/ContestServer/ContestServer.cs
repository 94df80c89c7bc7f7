// Stand-in for the contest organiser's web service (apiv1/index.php) that ZenmeVel talks to; the real one
// cannot be had here. It answers the program's calls from the contests, works, authors, jury, prizes and votes
// of data.json, kept in memory while it runs, in the JSON shapes of src/comm/structures, and serves the images
// of works/. What one call stores, the next one reads back.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace ZenmeVel.Stubs
{
    public class ContestServer
    {
        private const int STATUS_OK = 0;
        private const int STATUS_KO = -1;
        private const string API = "/apiv1/index.php/";

        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;
        private readonly Dictionary<string, long> sessions = new Dictionary<string, long>();
        private readonly Dictionary<string, Func<NameValueCollection, HttpListenerRequest, JsonObject>> calls;

        public JsonObject State { get; }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 80;
            new ContestServer(AppContext.BaseDirectory).Start("http://+:" + port + "/");
            Console.WriteLine("Contest server stand-in listening on port " + port);
            Thread.Sleep(Timeout.Infinite);
        }

        public ContestServer(string folder)
        {
            this.folder = folder;
            State = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "data.json"))).AsObject();
            calls = new Dictionary<string, Func<NameValueCollection, HttpListenerRequest, JsonObject>>
            {
                ["getContestsInVotingPhase"] = (f, r) => Ok("contests", Copy(Rows("contests")), "idUser", sessions[f["session"]]),
                ["getContestSections"] = (f, r) => Ok("sections", Copy(Rows("sections", "idContest", f["idContest"]))),
                ["getSectionWorks"] = (f, r) => Ok("works", Copy(Rows("works", "idSection", f["idSection"]).Where(w => Is(w, "idContest", f["idContest"])))),
                ["getWorkInformation"] = WorkInformation,
                ["getAuthorInformation"] = (f, r) => One("author", Rows("authors", "id", f["authorId"])),
                ["getContestJury"] = (f, r) => Ok("members", Copy(Rows("jury", "idContest", f["idContest"]))),
                ["getContestPrizes"] = (f, r) => Ok("prizes", Copy(Rows("prizes", "idContest", f["idContest"]))),
                ["retrieveVotesInSection"] = (f, r) => Ok("votes", Copy(Rows("votes", "sectionId", f["sectionId"]))),
                ["getCuttingScore"] = (f, r) => Ok("cuttingScore", Rows("cuttingScores", "sectionId", f["sectionId"]).Select(c => (double)c["cuttingScore"]).FirstOrDefault()),
                ["updateCuttingScore"] = UpdateCuttingScore,
                ["storeVotes"] = StoreVotes,
                ["importBulkVotes"] = ImportBulkVotes,
                ["importBulkSelectedWorks"] = ImportBulkSelectedWorks,
                ["cleanVotesInSection"] = (f, r) => { Remove("votes", "sectionId", f["sectionId"]); return Ok(); },
                ["assignPrizeToWork"] = AssignPrizeToWork,
                ["removePrizesInSection"] = (f, r) => { Remove("assignedPrizes", "sectionId", f["sectionId"]); return Ok(); },
            };
        }

        public void Start(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // listener closed
                }
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("ContestServer: " + ex);
                    context.Response.StatusCode = 500;
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;

            if (request.HttpMethod == "GET" && path.StartsWith("/works/"))
            {
                string file = Path.Combine(folder, "works", Path.GetFileName(path));
                if (!File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                context.Response.ContentType = "image/jpeg";
                context.Response.OutputStream.Write(File.ReadAllBytes(file));
                return;
            }

            NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
            string call = path.StartsWith(API) ? path.Substring(API.Length) : "";
            JsonObject answer;
            if (call == "loginEntidad")
            {
                answer = Login(form);
            }
            else if (calls.ContainsKey(call) && sessions.ContainsKey(form["session"] ?? ""))
            {
                answer = calls[call](form, request);
            }
            else
            {
                answer = new JsonObject { ["status"] = STATUS_KO };
            }

            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(answer.ToJsonString()));
        }

        private JsonObject Login(NameValueCollection form)
        {
            JsonObject user = Rows("users", "username", form["usr"]).FirstOrDefault(u => (string)u["password"] == form["pwd"]);
            if (user == null)
            {
                return new JsonObject { ["status"] = STATUS_KO };
            }
            string session = Guid.NewGuid().ToString("N");
            sessions[session] = (long)user["iduser"];
            return Ok("session", session, "username", (string)user["username"], "name", (string)user["name"], "iduser", (long)user["iduser"]);
        }

        private JsonObject WorkInformation(NameValueCollection form, HttpListenerRequest request)
        {
            JsonObject answer = One("work", Rows("works", "idWork", form["idWork"]));
            if (answer["work"] is JsonObject work)
            {
                work["url"] = "http://" + request.Headers["Host"] + "/works/" + (string)work["file"];
            }
            return answer;
        }

        private JsonObject UpdateCuttingScore(NameValueCollection form, HttpListenerRequest request)
        {
            Remove("cuttingScores", "sectionId", form["sectionId"]);
            Table("cuttingScores").Add(new JsonObject
            {
                ["sectionId"] = long.Parse(form["sectionId"]),
                ["cuttingScore"] = double.Parse(form["cuttingScore"], CultureInfo.InvariantCulture)
            });
            return Ok();
        }

        private JsonObject StoreVotes(NameValueCollection form, HttpListenerRequest request)
        {
            SetVote(long.Parse(form["sectionId"]), long.Parse(form["workId"]), long.Parse(form["memberId"]),
                    double.Parse(form["vote"], CultureInfo.InvariantCulture));
            foreach (JsonObject work in Rows("works", "idWork", form["workId"]))
            {
                work["selected"] = long.Parse(form["selected"]);
            }
            return Ok();
        }

        private JsonObject ImportBulkVotes(NameValueCollection form, HttpListenerRequest request)
        {
            long sectionId = long.Parse(form["sectionId"]);
            foreach (JsonNode work in JsonNode.Parse(form["bulkData"]).AsArray())
            {
                foreach (JsonNode vote in work["Votes"].AsArray())
                {
                    SetVote(sectionId, (long)work["WorkId"], (long)vote["JuryId"], (double)vote["Vote"]);
                }
            }
            return Ok("errorMessage", "");
        }

        private JsonObject ImportBulkSelectedWorks(NameValueCollection form, HttpListenerRequest request)
        {
            HashSet<long> selected = JsonNode.Parse(form["bulkSelectedWorks"]).AsArray().Select(id => (long)id).ToHashSet();
            foreach (JsonObject work in Rows("works", "idSection", form["sectionId"]))
            {
                work["selected"] = selected.Contains((long)work["idWork"]) ? 1 : 0;
            }
            return Ok("errorMessage", "");
        }

        private JsonObject AssignPrizeToWork(NameValueCollection form, HttpListenerRequest request)
        {
            Remove("assignedPrizes", "workId", form["workId"]);
            Table("assignedPrizes").Add(new JsonObject
            {
                ["workId"] = long.Parse(form["workId"]),
                ["prizeId"] = long.Parse(form["prizeId"]),
                ["sectionId"] = long.Parse(form["sectionId"]),
                ["contestId"] = long.Parse(form["contestId"])
            });
            return Ok();
        }

        /// <summary>
        /// Replaces the vote of a jury member for a work; a vote of -1 means none.
        /// </summary>
        private void SetVote(long sectionId, long workId, long juryId, double vote)
        {
            Table("votes").RemoveAll(v => (long)v["idobra"] == workId && (long)v["idjuradovotante"] == juryId);
            if (vote != -1)
            {
                Table("votes").Add(new JsonObject { ["sectionId"] = sectionId, ["idobra"] = workId, ["idjuradovotante"] = juryId, ["voto"] = vote });
            }
        }

        private JsonArray Table(string name)
        {
            return State[name].AsArray();
        }

        private IEnumerable<JsonObject> Rows(string table, string key = null, string value = null)
        {
            return Table(table).Select(row => row.AsObject()).Where(row => key == null || Is(row, key, value)).ToList();
        }

        private static bool Is(JsonObject row, string key, string value)
        {
            return row[key]?.ToString() == value;
        }

        private void Remove(string table, string key, string value)
        {
            Table(table).RemoveAll(row => Is(row.AsObject(), key, value));
        }

        private static JsonArray Copy(IEnumerable<JsonObject> rows)
        {
            return new JsonArray(rows.Select(row => row.DeepClone()).ToArray());
        }

        /// <summary>
        /// The first row under the given member, or KO when there is none
        /// </summary>
        private static JsonObject One(string member, IEnumerable<JsonObject> rows)
        {
            JsonObject row = rows.FirstOrDefault();
            return row == null ? new JsonObject { ["status"] = STATUS_KO } : Ok(member, row.DeepClone());
        }

        private static JsonObject Ok(params object[] members)
        {
            JsonObject answer = new JsonObject { ["status"] = STATUS_OK };
            for (int i = 0; i < members.Length; i += 2)
            {
                answer[(string)members[i]] = members[i + 1] as JsonNode ?? JsonSerializer.SerializeToNode(members[i + 1]);
            }
            return answer;
        }
    }
}
