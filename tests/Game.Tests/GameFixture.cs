/*
 * Runs the game inside the test process and lets tests act between its frames. The constructor
 * sets up a temporary home, environment variables and an xdg-open that records its argument. It
 * then starts the assembly's entry point on its own thread, waits for Game1 to exist and adds a
 * Driver component to it. Driver's Update runs scheduled touch steps and then every queued test
 * step, so Run, Get, Set and Call all execute on the game thread while the test thread waits. Tap
 * and HoldKey feed input through non-public members of the input classes, and PixelAt reads one
 * pixel back in Driver's Draw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Croc_s_World_Run;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Starts the program as a user does (its entry point: App, GamePage, Game1, the game loop) on
    /// a thread of its own, with its files in a fresh folder, and runs test steps inside the
    /// game's frames.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        /// <summary>
        /// A new GUID per fixture keeps each run's files apart.
        /// </summary>
        public readonly string Home = Path.Combine(Path.GetTempPath(), "cwr-tests-" + Guid.NewGuid().ToString("N"));
        public readonly string LaunchedFile;
        /// <summary>
        /// Filled from test threads under its own lock and emptied by Driver.Update on the game
        /// thread.
        /// </summary>
        readonly Queue<Action> steps = new Queue<Action>();
        readonly Thread thread;
        /// <summary>
        /// Set by the game thread if the entry point throws; Run and Tap check it while they wait.
        /// </summary>
        Exception died;
        public Game1 Game;
        public AdServer AdServer;

        public GameFixture()
        {
            Directory.CreateDirectory(Home);
            // The desktop's opener is replaced by one that records the address it gets.
            LaunchedFile = Path.Combine(Home, "launched.txt");
            string bin = Path.Combine(Home, "bin");
            Directory.CreateDirectory(bin);
            // The script appends its first argument to launched.txt, so a test can read what the
            // game asked the desktop to open.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + LaunchedFile + "'\n");
            // The file mode is set only when not running on Windows.
            if (!OperatingSystem.IsWindows())
                File.SetUnixFileMode(Path.Combine(bin, "xdg-open"), (UnixFileMode)0x1ED);
            // The bin folder goes first on PATH, so this xdg-open is found before any other.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
            // A CWR_LEVEL_SERVER that is already set is kept; only an unset one gets the default.
            Environment.SetEnvironmentVariable("CWR_LEVEL_SERVER", Environment.GetEnvironmentVariable("CWR_LEVEL_SERVER") ?? "http://127.0.0.1:9/cwr");
            // The ad server stand-in, as the README starts it for a run.
            AdServer = new AdServer(OnlineTests.FreePort());
            // The variable is set before the game starts, so the game sees the ad server's
            // address.
            Environment.SetEnvironmentVariable("CWR_AD_SERVER", AdServer.BaseUrl);
            thread = new Thread(() =>
            {
                try
                {
                    // The entry point runs with an empty argument array, like a launch without
                    // arguments.
                    typeof(App).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
                }
                catch (Exception e)
                {
                    died = e;
                }
            });
            thread.Start();
            DateTime until = DateTime.Now.AddSeconds(60);
            // Polls every 10 ms, for up to 60 s, for the App's gamePage to hold a Game1, stopping
            // early if the game thread died.
            while (Game == null && died == null && DateTime.Now < until)
            {
                App app = Windows.UI.Xaml.Application.Current as App;
                if (app != null && app.gamePage != null)
                    Game = app.gamePage.Game;
                Thread.Sleep(10);
            }
            // Fails the fixture if the entry point threw during start-up.
            Assert.Null(died);
            driver = new Driver(this);
            Game.Components.Add(driver);

            // Two frames make sure the driver runs before any test uses it.
            Frames(2);
        }

        public App App { get { return (App)Windows.UI.Xaml.Application.Current; } }
        public GamePage Page { get { return App.gamePage; } }
        public string RoamingFolder { get { return Windows.Storage.ApplicationData.Current.RoamingFolder.Path; } }

        sealed class Driver : DrawableGameComponent
        {
            readonly GameFixture fixture;
            /// <summary>
            /// Frame counts Updates and Draws counts Draws; Tap relies on both.
            /// </summary>
            public int Frame, Draws;
            /// <summary>
            /// Each entry runs once its frame has come. It is dropped when it returns true;
            /// otherwise it is tried again on the next Update.
            /// </summary>
            public readonly List<(int frame, Func<bool> step)> Later = new List<(int, Func<bool>)>();

            public Driver(GameFixture fixture) : base(fixture.Game) { this.fixture = fixture; }

            public override void Update(GameTime gameTime)
            {
                Frame++;
                // RemoveAt with i-- keeps the index on the entry that moved into the removed slot.
                // An entry appended during the loop is reached in the same pass, but runs only if
                // it is already due.
                for (int i = 0; i < Later.Count; i++)
                {
                    if (Later[i].frame <= Frame && Later[i].step())
                        Later.RemoveAt(i--);
                }
                // The lock is held while the steps run, so a step enqueued meanwhile waits for the
                // next Update. Within a frame, scheduled entries always run before queued steps.
                lock (fixture.steps)
                {
                    while (fixture.steps.Count > 0)
                        fixture.steps.Dequeue()();
                }
            }

            /// <summary>
            /// PixelAt sets Read to ask for a pixel; Draw clears it once Pixel holds the colour.
            /// </summary>
            public Point? Read;
            public Color? Pixel;

            /// <summary>Runs after the game has drawn its frame, before it is shown.</summary>
            public override void Draw(GameTime gameTime)
            {
                Draws++;
                if (Read != null)
                {
                    Color[] pixel = new Color[1];
                    // Reads a 1 by 1 rectangle of the back buffer at Read.
                    GraphicsDevice.GetBackBufferData(new Rectangle(Read.Value, new Point(1, 1)), pixel, 0, 1);
                    Pixel = pixel[0];
                    Read = null;
                }
            }
        }

        Driver driver;

        /// <summary>Runs the step on the game thread after the game's next Update.</summary>
        public T Run<T>(Func<Game1, T> step)
        {
            // A call made on the game thread, such as from inside a step, runs at once, since
            // waiting there for the next Update would never end.
            if (Thread.CurrentThread == thread)
                return step(Game);
            T result = default(T);
            Exception failed = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            lock (steps)
                steps.Enqueue(() =>
                {
                    try { result = step(Game); }
                    catch (Exception e) { failed = e; }
                    done.Set();
                });
            // Waits in 100 ms slices, so a game that exits or throws ends the wait with an
            // exception instead of hanging.
            while (!done.Wait(100))
            {
                if (died != null || !thread.IsAlive)
                    throw new Exception("The game ended", died);
            }
            // An exception thrown by the step is rethrown on the test thread, wrapped, with the
            // original as its inner exception.
            if (failed != null)
                throw new Exception("Step failed", failed);
            return result;
        }

        public void Run(Action<Game1> step)
        {
            Run<bool>(g => { step(g); return true; });
        }

        public void Frames(int n)
        {
            // Each empty step takes one Update, so Frames(n) lets n Updates pass.
            for (int i = 0; i < n; i++)
                Run(g => { });
        }

        /// <summary>Waits (running frames) until the condition holds.</summary>
        public void WaitFor(Func<Game1, bool> condition, int seconds = 10)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            // The condition is checked once per Run, about once a frame, until it holds or the
            // time runs out.
            while (!Run(condition))
            {
                if (DateTime.Now > until)
                    throw new TimeoutException("The game did not reach the expected state");
            }
        }

        /// <summary>The colour the game's next frame has at the point.</summary>
        public Color PixelAt(Point p)
        {
            // Pixel is cleared and Read is set in one step, so the wait cannot see a pixel from an
            // earlier read.
            Run(g => { driver.Pixel = null; driver.Read = p; });
            WaitFor(g => driver.Pixel != null);
            return driver.Pixel.Value;
        }

        public T Get<T>(string field)
        {
            // Finds a Game1 field by name, public or not. For value types, T must be the field's
            // exact type for the unboxing cast to work.
            return Run(g => (T)Member(field).GetValue(g));
        }

        public void Set(string field, object value)
        {
            Run(g => Member(field).SetValue(g, value));
        }

        public object Call(string method, params object[] args)
        {
            // Finds instance methods, public or not, by name alone, so the name must have a single
            // overload.
            return Run(g => typeof(Game1).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(g, args));
        }

        static FieldInfo Member(string name)
        {
            return typeof(Game1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }

        /// <summary>
        /// Resolved once by reflection: TouchPanel's non-public static AddEvent, taking an id, a
        /// state and a position.
        /// </summary>
        static readonly MethodInfo addTouch = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null);
        static int touchId = 1;

        /// <summary>A finger event as the touch panel gets it (call it on the game thread); a new finger takes NewTouchId().</summary>
        public static void Touch(int id, TouchLocationState state, Vector2 p)
        {
            addTouch.Invoke(null, new object[] { id, state, p });
        }

        public static int NewTouchId()
        {
            // Each press gets a fresh id, handed out atomically and starting at 2.
            return Interlocked.Increment(ref touchId);
        }

        /// <summary>
        /// A finger, counted in game frames: pressed at the point (asked for once the game has drawn
        /// its current screen), held for the frames, then released; waits 3 frames more.
        /// </summary>
        public void Tap(Func<Point> at, int holdFrames = 2)
        {
            int id = NewTouchId();
            ManualResetEventSlim done = new ManualResetEventSlim();
            // The press is set up on the game thread. Its first entry is due at once but keeps
            // returning false until Draws has moved on, so the point is asked for only after a
            // frame has been drawn.
            Run(g =>
            {
                int draws = driver.Draws;
                driver.Later.Add((0, () =>
                {
                    if (driver.Draws == draws)
                        return false;
                    // at() runs on the game thread after that draw, so any rectangles it reads are
                    // the ones just drawn.
                    Vector2 p = at().ToVector2();
                    Touch(id, TouchLocationState.Pressed, p);
                    // For a press at frame 10 with holdFrames 2, the release comes at frame 12 and
                    // done is set at frame 15.
                    driver.Later.Add((driver.Frame + holdFrames, () => { Touch(id, TouchLocationState.Released, p); return true; }));
                    driver.Later.Add((driver.Frame + holdFrames + 3, () => { done.Set(); return true; }));
                    return true;
                }));
            });
            while (!done.Wait(100))
            {
                if (died != null || !thread.IsAlive)
                    throw new Exception("The game ended", died);
            }
        }

        public void Tap(Point p, int holdFrames = 2)
        {
            Tap(() => p, holdFrames);
        }

        /// <summary>Taps the centre of the game's menu button n (rectButton[n]) as drawn on the current screen.</summary>
        public void TapButton(int n, int holdFrames = 2)
        {
            // The button rectangle is read when the press happens, not when Tap is called.
            Tap(() => ((Rectangle[])Member("rectButton").GetValue(Game))[n].Center, holdFrames);
        }

        /// <summary>
        /// Keyboard's private static _keys list holds the keys the game reads as down.
        /// </summary>
        static readonly FieldInfo keys = typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>Holds the key down for the frames.</summary>
        public void HoldKey(Keys key, int frames)
        {
            Run(g => ((List<Keys>)keys.GetValue(null)).Add(key));
            Frames(frames);
            Run(g => ((List<Keys>)keys.GetValue(null)).Remove(key));
            // One more frame after the removal lets the game see the key come up.
            Frames(1);
        }

        public void Dispose()
        {
            if (thread.IsAlive)
            {
                // Exit is queued as a step so it runs on the game thread; the join waits up to 10
                // s for it.
                lock (steps)
                    steps.Enqueue(() => Game.Exit());
                thread.Join(10000);
            }
            AdServer.Dispose();
            // Deletes the temporary home and everything in it.
            Directory.Delete(Home, true);
        }
    }

    /// <summary>
    /// xUnit shares one GameFixture across every class in the "game" collection and runs those
    /// classes one at a time.
    /// </summary>
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
