/*
 * Keeps a pool of video ads for one placement. AdManager asks the ads endpoint for ads through the
 * namespace's NetworkManager and waits for the matching RequestComplete. AdBundleLoader turns each
 * ad of the reply into an AdBundle, and the bundle's parts are downloaded into a folder of its
 * own. Bundles go from LOAD to READY or BAD, and leave the list when reported seen or bad. Only
 * READY bundles before their BestBefore are offered, and AdAvailability reports how many there
 * are. The bundle list is only touched under a lock on it, and fetchLock lets one fetch run at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using DraleRel.utils;
using Windows.Data.Json;
using Windows.Storage;

namespace DraleRel
{
    /// <summary>
    /// One ad: its reply from the ad server (RequestAd), the parts to fetch (Parts, by part name) and
    /// where they were stored (Files).
    /// </summary>
    internal sealed class AdBundle
    {
        public string Id { get; set; }
        public string Placement { get; set; }
        public string AdType { get; set; }
        public string RequestAd { get; set; }
        /// <summary>
        /// Time from just before the ads request was sent until every part of the bundle was on
        /// disk.
        /// </summary>
        public TimeSpan ReadyIn { get; set; }
        /// <summary>
        /// MaxValue means the ad never expires; CreateAdBundle lowers it only when the reply
        /// carries an expiry.
        /// </summary>
        public DateTime BestBefore { get; set; } = DateTime.MaxValue;
        public AdBundleState State { get; set; } = AdBundleState.NEW;
        /// <summary>
        /// Part name to download URL; Files maps the same names to local paths once they are
        /// written.
        /// </summary>
        public Dictionary<string, string> Parts { get; } = new Dictionary<string, string>();
        public Dictionary<string, string> Files { get; } = new Dictionary<string, string>();
    }

    internal static class AdBundleLoader
    {
        /// <summary>
        /// The bundle of an ad of the ad server's reply; its expiry is in seconds since 1970.
        /// </summary>
        public static AdBundle CreateAdBundle(JsonObject ad, string adType)
        {
            var bundle = new AdBundle { Id = ad.GetNamedValue<string>(Constants.RESPONSE_ID), AdType = adType, RequestAd = ad.Stringify() };
            double expiry;
            if (ad.TryGetNamedValue<double>(Constants.RESPONSE_EXPIRY, out expiry))
                bundle.BestBefore = DateTimeOffset.FromUnixTimeSeconds((long)expiry).LocalDateTime;
            string url;
            // Only URLs that are present and non-null become parts; a bundle with no parts still
            // reaches READY, because LoadPartsAsync then has nothing to download.
            if (ad.TryGetNamedValue<string>(Constants.RESPONSE_URL, out url) && url != null)
                bundle.Parts[Constants.ADPART_VIDEO] = url;
            if (ad.TryGetNamedValue<string>(Constants.RESPONSE_POSTBUNDLE, out url) && url != null)
                bundle.Parts[Constants.ADPART_POSTBUNDLE] = url;
            if (ad.TryGetNamedValue<string>(Constants.RESPONSE_TEMPLATEURL, out url) && url != null)
                bundle.Parts[Constants.ADPART_TEMPLATEURL] = url;
            return bundle;
        }
    }

    /// <summary>
    /// The ads of one placement: fetches them from the config's ads endpoint as AdFetch says (None:
    /// not at all, OneShot: once, Infinite: so that one is always ready), stores their parts, tracks
    /// their state and raises AdAvailability with the number of ads ready to play.
    /// </summary>
    internal sealed class AdManager
    {
        public enum AdFetchMode
        {
            None,
            OneShot,
            Infinite
        }

        public sealed class AdAvailabilityEvent : EventArgs
        {
            public int Count { get; set; }
            public string Placement { get; set; }
        }

        private static readonly HttpClient http = new HttpClient();
        private readonly string ns;
        private readonly string placement;
        private readonly string folder;
        private readonly List<AdBundle> bundles = new List<AdBundle>();
        /// <summary>
        /// Lets one FetchAsync past its checks at a time, so one fetch's checks, request and
        /// downloads finish before the next fetch looks at the pool.
        /// </summary>
        private readonly SemaphoreSlim fetchLock = new SemaphoreSlim(1, 1);
        private AdFetchMode adFetch;
        /// <summary>
        /// Set from the server's sleep field; FetchAsync does nothing before this time.
        /// </summary>
        private DateTime sleepUntil = DateTime.MinValue;
        private bool shutdown;

        public event EventHandler<AdAvailabilityEvent> AdAvailability;

        public AdManager(string ns, string endpoint, AdFetchMode mode, string placement)
        {
            this.ns = ns;
            this.placement = placement;
            // Each placement gets its own folder under LocalFolder/ns/ads, named by
            // MiscUtils.GetStringMD5 of the placement, and each bundle gets a subfolder below it.
            folder = Path.Combine(ApplicationData.Current.LocalFolder.Path, ns, "ads", MiscUtils.GetStringMD5(placement));
            // The parts of an earlier run belong to no bundle any more.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            // Set through the property last, after the old folder is gone, so the fetch it starts
            // does not write into a folder that is being deleted.
            AdFetch = mode;
        }

        public AdFetchMode AdFetch
        {
            get { return adFetch; }
            set
            {
                adFetch = value;
                // Each change to OneShot or Infinite starts a fetch on the thread pool without
                // waiting for it; FetchAsync itself decides whether anything is sent.
                if (value != AdFetchMode.None)
                    Task.Run(FetchAsync);
            }
        }

        private List<AdBundle> Playable()
        {
            lock (bundles)
                return bundles.Where(b => b.State == AdBundleState.READY && b.BestBefore > DateTime.Now).ToList();
        }

        public Task<bool> isAdAvailableAsync()
        {
            return Task.FromResult(Playable().Count > 0);
        }

        public Task<AdBundle> GetBundleToPlayAsync()
        {
            return Task.FromResult(Playable().FirstOrDefault());
        }

        public Task NotifyAdIsBad(string id)
        {
            // An unknown id changes nothing, but subscribers are still told the current count.
            Drop(id, AdBundleState.BAD);
            RaiseAvailability();
            return Task.CompletedTask;
        }

        public Task NotifyAdIsSeen(string id)
        {
            Drop(id, AdBundleState.SEEN);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Announces the ads ready now and, for an auto-cached placement, fetches the next.
        /// </summary>
        public void FireAdAvailabilityChanges()
        {
            RaiseAvailability();
            if (adFetch == AdFetchMode.Infinite)
                Task.Run(FetchAsync);
        }

        public Task ShutdownAndCleanup()
        {
            shutdown = true;
            // The field is written rather than the property, so no fetch is started.
            adFetch = AdFetchMode.None;
            lock (bundles)
                bundles.Clear();
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            return Task.CompletedTask;
        }

        public JsonObject DumpContent()
        {
            var dump = new JsonObject();
            var list = new JsonArray();
            lock (bundles)
                foreach (var b in bundles)
                {
                    var o = new JsonObject();
                    o.Add("id", JsonValue.CreateStringValue(b.Id));
                    o.Add("state", JsonValue.CreateStringValue(b.State.ToString()));
                    o.Add("bestBefore", JsonValue.CreateStringValue(b.BestBefore.ToString("o")));
                    list.Add(o);
                }
            dump.Add("placement", JsonValue.CreateStringValue(placement));
            dump.Add("adFetch", JsonValue.CreateStringValue(adFetch.ToString()));
            dump.Add("bundles", list);
            return dump;
        }

        private void Drop(string id, AdBundleState state)
        {
            AdBundle bundle;
            lock (bundles)
            {
                bundle = bundles.FirstOrDefault(b => b.Id == id);
                // The bundle leaves the list before its files are deleted, so Playable can no
                // longer hand it out while its folder goes away.
                bundles.Remove(bundle);
            }
            if (bundle == null)
                return;
            bundle.State = state;
            var dir = Path.Combine(folder, MiscUtils.GetStringMD5(id));
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        private void RaiseAvailability()
        {
            AdAvailability?.Invoke(this, new AdAvailabilityEvent { Count = Playable().Count, Placement = placement });
        }

        private async Task FetchAsync()
        {
            var env = InstanceManager.Environments[ns];
            await fetchLock.WaitAsync();
            try
            {
                lock (bundles)
                    if (shutdown || adFetch == AdFetchMode.None || DateTime.Now < sleepUntil || bundles.Any(b => b.State == AdBundleState.LOAD || (b.State == AdBundleState.READY && b.BestBefore > DateTime.Now)))
                        return;

                var req = env.NetworkRequest;
                req.Data.Merge(env.DeviceId.AsUrlPost());
                req.Data.Merge(env.DeviceInfo.AsUrlPost());
                req.Data.Merge(MiscUtils.AddRequestPlacements(new[] { placement }));
                req.Url = env.Config.EndpointAds;
                req.Method = NetworkRequestMethod.POSTJSON;
                req.RetryCount = env.RetryAttemptsNormal;
                req.RetryPeriod = env.DelayForSoftError;
                req.Group = ns + "_sdk_ads";
                req.ExpectedContentType = NetworkResultContentType.JSON;
                var reply = new TaskCompletionSource<NetworkResult>();
                // RequestComplete fires for every request in the queue, so only the reply whose
                // Cid matches this request completes the wait.
                EventHandler<NetworkResult> onReply = (s, e) =>
                {
                    if (e.Cid == req.Cid)
                        reply.TrySetResult(e);
                };
                var started = DateTime.Now;
                // Subscribed before the request is queued, so a reply that comes at once is not
                // missed; the finally unsubscribes even if queuing throws.
                env.NetworkManager.RequestComplete += onReply;
                NetworkResult result;
                try
                {
                    await env.NetworkManager.AddRequestAsync(req);
                    result = await reply.Task;
                }
                finally
                {
                    env.NetworkManager.RequestComplete -= onReply;
                }

                if (adFetch == AdFetchMode.OneShot)
                    adFetch = AdFetchMode.None;
                if (result.Result != NetworkResultStatus.DONE)
                {
                    env.GetLogger<AdManager>().Warn($"No ads for {placement}: {result.Data}");
                    if (adFetch == AdFetchMode.Infinite)
                        _ = Task.Delay(env.DelayForBackoff).ContinueWith(t => FetchAsync());
                    // Returning inside the try still releases fetchLock in the finally, but it
                    // skips the RaiseAvailability at the end.
                    return;
                }

                var answer = JsonValue.Parse(result.Data).GetObject();
                double sleep;
                string sleepCode;
                if (answer.TryGetNamedValue<double>(Constants.RESPONSE_SLEEP, out sleep))
                    sleepUntil = DateTime.Now + TimeSpan.FromSeconds(sleep);
                if (answer.TryGetNamedValue<string>(Constants.RESPONSE_SLEEPCODE, out sleepCode) && sleepCode == Constants.RESPONSE_SLEEPCODE_PUBNOTFOUND)
                    adFetch = AdFetchMode.None;

                foreach (var ad in MiscUtils.GetAds(result.Data))
                {
                    string adType;
                    var bundle = AdBundleLoader.CreateAdBundle(ad.Value, ad.Value.TryGetNamedValue<string>(Constants.RESPONSE_ADTYPE, out adType) ? adType : Constants.AD_TYPE_LEGACY);
                    bundle.Placement = placement;
                    // Added as LOAD before its parts download, so Playable does not offer it until
                    // LoadPartsAsync marks it READY.
                    bundle.State = AdBundleState.LOAD;
                    lock (bundles)
                        bundles.Add(bundle);
                    // Bundles load one after another; a failed one ends BAD and the loop moves on
                    // to the next.
                    await LoadPartsAsync(bundle, started);
                }
            }
            catch (Exception e)
            {
                env.GetLogger<AdManager>().Error("Fetching ads", e);
            }
            finally
            {
                fetchLock.Release();
            }
            // Reached after a fetch that completed or threw, so subscribers learn how many ads are
            // ready now.
            RaiseAvailability();
        }

        private async Task LoadPartsAsync(AdBundle bundle, DateTime started)
        {
            try
            {
                // The check uses the free space of the whole local folder; too little space marks
                // the bundle BAD through the catch.
                if (await MiscUtils.GetFreeSpace(ApplicationData.Current.LocalFolder) < Constants.SPACE_BYTES_NEEDED)
                    throw new IOException("Not enough free space for the ad");
                var dir = Path.Combine(folder, MiscUtils.GetStringMD5(bundle.Id));
                Directory.CreateDirectory(dir);
                foreach (var part in bundle.Parts)
                {
                    var file = Path.Combine(dir, part.Key);
                    // GetByteArrayAsync throws on a non-success status, which also ends in BAD;
                    // each file is named after its part.
                    File.WriteAllBytes(file, await http.GetByteArrayAsync(part.Value));
                    bundle.Files[part.Key] = file;
                }
                bundle.ReadyIn = DateTime.Now - started;
                bundle.State = AdBundleState.READY;
            }
            catch (Exception e)
            {
                // A BAD bundle stays in the list, where it neither plays nor blocks the next
                // fetch.
                bundle.State = AdBundleState.BAD;
                InstanceManager.Environments[ns].GetLogger<AdManager>().Error($"Loading ad {bundle.Id}", e);
            }
        }
    }
}
