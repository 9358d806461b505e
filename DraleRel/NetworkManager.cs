/*
 * Runs an HTTP request queue for one namespace. Callers add NetworkRequests, and a background loop
 * started by the constructor picks those whose When has come. SendAsync sends each one, then
 * either puts it back with a later When for another try, or removes it and raises RequestComplete
 * with a NetworkResult. A request is NEW until it is picked, SENT while it is under way, and DONE
 * at the end. In a persistent manager every change is mirrored into the environment's database
 * table, and LoadAsync reads stored requests back in before any other use of the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Windows.Data.Json;
using WINRTDB;

namespace DraleRel
{
    /// <summary>
    /// One HTTP request of the queue. RetryCount is the number of tries.
    /// </summary>
    [DataContract]
    internal sealed class NetworkRequest : DBEntity
    {
        /// <summary>
        /// A fresh GUID string for each request; it is the table key and the id that
        /// RequestComplete handlers match on.
        /// </summary>
        [DataMember] public string Cid { get; set; } = Guid.NewGuid().ToString();
        [DataMember] public string Cid2 { get; set; }
        [DataMember] public string Group { get; set; }
        [DataMember] public string Url { get; set; }
        [DataMember] public NetworkRequestMethod Method { get; set; } = NetworkRequestMethod.GET;
        [DataMember] public Dictionary<string, string> Query { get; set; } = new Dictionary<string, string>();
        [DataMember] public Dictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
        [DataMember] public NetworkResultContentType ExpectedContentType { get; set; } = NetworkResultContentType.ANY;
        /// <summary>
        /// Counts tries, not retries: the default of 1 sends once, and 3 allows the first try plus
        /// two more.
        /// </summary>
        [DataMember] public int RetryCount { get; set; } = 1;
        [DataMember] public TimeSpan RetryPeriod { get; set; } = TimeSpan.FromSeconds(5);
        [DataMember] public int Attempts { get; set; }
        /// <summary>
        /// Created stays fixed and is what CancelNewRequestByGroup compares; When moves forward on
        /// each retry or reschedule.
        /// </summary>
        [DataMember] public DateTime Created { get; set; } = DateTime.Now;
        [DataMember] public DateTime When { get; set; } = DateTime.Now;
        /// <summary>
        /// A request whose BestBefore has passed is still picked by the loop, but only to report it
        /// as expired.
        /// </summary>
        [DataMember] public DateTime BestBefore { get; set; } = DateTime.MaxValue;
        [DataMember] public NetworkRequestState State { get; set; } = NetworkRequestState.NEW;
        [DataMember] public string UserAgent { get; set; }

        public object[] GetIndex(string name)
        {
            throw new NotImplementedException("Index is not implemented");
        }

        public object GetPrimaryKey()
        {
            return Cid;
        }
    }

    /// <summary>
    /// How a request ended: DONE with the reply, or ERROR with the reply or the reason. Status is the
    /// HTTP status, 0 when there was no answer.
    /// </summary>
    internal sealed class NetworkResult
    {
        public string Group { get; set; }
        public string Cid { get; set; }
        public NetworkResultStatus Result { get; set; }
        public int Status { get; set; }
        public string Data { get; set; }
    }

    /// <summary>
    /// A queue of HTTP requests: each is sent at its When, tried again after RetryPeriod until RetryCount
    /// tries are spent, dropped after its BestBefore; RequestComplete is raised once for each. A
    /// persistent queue keeps its requests in the database, so they outlive the program. It starts paused.
    /// </summary>
    internal sealed class NetworkManager
    {
        /// <summary>
        /// The timeout is infinite because each send sets its own limit through a cancellation
        /// token; replies are gzip-decompressed.
        /// </summary>
        private static readonly HttpClient http = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip }) { Timeout = Timeout.InfiniteTimeSpan };
        private static readonly TimeSpan requestTimeout = TimeSpan.FromSeconds(30);
        private readonly string ns;
        private readonly bool persistent;
        private readonly List<NetworkRequest> queue = new List<NetworkRequest>();
        private readonly SemaphoreSlim loadLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Starts at zero; every Release ends the loop's wait early, and several Releases can make
        /// it run a few passes in a row.
        /// </summary>
        private readonly SemaphoreSlim wake = new SemaphoreSlim(0);
        private DbInstance db;
        private DbTable<NetworkRequest> table;
        private bool loaded;
        /// <summary>
        /// Paused from the start: requests can be queued, but none is sent until Resume, and Pause
        /// does not stop sends already under way.
        /// </summary>
        private bool paused = true;

        public event EventHandler<NetworkResult> RequestComplete;

        public NetworkManager(string ns, bool persistent)
        {
            this.ns = ns;
            this.persistent = persistent;
            Task.Run(RunAsync);
        }

        public void Pause()
        {
            paused = true;
        }

        public void Resume()
        {
            paused = false;
            // Wakes the loop so that due requests go out at once instead of at the next one-second
            // check.
            wake.Release();
        }

        public async Task AddRequestAsync(NetworkRequest request)
        {
            await LoadAsync();
            request.State = NetworkRequestState.NEW;
            lock (queue)
                queue.Add(request);
            await StoreAsync(request, false);
            wake.Release();
        }

        /// <summary>
        /// The Cids of the group's requests still in the queue.
        /// </summary>
        public async Task<List<string>> FindActiveRequestsByCidsAsync(string group)
        {
            await LoadAsync();
            lock (queue)
                return queue.Where(r => r.Group == group).Select(r => r.Cid).ToList();
        }

        public async Task<NetworkRequest> GetRequestAsync(string cid)
        {
            await LoadAsync();
            lock (queue)
                return queue.FirstOrDefault(r => r.Cid == cid);
        }

        public async Task RescheduleRequestAsync(string cid, DateTime when)
        {
            var r = await GetRequestAsync(cid);
            if (r == null)
                return;
            r.When = when;
            await StoreAsync(r, false);
            wake.Release();
        }

        /// <summary>
        /// Drops the group's requests queued before the given time and not sent yet.
        /// </summary>
        public async Task CancelNewRequestByGroup(string group, DateTime before)
        {
            await LoadAsync();
            List<NetworkRequest> cancelled;
            lock (queue)
            {
                // Only NEW requests are dropped, so those already SENT finish normally; cancelled
                // requests raise no RequestComplete.
                cancelled = queue.Where(r => r.Group == group && r.State == NetworkRequestState.NEW && r.Created <= before).ToList();
                queue.RemoveAll(cancelled.Contains);
            }
            foreach (var r in cancelled)
                await StoreAsync(r, true);
        }

        public JsonObject DumpContent()
        {
            var dump = new JsonObject();
            var requests = new JsonArray();
            lock (queue)
                foreach (var r in queue)
                {
                    var o = new JsonObject();
                    o.Add("group", JsonValue.CreateStringValue(r.Group));
                    o.Add("url", JsonValue.CreateStringValue(r.Url));
                    o.Add("state", JsonValue.CreateStringValue(r.State.ToString()));
                    o.Add("attempts", JsonValue.CreateNumberValue(r.Attempts));
                    o.Add("when", JsonValue.CreateStringValue(r.When.ToString("o")));
                    requests.Add(o);
                }
            dump.Add("paused", JsonValue.CreateBooleanValue(paused));
            dump.Add("requests", requests);
            return dump;
        }

        private async Task LoadAsync()
        {
            if (loaded)
                return;
            await loadLock.WaitAsync();
            try
            {
                // Checked again under loadLock, so callers that arrive together before the first
                // load read the table only once.
                if (!loaded && persistent)
                {
                    // Only a persistent manager touches the database; db and table are set here
                    // for StoreAsync, which every caller reaches only after LoadAsync.
                    db = await InstanceManager.Environments[ns].GetDbSafeAsync();
                    table = InstanceManager.Environments[ns].GetTableSafe<NetworkRequest>();
                    foreach (var r in await table.LoadAllAsync())
                    {
                        // A request that was on its way when the program stopped is sent again.
                        r.State = NetworkRequestState.NEW;
                        lock (queue)
                            queue.Add(r);
                    }
                }
                loaded = true;
            }
            finally
            {
                loadLock.Release();
            }
        }

        private Task StoreAsync(NetworkRequest r, bool delete)
        {
            if (!persistent)
                return Task.CompletedTask;
            // One write per change: a save for a new, rescheduled or retried request, and a delete
            // when it finishes or is cancelled.
            return db.BulkWriteAsync(() =>
            {
                if (delete)
                    table.DeleteByKey(r.Cid);
                else
                    table.Save(r);
            });
        }

        private async Task RunAsync()
        {
            await LoadAsync();
            while (true)
            {
                // The wait defaults to one second, so a paused loop checks again every second.
                var next = TimeSpan.FromSeconds(1);
                if (!paused)
                {
                    var now = DateTime.Now;
                    List<NetworkRequest> due;
                    lock (queue)
                    {
                        // Expired requests are picked too, even before their When, so they are
                        // reported instead of staying in the queue.
                        due = queue.Where(r => r.State == NetworkRequestState.NEW && (r.When <= now || r.BestBefore <= now)).ToList();
                        foreach (var r in due)
                            r.State = NetworkRequestState.SENT;
                        foreach (var r in queue.Where(r => r.State == NetworkRequestState.NEW))
                            next = TimeSpan.FromTicks(Math.Min(next.Ticks, Math.Max(0, (r.When - now).Ticks)));
                    }
                    foreach (var r in due)
                        _ = Task.Run(() => SendAsync(r));
                }
                await wake.WaitAsync(next);
            }
        }

        private async Task SendAsync(NetworkRequest r)
        {
            NetworkResult result = new NetworkResult { Group = r.Group, Cid = r.Cid, Result = NetworkResultStatus.ERROR };
            bool retry = false;
            if (r.BestBefore <= DateTime.Now)
                result.Data = "expired";
            else
            {
                r.Attempts++;
                try
                {
                    var wait = r.BestBefore - DateTime.Now;
                    // The limit is the time left before BestBefore or 30 seconds, whichever is
                    // shorter: with 10 s left it is 10 s, and with the default max BestBefore it
                    // is 30 s.
                    using (var cancel = new CancellationTokenSource(wait < requestTimeout ? wait : requestTimeout))
                    using (var response = await http.SendAsync(CreateMessage(r), cancel.Token))
                    {
                        result.Status = (int)response.StatusCode;
                        result.Data = await response.Content.ReadAsStringAsync();
                        JsonValue parsed;
                        // DONE needs a success status and, when JSON is expected, a body that
                        // parses as JSON; a 200 with bad JSON stays ERROR.
                        if (response.IsSuccessStatusCode && (r.ExpectedContentType != NetworkResultContentType.JSON || JsonValue.TryParse(result.Data, out parsed)))
                            result.Result = NetworkResultStatus.DONE;
                        // A refused request (4xx) is not tried again; a server error or a bad reply is.
                        retry = result.Result == NetworkResultStatus.ERROR && (result.Status < 400 || result.Status >= 500);
                    }
                }
                catch (Exception e)
                {
                    result.Data = e.Message;
                    // A timeout, cancellation or network failure counts as retryable, and Status
                    // stays 0.
                    retry = true;
                }
            }

            // Tried again only if tries remain and the next try would still come before
            // BestBefore: with RetryCount 3, a failure on try 1 or 2 requeues the request
            // RetryPeriod later, and a failure on try 3 ends it.
            if (retry && r.Attempts < r.RetryCount && DateTime.Now + r.RetryPeriod < r.BestBefore)
            {
                r.When = DateTime.Now + r.RetryPeriod;
                r.State = NetworkRequestState.NEW;
                await StoreAsync(r, false);
                wake.Release();
                return;
            }

            r.State = NetworkRequestState.DONE;
            lock (queue)
                queue.Remove(r);
            await StoreAsync(r, true);
            try
            {
                RequestComplete?.Invoke(this, result);
            }
            catch (Exception e)
            {
                // A throwing handler is logged so that it cannot break this send, but handlers
                // after it in the invocation list are skipped.
                InstanceManager.Environments[ns].GetLogger<NetworkManager>().Error("RequestComplete", e);
            }
        }

        private static HttpRequestMessage CreateMessage(NetworkRequest r)
        {
            var url = r.Url;
            if (r.Query.Count > 0)
                url += (url.Contains("?") ? "&" : "?") + string.Join("&", r.Query.Select(kv => Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value ?? "")));
            // Every method other than GET is sent as POST; only the body differs.
            var message = new HttpRequestMessage(r.Method == NetworkRequestMethod.GET ? HttpMethod.Get : HttpMethod.Post, url);
            if (r.Method == NetworkRequestMethod.POST)
                message.Content = new FormUrlEncodedContent(r.Data);
            else if (r.Method == NetworkRequestMethod.POSTJSON)
                message.Content = new StringContent(ToJsonBody(r.Data).Stringify(), Encoding.UTF8, "application/json");
            if (!string.IsNullOrEmpty(r.UserAgent))
                message.Headers.TryAddWithoutValidation("User-Agent", r.UserAgent);
            return message;
        }

        /// <summary>
        /// Bracketed keys become nested objects: a[b][c]=v gives {"a":{"b":{"c":"v"}}}. A key that is not
        /// of that form stays as it is.
        /// </summary>
        internal static JsonObject ToJsonBody(Dictionary<string, string> data)
        {
            var body = new JsonObject();
            foreach (var kv in data)
            {
                // A key of plain characters followed by any number of non-empty [segments]
                // matches; a[] or a[b]c does not, and stays a single key.
                var m = Regex.Match(kv.Key, @"^([^\[\]]+)(?:\[([^\[\]]+)\])*$");
                var path = m.Success ? new[] { m.Groups[1].Value }.Concat(m.Groups[2].Captures.Select(c => c.Value)).ToArray() : new[] { kv.Key };
                var o = body;
                for (int i = 0; i < path.Length - 1; i++)
                {
                    // An existing object is reused, so {"a[b]":"1","a[c]":"2"} gives
                    // {"a":{"b":"1","c":"2"}}.
                    if (o.GetNamedObject(path[i], null) == null)
                        o.Add(path[i], new JsonObject());
                    o = o.GetNamedObject(path[i], null);
                }
                o.Add(path[path.Length - 1], JsonValue.CreateStringValue(kv.Value));
            }
            return body;
        }
    }
}
