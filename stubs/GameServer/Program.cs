// Stand-in for the game's REST server: ad settings (GET /load) and Facebook friends' scores (POST /score, /fbscores), on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

// Handles one request at a time and keeps scores only in memory. Weekly scores are zeroed on the
// first request after each reset passes. /fbscores leaves out unknown ids and repeated ids. Any
// parse or lookup failure answers 400 with the exception message.
string port = args.Length > 0 ? args[0] : "5055";
string adSettings = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "adsettings.json")).Trim();
var scores = new Dictionary<long, int[]>(); // id -> { best all-time, best this week }
DateTime firstReset = new DateTime(2014, 12, 28, 8, 0, 1, DateTimeKind.Utc); // a Sunday, as the game's sample nextReset
long nextReset = 0;

long Id(JsonNode n) => n.GetValueKind() == JsonValueKind.String ? long.Parse((string)n) : (long)n;
string Entry(long id) => "{\"id\":" + id + ",\"scoreGlobal\":" + scores[id][0] + ",\"scoreWeek\":" + scores[id][1] + ",\"nextReset\":" + nextReset + "}";

var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/");
while (true) {
    HttpListenerContext ctx = listener.GetContext();
    string method = ctx.Request.HttpMethod, path = ctx.Request.Url.AbsolutePath, answer;
    int code = 200;
    try {
        if (DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= nextReset) {
            foreach (int[] s in scores.Values) s[1] = 0;
            int weeks = (int)Math.Floor((DateTime.UtcNow - firstReset).TotalDays / 7) + 1;
            nextReset = new DateTimeOffset(firstReset.AddDays(7 * weeks)).ToUnixTimeSeconds();
        }
        JsonNode data = method == "POST" ? JsonNode.Parse(new StreamReader(ctx.Request.InputStream).ReadToEnd())["data"] : null;
        if (method == "GET" && path == "/load") {
            answer = adSettings;
        } else if (method == "POST" && path == "/score") {
            long id = Id(data["id"]);
            int score = (int)data["score"];
            if (!scores.ContainsKey(id)) scores[id] = new int[2];
            scores[id][0] = Math.Max(scores[id][0], score);
            scores[id][1] = Math.Max(scores[id][1], score);
            answer = Entry(id);
        } else if (method == "POST" && path == "/fbscores") {
            answer = "[" + string.Join(",", data["ids"].AsArray().Select(Id).Where(scores.ContainsKey).Distinct().Select(Entry)) + "]";
        } else {
            code = 404;
            answer = "{\"error\":\"not found\"}";
        }
    } catch (Exception e) {
        code = 400;
        answer = JsonSerializer.Serialize(new Dictionary<string, string> { ["error"] = e.Message });
    }
    Console.WriteLine(method + " " + path + " -> " + code);
    byte[] bytes = Encoding.UTF8.GetBytes(answer);
    ctx.Response.StatusCode = code;
    ctx.Response.ContentType = "application/json";
    ctx.Response.ContentLength64 = bytes.Length;
    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
    ctx.Response.Close();
}
