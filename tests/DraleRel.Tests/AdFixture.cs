/*
 * Shared setup for the ad tests. A module initializer points the user data folder at a fresh
 * temporary folder and creates the Application before any test runs. Setup offers port, polling
 * and client-environment helpers. AdFixture starts the AdServer on a free port and builds two ad
 * controls aimed at it, recording their init, diagnostic and playable events. xUnit hands one
 * AdFixture to every class in the "ads" collection, and the assembly attribute stops test
 * collections from running in parallel, so tests use that shared state one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using DraleRel;
using DraleRel.UI;
using Windows.UI.Xaml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraleRel.Tests
{
    static class Setup
    {
        /// <summary>
        /// Time limit for WaitFor and InitOf: a condition or init event that takes longer than 20
        /// seconds fails the test.
        /// </summary>
        public static readonly TimeSpan T = TimeSpan.FromSeconds(20);

        /// <summary>The library keeps its files in a fresh folder, in an application that can be suspended.</summary>
        [ModuleInitializer]
        internal static void Init()
        {
            // A new GUID folder per run, so files and settings from an earlier run never carry
            // over. The variable must be set before ApplicationData.Current first reads the user
            // data folder, and a module initializer runs before any other code of this test
            // assembly.
            string home = Path.Combine(Path.GetTempPath(), "dralerel-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            // Built only for its side effect: the constructor makes this instance
            // Application.Current.
            new Application();
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick an unused loopback port. The port is read back and the
            // listener stopped, so the AdServer can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static async Task WaitFor(Func<bool> condition)
        {
            // Polls every 50 ms, and the Assert fails the test once T has passed with the
            // condition still false. A condition that is already true returns without any delay.
            var end = DateTime.Now + T;
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                await Task.Delay(50);
            }
        }

        /// <summary>An environment of its own for a client, as AdFactory sets up the library's.</summary>
        public static IEnvironment NewEnvironment(string ns, string endpoint, string appId = "croc-app")
        {
            var env = new StandardEnvironment();
            InstanceManager.RegisterNameSpace(ns, env);
            env.NetworkManager = new NetworkManager(ns, true);
            env.EndPoint = endpoint;
            env.DeviceId.PublisherId = appId;
            env.RetryAttemptsNormal = 2;
            env.DelayForSoftError = TimeSpan.FromMilliseconds(100);
            return env;
        }

        public static Task<InitCompletedArgs> InitOf(ZentezaAdClient client)
        {
            // RunContinuationsAsynchronously keeps the awaiting code from running inside the event
            // handler that sets the result. TrySetResult keeps the first event's arguments and
            // ignores later raises. The caller must call this before the client can finish init,
            // since an event raised before the handler is added is never seen. WaitAsync throws
            // TimeoutException after T.
            var init = new TaskCompletionSource<InitCompletedArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
            client.OnInitCompleted += (s, e) => init.TrySetResult(e);
            return init.Task.WaitAsync(T);
        }
    }

    /// <summary>
    /// The ad server stand-in and two ad controls as a game page has them: one for the rewarded and one
    /// for the interstitial placement, both on the library's one client.
    /// </summary>
    public sealed class AdFixture : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the server and its BaseUrl exist
        /// before NewControl reads them.
        /// </summary>
        public readonly AdServer Server = new AdServer(Setup.FreePort());
        public readonly ZentezaAdControl Rewarded, Interstitial;
        /// <summary>
        /// Completed by whichever of the two controls raises OnInitCompleted first; the other
        /// control's raise is ignored by TrySetResult.
        /// </summary>
        public readonly TaskCompletionSource<InitCompletedArgs> Init = new TaskCompletionSource<InitCompletedArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
        /// <summary>
        /// The event handlers add to these lists under each list's own lock, so a test that reads
        /// them should take the same lock.
        /// </summary>
        public readonly List<DiagnosticLogEvent> Diagnostics = new List<DiagnosticLogEvent>();
        public readonly List<AdPlayableEventArgs> Playable = new List<AdPlayableEventArgs>();

        public AdFixture()
        {
            Rewarded = NewControl("rewarded");
            Interstitial = NewControl("interstitial");
        }

        ZentezaAdControl NewControl(string placement)
        {
            // Both controls get the same handlers, so Diagnostics and Playable mix entries from
            // the rewarded and the interstitial control; a test tells them apart by the event's
            // sender or content.
            var c = new ZentezaAdControl { Placement = placement, ApiEndpoint = Server.BaseUrl };
            c.OnInitCompleted += (s, e) => Init.TrySetResult(e);
            c.Diagnostic += (s, e) => { lock (Diagnostics) Diagnostics.Add(e); };
            c.OnAdPlayableChanged += (s, e) => { lock (Playable) Playable.Add(e); };
            c.AppID = "croc-app";
            c.Placements = "rewarded,interstitial";
            return c;
        }

        public void Dispose()
        {
            // Only the server is released; the controls hold nothing this fixture disposes.
            Server.Dispose();
        }
    }

    /// <summary>
    /// Test classes marked with the collection name "ads" all receive this one AdFixture instance.
    /// </summary>
    [CollectionDefinition("ads")]
    public class AdCollection : ICollectionFixture<AdFixture> { }
}
