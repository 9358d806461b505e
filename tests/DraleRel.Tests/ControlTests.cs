/*
 * Exercises the ad control the way a game page does, with every test sharing one AdFixture through
 * the ads collection. The fixture supplies the Init task, the AdServer, the Rewarded and
 * Interstitial controls, and the Playable and Diagnostics lists its events fill. Because the
 * client and server are shared, tests read snapshots or take locks, and look for a matching
 * request or report rather than counting them, so their order does not matter. Play drives a
 * control and gathers its events, ReportOf finds the server's report for an ad id, and a weak
 * reference checks that a dropped control is freed.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using DraleRel.UI;
using Windows.UI.Xaml;
using Xunit;

namespace DraleRel.Tests
{
    /// <summary>The library's jobs through ZentezaAdControl, as a game page uses it, against the ad server stand-in.</summary>
    [Collection("ads")]
    public class ControlTests
    {
        readonly AdFixture f;

        public ControlTests(AdFixture f)
        {
            this.f = f;
        }

        [Fact]
        public async Task Init_completes_with_the_servers_config()
        {
            var init = await f.Init.Task.WaitAsync(Setup.T);

            Assert.True(init.Initialized);
            // Received is copied with ToList before the search, since the server may add requests
            // meanwhile. The config request must carry the fixture's app id.
            Assert.Contains(f.Server.Received.ToList(), r => r.Path == "/config" && (string)r.Body["app"]["id"] == "croc-app");
        }

        [Fact]
        public async Task Auto_cached_placement_becomes_playable()
        {
            await Setup.WaitFor(() => f.Interstitial.IsAdPlayable());

            // Playable is filled from control events that may run on other threads, so it is read
            // under its own lock.
            lock (f.Playable)
                Assert.Contains(f.Playable, e => e.Placement == "interstitial" && e.AdPlayable);
        }

        [Fact]
        public async Task LoadAd_preloads_an_ad_of_the_placement()
        {
            await f.Init.Task.WaitAsync(Setup.T);

            // Rewarded is not auto-cached, unlike interstitial, so it needs an explicit LoadAd
            // before it can become playable.
            f.Rewarded.LoadAd();

            await Setup.WaitFor(() => f.Rewarded.IsAdPlayable());
            Assert.Contains(f.Server.Received.ToList(), r => r.Path == "/ads" && ((string)r.Body["request"]["placements"]).Contains("rewarded"));
        }

        /// <summary>Plays the control's ad and returns its id with the end event.</summary>
        static async Task<(string id, AdEndEventArgs end)> Play(ZentezaAdControl control)
        {
            // RunContinuationsAsynchronously keeps the test's continuation off the thread that
            // raises the event, so the library's event code is not held up by the asserts that
            // follow.
            var started = new TaskCompletionSource<AdEventArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
            var ended = new TaskCompletionSource<AdEndEventArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<AdEventArgs> onStart = (s, e) => started.TrySetResult(e);
            EventHandler<AdEndEventArgs> onEnd = (s, e) => ended.TrySetResult(e);
            // The handlers are attached before the play so an early start or end is not missed.
            // They are removed in finally so later plays on the shared control do not hit them.
            control.OnAdStart += onStart;
            control.OnAdEnd += onEnd;
            try
            {
                string id = await control.PlayAdAsync().AsTask().WaitAsync(Setup.T);
                // The start event must carry the same id that PlayAdAsync returned.
                Assert.Equal(id, (await started.Task.WaitAsync(Setup.T)).Id);
                return (id, await ended.Task.WaitAsync(Setup.T));
            }
            finally
            {
                control.OnAdStart -= onStart;
                control.OnAdEnd -= onEnd;
            }
        }

        JsonNode ReportOf(string id)
        {
            // ad_data is a JSON string, so the id is matched together with its quotes. An id that
            // is only part of a longer one does not match.
            return f.Server.Reports.FirstOrDefault(r => ((string)r["request"]["ad_report"]["ad_data"]).Contains("\"" + id + "\""));
        }

        [Fact]
        public async Task PlayAdAsync_plays_an_incentivized_ad_and_reports_its_session()
        {
            f.Rewarded.LoadAd();
            await Setup.WaitFor(() => f.Rewarded.IsAdPlayable());

            var (id, end) = await Play(f.Rewarded);

            Assert.NotNull(id);
            Assert.Equal("rewarded", end.Placement);
            Assert.True(end.IsCompletedView);
            await Setup.WaitFor(() => ReportOf(id) != null);
            var report = ReportOf(id)["request"]["ad_report"];
            Assert.Equal("true", (string)report["incentivized"]);
            Assert.Equal("true", (string)report["completed_view"]);
            // The will_play_ad request before the play sends its booleans in lowercase.
            var willPlay = f.Server.Received.ToList().Last(r => r.Path == "/will_play_ad" && (string)r.Body["request"]["placement"]["reference_id"] == "rewarded");
            Assert.Equal("true", (string)willPlay.Body["request"]["placement"]["is_incentivized"]);
            Assert.Equal("false", (string)willPlay.Body["request"]["placement"]["is_auto_cached"]);
        }

        [Fact]
        public async Task PlayAdAsync_plays_a_plain_ad_and_the_placement_fills_again()
        {
            await Setup.WaitFor(() => f.Interstitial.IsAdPlayable());

            var (id, end) = await Play(f.Interstitial);

            Assert.True(end.IsCompletedView);
            await Setup.WaitFor(() => ReportOf(id) != null);
            Assert.Equal("false", (string)ReportOf(id)["request"]["ad_report"]["incentivized"]);
            // Interstitial is auto-cached, so after the play it is expected to become playable
            // again without a LoadAd.
            await Setup.WaitFor(() => f.Interstitial.IsAdPlayable());
        }

        [Fact]
        public async Task Suspend_pauses_the_network_and_resume_restarts_it()
        {
            await f.Init.Task.WaitAsync(Setup.T);
            // The shared environment's queue, looked up under its registered name.
            var network = InstanceManager.Environments["DraleRel"].NetworkManager;

            Application.Current.Suspend();
            // Paused is polled because Suspend may take effect after it returns. Resume is then
            // expected to clear it at once.
            await Setup.WaitFor(() => network.DumpContent().GetNamedValue("paused").GetBoolean());
            Application.Current.Resume();

            Assert.False(network.DumpContent().GetNamedValue("paused").GetBoolean());
            // A new load must still go through after the resume.
            f.Rewarded.LoadAd();
            await Setup.WaitFor(() => f.Rewarded.IsAdPlayable());
        }

        [Fact]
        public async Task The_library_log_reaches_the_controls_Diagnostic_event()
        {
            await f.Init.Task.WaitAsync(Setup.T);

            // The init-completed log line is expected to arrive through the control's Diagnostic
            // event into the fixture's list.
            await Setup.WaitFor(() => { lock (f.Diagnostics) return f.Diagnostics.Any(e => e.Message.Contains("OnInitCompleted")); });
        }

        /// <summary>
        /// The handler count on the environment's Diagnostic event, used to check that a dropped
        /// control's handler is gone again.
        /// </summary>
        int DiagnosticHandlers() => InstanceManager.Environments["DraleRel"].Diagnostic.InvocationList.GetInvocationList().Length;

        /// <summary>
        /// NoInlining keeps the control in this method's own frame, so no local of the calling test
        /// holds it once this returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        WeakReference NewControlOnTheSharedClient()
        {
            var c = new ZentezaAdControl { Placement = "rewarded", ApiEndpoint = f.Server.BaseUrl, AppID = "croc-app", Placements = "rewarded,interstitial" };
            // Asking for playability attaches the control to the shared client.
            c.IsAdPlayable();
            return new WeakReference(c);
        }

        [Fact]
        public async Task A_control_dropped_from_its_page_is_finalized_and_lets_go_of_the_shared_client()
        {
            await f.Init.Task.WaitAsync(Setup.T);
            int handlers = DiagnosticHandlers();

            var dropped = NewControlOnTheSharedClient();

            // Collects and runs finalizers on each poll until the control is gone and the handler
            // count is back to its value from before.
            await Setup.WaitFor(() => { GC.Collect(); GC.WaitForPendingFinalizers(); return !dropped.IsAlive && DiagnosticHandlers() == handlers; });
        }

        [Fact]
        public async Task DumpContent_shows_the_queue_and_each_placements_ads()
        {
            await f.Init.Task.WaitAsync(Setup.T);

            // Asking AdFactory with the fixture's app id, endpoint and placements yields the
            // shared client, whose dump is JSON text.
            var dump = Windows.Data.Json.JsonValue.Parse(AdFactory.GetInstance("croc-app", new AdInitConfig { ApiEndpoint = new Uri(f.Server.BaseUrl) }, "rewarded", "interstitial").DumpContent()).GetObject();

            Assert.NotNull(dump.GetNamedObject("networkManager", null));
            // Interstitial, being auto-cached, is expected to be in Infinite fetch mode.
            Assert.Equal("Infinite", dump.GetNamedObject("adManager_interstitial", null).GetNamedValue("adFetch").GetString());
        }
    }
}
