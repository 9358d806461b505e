using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework;
using Xunit;
using static Game.Tests.PlayHelpers;

namespace Game.Tests
{
    /// <summary>The level server stand-in, started on a free port with pages of 2 levels.</summary>
    public sealed class LevelServerFixture : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "cwr-levels-" + Guid.NewGuid().ToString("N"));
        public readonly string Url;
        readonly LevelServer.Server server;

        public LevelServerFixture()
        {
            int port = OnlineTests.FreePort();
            server = new LevelServer.Server(port, Folder, 2);
            server.Start();
            Url = "http://127.0.0.1:" + port + "/cwr";
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>[D] Online levels: publish, lists, paging, search, download and play, rating, offline.</summary>
    [Collection("game")]
    public class OnlineTests : IClassFixture<LevelServerFixture>, IDisposable
    {
        readonly GameFixture f;
        readonly LevelServerFixture server;
        readonly int numberLevels;

        public OnlineTests(GameFixture fixture, LevelServerFixture server)
        {
            f = fixture;
            this.server = server;
            f.WaitFor(g => f.Get<int>("gamestate") != 100, 15);
            f.Run(g => { f.Set("urlAWS", server.Url); f.Set("gamestate", 0); f.Set("showMessageBox", 0); });
            numberLevels = f.Get<int>("numberLevels");
        }

        /// <summary>The game goes back to the server the setting names, and to its own custom levels.</summary>
        public void Dispose()
        {
            f.Run(g => { f.Set("urlAWS", Environment.GetEnvironmentVariable("CWR_LEVEL_SERVER")); f.Set("numberLevels", numberLevels); });
        }

        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>A custom level as the editor leaves it: level{n}.map, map{n}.png and its list entry.</summary>
        int CustomLevel(string name)
        {
            int n = f.Get<int>("numberLevels") + 1;
            byte[] ground = new byte[25 * 13 * 4], zero = new byte[25 * 13 * 4];
            for (int x = 0; x < 25; x++)
                ground[(x + 12 * 25) * 4] = 1;
            ground[(2 + 11 * 25) * 4] = 46;
            string map = "<map width=\"25\" height=\"13\" world=\"1\">";
            foreach (var layer in new[] { ("Ebene1", ground), ("Ebene2", zero), ("Decoration", zero), ("Platform", zero) })
                map += "<layer name=\"" + layer.Item1 + "\"><data encoding=\"base64\">" + Convert.ToBase64String(layer.Item2) + "</data></layer>";
            File.WriteAllText(Path.Combine(f.RoamingFolder, "level" + n + ".map"), map + "</map>");
            File.WriteAllBytes(Path.Combine(f.RoamingFolder, "map" + n + ".png"), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
            f.Run(g =>
            {
                object l = f.Get<object[]>("levelSelect")[n - 1];
                Put(l, "name", name);
                Put(l, "guid", null);
                Put(l, "version", 0);
                f.Set("numberLevels", n);
            });
            return n - 1;
        }

        /// <summary>A part of a list row where it is drawn (getRect, getRectPlay ...).</summary>
        static Rectangle At(object row, string part, float offsetY)
        {
            return (Rectangle)row.GetType().GetMethod(part).Invoke(row, new object[] { offsetY });
        }

        object Published(string name)
        {
            int i = CustomLevel(name);
            f.Call("publishAsyncTask", i);
            f.WaitFor(g => f.Get<float>("publishPercentage") >= 100, 30);
            Assert.Equal(100, f.Get<float>("publishPercentage"));
            return f.Get<object[]>("levelSelect")[i];
        }

        /// <summary>Taps menu button n once a frame has drawn it (a busy machine skips draws).</summary>
        /// <summary>Into the hub the way the code goes there: back from the loading screen.</summary>
        void Hub()
        {
            f.Run(g => { f.Set("gamestate", 0); f.Set("showMessageBox", 0); f.Set("menustate", 5); });
            f.TapButton(0);
            f.WaitFor(g => f.Get<int>("menustate") == 7 && !f.Get<bool>("showLoadingScreen"), 30);
        }

        object[] List(int button)
        {
            f.TapButton(button);
            f.WaitFor(g => f.Get<int>("menustate") == 6 && !f.Get<bool>("showLoadingScreen"), 30);
            return f.Get<object[]>("levelSelectOnline");
        }

        /// <summary>Scrolls the online list to the row and taps the part of it.</summary>
        void TapRow(int row, string part)
        {
            f.Set("dragOffsetY", (float)Of<Rectangle>(f.Get<object[]>("levelSelectOnline")[row], "rect").Y - 150f);
            f.Frames(2);
            f.Tap(At(f.Get<object[]>("levelSelectOnline")[row], part, f.Get<float>("dragOffsetY")).Center);
        }

        static string[] Guids(object[] list)
        {
            return list.Take(list.Length - 1).Select(l => Of<string>(l, "guid")).ToArray();
        }

        [Fact]
        public void APublishedLevelShowsInTheListsWithItsMapIdAndThumbnail()
        {
            int i = CustomLevel("Swamp Run");
            f.Run(g => { f.Set("menustate", 3); f.Set("dragOffsetY", 0f); f.Call("loadLevelSelectScreen"); });
            f.Frames(3);
            f.Tap(At(f.Get<object[]>("levelSelect")[i], "getRectPublish", f.Get<float>("dragOffsetY")).Center);
            Assert.Equal(4, f.Get<int>("menustate"));
            f.WaitFor(g => f.Get<float>("publishPercentage") >= 100, 30);
            Assert.Equal(100, f.Get<float>("publishPercentage"));
            string guid = Of<string>(f.Get<object[]>("levelSelect")[i], "guid");
            Assert.Matches("^[0-9a-f-]{36}$", guid);
            Assert.Equal(1, Of<int>(f.Get<object[]>("levelSelect")[i], "version"));
            Assert.Contains("<string>" + guid + "</string>", File.ReadAllText(Path.Combine(f.RoamingFolder, "settings.xml")));
            f.TapButton(0);
            Assert.Equal(3, f.Get<int>("menustate"));

            Hub();
            object[] latest = List(4);
            Assert.Equal(5, f.Get<int>("onlineLevelMode"));
            Assert.Equal(guid, Of<string>(latest[0], "guid"));
            Assert.Equal("Swamp Run", Of<string>(latest[0], "name"));
            Assert.Equal(1, Of<int>(latest[0], "version"));
            f.WaitFor(g => Of<object>(latest[0], "mapTexture") != null, 30);
            Assert.Equal(1, Of<Microsoft.Xna.Framework.Graphics.Texture2D>(latest[0], "mapTexture").Width);
        }

        [Fact]
        public void EachListLoadsAndShowMoreOpensTheNextPage()
        {
            string picked = Of<string>(Published("Pick"), "guid");
            Published("Second");
            Published("Third");
            File.WriteAllText(Path.Combine(server.Folder, "picks.txt"), picked + "\n");
            Hub();
            Assert.Equal(picked, Of<string>(f.Get<object[]>("levelSelectOnline")[0], "guid"));
            int[] buttons = { 0, 1, 3, 4, 5 }, modes = { 6, 1, 2, 5, 3 };
            for (int b = 0; b < buttons.Length; b++)
            {
                if (b > 0)
                    Hub();
                object[] list = List(buttons[b]);
                Assert.Equal(modes[b], f.Get<int>("onlineLevelMode"));
                Assert.Equal(b == 0 ? 2 : 3, list.Length);
            }
            Hub();
            string[] first = Guids(List(4));
            TapRow(2, "getRect");
            f.WaitFor(g => f.Get<int>("menustate") == 6 && !f.Get<bool>("showLoadingScreen"), 30);
            Assert.Equal(2, f.Get<int>("onlineLevelIndex"));
            string[] second = Guids(f.Get<object[]>("levelSelectOnline"));
            Assert.NotEmpty(second);
            Assert.Empty(first.Intersect(second));
        }

        [Fact]
        public void SearchFindsALevelByTypedNameAndByMapId()
        {
            string name = "Cave " + Guid.NewGuid().ToString("N").Substring(0, 6);
            string guid = Of<string>(Published(name), "guid");
            Published("Other");
            foreach (int field in new[] { 0, 1 })
            {
                Hub();
                f.TapButton(6);
                Assert.Equal(8, f.Get<int>("menustate"));
                Console.SetIn(new StringReader((field == 0 ? name : guid) + "\n"));
                f.TapButton(field);
                f.WaitFor(g => f.Get<string>(field == 0 ? "searchStringLevelname" : "searchStringMapID") != "", 30);
                object[] found = List(3);
                Assert.Equal(4, f.Get<int>("onlineLevelMode"));
                Assert.Equal(new[] { guid }, Guids(found));
                Assert.Equal(name, Of<string>(found[0], "name"));
            }
        }

        [Fact]
        public void ADownloadedLevelIsPlayedAndItsRatingShowsInTheList()
        {
            int[] solved = f.Get<int[]>("levelSolved"), jewels = f.Get<int[]>("levelJewelsCollected");
            string guid = Of<string>(Published("Rate me"), "guid");
            Hub();
            Assert.Equal(guid, Of<string>(List(4)[0], "guid"));
            TapRow(0, "getRectPlay");
            f.WaitFor(g => f.Get<int>("gamestate") == 1, 30);
            Assert.Equal(guid + "1", f.Get<string>("levelObjID"));
            Assert.Equal(25, f.Get<int>("mapWidth"));
            Assert.True(File.Exists(Path.Combine(f.RoamingFolder, "level" + guid + "1.map")));
            string analytics = Path.Combine(server.Folder, "analytics.txt"), started = ";1;1;" + f.Get<string>("userID") + ";5;";
            for (int i = 0; i < 50 && !(File.Exists(analytics) && File.ReadAllText(analytics).Contains(started)); i++)
                Thread.Sleep(100);
            Assert.Contains(started, File.ReadAllText(analytics));

            f.Tap(new Point(400, 240));
            f.WaitFor(g => f.Get<int>("gamestate") == 4, 30);
            f.Set("rectStarContainer", Rectangle.Empty);
            f.WaitFor(g => f.Get<Rectangle>("rectStarContainer") != Rectangle.Empty, 30);
            Rectangle strip = f.Get<Rectangle>("rectStarContainer");
            f.Tap(new Point(strip.X + strip.Width * 9 / 10, strip.Center.Y));
            Assert.Equal(5, f.Get<int>("ratingValue"));
            f.Run(g => { f.Set("levelSolved", solved); f.Set("levelJewelsCollected", jewels); });
            Thread.Sleep(300);
            Hub();
            Assert.Equal(500, Of<int>(List(1).First(l => Of<string>(l, "guid") == guid), "rating"));
        }

        [Fact]
        public void WithTheServerGoneTheOfflineBoxShowsAndPublishReportsTheError()
        {
            Hub();
            f.Set("urlAWS", "http://127.0.0.1:" + FreePort() + "/cwr");
            f.TapButton(1);
            f.WaitFor(g => f.Get<int>("showMessageBox") == 3, 30);
            Assert.Equal(7, f.Get<int>("menustate"));
            f.TapButton(0);
            Assert.Equal(0, f.Get<int>("showMessageBox"));
            Assert.Equal(7, f.Get<int>("menustate"));

            f.Call("publishAsyncTask", CustomLevel("Offline"));
            f.WaitFor(g => f.Get<float>("publishPercentage") >= 100, 30);
            Assert.Equal(101, f.Get<float>("publishPercentage"));
            f.Frames(3);
            Assert.Equal(4, f.Get<int>("menustate"));
        }

        /// <summary>A server with a fixed reply to the list requests that counts what it is asked.</summary>
        sealed class FixedServer : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public readonly string Url;
            public readonly List<string> Asked = new List<string>();

            public FixedServer(string reply)
            {
                int port = FreePort();
                Url = "http://127.0.0.1:" + port + "/cwr";
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext c = listener.GetContext();
                            lock (Asked)
                                Asked.Add(c.Request.Url.PathAndQuery);
                            c.Response.StatusCode = c.Request.Url.AbsolutePath.Contains("getlevels") ? 200 : 404;
                            byte[] body = Encoding.UTF8.GetBytes(c.Request.Url.AbsolutePath.Contains("getlevels") ? reply : "");
                            c.Response.OutputStream.Write(body, 0, body.Length);
                            c.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() { listener.Close(); }
        }

        [Fact]
        public void TheListReplyIsParsedAndEachThumbnailIsAskedForOnce()
        {
            using (FixedServer fixedServer = new FixedServer("id-a;One;9;2;3;id-b;Two;7;0;1;"))
            {
                f.Run(g => { f.Set("urlAWS", fixedServer.Url); f.Set("menustate", 5); f.Call("loadMapFromAWSForTextField", 4, 2); });
                f.WaitFor(g => f.Get<int>("menustate") == 6, 30);
                object[] list = f.Get<object[]>("levelSelectOnline");
                Assert.Equal(3, list.Length);
                Assert.Equal(new[] { "id-a", "id-b" }, Guids(list));
                Assert.Equal(new[] { 450, 700 }, list.Take(2).Select(l => Of<int>(l, "rating")));
                Assert.Equal(new[] { 3, 1 }, list.Take(2).Select(l => Of<int>(l, "version")));
                Assert.Contains("/cwr/getlevels2.php?i=4&fv=4", fixedServer.Asked);
                f.WaitFor(g => Of<object>(list[0], "mapTexture") != null && Of<object>(list[1], "mapTexture") != null, 30);
                Thread.Sleep(300);
                lock (fixedServer.Asked)
                    Assert.Equal(new[] { "/cwr/download.php?file=mapid-a3.png&fv=4", "/cwr/download.php?file=mapid-b1.png&fv=4" }, fixedServer.Asked.Where(a => a.Contains("download")).OrderBy(a => a));
            }
            using (FixedServer fixedServer = new FixedServer("id-c;Bad;x;1;1;"))
            {
                f.Run(g => { f.Set("urlAWS", fixedServer.Url); f.Set("menustate", 5); f.Call("loadMapFromAWSForTextField", 0, 1); });
                Thread.Sleep(500);
                f.Frames(3);
                Assert.Equal(5, f.Get<int>("menustate"));
            }
        }

        [Fact]
        public void AResizeInTheOnlineListLaysOutTheOnlineRows()
        {
            using (FixedServer fixedServer = new FixedServer("id-a;One;9;2;3;"))
            {
                f.Run(g => { f.Set("urlAWS", fixedServer.Url); f.Set("menustate", 5); f.Call("loadMapFromAWSForTextField", 0, 1); });
                f.WaitFor(g => f.Get<int>("menustate") == 6, 30);
            }
            object[] list = f.Get<object[]>("levelSelectOnline");
            object local = f.Get<object[]>("levelSelect")[0];
            Rectangle row = Of<Rectangle>(list[0], "rect"), play = Of<Rectangle>(list[0], "rectButtonPlay"), more = Of<Rectangle>(list[1], "rect");
            f.Run(g =>
            {
                foreach (var (r, field) in new[] { (list[0], "rect"), (list[0], "rectButtonPlay"), (list[1], "rect"), (local, "rect") })
                    Put(r, field, Rectangle.Empty);
                f.Call("Window_ClientSizeChanged", null, EventArgs.Empty);
            });
            Assert.Equal(row, Of<Rectangle>(list[0], "rect"));
            Assert.Equal(play, Of<Rectangle>(list[0], "rectButtonPlay"));
            Assert.Equal(more, Of<Rectangle>(list[1], "rect"));
            Assert.Equal(Rectangle.Empty, Of<Rectangle>(local, "rect"));
            f.Call("loadLevelSelectScreen");
        }
    }
}
