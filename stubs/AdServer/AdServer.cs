// Stand-in for the ad server DraleRel talks to (the ad service is not rebuilt). It answers the
// library's requests (config, new, ads, will_play_ad, report_ad) with plain JSON built from its own
// placement and ad list, serves each ad's video file (a few bytes: nothing is played here) and keeps
// every request it receives: Received in the program, GET /reports for the report_ad ones.
// Start: dotnet run --project stubs/AdServer -- PORT   (listens on http://127.0.0.1:PORT/)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public sealed class AdServer : IDisposable
{
    public sealed class ServerPlacement
    {
        public string Id, ReferenceId;
        public bool IsAutoCached, IsIncentivized;
    }

    /// <summary>A request received: its path and its JSON body (null when it had none).</summary>
    public sealed class Request
    {
        public string Path;
        public JsonNode Body;
    }

    public readonly List<ServerPlacement> Placements = new List<ServerPlacement>
    {
        new ServerPlacement { Id = "1", ReferenceId = "rewarded", IsIncentivized = true },
        new ServerPlacement { Id = "2", ReferenceId = "interstitial", IsAutoCached = true },
    };
    public readonly List<string> Ads = new List<string> { "croc-run", "jungle-jump" };
    public int RefreshTime = 3600;
    public readonly List<Request> Received = new List<Request>();
    public readonly string BaseUrl;
    readonly HttpListener listener = new HttpListener();
    int served;

    public AdServer(int port)
    {
        BaseUrl = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(BaseUrl + "/");
        listener.Start();
        new Thread(Listen) { IsBackground = true }.Start();
    }

    public List<JsonNode> Reports
    {
        get { lock (Received) return Received.Where(r => r.Path == "/report_ad").Select(r => r.Body).ToList(); }
    }

    public void Dispose()
    {
        listener.Close();
    }

    void Listen()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    // The client went away, or the server stopped, while it was answered.
                }
            });
        }
    }

    void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath, text;
        using (var reader = new System.IO.StreamReader(context.Request.InputStream))
            text = reader.ReadToEnd();
        JsonNode body = null;
        try
        {
            body = text.Length > 0 ? JsonNode.Parse(text) : null;
        }
        catch (Exception) { }
        lock (Received)
            Received.Add(new Request { Path = path, Body = body });

        int status = 200;
        byte[] answer;
        string type = "application/json";
        if (path.StartsWith("/assets/"))
        {
            answer = Encoding.UTF8.GetBytes("stand-in video " + path.Substring(8));
            type = "video/mp4";
        }
        else if (path == "/reports")
            answer = Encoding.UTF8.GetBytes(new JsonArray(Reports.Select(r => r == null ? null : r.DeepClone()).ToArray()).ToJsonString());
        else if (path == "/config" && string.IsNullOrEmpty((string)body?["app"]?["id"]))
        {
            status = 400;
            answer = Encoding.UTF8.GetBytes("app[id] is missing");
        }
        else
        {
            JsonNode reply = Reply(path, body);
            status = reply == null ? 404 : 200;
            answer = Encoding.UTF8.GetBytes(reply == null ? "not found" : reply.ToJsonString());
        }
        context.Response.StatusCode = status;
        context.Response.ContentType = type;
        context.Response.OutputStream.Write(answer, 0, answer.Length);
        context.Response.Close();
    }

    JsonNode Reply(string path, JsonNode body)
    {
        switch (path)
        {
            case "/config":
                string vduid = (string)body?["device"]?["ext"]?["zenteza"]?["windows"]?["vduid"];
                return new JsonObject
                {
                    ["config"] = new JsonObject { ["refresh_time"] = RefreshTime },
                    ["will_play_ad"] = new JsonObject { ["enabled"] = true, ["request_timeout"] = 2000 },
                    ["playback"] = new JsonObject { ["buffer_timeout"] = 3000 },
                    ["endpoints"] = new JsonObject
                    {
                        ["new"] = BaseUrl + "/new",
                        ["ads"] = BaseUrl + "/ads",
                        ["will_play_ad"] = BaseUrl + "/will_play_ad",
                        ["report_ad"] = BaseUrl + "/report_ad",
                    },
                    ["placements"] = new JsonArray(Placements.Select(p => (JsonNode)new JsonObject
                    {
                        ["id"] = p.Id,
                        ["reference_id"] = p.ReferenceId,
                        ["is_auto_cached"] = p.IsAutoCached,
                        ["is_incentivized"] = p.IsIncentivized,
                    }).ToArray()),
                    ["exception_reporting"] = false,
                    ["vduid"] = string.IsNullOrEmpty(vduid) ? Guid.NewGuid().ToString("N") : vduid,
                };
            case "/ads":
                // request.placements is a JSON array of reference ids, sent as a string.
                JsonArray asked = JsonNode.Parse((string)body?["request"]?["placements"] ?? "[]").AsArray();
                return new JsonObject { ["ads"] = new JsonArray(asked.Select(p => (string)p).Where(p => Placements.Any(known => known.ReferenceId == p)).Select(p => NextAd(p, false)).ToArray()) };
            case "/will_play_ad":
                // The ad may be played from the cache: it is not streamed.
                return new JsonObject { ["ads"] = new JsonArray(NextAd((string)body?["request"]?["placement"]?["reference_id"], false)) };
            case "/new":
            case "/report_ad":
                return new JsonObject();
            default:
                return null;
        }
    }

    JsonNode NextAd(string placement, bool stream)
    {
        int number = Interlocked.Increment(ref served);
        string name = Ads[number % Ads.Count];
        return new JsonObject
        {
            ["id"] = name + "-" + number,
            ["adType"] = "zenteza_local",
            ["campaign"] = name,
            ["placement"] = placement,
            ["url"] = BaseUrl + "/assets/" + name + ".mp4",
            ["expiry"] = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds(),
            ["delay"] = 0,
            ["shouldStream"] = stream,
        };
    }

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
        using (new AdServer(port))
        {
            Console.WriteLine("Ad server stand-in on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
