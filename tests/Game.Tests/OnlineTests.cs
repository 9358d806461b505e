/*
 * Tests the game's online levels against a LevelServer.Server on a free local port, and against
 * FixedServer, a small HttpListener with a fixed reply to list requests. LevelServerFixture starts
 * the server once per test class, with pages of 2 levels, and removes its folder afterwards. Each
 * test's constructor points urlAWS at that server and resets the menu state, and Dispose restores
 * the configured server and the number of custom levels counted at the start. The helpers follow
 * the game's own flow: CustomLevel writes a playable level into the next slot, Published uploads
 * it, Hub enters the online hub, and List opens one of its lists. TapRow scrolls to a row and taps
 * one of its parts.
 */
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
        /// <summary>
        /// A new GUID per fixture keeps its level folder apart.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "cwr-levels-" + Guid.NewGuid().ToString("N"));
        public readonly string Url;
        readonly LevelServer.Server server;

        public LevelServerFixture()
        {
            int port = OnlineTests.FreePort();
            // The last argument is the page size, so each list page holds at most 2 levels.
            server = new LevelServer.Server(port, Folder, 2);
            server.Start();
            Url = "http://127.0.0.1:" + port + "/cwr";
        }

        public void Dispose()
        {
            server.Stop();
            // Deletes the folder and everything the server stored in it.
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>Online levels: publish, lists, paging, search, download and play, rating, offline.</summary>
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
            // Waits up to 15 s for gamestate to leave 100 before changing state, as
            // Custom.OpenList does.
            f.WaitFor(g => f.Get<int>("gamestate") != 100, 15);
            f.Run(g => { f.Set("urlAWS", server.Url); f.Set("gamestate", 0); f.Set("showMessageBox", 0); });
            // Recorded so Dispose can restore it after the test adds levels.
            numberLevels = f.Get<int>("numberLevels");
        }

        /// <summary>The game goes back to the server the setting names, and to its own custom levels.</summary>
        public void Dispose()
        {
            // Restoring numberLevels drops the levels the test added from the counted list.
            f.Run(g => { f.Set("urlAWS", Environment.GetEnvironmentVariable("CWR_LEVEL_SERVER")); f.Set("numberLevels", numberLevels); });
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick a free port. The listener is stopped at once so the
            // caller can bind that port.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>A custom level as the editor leaves it: level{n}.map, map{n}.png and its list entry.</summary>
        int CustomLevel(string name)
        {
            // With 2 levels already present, n is 3: level3.map and map3.png are written and index
            // 2 is returned.
            int n = f.Get<int>("numberLevels") + 1;
            Custom.WriteRunLevel(f, n);
            f.Run(g =>
            {
                object l = f.Get<object[]>("levelSelect")[n - 1];
                Put(l, "name", name);
                // The row starts with no guid and version 0, as before any publish; the first test
                // sees version 1 after publishing.
                Put(l, "guid", null);
                Put(l, "version", 0);
                f.Set("numberLevels", n);
            });
            return n - 1;
        }

        /// <summary>A part of a list row where it is drawn (getRect, getRectPlay ...).</summary>
        static Rectangle At(object row, string part, float offsetY)
        {
            // Invokes the row's public rectangle getter with the scroll offset, as Custom.Row does
            // for the custom list.
            return (Rectangle)row.GetType().GetMethod(part).Invoke(row, new object[] { offsetY });
        }

        object Published(string name)
        {
            int i = CustomLevel(name);
            // Calls the upload directly instead of going through the PUBLISH button.
            f.Call("publishAsyncTask", i);
            f.WaitFor(g => f.Get<float>("publishPercentage") >= 100, 30);
            // 100 marks a successful upload. A failed one ends at 101, so the >= check alone would
            // not tell them apart.
            Assert.Equal(100, f.Get<float>("publishPercentage"));
            return f.Get<object[]>("levelSelect")[i];
        }

        /// <summary>Taps menu button n once a frame has drawn it (a busy machine skips draws).</summary>
        /// <summary>Into the hub the way the code goes there: back from the loading screen.</summary>
        void Hub()
        {
            // Setting menustate 5 and tapping its button 0 enters the hub the way the game does.
            // The wait ends once menustate is 7 and the loading screen is gone.
            f.Run(g => { f.Set("gamestate", 0); f.Set("showMessageBox", 0); f.Set("menustate", 5); });
            f.TapButton(0);
            f.WaitFor(g => f.Get<int>("menustate") == 7 && !f.Get<bool>("showLoadingScreen"), 30);
        }

        object[] List(int button)
        {
            // Hub button n opens its list. The wait ends once menustate is 6 and loading is over,
            // so the rows are filled.
            f.TapButton(button);
            f.WaitFor(g => f.Get<int>("menustate") == 6 && !f.Get<bool>("showLoadingScreen"), 30);
            return f.Get<object[]>("levelSelectOnline");
        }

        /// <summary>Scrolls the online list to the row and taps the part of it.</summary>
        void TapRow(int row, string part)
        {
            // Sets the scroll offset to the row's top less 150; for example, a row with rect.Y 900
            // gives an offset of 750.
            f.Set("dragOffsetY", (float)Of<Rectangle>(f.Get<object[]>("levelSelectOnline")[row], "rect").Y - 150f);
            // Two frames let the list apply the offset before the part's rectangle is read.
            f.Frames(2);
            f.Tap(At(f.Get<object[]>("levelSelectOnline")[row], part, f.Get<float>("dragOffsetY")).Center);
        }

        static string[] Guids(object[] list)
        {
            // The last row is left out because it is SHOW MORE, not a level.
            return list.Take(list.Length - 1).Select(l => Of<string>(l, "guid")).ToArray();
        }

        [Fact]
        public void APublishedLevelShowsInTheListsWithItsMapIdAndThumbnail()
        {
            // Writes the level straight into the next slot, then opens the custom list to use that
            // row's PUBLISH button.
            int i = CustomLevel("Swamp Run");
            f.Run(g => { f.Set("menustate", 3); f.Set("dragOffsetY", 0f); f.Call("loadLevelSelectScreen"); });
            f.Frames(3);
            // Tapping PUBLISH switches to menustate 4 at once while the upload runs.
            f.Tap(At(f.Get<object[]>("levelSelect")[i], "getRectPublish", f.Get<float>("dragOffsetY")).Center);
            Assert.Equal(4, f.Get<int>("menustate"));
            f.WaitFor(g => f.Get<float>("publishPercentage") >= 100, 30);
            Assert.Equal(100, f.Get<float>("publishPercentage"));
            string guid = Of<string>(f.Get<object[]>("levelSelect")[i], "guid");
            // The server's id is 36 characters of lowercase hex digits and dashes, and it must
            // also be saved in settings.xml.
            Assert.Matches("^[0-9a-f-]{36}$", guid);
            Assert.Equal(1, Of<int>(f.Get<object[]>("levelSelect")[i], "version"));
            Assert.Contains("<string>" + guid + "</string>", File.ReadAllText(Path.Combine(f.RoamingFolder, "settings.xml")));
            // Button 0 on the publish screen returns to the custom list, menustate 3.
            f.TapButton(0);
            Assert.Equal(3, f.Get<int>("menustate"));

            Hub();
            // Hub button 4 opens the latest list (onlineLevelMode 5), so the level just published
            // comes first.
            object[] latest = List(4);
            Assert.Equal(5, f.Get<int>("onlineLevelMode"));
            Assert.Equal(guid, Of<string>(latest[0], "guid"));
            Assert.Equal("Swamp Run", Of<string>(latest[0], "name"));
            Assert.Equal(1, Of<int>(latest[0], "version"));
            f.WaitFor(g => Of<object>(latest[0], "mapTexture") != null, 30);
            // The thumbnail loads asynchronously; once it is there, its width is checked against
            // the PNG written with the level.
            Assert.Equal(1, Of<Microsoft.Xna.Framework.Graphics.Texture2D>(latest[0], "mapTexture").Width);
        }

        [Fact]
        public void EachListLoadsAndShowMoreOpensTheNextPage()
        {
            string picked = Of<string>(Published("Pick"), "guid");
            Published("Second");
            Published("Third");
            // picks.txt on the server lists the first level's guid, so the hub's opening list
            // shows that level first.
            File.WriteAllText(Path.Combine(server.Folder, "picks.txt"), picked + "\n");
            Hub();
            Assert.Equal(picked, Of<string>(f.Get<object[]>("levelSelectOnline")[0], "guid"));
            // Buttons and modes pair up by index: button 0 gives mode 6, 1 gives 1, 3 gives 2, 4
            // gives 5 and 5 gives 3.
            int[] buttons = { 0, 1, 3, 4, 5 }, modes = { 6, 1, 2, 5, 3 };
            for (int b = 0; b < buttons.Length; b++)
            {
                if (b > 0)
                    Hub();
                object[] list = List(buttons[b]);
                Assert.Equal(modes[b], f.Get<int>("onlineLevelMode"));
                // With pages of 2, a full list has 2 levels plus SHOW MORE, 3 rows. The picks list
                // holds only the one picked level, so it has 2 rows.
                Assert.Equal(b == 0 ? 2 : 3, list.Length);
            }
            Hub();
            // Keeps the first page of the latest list to compare with the next page.
            string[] first = Guids(List(4));
            // Every part of a row lies in its row, in this list and in the custom level list.
            object local = f.Get<object[]>("levelSelect")[0];
            // Lays out the local list so the custom row's rectangles are current.
            f.Call("loadLevelSelectScreen");
            foreach (var (row, parts) in new[] { (f.Get<object[]>("levelSelectOnline")[0], new[] { "getRectPlay", "getRectStarContainer", "getRectButtonCopy", "getRectTextfield", "getRectIDField" }),
                                                 (local, new[] { "getRectEdit", "getRectPlay", "getRectPublish", "getRectDelete", "getRectTextEdit", "getRectButtonCopy", "getRectTextfield", "getRectIDField" }) })
                foreach (string part in parts)
                    Assert.True(At(row, "getRect", 0).Contains(At(row, part, 0)), part);
            // Dragged past its end, the list stops with SHOW MORE whole on the screen.
            f.Set("dragOffsetY", 100000f);
            // Two frames let the list bring the offset back within its range.
            f.Frames(2);
            object[] rows = f.Get<object[]>("levelSelectOnline");
            Rectangle more = At(rows[rows.Length - 1], "getRect", f.Get<float>("dragOffsetY"));
            // The SHOW MORE row must lie wholly between the top of the screen and mCanvasHeight.
            Assert.True(more.Top >= 0 && more.Bottom <= f.Get<int>("mCanvasHeight"), more.ToString());
            f.Tap(more.Center);
            f.WaitFor(g => f.Get<int>("menustate") == 6 && !f.Get<bool>("showLoadingScreen"), 30);
            // With pages of 2, onlineLevelIndex 2 is the start of the second page.
            Assert.Equal(2, f.Get<int>("onlineLevelIndex"));
            string[] second = Guids(f.Get<object[]>("levelSelectOnline"));
            Assert.NotEmpty(second);
            // No guid from the first page may appear again on the second.
            Assert.Empty(first.Intersect(second));
        }

        [Fact]
        public void SearchFindsALevelByTypedNameAndByMapId()
        {
            // A random suffix makes the name unique, so levels from earlier tests cannot match the
            // search.
            string name = "Cave " + Guid.NewGuid().ToString("N").Substring(0, 6);
            string guid = Of<string>(Published(name), "guid");
            Published("Other");
            foreach (int field in new[] { 0, 1 })
            {
                Hub();
                // Hub button 6 opens the search screen, menustate 8; its buttons 0 and 1 are the
                // name field and the map id field.
                f.TapButton(6);
                Assert.Equal(8, f.Get<int>("menustate"));
                // The field's text is read from standard input, so the reply is queued before the
                // tap.
                Console.SetIn(new StringReader((field == 0 ? name : guid) + "\n"));
                f.TapButton(field);
                // The search string is filled a few frames after the tap.
                f.WaitFor(g => f.Get<string>(field == 0 ? "searchStringLevelname" : "searchStringMapID") != "", 30);
                object[] found = List(3);
                Assert.Equal(4, f.Get<int>("onlineLevelMode"));
                // Whichever field was used, the result list has onlineLevelMode 4 and holds only
                // the published level.
                Assert.Equal(new[] { guid }, Guids(found));
                Assert.Equal(name, Of<string>(found[0], "name"));
            }
        }

        /// <summary>Taps the strip on the level-cleared board, a fifth at a time: 1..5.</summary>
        void Rate(Rectangle strip, int stars)
        {
            // For 4 stars the tap lands at 7/10 of the strip, the middle of its fourth fifth; for
            // 1 star it lands at 1/10.
            f.Tap(new Point(strip.X + strip.Width * (2 * stars - 1) / 10, strip.Center.Y));
        }

        [Fact]
        public void ADownloadedLevelIsPlayedAndRatedOnItsBoardAndNoOtherLevelIs()
        {
            // The progress arrays are snapshotted as text before playing, so they can be compared
            // afterwards.
            string solved = string.Join(",", f.Get<int[]>("levelSolved")), jewels = string.Join(",", f.Get<int[]>("levelJewelsCollected"));
            string guid = Of<string>(Published("Rate me"), "guid");
            Hub();
            Assert.Equal(guid, Of<string>(List(4)[0], "guid"));
            TapRow(0, "getRectPlay");
            f.WaitFor(g => f.Get<int>("gamestate") == 1, 30);
            // The level's id is its guid followed by version 1, and the download is saved as
            // level{guid}1.map.
            Assert.Equal(guid + "1", f.Get<string>("levelObjID"));
            // Width 25 is the width of the map CustomLevel wrote, so the downloaded file is the
            // one played.
            Assert.Equal(25, f.Get<int>("mapWidth"));
            Assert.True(File.Exists(Path.Combine(f.RoamingFolder, "level" + guid + "1.map")));
            // Polls the server's analytics.txt up to 50 times, 100 ms apart, for a line containing
            // the part built with this user's id.
            string analytics = Path.Combine(server.Folder, "analytics.txt"), started = ";1;1;" + f.Get<string>("userID") + ";5;";
            for (int i = 0; i < 50 && !(File.Exists(analytics) && File.ReadAllText(analytics).Contains(started)); i++)
                Thread.Sleep(100);
            Assert.Contains(started, File.ReadAllText(analytics));

            f.Tap(new Point(400, 240));
            f.WaitFor(g => f.Get<int>("gamestate") == 4, 30);
            // Cleared first, so the wait sees this run's board set the strip rather than an older
            // value.
            f.Set("rectStarContainer", Rectangle.Empty);
            f.WaitFor(g => f.Get<Rectangle>("rectStarContainer") != Rectangle.Empty, 30);
            Rectangle strip = f.Get<Rectangle>("rectStarContainer");
            // A tap in the fourth fifth of the strip sets ratingValue to 4.
            Rate(strip, 4);
            Assert.Equal(4, f.Get<int>("ratingValue"));
            // The board draws the strip: four stars lit (drawn right to left, 0.182 of the strip apart), the fifth not.
            int star = (int)(36 * f.Get<float>("scaleFactor"));
            // For example, with a strip at X 100 and 500 wide and a 36-pixel star, the point is at
            // x 100 + 400 - 91 + 18 = 427.
            Point fourth = new Point(strip.X + (int)(strip.Width * 0.8f) - (int)(strip.Width * 0.182f) + star / 2, strip.Center.Y);
            Assert.Equal(new Color(250, 210, 40), f.PixelAt(fourth));
            // One 0.182 step to the right of the fourth star is the fifth, which is drawn grey.
            Assert.Equal(new Color(140, 140, 140), f.PixelAt(new Point(fourth.X + (int)(strip.Width * 0.182f), fourth.Y)));
            // An online level keeps no world progress.
            Assert.Equal(solved, string.Join(",", f.Get<int[]>("levelSolved")));
            Assert.Equal(jewels, string.Join(",", f.Get<int[]>("levelJewelsCollected")));

            // After a custom level the board has no strip, and a tap there rates nothing.
            int custom = CustomLevel("Not online");
            // A custom level is loaded and started directly in one game-thread step, with mLevel
            // set to its one-based number.
            f.Run(g => { f.Set("mLevel", custom + 1); f.Call("loadLevel", custom + 1, ""); f.Set("gamestate", 1); });
            f.Tap(new Point(400, 240));
            f.WaitFor(g => f.Get<int>("gamestate") == 4, 30);
            f.Frames(2);
            // The board of a custom level leaves rectStarContainer empty.
            Assert.Equal(Rectangle.Empty, f.Get<Rectangle>("rectStarContainer"));
            // The old strip position is tapped for 1 star, and ratingValue must stay 4.
            Rate(strip, 1);
            Assert.Equal(4, f.Get<int>("ratingValue"));
            // Gives the rating upload time to reach the server before the list is read.
            Thread.Sleep(300);
            Hub();
            // The rated list, hub button 1, must report the level's rating as 400.
            Assert.Equal(400, Of<int>(List(1).First(l => Of<string>(l, "guid") == guid), "rating"));
        }

        [Fact]
        public void WithTheServerGoneTheOfflineBoxShowsAndPublishReportsTheError()
        {
            Hub();
            // Nothing listens on a freshly freed port, so requests to it fail.
            f.Set("urlAWS", "http://127.0.0.1:" + FreePort() + "/cwr");
            f.TapButton(1);
            // Message box 3 appears while the hub stays at menustate 7, and button 0 closes the
            // box.
            f.WaitFor(g => f.Get<int>("showMessageBox") == 3, 30);
            Assert.Equal(7, f.Get<int>("menustate"));
            f.TapButton(0);
            Assert.Equal(0, f.Get<int>("showMessageBox"));
            Assert.Equal(7, f.Get<int>("menustate"));

            // Play in a list once the server has gone: the box, and after OK the hub without its spinner.
            f.Set("urlAWS", server.Url);
            Published("Gone");
            Hub();
            List(4);
            // The server is cut off after the list has loaded, so the failure comes from the play
            // request.
            f.Set("urlAWS", "http://127.0.0.1:" + FreePort() + "/cwr");
            TapRow(0, "getRectPlay");
            f.WaitFor(g => f.Get<int>("showMessageBox") == 3, 30);
            f.TapButton(0);
            Assert.Equal(7, f.Get<int>("menustate"));
            // showLoadingScreen must be false after OK.
            Assert.False(f.Get<bool>("showLoadingScreen"));

            f.Call("publishAsyncTask", CustomLevel("Offline"));
            f.WaitFor(g => f.Get<float>("publishPercentage") >= 100, 30);
            // A failed upload ends at 101 rather than 100, and a few frames later the game is on
            // the publish screen, menustate 4.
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
                // The listener takes every path on its port; Url adds /cwr for the game.
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            // Blocks until a request arrives. Closing the listener makes this
                            // throw, and the empty catch turns that into the end of the thread.
                            HttpListenerContext c = listener.GetContext();
                            // Asked is locked because the test thread reads it while this thread
                            // adds to it.
                            lock (Asked)
                                Asked.Add(c.Request.Url.PathAndQuery);
                            // Only paths containing getlevels get the reply with status 200; every
                            // other path, thumbnail downloads included, gets an empty 404.
                            c.Response.StatusCode = c.Request.Url.AbsolutePath.Contains("getlevels") ? 200 : 404;
                            byte[] body = Encoding.UTF8.GetBytes(c.Request.Url.AbsolutePath.Contains("getlevels") ? reply : "");
                            c.Response.OutputStream.Write(body, 0, body.Length);
                            c.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Closing the listener also ends the request thread.
            /// </summary>
            public void Dispose() { listener.Close(); }
        }

        [Fact]
        public void TheListReplyIsParsedAndEachThumbnailIsAskedForOnce()
        {
            // Each level takes five fields, the first being the id and the fifth the version. Two
            // levels give 2 rows plus SHOW MORE.
            using (FixedServer fixedServer = new FixedServer("id-a;One;9;2;3;id-b;Two;7;0;1;"))
            {
                // Calls loadMapFromAWSForTextField directly from menustate 5 with 4 and 2; the
                // request sent must include i=4.
                f.Run(g => { f.Set("urlAWS", fixedServer.Url); f.Set("menustate", 5); f.Call("loadMapFromAWSForTextField", 4, 2); });
                f.WaitFor(g => f.Get<int>("menustate") == 6, 30);
                object[] list = f.Get<object[]>("levelSelectOnline");
                Assert.Equal(3, list.Length);
                Assert.Equal(new[] { "id-a", "id-b" }, Guids(list));
                // From the numbers 9;2 and 7;0, the game stores ratings of 450 and 700.
                Assert.Equal(new[] { 450, 700 }, list.Take(2).Select(l => Of<int>(l, "rating")));
                Assert.Equal(new[] { 3, 1 }, list.Take(2).Select(l => Of<int>(l, "version")));
                Assert.Contains("/cwr/getlevels2.php?i=4&fv=4", fixedServer.Asked);
                f.WaitFor(g => Of<object>(list[0], "mapTexture") != null && Of<object>(list[1], "mapTexture") != null, 30);
                // A pause after both thumbnails arrive gives any repeated request time to show up.
                Thread.Sleep(300);
                // Each thumbnail is asked for as map, guid and version, such as mapid-a3.png,
                // exactly once. The requests are sorted because the two downloads can happen in
                // either order.
                lock (fixedServer.Asked)
                    Assert.Equal(new[] { "/cwr/download.php?file=mapid-a3.png&fv=4", "/cwr/download.php?file=mapid-b1.png&fv=4" }, fixedServer.Asked.Where(a => a.Contains("download")).OrderBy(a => a));
            }
            // A non-numeric rating field means the list is not accepted, and menustate stays 5.
            using (FixedServer fixedServer = new FixedServer("id-c;Bad;x;1;1;"))
            {
                f.Run(g => { f.Set("urlAWS", fixedServer.Url); f.Set("menustate", 5); f.Call("loadMapFromAWSForTextField", 0, 1); });
                // With no state to wait for, a fixed pause and three frames give the reply time to
                // be handled.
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
                // A one-level reply gives one level row plus SHOW MORE.
                f.Run(g => { f.Set("urlAWS", fixedServer.Url); f.Set("menustate", 5); f.Call("loadMapFromAWSForTextField", 0, 1); });
                f.WaitFor(g => f.Get<int>("menustate") == 6, 30);
            }
            object[] list = f.Get<object[]>("levelSelectOnline");
            object local = f.Get<object[]>("levelSelect")[0];
            // The laid-out rectangles are kept to compare after the resize.
            Rectangle row = Of<Rectangle>(list[0], "rect"), play = Of<Rectangle>(list[0], "rectButtonPlay"), more = Of<Rectangle>(list[1], "rect");
            f.Run(g =>
            {
                // The rectangles, including the local row's, are cleared, so only those the resize
                // handler lays out again come back.
                foreach (var (r, field) in new[] { (list[0], "rect"), (list[0], "rectButtonPlay"), (list[1], "rect"), (local, "rect") })
                    Put(r, field, Rectangle.Empty);
                // Window_ClientSizeChanged is invoked on the game thread, as the window would
                // raise it.
                f.Call("Window_ClientSizeChanged", null, EventArgs.Empty);
            });
            Assert.Equal(row, Of<Rectangle>(list[0], "rect"));
            Assert.Equal(play, Of<Rectangle>(list[0], "rectButtonPlay"));
            Assert.Equal(more, Of<Rectangle>(list[1], "rect"));
            // The local row stays empty: while the online list is showing, only online rows are
            // laid out.
            Assert.Equal(Rectangle.Empty, Of<Rectangle>(local, "rect"));
            // Lays out the local list again for later tests.
            f.Call("loadLevelSelectScreen");
        }
    }
}
