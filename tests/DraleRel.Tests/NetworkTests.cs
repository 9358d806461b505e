/*
 * Checks the request queue on its own, using NetworkManager instances and a ScriptedServer that
 * answers each path with a fixed sequence of statuses. Send queues a request and waits for the
 * RequestComplete event carrying its Cid, bounded by Setup.T. Request builds a JSON POST with a
 * given number of tries, 50 ms apart. A manager sends nothing until Resume, which the expiry test
 * uses to let a request age. The last test goes through environments to show that queued requests
 * are read back by the next one of the same name.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace DraleRel.Tests
{
    /// <summary>The request queue's rules: tries, expiry, refusal, and requests that outlive the program.</summary>
    public class NetworkTests
    {
        /// <summary>Answers each path with the given statuses in turn (the last one from then on) and counts the hits.</summary>
        sealed class ScriptedServer : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            readonly Dictionary<string, int[]> script;
            /// <summary>
            /// Hits per path, written by the listener thread and read by the tests, so both sides
            /// take its lock.
            /// </summary>
            public readonly Dictionary<string, int> Hits = new Dictionary<string, int>();
            /// <summary>
            /// A free port is picked for each server when it is built.
            /// </summary>
            public readonly string Url = "http://127.0.0.1:" + Setup.FreePort();

            public ScriptedServer(Dictionary<string, int[]> script)
            {
                this.script = script;
                listener.Prefixes.Add(Url + "/");
                listener.Start();
                // The listener runs on a background thread so it never keeps the test process
                // alive. Closing the listener makes GetContext throw, and the catch turns that
                // into the end of the loop.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            var c = listener.GetContext();
                            string path = c.Request.Url.AbsolutePath;
                            int n;
                            lock (Hits)
                                Hits[path] = n = (Hits.TryGetValue(path, out n) ? n : 0) + 1;
                            // The n-th hit gets the n-th status, or the last one once they run
                            // out. With 500, 500, 200, hits 1 and 2 get 500, and hit 3 and every
                            // later one get 200.
                            c.Response.StatusCode = script[path][Math.Min(n, script[path].Length) - 1];
                            // Every answer carries an empty JSON object as its body, which fits
                            // the JSON content type the requests expect.
                            c.Response.OutputStream.Write(Encoding.UTF8.GetBytes("{}"));
                            c.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public int HitsOf(string path)
            {
                lock (Hits)
                    return Hits.TryGetValue(path, out int n) ? n : 0;
            }

            public void Dispose() { listener.Close(); }
        }

        static async Task<NetworkResult> Send(NetworkManager network, NetworkRequest r)
        {
            var done = new TaskCompletionSource<NetworkResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Completion is matched by Cid, since several requests share one manager and one
            // event.
            network.RequestComplete += (s, e) => { if (e.Cid == r.Cid) done.TrySetResult(e); };
            // The handler is attached before the request is queued, so a fast completion is not
            // missed.
            await network.AddRequestAsync(r);
            return await done.Task.WaitAsync(Setup.T);
        }

        static NetworkRequest Request(string url, int tries)
        {
            // RetryCount is the total number of tries, as the hit counts in the first test show.
            return new NetworkRequest { Url = url, Method = NetworkRequestMethod.POSTJSON, RetryCount = tries, RetryPeriod = TimeSpan.FromMilliseconds(50), ExpectedContentType = NetworkResultContentType.JSON };
        }

        [Fact]
        public async Task A_failed_request_is_tried_again_until_its_tries_are_spent_and_a_refused_one_is_not()
        {
            using (var server = new ScriptedServer(new Dictionary<string, int[]> { { "/flaky", new[] { 500, 500, 200 } }, { "/down", new[] { 503 } }, { "/refused", new[] { 400 } } }))
            {
                var network = new NetworkManager("net", false);
                // Resumed first, so each request goes out as soon as it is queued.
                network.Resume();

                var flaky = await Send(network, Request(server.Url + "/flaky", 3));
                var down = await Send(network, Request(server.Url + "/down", 2));
                var refused = await Send(network, Request(server.Url + "/refused", 5));

                Assert.Equal((NetworkResultStatus.DONE, 3), (flaky.Result, server.HitsOf("/flaky")));
                // A 503 is tried again until its 2 tries are spent and is then reported with its
                // status. A 400 is tried once only, even though it has 5 tries.
                Assert.Equal((NetworkResultStatus.ERROR, 503, 2), (down.Result, down.Status, server.HitsOf("/down")));
                Assert.Equal((NetworkResultStatus.ERROR, 400, 1), (refused.Result, refused.Status, server.HitsOf("/refused")));
            }
        }

        [Fact]
        public async Task A_request_past_its_BestBefore_is_dropped_unsent_and_reported()
        {
            using (var server = new ScriptedServer(new Dictionary<string, int[]> { { "/late", new[] { 200 } } }))
            {
                var network = new NetworkManager("net", false);
                var r = Request(server.Url + "/late", 3);
                // Expires 100 ms from now, while the queue stays paused for 300 ms, so the request
                // is already past it when sending could begin.
                r.BestBefore = DateTime.Now.AddMilliseconds(100);
                // Not awaited yet: the request is queued while paused, and its result is awaited
                // after Resume.
                var sent = Send(network, r);
                await Task.Delay(300);
                network.Resume();

                var result = await sent;

                Assert.Equal(NetworkResultStatus.ERROR, result.Result);
                Assert.Equal(0, server.HitsOf("/late"));
                // The dropped request must also leave no active entry in its group.
                Assert.Empty(await network.FindActiveRequestsByCidsAsync(r.Group));
            }
        }

        [Fact]
        public async Task Queued_requests_outlive_the_program()
        {
            var env = Setup.NewEnvironment("keep", "http://127.0.0.1:1");
            var r = Request("http://127.0.0.1:1/later", 1);
            r.Group = "keep_later";
            r.Cid2 = "stored";
            // An hour ahead, so it stays queued and is never tried during the test.
            r.When = DateTime.Now.AddHours(1);
            await env.NetworkManager.AddRequestAsync(r);

            // A second environment of the same name reads the queue back, as the program's next
            // run would.
            var next = Setup.NewEnvironment("keep", "http://127.0.0.1:1").NetworkManager;

            var cids = await next.FindActiveRequestsByCidsAsync("keep_later");
            Assert.Equal(new[] { r.Cid }, cids);
            // Fields other than Cid, such as Cid2, are expected to come back as well.
            Assert.Equal("stored", (await next.GetRequestAsync(r.Cid)).Cid2);
        }
    }
}
