/*
 * Drives the ad client, its device info, its ad managers and its environment directly, each test
 * under an environment name of its own so that no two tests share state. Setup.NewEnvironment
 * prepares the environment that a client of that name then picks up. Building a second environment
 * under the same name plays the part of the program's next start, which reads back what the first
 * one stored. Most tests run an AdServer on a free port and check both the client's results and
 * what the server received. Others point at a port with nothing listening, to see failures end
 * without anything hanging.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DraleRel.adplay;
using DraleRel.UI;
using DraleRel.utils;
using Windows.ApplicationModel;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace DraleRel.Tests
{
    /// <summary>The rules the jobs rest on, each on a client of its own (as AdFactory makes the library's one).</summary>
    public class ClientTests
    {
        [Fact]
        public async Task The_config_keeps_only_known_placements_once_and_clamps_its_refresh_time()
        {
            using (var server = new AdServer(Setup.FreePort()))
            {
                // Adds a placement the client never names and a second entry under rewarded. The
                // asserts expect the config to hold only ids 1 and 2, neither of the added ids, so
                // both the unknown placement and the repeated one are left out.
                server.Placements.Add(new AdServer.ServerPlacement { Id = "3", ReferenceId = "banner" });
                server.Placements.Add(new AdServer.ServerPlacement { Id = "4", ReferenceId = "rewarded" });
                // The config update delay is expected to come back as 2 seconds when the server
                // says 1, the clamped value.
                server.RefreshTime = 1;
                var env = Setup.NewEnvironment("parse", server.BaseUrl);
                // The client names rewarded and interstitial, and the init result is expected to
                // list its placements in that same order.
                var client = new ZentezaAdClient("parse", "rewarded", "interstitial");

                var init = await Setup.InitOf(client);

                Assert.True(init.Initialized);
                Assert.Equal(new[] { "rewarded", "interstitial" }, init.Placements.Select(p => p.ReferenceId));
                Assert.Equal(new[] { "1", "2" }, env.Config.Placements.Select(p => p.id));
                Assert.True(env.Config.Placements[0].isIncentivized);
                Assert.Equal(TimeSpan.FromSeconds(2), env.Config.ConfigUpdateDelay);
                // The ads endpoint is expected to be the server's base URL with /ads appended.
                Assert.Equal(server.BaseUrl + "/ads", env.Config.EndpointAds);
                // Init is expected to have stored a device id in the app's local settings.
                Assert.NotEqual("", ApplicationData.Current.LocalSettings.Values["zenteza_vduid"]);
                // The config request names its connection type under a whole key.
                Assert.NotNull(server.Received.First(r => r.Path == "/config").Body["device"]["ext"]["zenteza"]["windows"]["connection_type"]);
            }
        }

        [Fact]
        public void With_the_advertising_id_off_and_no_hardware_id_tracking_is_reported_limited()
        {
            // This machine's advertising id is off (empty); here it has no machine id either.
            var files = MiscUtils.MachineIdFiles;
            // MachineIdFiles is static and shared by every test, so the paths that lead nowhere
            // are swapped in only here. The finally block puts the old list back even when an
            // assert fails.
            MiscUtils.MachineIdFiles = new[] { "/no/machine-id", "/no/machine-id" };
            try
            {
                var device = new DeviceInfo().AsUrlPost();

                // With neither id available, device[lmt] is expected as "1" while an ifa is still
                // sent. Its length of 36 is that of a GUID in its hyphenated text form: 32 hex
                // digits and 4 hyphens.
                Assert.Equal("1", device["device[lmt]"]);
                Assert.Equal(36, device["device[ifa]"].Length);
                Assert.False(new DeviceId().AdTrackingEnabled);
            }
            finally
            {
                MiscUtils.MachineIdFiles = files;
            }
        }

        [Fact]
        public async Task A_refused_config_request_ends_init_with_the_servers_answer()
        {
            using (var server = new AdServer(Setup.FreePort()))
            {
                // With the third argument given empty, the server refuses the config request. Init
                // is expected to carry that answer verbatim, as status, text and detail joined by
                // " - ".
                Setup.NewEnvironment("refused", server.BaseUrl, "");
                var client = new ZentezaAdClient("refused", "rewarded");

                var init = await Setup.InitOf(client);

                Assert.False(init.Initialized);
                Assert.Equal("400 - bad request - app[id] is missing", init.ErrorMessage);
            }
        }

        [Fact]
        public async Task With_the_server_stopped_init_reports_the_failure_and_nothing_waits_for_ever()
        {
            // A free port with nothing listening, so every connection is refused and the config
            // fetch fails.
            Setup.NewEnvironment("down", "http://127.0.0.1:" + Setup.FreePort());
            var client = new ZentezaAdClient("down", "rewarded");

            var init = await Setup.InitOf(client);

            Assert.False(init.Initialized);
            Assert.StartsWith("Can't fetch config", init.ErrorMessage);
            // WaitAsync throws TimeoutException once Setup.T passes, so a play that hangs fails
            // the test instead of stalling it. After a failed init the play is expected to return
            // null.
            Assert.Null(await client.PlayAdAsync(null, "rewarded").AsTask().WaitAsync(Setup.T));
            Assert.False(client.IsAdPlayable("rewarded"));
        }

        [Fact]
        public async Task The_config_of_the_last_run_applies_at_the_next_start_without_the_server()
        {
            using (var server = new AdServer(Setup.FreePort()))
            {
                Setup.NewEnvironment("again", server.BaseUrl);
                Assert.True((await Setup.InitOf(new ZentezaAdClient("again", "rewarded"))).Initialized);
                var env = InstanceManager.Environments["again"];
                // Waits until exactly one request of the again_sdk_config group is active before
                // the server goes away. The blocking .Result sits inside the condition that
                // WaitFor polls.
                await Setup.WaitFor(() => env.NetworkManager.FindActiveRequestsByCidsAsync("again_sdk_config").Result.Count == 1);
            }

            // Port 1 has no server, so no config can be fetched. Init is expected to succeed from
            // what the first run stored.
            Setup.NewEnvironment("again", "http://127.0.0.1:1");
            var next = new ZentezaAdClient("again", "rewarded");

            Assert.True((await Setup.InitOf(next)).Initialized);
        }

        [Fact]
        public async Task A_config_request_left_queued_before_any_config_is_sent_at_the_next_start()
        {
            int port = Setup.FreePort();
            var env = Setup.NewEnvironment("cut", "http://127.0.0.1:" + port);
            // An hour between tries keeps the failed request waiting in the queue, so it is still
            // there when the next start begins.
            env.DelayForSoftError = TimeSpan.FromHours(1);
            // The client is not kept; building it is enough to set off the first run's config
            // request.
            new ZentezaAdClient("cut", "rewarded");
            // The first run is over once its one try has failed and waits an hour; a try still on its
            // way could reach the server below and apply its config to the next run's environment.
            await Setup.WaitFor(() => env.NetworkManager.FindActiveRequestsByCidsAsync("cut_sdk_config").Result
                .Select(cid => env.NetworkManager.GetRequestAsync(cid).Result)
                .Any(r => r.Attempts == 1 && r.State == NetworkRequestState.NEW));

            // The server now opens on the same port the queued request names. A fresh environment
            // of the same name is expected to send that request and finish init.
            using (var server = new AdServer(port))
            {
                Setup.NewEnvironment("cut", server.BaseUrl);
                Assert.True((await Setup.InitOf(new ZentezaAdClient("cut", "rewarded"))).Initialized);
            }
        }

        [Fact]
        public async Task A_session_left_unreported_is_reported_at_the_next_start()
        {
            using (var server = new AdServer(Setup.FreePort()))
            {
                var env = Setup.NewEnvironment("resend", server.BaseUrl);
                // Writes a session straight into the store, as if an earlier run had played it
                // without reporting it.
                var db = await env.GetDbSafeAsync();
                var session = new AdSession("rewarded") { AdData = "{}", Incentivized = true };
                session.PlaysStart.Add(DateTime.Now);
                // One user action under key 1, a time mapped to an action/cta pair, so the saved
                // session carries user actions to report.
                session.UserActions[1] = new System.Collections.Generic.Dictionary<DateTime, System.Collections.Generic.KeyValuePair<string, string>> { { DateTime.Now, new System.Collections.Generic.KeyValuePair<string, string>("action", "cta") } };
                await db.BulkWriteAsync(() => env.GetTableSafe<AdSession>().Save(session));

                // A second environment of the same name reads the stored session. The client built
                // on it is expected to send the report without being asked.
                Setup.NewEnvironment("resend", server.BaseUrl);
                new ZentezaAdClient("resend", "rewarded");

                // Reports are matched on the session's own id, and the incentivized flag is
                // expected as the string "true".
                await Setup.WaitFor(() => server.Reports.Any(r => (string)r["request"]["ad_report"]["id"] == session.Id));
                Assert.Equal("true", (string)server.Reports.First()["request"]["ad_report"]["incentivized"]);
            }
        }

        [Fact]
        public async Task Short_free_space_stops_init_and_play_returns_at_once_and_suspend_completes()
        {
            var env = Setup.NewEnvironment("full", "http://127.0.0.1:1");
            // 1024 bytes of free space stops init. Play must still return null within Setup.T
            // instead of waiting for an init that never comes.
            env.DeviceInfo.FreeSpace = 1024;
            var client = new ZentezaAdClient("full", "rewarded");

            Assert.Null(await client.PlayAdAsync(null, "rewarded").AsTask().WaitAsync(Setup.T));
            // The Suspending handler is a private field of StandardEnvironment, so it is read by
            // reflection and called with fresh args, as on a real suspend. The test then waits
            // until the single deferral it takes is completed, so suspending never waits for ever
            // on a stopped client.
            var suspending = new SuspendingEventArgs();
            ((EventHandler<SuspendingEventArgs>)typeof(StandardEnvironment).GetField("Suspending", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(env))(env, suspending);
            await Setup.WaitFor(() => suspending.SuspendingOperation.Deferrals.Single().IsCompleted);
        }

        /// <summary>A player that ends as soon as it is told to play, before it ever started.</summary>
        sealed class EndsBeforeStart : UserControl, IAdViewPlay
        {
            public AdBundle Ad { get; private set; }
            public AdContext AdContext { get; private set; }
            public bool EndUnexpectedly => false;
            public bool IsStreaming => false;
            public event EventHandler<StartEndEvent> OnStartEnd;
            /// <summary>
            /// Initialize only records the config and the content in a new AdContext.
            /// </summary>
            public void Initialize(AdConfig config, UIElement content) { AdContext = new AdContext { AdConfig = config, Content = content }; }
            /// <summary>
            /// The plain load always succeeds and keeps the bundle, while the buffered load always
            /// reports failure.
            /// </summary>
            public Task<bool> LoadAdAsync(AdBundle ad, AdSession session) { Ad = ad; return Task.FromResult(true); }
            public Task<bool> LoadAdAsync(AdBundle ad, AdSession session, TimeSpan bufferTime) => Task.FromResult(false);
            /// <summary>
            /// The end event, flagged true, is raised from a thread-pool task. PlayAd returns
            /// first, and the end arrives before any start was ever reported.
            /// </summary>
            public void PlayAd() { Task.Run(() => OnStartEnd(this, new StartEndEvent(true))); }
            public void Dispose() { }
        }

        /// <summary>An environment whose players end before they start.</summary>
        public class WithEndsBeforeStart : DispatchProxy
        {
            /// <summary>
            /// The real environment that every other member call is passed on to.
            /// </summary>
            internal IEnvironment Env;
            /// <summary>
            /// Each read of the AdPlayer property, matched by its getter's method name, gets a new
            /// EndsBeforeStart. Any other call is invoked on Env with the same arguments.
            /// </summary>
            protected override object Invoke(MethodInfo m, object[] args) => m.Name == "get_AdPlayer" ? new EndsBeforeStart() : m.Invoke(Env, args);
        }

        [Fact]
        public async Task A_play_whose_ad_ends_before_it_starts_returns_and_frees_the_placement()
        {
            using (var server = new AdServer(Setup.FreePort()))
            {
                // The proxy implements IEnvironment, and its Env is set on the next line before
                // anything calls through it.
                var env = DispatchProxy.Create<IEnvironment, WithEndsBeforeStart>();
                ((WithEndsBeforeStart)env).Env = Setup.NewEnvironment("early", server.BaseUrl);
                // Registered under the client's name, so the client uses the proxy instead of the
                // plain environment.
                InstanceManager.Environments["early"] = env;
                var client = new ZentezaAdClient("early", "interstitial");
                // Waits until interstitial holds an ad, so the play reaches the player instead of
                // returning for lack of an ad.
                await Setup.WaitFor(() => client.IsAdPlayable("interstitial"));

                // The play is expected to return null within Setup.T and leave the placement not
                // playing, even though the player never started.
                Assert.Null(await client.PlayAdAsync(new AdConfig { AdContainer = new UserControl() }, "interstitial").AsTask().WaitAsync(Setup.T));
                Assert.False(client.IsPlaying("interstitial"));
            }
        }

        [Fact]
        public void A_control_without_AppID_says_no_ad_is_playable()
        {
            // With only a placement set and no AppID, the control is expected to report that no ad
            // is playable.
            Assert.False(new ZentezaAdControl { Placement = "rewarded" }.IsAdPlayable());
        }

        [Fact]
        public async Task Ads_go_from_ready_to_seen_or_bad_and_an_auto_cached_placement_fills_again()
        {
            using (var server = new AdServer(Setup.FreePort()))
            {
                var env = Setup.NewEnvironment("states", server.BaseUrl);
                // The queue sends nothing until it is resumed, and the managers here are built
                // directly, not through a client.
                env.NetworkManager.Resume();
                // OneShot for rewarded and Infinite for interstitial: the asserts below expect the
                // first to stop after one ad and the second to keep refilling.
                env.CreateAdManager("states", server.BaseUrl, AdManager.AdFetchMode.OneShot, "rewarded");
                env.CreateAdManager("states", server.BaseUrl, AdManager.AdFetchMode.Infinite, "interstitial");
                var once = env.AdManagers["rewarded"];
                var always = env.AdManagers["interstitial"];
                await Setup.WaitFor(() => once.isAdAvailableAsync().Result && always.isAdAvailableAsync().Result);

                var seen = await once.GetBundleToPlayAsync();
                var bad = await always.GetBundleToPlayAsync();
                Assert.Equal(AdBundleState.READY, seen.State);
                await once.NotifyAdIsSeen(seen.Id);
                await always.NotifyAdIsBad(bad.Id);
                // Availability changes are fired by hand, so each manager acts on the seen and bad
                // marks before the asserts run.
                once.FireAdAvailabilityChanges();
                always.FireAdAvailabilityChanges();

                Assert.Equal((AdBundleState.SEEN, AdBundleState.BAD), (seen.State, bad.State));
                Assert.False(await once.isAdAvailableAsync());
                // Once its one ad is seen, the OneShot manager is expected to drop to None and
                // offer nothing more.
                Assert.Equal(AdManager.AdFetchMode.None, once.AdFetch);
                await Setup.WaitFor(() => always.isAdAvailableAsync().Result);
                // The refill must be a new bundle, not the one marked bad.
                Assert.NotEqual(bad.Id, (await always.GetBundleToPlayAsync()).Id);
            }
        }
    }
}
