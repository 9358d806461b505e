// Stand-in for the game's level server (the address urlAWS names): not the real server, a plain
// HTTP server on 127.0.0.1 that keeps uploaded levels, thumbnails, ratings and analytics in a folder
// of its own and answers the game's requests from what it holds.
//   LevelServer <port> <folder> [page size, default 10]
// Lists reply in the game's format "guid;name;ratingSum;ratingCount;version;" per level, paged by
// the query's i (offset in levels). The folder holds the uploaded files (level{id}{version}.map,
// map{id}{version}.png), levels.txt (the published levels), analytics.txt, and picks.txt (the
// editor's picks: one map id a line, written by whoever runs the server).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace LevelServer
{
    public sealed class Level
    {
        public string Id, Name, User;
        public int Version, Downloads;
        public long Published;
        public Dictionary<string, int> Ratings = new Dictionary<string, int>();

        public int RatingSum { get { return Ratings.Values.Sum(); } }
        public double Average { get { return Ratings.Count == 0 ? 0 : (double)RatingSum / Ratings.Count; } }
    }

    public sealed class Server
    {
        static readonly Regex FileName = new Regex(@"^(level|map)[A-Za-z0-9-]+\.(map|png)$");
        readonly HttpListener listener = new HttpListener();
        readonly string folder;
        readonly int pageSize;
        readonly List<Level> levels = new List<Level>();
        readonly Random random = new Random();
        long clock;

        public Server(int port, string folder, int pageSize = 10)
        {
            this.folder = Path.GetFullPath(folder);
            this.pageSize = pageSize;
            Directory.CreateDirectory(this.folder);
            string index = Path.Combine(this.folder, "levels.txt");
            if (File.Exists(index))
            {
                foreach (string line in File.ReadAllLines(index))
                {
                    string[] fields = line.Split(';');
                    if (fields.Length < 7)
                        continue;
                    Level level = new Level { Id = fields[0], Name = fields[1], Version = int.Parse(fields[2]), User = fields[3], Published = long.Parse(fields[4]), Downloads = int.Parse(fields[5]) };
                    foreach (string rating in fields[6].Split(',', StringSplitOptions.RemoveEmptyEntries))
                        level.Ratings[rating.Split('=')[0]] = int.Parse(rating.Split('=')[1]);
                    levels.Add(level);
                    clock = Math.Max(clock, level.Published);
                }
            }
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(Answer, null);
        }

        public void Stop()
        {
            listener.Close();
        }

        void Answer(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(Answer, null);
            }
            catch (Exception)
            {
                return;
            }
            int status = 200;
            byte[] body = new byte[0];
            try
            {
                lock (levels)
                    status = Handle(context.Request, ref body);
            }
            catch (Exception e)
            {
                status = 500;
                body = Encoding.UTF8.GetBytes(e.Message);
            }
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        int Handle(HttpListenerRequest request, ref byte[] body)
        {
            string q(string name) { return request.QueryString[name] ?? ""; }
            int offset = 0;
            int.TryParse(q("i"), out offset);
            string endpoint = request.Url.AbsolutePath.Substring(request.Url.AbsolutePath.LastIndexOf('/') + 1);
            IEnumerable<Level> list = null;
            switch (endpoint)
            {
                case "getlevelsspotlight.php":
                    list = Picks().Concat(BestRated()).Take(1);
                    offset = 0;
                    break;
                case "getlevels.php":
                    list = BestRated();
                    break;
                case "getlevels2.php":
                    list = levels.OrderByDescending(l => l.Downloads).ThenByDescending(l => l.Published);
                    break;
                case "getlevels3.php":
                    list = levels.OrderBy(l => random.Next()).ToList();
                    offset = 0;
                    break;
                case "getlevels4.php":
                    list = levels.OrderByDescending(l => l.Published);
                    break;
                case "getlevels5.php":
                    list = Picks();
                    break;
                case "searchlevels.php":
                    list = levels.Where(l => (q("mapid") == "" || string.Equals(l.Id, q("mapid").Trim(), StringComparison.OrdinalIgnoreCase))
                        && (q("name") == "" || l.Name.IndexOf(q("name").Trim(), StringComparison.OrdinalIgnoreCase) >= 0)).OrderByDescending(l => l.Published);
                    break;
                case "analytics_cwr.php":
                    File.AppendAllText(Path.Combine(folder, "analytics.txt"), DateTime.UtcNow.ToString("s") + ";" + q("id") + ";" + q("value") + ";" + q("user") + ";" + q("sys") + ";" + q("sysrev") + "\n");
                    return 200;
                case "upload.php":
                    if (request.HttpMethod != "POST" || !FileName.IsMatch(q("file")))
                        return 400;
                    using (FileStream file = File.Create(Path.Combine(folder, q("file"))))
                        request.InputStream.CopyTo(file);
                    return 200;
                case "download.php":
                    if (!FileName.IsMatch(q("file")) || !File.Exists(Path.Combine(folder, q("file"))))
                        return 404;
                    body = File.ReadAllBytes(Path.Combine(folder, q("file")));
                    foreach (Level l in levels.Where(l => q("file") == "level" + l.Id + l.Version + ".map"))
                        l.Downloads++;
                    Save();
                    return 200;
                case "publishlevel.php":
                    int version;
                    if (!int.TryParse(q("version"), out version) || !FileName.IsMatch("level" + q("mapid") + version + ".map") || !File.Exists(Path.Combine(folder, "level" + q("mapid") + version + ".map")))
                        return 404;
                    Level level = levels.FirstOrDefault(l => l.Id == q("mapid"));
                    if (level == null)
                        levels.Add(level = new Level { Id = q("mapid") });
                    level.Name = Regex.Replace(q("name"), "[;\\r\\n]", " ");
                    level.User = q("user").Replace(";", "").Replace(",", "").Replace("=", "");
                    level.Version = version;
                    level.Published = ++clock;
                    Save();
                    return 200;
                case "ratelevel.php":
                    int rating;
                    Level rated = levels.FirstOrDefault(l => l.Id == q("mapid"));
                    if (rated == null)
                        return 404;
                    if (!int.TryParse(q("rating"), out rating) || rating < 1 || rating > 5)
                        return 400;
                    rated.Ratings[q("user").Replace(";", "").Replace(",", "").Replace("=", "")] = rating;
                    Save();
                    return 200;
                default:
                    return 404;
            }
            StringBuilder reply = new StringBuilder();
            foreach (Level l in list.Skip(offset).Take(pageSize))
                reply.Append(l.Id + ";" + l.Name + ";" + l.RatingSum + ";" + l.Ratings.Count + ";" + l.Version + ";");
            body = Encoding.UTF8.GetBytes(reply.ToString());
            return 200;
        }

        IEnumerable<Level> BestRated()
        {
            return levels.OrderByDescending(l => l.Average).ThenByDescending(l => l.Ratings.Count).ThenByDescending(l => l.Published);
        }

        IEnumerable<Level> Picks()
        {
            string file = Path.Combine(folder, "picks.txt");
            if (!File.Exists(file))
                return new Level[0];
            return File.ReadAllLines(file).Select(id => levels.FirstOrDefault(l => l.Id == id.Trim())).Where(l => l != null).ToList();
        }

        void Save()
        {
            File.WriteAllLines(Path.Combine(folder, "levels.txt"), levels.Select(l => l.Id + ";" + l.Name + ";" + l.Version + ";" + l.User + ";" + l.Published + ";" + l.Downloads + ";"
                + string.Join(",", l.Ratings.Select(r => r.Key + "=" + r.Value))));
        }

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: LevelServer <port> <folder> [page size]");
                Environment.Exit(2);
            }
            Server server = new Server(int.Parse(args[0]), args[1], args.Length > 2 ? int.Parse(args[2]) : 10);
            server.Start();
            Console.WriteLine("Level server on http://127.0.0.1:" + args[0] + "/cwr, folder " + Path.GetFullPath(args[1]));
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
