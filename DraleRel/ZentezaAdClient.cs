/*
 * Runs an ad client for one application id and a fixed list of placements. A background startup
 * task checks free disk space and opens the session table. It then either re-applies a stored
 * config request or asks for a new one, sends reports for sessions left from earlier runs, and
 * completes the ready task. Config replies arrive through NetManager_RequestComplete. ApplyConfig
 * builds the shared settings and one ad manager per known placement, marks the client initialized
 * and schedules the next refresh. playAdAsync claims a placement in playStates, builds a player on
 * the UI thread, tries a streaming ad and falls back to a cached bundle, then saves an AdSession
 * once the ad starts. Player start and end events go through OnStateChanged, which finishes the
 * session, sets the next-play delay and raises the public events; suspend and resume pause and
 * resume the network manager and flush the database.
 */
namespace DraleRel
{
    using System.Collections.Generic;
    using System.Linq;
    using DraleRel.utils;
    using Windows.Storage;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using System.Threading.Tasks;
    using System.Reflection;
    using System;
    using Windows.Data.Json;
    using DraleRel.adplay;
    using System.Runtime.InteropServices.WindowsRuntime;
    using Windows.UI.Xaml.Media.Animation;
    using Windows.UI.ViewManagement;
    using Windows.Graphics.Display;
    using Windows.UI.Xaml.Navigation;
    using System.Threading;
    using Windows.UI;
    using Windows.ApplicationModel;
    using Windows.Foundation;
    using WINRTDB;

    internal sealed partial class ZentezaAdClient : IZentezaAdClass
    {
        /// <summary>
        /// Returns true only for a non-null placement that playAdAsync has put into a mode other
        /// than None. Modes go back to None when the player is disposed or the play fails. The
        /// check takes the same lock on playStates that playAdAsync uses to claim a placement.
        /// </summary>
        internal bool IsPlaying(string placement )
        {
            lock (playStates)
                return placement != null && playStates.ContainsKey(placement) && playStates[placement] != PlayState.None;
        }

        /// <summary>
        /// Holds the UI element to put back for each placement. RestoreContent puts the element
        /// back into the container or the window and then removes the entry, so each stored element
        /// is restored at most once.
        /// </summary>
        private Dictionary<string, UIElement> previousContents = new Dictionary<string, UIElement>();

        /// <summary>
        /// Maps the id of a playing ad to its stored session id and a completion source that is set
        /// once the session row has been saved. OnStateChanged waits on that source before it loads
        /// the row, so an end event that arrives before the save still finds the row. Every access
        /// takes the lock on this dictionary.
        /// </summary>
        private Dictionary<string, adSessionInfo> sessionsByAdId = new Dictionary<string, adSessionInfo>();
        private object objectLock = new object();
        private object playLock = new object();
        /// <summary>
        /// Guards isInitialized together with the ready task, so IsInitialized, playAdAsync and
        /// ApplyConfig read and set the flag under one lock.
        /// </summary>
        private object initializedLock = new object();
        /// <summary>
        /// Allows one holder at a time, so overlapping ScheduleConfigUpdate runs cannot each cancel
        /// and re-add config requests at once. A semaphore is used because the guarded section
        /// awaits, and a lock statement cannot contain an await.
        /// </summary>
        private SemaphoreSlim configScheduleLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Records the play mode of each placement. playAdAsync uses it to keep at most one play
        /// per placement and at most one FullScreen play at any time.
        /// </summary>
        private Dictionary<string, PlayState> playStates = new Dictionary<string, PlayState>();
        private NetworkManager netManager;
        private Dictionary<string, AdManager> adManagers;
        /// <summary>
        /// The application id given to the constructor. It is the key into
        /// InstanceManager.Environments for every shared service this class uses: logger, network
        /// manager, database, config and ad managers.
        /// </summary>
        private string ns;
        private IDiagnosticLog Log;
        /// <summary>
        /// Request group names built as the app id plus a fixed suffix. They tag queued network
        /// requests, so NetManager_RequestComplete can route each result and
        /// FindActiveRequestsByCidsAsync can find requests stored by an earlier run.
        /// </summary>
        private string nsNewRequest;
        private string nsConfig;
        private string nsTPAT;
        private string nsRequestStreamingAd;
        private string nsReportAd;
        private string nsSessionStart;
        private string nsSessionEnd;
        /// <summary>
        /// Both stay null until the startup task loads them. Code that writes sessions or flushes
        /// runs only after ready has completed with true.
        /// </summary>
        private DbInstance db = null;
        private DbTable<AdSession> sessions = null;
        private ILocationManager locationManager;

        // If get suspended event this flag indicates that
        // all current and new activities are suspended.
        // And this flag should be reset by resuming event
        private bool Suspending = false;
        /// <summary>
        /// Needs both an applied config (isInitialized) and a successful startup. Checking
        /// IsCompleted before Result keeps this call from blocking while startup is still running.
        /// </summary>
        internal bool IsInitialized()
        {
            lock(initializedLock)
            {
                return isInitialized && ready.Task.IsCompleted && ready.Task.Result;
            }
        }
        // Is set after successful initialization when it equals true
        private bool isInitialized = false;
        /// <summary>
        /// Duplicate-free placement list from the constructor. When a stored config with a readable
        /// placement list exists, startup sorts this array in place, and the first element then
        /// becomes the default placement for AdPlayable and PlayAdAsync(config). For example,
        /// {"b","a"} becomes {"a","b"}, and "a" is used.
        /// </summary>
        private string[] placements;

        /// <summary>
        /// Completed once by the startup task: false when disk space is short or startup throws,
        /// true after old sessions have been reported. Availability handling, playAdAsync and the
        /// suspend handler all await it before touching the database or managers.
        /// </summary>
        private TaskCompletionSource<bool> ready = new TaskCompletionSource<bool>();

        /// <summary>
        /// Earliest time an availability event may mark a placement playable. OnStateChanged sets
        /// it from the ad's delay, clamped to between 0 and 24 hours. For example, a delay of 30
        /// gives now plus 30 seconds.
        /// </summary>
        private DateTime nextPlayTime = DateTime.MinValue;

        /// <summary>
        /// Forwards handlers to the environment's shared Diagnostic event table. The lock
        /// serializes add and remove calls made through this client.
        /// </summary>
        public event EventHandler<DiagnosticLogEvent> Diagnostic
        {
            add
            {
                lock (objectLock)
                {
                    InstanceManager.Environments[ns].Diagnostic.AddEventHandler(value);
                }
            }
            remove
            {
                lock (objectLock)
                {
                    InstanceManager.Environments[ns].Diagnostic.RemoveEventHandler(value);
                }
            }
        }

        /// <summary>
        /// Each public event keeps its handlers in a token table.
        /// GetOrCreateEventRegistrationTokenTable creates the table on first use through the ref
        /// field, so a null field is valid. InvocationList is null when no handler is registered,
        /// which is why every raise checks for null first.
        /// </summary>
        private EventRegistrationTokenTable<EventHandler<AdPlayableEventArgs>> adPlayableChangedTokens;

        public event EventHandler<AdPlayableEventArgs> OnAdPlayableChanged
        {
            add
            {
                EventRegistrationTokenTable<EventHandler<AdPlayableEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref adPlayableChangedTokens).AddEventHandler(value);
            }
            remove
            {
                EventRegistrationTokenTable<EventHandler<AdPlayableEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref adPlayableChangedTokens).RemoveEventHandler(value);
            }
        }

        private EventRegistrationTokenTable<EventHandler<AdEventArgs>> adStartTokens;

        public event EventHandler<AdEventArgs> OnAdStart
        {
            add
            {
                EventRegistrationTokenTable<EventHandler<AdEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref adStartTokens).AddEventHandler(value);
            }
            remove
            {
                EventRegistrationTokenTable<EventHandler<AdEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref adStartTokens).RemoveEventHandler(value);
            }
        }

        private EventRegistrationTokenTable<EventHandler<AdEndEventArgs>> adEndTokens;

        public event EventHandler<AdEndEventArgs> OnAdEnd
        {
            add
            {
                EventRegistrationTokenTable<EventHandler<AdEndEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref adEndTokens).AddEventHandler(value);
            }
            remove
            {
                EventRegistrationTokenTable<EventHandler<AdEndEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref adEndTokens).RemoveEventHandler(value);
            }
        }

        private EventRegistrationTokenTable<EventHandler<AdViewEventArgs>> videoViewTokens;

        public event EventHandler<AdViewEventArgs> OnVideoView
        {
            add
            {
                EventRegistrationTokenTable<EventHandler<AdViewEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref videoViewTokens).AddEventHandler(value);
            }
            remove
            {
                EventRegistrationTokenTable<EventHandler<AdViewEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref videoViewTokens).RemoveEventHandler(value);
            }
        }

        private EventRegistrationTokenTable<EventHandler<InitCompletedArgs>> initCompletedTokens;

        public event EventHandler<InitCompletedArgs> OnInitCompleted
        {
            add
            {
                EventRegistrationTokenTable<EventHandler<InitCompletedArgs>>.GetOrCreateEventRegistrationTokenTable(ref initCompletedTokens).AddEventHandler(value);
            }
            remove
            {
                EventRegistrationTokenTable<EventHandler<InitCompletedArgs>>.GetOrCreateEventRegistrationTokenTable(ref initCompletedTokens).RemoveEventHandler(value);
            }
        }


        private EventRegistrationTokenTable<EventHandler<object>> _changed = new EventRegistrationTokenTable<EventHandler<object>>();


        // This is placeholder for value of `AdPlayable` property
        // during internal implementation a lot of methods use
        // dictionary accessor method for this value
        // which is defined below
        private PlayableAd adPlayable = null;

        /// <summary>
        /// Reports playability of the first placement. With no placements, Count is 0 and the
        /// short-circuit returns false before placements[0] could be indexed on an empty array.
        /// </summary>
        public bool AdPlayable => adPlayable.Count > 0 ? IsAdPlayable(placements[0]) : false;
        /// <summary>
        /// Returns false until a config has been applied. After that the indexer answers, and it
        /// gives false for null or for a placement not passed to the constructor.
        /// </summary>
        public bool IsAdPlayable(string placement)
        {
            if (!isInitialized)
                return false;

            return adPlayable[placement];
        }

        /// <summary>
        /// For a placement that is not auto-cached, asks its manager for a single fetch. An
        /// Infinite placement keeps continuous fetching, because switching it to OneShot would
        /// narrow it. A placement without a manager, for example one before the first config or one
        /// dropped by a later config, only logs a warning.
        /// </summary>
        public void LoadAd(string placement)
        {
            if (!adManagers.ContainsKey(placement))
            {
                Log.Warn($"There is no AdManager with placement {placement}");
                return;
            }

            if (adManagers[placement].AdFetch != AdManager.AdFetchMode.Infinite)
                adManagers[placement].AdFetch = AdManager.AdFetchMode.OneShot;
        }

        /// <summary>
        /// Builds a JSON object with the network manager's dump plus one
        /// "adManager_&lt;placement&gt;" entry per configured placement, and returns it as a
        /// string.
        /// </summary>
        public string DumpContent()
        {
            JsonObject result = new JsonObject();
            result.Add("networkManager", netManager.DumpContent());
            if (placements != null)
            {
                // A placement has an AdManager only once a config that lists it has applied.
                foreach (var placement in placements.Where(adManagers.ContainsKey))
                {
                    result.Add("adManager_" + placement, adManagers[placement].DumpContent());
                }
            }
            return result.Stringify();
        }

        /// <summary>
        /// Keeps a playable flag for each placement given at construction, all starting at false.
        /// The keys never change, so the setter must only be given one of those placements.
        /// ApplyConfig and RemoveUnknownPlacements keep config placements within that set.
        /// </summary>
        internal sealed class PlayableAd
        {
            private Dictionary<string, bool> adPlayable;
            private ZentezaAdClient parent;
            private object objectLock = new object();
            public PlayableAd(ZentezaAdClient parent, string[] placements)
            {
                this.parent = parent;
                adPlayable = new Dictionary<string, bool>();
                foreach (var p in placements)
                {
                    adPlayable.Add(p, false);
                }
            }
            public int Count => adPlayable.Count;

            /// <summary>
            /// Reads under the lock and returns false for null or unknown placements, and when
            /// there are no placements.
            /// </summary>
            public bool this[string placement]
            {
                get
                {
                    var playable = false;
                    if(placement != null && adPlayable.ContainsKey(placement))
                    {
                        lock (objectLock)
                        {
                            if(this.Count > 0)
                                playable = adPlayable[placement];
                        }
                    }
                    return playable;
                }

                // Writes under the lock and raises OnAdPlayableChanged only when the value
                // actually changes. For example, false to true raises once, and true to true
                // raises nothing. Handlers run on a pool task, so the caller is not held up by
                // them and their exceptions are only logged. The event arguments read the flag
                // when the task runs, not when it was set.
                set
                {
                    bool oldValue;
                    if(this.Count > 0)
                    {
                        lock (objectLock)
                        {
                            oldValue = adPlayable[placement];
                            adPlayable[placement] = value;
                        }

                        // The handler list is copied before the task starts, so a handler added
                        // after this point does not see this change.
                        var onAdPlayableChanged = EventRegistrationTokenTable<EventHandler<AdPlayableEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref parent.adPlayableChangedTokens).InvocationList;

                        if (oldValue != adPlayable[placement] && onAdPlayableChanged != null)
                        {
                            Task.Run(() =>
                            {
                                try
                                {
                                    parent.Log.Info($"Raising event OnAdPlayableChanged (adPlayable: {adPlayable[placement]}, placement: {placement})");
                                    onAdPlayableChanged(this, new AdPlayableEventArgs(adPlayable[placement], placement));
                                }
                                catch (Exception e)
                                {
                                    parent.Log.Error("OnAdPlayableChanged", e);
                                }
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets up naming, subscribes to suspend, resume and network completions, then starts the
        /// startup task and returns at once. Subscribing to RequestComplete before the task runs
        /// means a config reply cannot arrive unrouted. Public calls wait for the outcome through
        /// the ready task.
        /// </summary>
        internal ZentezaAdClient(string appId, params string[] placements)
        {
            // Distinct keeps the first occurrence in order, so {"a","b","a"} becomes {"a","b"}
            // before the ad playable map and request placement lists are built.
            placements = placements.Distinct().ToArray();
            Log = InstanceManager.Environments[appId].GetLogger<ZentezaAdClient>();
            this.ns = appId;

            //attaching event handlers
            nsNewRequest = appId + "_sdk_new";
            nsConfig = appId + "_sdk_config";
            nsTPAT = appId + "_sdk_tpat";
            nsRequestStreamingAd = appId + "_sdk_request_streaming_ad";
            nsReportAd = appId + "_sdk_report_ad";
            nsSessionStart = appId + "_sdk_session_start";
            nsSessionEnd = appId + "_sdk_session_end";
            this.placements = placements;

            InstanceManager.Environments[appId].Resuming += DraleRel_Resuming;
            InstanceManager.Environments[appId].Suspending += DraleRel_Suspending;
            netManager = InstanceManager.Environments[appId].NetworkManager;
            netManager.RequestComplete += NetManager_RequestComplete;
            adManagers = new Dictionary<string, AdManager>();

            // Init observable
            adPlayable = new PlayableAd(this, placements);

            locationManager = InstanceManager.Environments[appId].LocationManager;

            // Runs startup on the thread pool. The order is disk check, database, config (stored
            // or new), old session reports, and then ready, so that code awaiting ready sees a
            // loaded database and session table.
            Task.Run(async () =>
            {
                Log.Info($"Library: {GetType().GetTypeInfo().Assembly.FullName}");
                if (!checkDiskSpace())
                {
                    Log.Fatal($"Doesn't have enough space for dralerel init, stop it");
                    netManager.Pause();
                    // ready and init end as failed, so that calls waiting on them return.
                    ready.SetResult(false);
                    // Init handlers run synchronously on this pool thread, and here they receive a
                    // failure message instead of the placement list.
                    EventRegistrationTokenTable<EventHandler<InitCompletedArgs>>.GetOrCreateEventRegistrationTokenTable(ref initCompletedTokens).InvocationList?.Invoke(this, new InitCompletedArgs("Not enough free space"));
                    return;
                }

                db = await InstanceManager.Environments[appId].GetDbSafeAsync();
                try
                {
                    sessions = InstanceManager.Environments[appId].GetTableSafe<AdSession>();

                    // Make request for config
                    var cids = await netManager.FindActiveRequestsByCidsAsync(nsConfig);
                    // No stored config request exists, so the network manager is resumed and a
                    // config request is queued for immediate sending.
                    if (cids.Count == 0)
                    {
                        // Start Fetching new ad config
                        Log.Trace("Have no previous config, requesting new");
                        InstanceManager.Environments[appId].NetworkManager.Resume();
                        RequestConfig(TimeSpan.FromSeconds(0));
                    }
                    else
                    {
                        // Reuses the stored config request from an earlier run. Its Cid2 carries
                        // the config text last applied, because ScheduleConfigUpdate passes that
                        // text to RequestConfig.
                        var r = await netManager.GetRequestAsync(cids[0]);
                        JsonValue cachedPlacements = null;
                        bool freshConfig = true;
                        if (JsonValue.TryParse(r.Data["request[placements]"], out cachedPlacements))
                        {
                            var jsonPlacements = cachedPlacements.GetArray();
                            uint index = 0U;
                            string[] configPlacements = new string[jsonPlacements.Count];
                            for (index = 0U; index < jsonPlacements.Count; index++)
                            { configPlacements[index] = jsonPlacements.GetStringAt(index); }
                            // Compares the MD5 of sorted placements plus publisher id against the
                            // MD5 of the stored sorted placements plus stored app id. For example,
                            // current {"b","a"} with publisher "P" gives "abP", and stored
                            // ["a","b"] with app id "P" also gives "abP", so they match. If the
                            // stored placement field does not parse, freshConfig stays true.
                            Array.Sort(this.placements);
                            Array.Sort(configPlacements);
                            var currentKey = string.Join("", this.placements) + InstanceManager.Environments[appId].DeviceId.PublisherId;
                            var cachedKey = string.Join("", configPlacements) + r.Data["app[id]"];
                            if (!MiscUtils.GetStringMD5(currentKey).Equals(MiscUtils.GetStringMD5(cachedKey)))
                                freshConfig = false;
                        }
                        int error = 0;
                        try
                        {
                            if (freshConfig)
                            {
                                Log.Trace("Using previos config, next update is on {0}", r.When);
                                // A matching stored config is applied fully. That sets
                                // isInitialized, raises OnInitCompleted and resumes the network
                                // manager, and the stored request then runs at its own scheduled
                                // time.
                                await ApplyConfig(r.Cid2);
                            }
                            else
                            {
                                Log.Trace($"Using previos config with outdated placements array, requesting new");
                                // With outdated placements the stored config is applied with
                                // noInit, so managers and settings exist but the client stays
                                // uninitialized. A new config request is queued right away, and
                                // its reply completes initialization.
                                await ApplyConfig(r.Cid2, true);
                                InstanceManager.Environments[appId].NetworkManager.Resume();
                                RequestConfig(TimeSpan.FromSeconds(0));
                            }
                        }
                        catch (Exception)
                        {
                            error = 1;
                        }
                        if (error == 1)
                        {
                            Log.Trace($"Error applying previos config, reschedulling config to now");
                            // Rescheduling the stored config request to now makes the network
                            // manager fetch a replacement soon, instead of leaving the failed
                            // config in place until its normal update time; the manager still
                            // waits paused from its start, so it is resumed to send it.
                            await netManager.RescheduleRequestAsync(cids[0], DateTime.Now);
                            // The network manager is resumed here because this failure path has no
                            // ApplyConfig call that would resume it.
                            InstanceManager.Environments[appId].NetworkManager.Resume();
                        }
                        r = null;
                    }

                    // Retrieving sessions
                    var allAdSessions = await sessions.LoadAllAsync();
                    // Sessions saved by earlier runs but never reported are sent now. SendAdReport
                    // deletes each one after queuing its report, and ready turns true only after
                    // this loop.
                    foreach (var session in allAdSessions)
                        await SendAdReport(session);

                    ready.SetResult(true);
                }
                catch (Exception ex)
                {
                    // Any exception here ends startup as failed. Code that awaits ready then
                    // returns early.
                    ready.SetResult(false);
                    Log.Fatal("AdManager startup", ex);
                }
            });
        }

        /// <summary>
        /// Sends the first-start request only when the environment reports a first start and no
        /// such request is already queued. NetManager_RequestComplete clears IsFirstStart on a DONE
        /// result, so later configs stop sending it.
        /// </summary>
        private async Task SendNewRequest()
        {
            var cids = await netManager.FindActiveRequestsByCidsAsync(nsNewRequest);
            if (InstanceManager.Environments[ns].IsFirstStart && cids.Count == 0)
            {
                var req = InstanceManager.Environments[ns].NetworkRequest;
                req.Query.Merge(InstanceManager.Environments[ns].DeviceId.AsQuery());
                req.Method = NetworkRequestMethod.POSTJSON;
                req.Url = InstanceManager.Environments[ns].Config.EndpointNew;
                req.RetryCount = 5;
                req.Group = nsNewRequest;
                req.ExpectedContentType = NetworkResultContentType.JSON;
                await netManager.AddRequestAsync(req);
            }
        }

        /// <summary>
        /// Startup stops when free space is below Constants.SPACE_BYTES_NEEDED.
        /// </summary>
        private bool checkDiskSpace()
        {
            if (InstanceManager.Environments[ns].DeviceInfo.FreeSpace < Constants.SPACE_BYTES_NEEDED)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles availability events on a pool task once startup has succeeded and a config is
        /// applied. With ads available, it first waits out nextPlayTime and then asks the manager
        /// again, because availability can change during the wait. For example, an event 10 seconds
        /// into a 30 second delay waits 20 seconds. A count of zero clears the flag at once.
        /// </summary>
        private void AdManager_AdAvailability(object sender, AdManager.AdAvailabilityEvent e)
        {
            Task.Run(async () =>
            {
                await ready.Task;

                if (!ready.Task.Result || !isInitialized)
                    return;

                if (e.Count > 0)
                {
                    var now = DateTime.Now;
                    if (now < nextPlayTime)
                        await Task.Delay(nextPlayTime - now);

                    adPlayable[e.Placement] = await adManagers[e.Placement].isAdAvailableAsync();
                }
                else
                {
                    adPlayable[e.Placement] = false;
                }
            });
        }

        /// <summary>
        /// Wraps playAdAsync as a Windows Runtime async operation; the overload below uses the
        /// first placement.
        /// </summary>
        public IAsyncOperation<string> PlayAdAsync(AdConfig config, string placement) => playAdAsync(config, placement).AsAsyncOperation();

        public IAsyncOperation<string> PlayAdAsync(AdConfig config) => playAdAsync(config, placements[0]).AsAsyncOperation();

        /// <summary>
        /// Returns the id of the ad that started, or null when the client is not ready, not
        /// initialized, the placement has no manager, the placement or a full-screen play is busy,
        /// no ad could be loaded, or the ad ended before starting. Exceptions are logged and also
        /// give null.
        /// </summary>
        private async Task<string> playAdAsync(AdConfig config, string placement)
        {
            const string errPrefix = "PlayAd";

            if (!await ready.Task)
                return null;

            lock(initializedLock)
            {
                if (!isInitialized)
                    return null;
            }

            // Checks the environment's shared manager registry rather than this client's
            // adManagers dictionary.
            if (!InstanceManager.Environments[ns].AdManagers.ContainsKey(placement))
                return null;

            // Claims the placement under the lock. For example, with A playing InView, a
            // FullScreen request for B is allowed and becomes the only FullScreen play. With A
            // playing FullScreen, any request for B is refused. A missing config or container
            // means FullScreen.
            lock (playStates)
            {
                if (!playStates.ContainsKey(placement))
                    playStates[placement] = PlayState.None;

                if (playStates[placement] != PlayState.None)
                {
                    Log.Warn( "Ad for this placement already playing");
                    return null;
                }

                if (playStates.ContainsValue(PlayState.FullScreen))
                {
                    Log.Warn("Some ad already playing in FullScreen mode");
                    return null;
                }

                playStates[placement] = config == null || config.AdContainer == null ? PlayState.FullScreen : PlayState.InView;
            }

            try
            {
                if (config == null)
                {
                    // Work in FullScreen mode by default
                    config = new AdConfig();
                }

                // When the applied config lists this placement, its incentivized flag overrides
                // whatever the caller set.
                if (InstanceManager.Environments[ns].Config.Placements != null)
                    foreach (Placement p in InstanceManager.Environments[ns].Config.Placements)
                    {
                        if (p.referenceId.Equals(placement))
                        {
                            config.Incentivized = p.isIncentivized;
                            break;
                        }
                    }
                // The player's view keeps the content it replaces under this placement.
                config.Placement = placement;
                var currentOrientation = Windows.Graphics.Display.DisplayOrientations.None;
                var originalOrientation = Windows.Graphics.Display.DisplayOrientations.None;
                IAdViewPlay player = null;
                // The device volume is set to 1 or 0 from SoundEnabled before any player exists.
                InstanceManager.Environments[ns].DeviceInfo.Volume = (config.SoundEnabled ? 1 : 0);

                // Takes a player from the environment and initializes it with a copy of the config
                // plus the content it will cover: the current window content in full-screen mode,
                // or the container's content otherwise. It is called only inside a UI-thread
                // action.
                Func<IAdViewPlay> getPlayer = () =>
                {
                    var newPlayer = InstanceManager.Environments[ns].AdPlayer;

                    UIElement content = null;

                    // Enable dialog window by default
                    if (config.AdContainer == null)
                        content = MiscUtils.CurrentContent;
                    else
                        // Otherwice show ad content in configured container
                        content = config.AdContainer.Content;

                    newPlayer.Initialize(config.Clone(), content);

                    return newPlayer;
                };

                TransitionCollection frameTransitions = null;
                bool wasStatusBarShown = false;

                // Tears down after a play. It disposes the player once (the null check makes
                // repeat calls skip it), restores the status bar and rotation preferences, and
                // finally returns the placement to None so a new play can claim it.
                Func<Task> disposePlayer = async () =>
                {
                    if (player != null)
                    {
                        player.Dispose();
                        player = null;
                    }

                    // Restore status bar view
                    if (wasStatusBarShown && config.AdContainer == null)
                    {
                        await StatusBar.GetForCurrentView().ShowAsync();
                    }

                    // Restore rotation preferences
                    DisplayInformation.AutoRotationPreferences = currentOrientation;
                    // The preference ends at originalOrientation, the value read before the player
                    // was created.
                    DisplayInformation.AutoRotationPreferences = originalOrientation;

                    System.GC.Collect();

                    lock (playStates)
                        playStates[placement] = PlayState.None;
                };
                var placementManager = InstanceManager.Environments[ns].AdManagers[placement];
                // Runs the whole load and play sequence and gives back the bundle that actually
                // started, or null.
                var ad = await (new Func<Task<AdBundle>>(async () =>
               {
                   // Completed with the ad when the player reports its start, or with null when
                   // the player ends without having started.
                   var beginShowAd = new TaskCompletionSource<AdBundle>();
                   var started = false;
                   AdBundle cachedAd = null;
                   var session = new AdSession(placement);

                   // The session entry is registered before PlayAd, so start and end events raised
                   // by the player find it in sessionsByAdId.
                   Func<Task> registerAndPlay = () =>
                   {
                       lock (sessionsByAdId)
                       {
                           sessionsByAdId[player.Ad.Id] = new adSessionInfo
                           {
                               Id = session.Id,
                               ready = new TaskCompletionSource<bool>()
                           };
                       }
                       return MiscUtils.ExecuteActionInUIThreadAsync(() => player.PlayAd());
                   };

                   var isAdViewLoaded = false;
                   // Loads the player's view at most once on the UI thread. Both the streaming and
                   // the cached paths call it, and after a successful load later calls return
                   // immediately. A failed load is tried again on the next call.
                   Func<Task> waitAdViewLoaded = async () =>
                   {
                       if (!isAdViewLoaded)
                           await MiscUtils.ExecuteTaskInUIThreadAsync(async () => isAdViewLoaded = await LoadViewAsync(player));
                   };

                   // Orientation values and player creation run on the UI thread, because
                   // GetForCurrentView and the content being covered belong to the current view.
                   await DraleRel.utils.MiscUtils.ExecuteActionInUIThreadAsync(() =>
                   {
                       currentOrientation = DisplayInformation.GetForCurrentView().CurrentOrientation;
                       originalOrientation = DisplayInformation.AutoRotationPreferences;
                       player = getPlayer();
                   });

                   // Handles both start and end. It updates session state first, then on end
                   // restores the content and disposes the player on the UI thread, then releases
                   // the waiting play call, and raises the public event last, so listeners see a
                   // finished cleanup.
                   player.OnStartEnd += async (sender, arg) =>
                    {
                        // An ad that ends before it started has no saved session, so its entry goes
                        // and OnStateChanged does not wait for one.
                        started |= !arg.IsEnd;
                        if (!started)
                            lock (sessionsByAdId)
                                sessionsByAdId.Remove(player.Ad.Id);
                        var raiseEvent = await OnStateChanged(sender, arg, placement);
                        if (arg.IsEnd)
                        {
                            Action restoreView = async () =>
                            {
                                if (!player.EndUnexpectedly)
                                    RestoreContent(player.AdContext.AdConfig.AdContainer, placement);
                                else
                                    Log.Warn("Window content changed unexpectedly");

                                if (frameTransitions != null)
                                    (Window.Current.Content as Frame).ContentTransitions = frameTransitions;

                                await disposePlayer();
                            };
                            await DraleRel.utils.MiscUtils.ExecuteActionInUIThreadAsync(restoreView);

                            // After a normal start the task already holds the ad. The check avoids
                            // a second SetResult, which would throw.
                            if (!beginShowAd.Task.IsCompleted)
                                beginShowAd.SetResult(null);
                        }
                        else
                            beginShowAd.SetResult(player.Ad);

                        if (raiseEvent != null)
                            raiseEvent();
                    };

                   // Takes the cached bundle up front so it is ready if streaming is skipped or
                   // fails.
                   if (await placementManager.isAdAvailableAsync())
                       cachedAd = await placementManager.GetBundleToPlayAsync();

                   bool streamingLoaded = false;
                   // Streaming is tried only when it is enabled, both waits are positive, and the
                   // connection is not cellular or StreamingConnection is not OTHER. The config
                   // built by ApplyConfig sets StreamingConnection to OTHER, so under that config
                   // cellular connections go straight to the cached ad.
                   if (InstanceManager.Environments[ns].Config.EnableStreaming && InstanceManager.Environments[ns].Config.StreamingBufferWait.TotalMilliseconds > 0d &&
                       InstanceManager.Environments[ns].Config.StreamingReplyWait.TotalMilliseconds > 0d && ((MiscUtils.GetConnectionType() == DraleRel.utils.ConnectionType.Cellular && InstanceManager.Environments[ns].Config.StreamingConnection != ConfigConnectionType.OTHER) || MiscUtils.GetConnectionType() != DraleRel.utils.ConnectionType.Cellular))
                   {
                       NetworkRequest req = InstanceManager.Environments[ns].NetworkRequest;
                       req.Data.Merge(InstanceManager.Environments[ns].DeviceId.AsUrlPost());
                       req.Data.Merge(InstanceManager.Environments[ns].DeviceInfo.AsUrlPost());
                       if (locationManager.IsLocationAvailable)
                           req.Data.Merge(locationManager.AsUrlPost());
                       req.Data.Add("request[placement][reference_id]", placement);
                       // Reported as auto-cached unless the placement has a manager whose fetch
                       // mode is not Infinite.
                       var autoCached = true;
                       if (adManagers.ContainsKey(placement) && adManagers[placement].AdFetch != AdManager.AdFetchMode.Infinite)
                       {
                           autoCached = false;
                       }
                       // Booleans go to the server in lowercase, as Constants.APIPARAM_TRUE/FALSE.
                       req.Data.Add("request[placement][is_auto_cached]", autoCached ? Constants.APIPARAM_TRUE : Constants.APIPARAM_FALSE);
                       req.Data.Add("request[placement][is_incentivized]", config.Incentivized ? Constants.APIPARAM_TRUE : Constants.APIPARAM_FALSE);
                       req.Url = InstanceManager.Environments[ns].Config.EndpointWillPlayAd;
                       req.Method = NetworkRequestMethod.POSTJSON;
                       req.RetryCount = 1;
                       // BestBefore limits the request's life to the reply wait, and the single
                       // retry keeps the attempt within that window.
                       req.BestBefore = DateTime.Now + InstanceManager.Environments[ns].Config.StreamingReplyWait;
                       req.Group = nsRequestStreamingAd;
                       req.Cid = Guid.NewGuid().ToString();
                       req.ExpectedContentType = NetworkResultContentType.JSON;
                       var streamingReply = new TaskCompletionSource<NetworkResult>();
                       // Matches only this request's group and fresh Cid, so replies for other
                       // plays are ignored. The handler is removed in the finally block.
                       EventHandler<NetworkResult> onStreamingReply = (source, e) =>
                       {
                           if(e.Group == nsRequestStreamingAd && e.Cid == req.Cid)
                               streamingReply.SetResult(e);

                       };
                       netManager.RequestComplete += onStreamingReply;
                       var requestSent = DateTime.Now;
                       try
                       {
                           await netManager.AddRequestAsync(req);
                           // Waits for the network manager to report this request. Any status
                           // other than DONE falls back to the cached ad.
                           await streamingReply.Task;
                           var streamingResult = streamingReply.Task.Result;
                           if (streamingResult.Result == NetworkResultStatus.DONE)
                           {
                               // Takes the first ad of the reply. An empty reply makes First
                               // throw, which the catch below logs before falling back to the
                               // cached ad.
                               var response = MiscUtils.GetAds(streamingResult.Data).First();
                               var metadata = response.Value;
                               if (metadata != null)
                               {
                                   var shouldStream = false;
                                   if (metadata.TryGetNamedValue<bool>("shouldStream", out shouldStream) && shouldStream)
                                   {
                                       var streamingAd = AdBundleLoader.CreateAdBundle(metadata, Constants.Ad_TYPE_STREAMING);
                                       streamingAd.RequestAd = metadata.ToString();
                                       // An already expired streaming ad throws into the catch,
                                       // and the cached ad is used instead.
                                       if (streamingAd.BestBefore <= DateTime.Now)
                                           throw new Exception("Received expired streaming ad. Ignore it");
                                       await waitAdViewLoaded();
                                       // The buffer time left is the buffer wait minus the time
                                       // already spent on the reply. For example, 3000 ms minus an
                                       // 800 ms reply leaves 2200 ms, and a slow reply can leave
                                       // zero or less.
                                       var restBufferTime = InstanceManager.Environments[ns].Config.StreamingBufferWait - (DateTime.Now - requestSent);
                                       streamingLoaded = await player.LoadAdAsync(streamingAd, session, restBufferTime);
                                       streamingAd = null;
                                   }
                                   else
                                       Log.Trace("shouldStream is not present, null or false, continue cached");
                               }
                               else
                                   Log.Trace("shouldStream is not present, null or false, continue cached");
                           }
                           else
                               Log.Trace("requestStreamingAd timeout or error, continue cached");
                       }
                       catch (Exception ex)
                       {
                           Log.Error("Request streaming ad", ex);
                       }
                       finally
                       {
                           netManager.RequestComplete -= onStreamingReply;
                       }
                   }

                   // Falls back to the cached bundle when no streaming ad was loaded.
                   if (!streamingLoaded)
                   {
                       var okToPlay = false;

                       if (cachedAd != null)
                       {
                           Log.Trace("Playing cached ad");
                           await waitAdViewLoaded();
                           okToPlay = await player.LoadAdAsync(cachedAd, session);
                       }

                       // Nothing could be loaded. On the UI thread it puts the content back and
                       // disposes the player, reports the cached bundle as bad so it is not
                       // offered again, refreshes the playable flag, and returns null.
                       if (!okToPlay)
                       {
                           Log.Trace("No valid ads are available, can't play");

                           await DraleRel.utils.MiscUtils.ExecuteTaskInUIThreadAsync(async () =>
                          {
                              RestoreContent(player.AdContext.AdConfig.AdContainer, placement);
                              await disposePlayer();
                              if (cachedAd != null)
                                  await adManagers[placement].NotifyAdIsBad(cachedAd.Id);
                              adPlayable[placement] = await adManagers[placement].isAdAvailableAsync();
                          });

                           return null;
                       }
                   }
                   else
                       Log.Trace("Playing streaming ad");

                   await registerAndPlay();

                   // Now waiting for the ad to start playing
                   var shownAd = await beginShowAd.Task;

                   // Null means the player ended without starting; the end handler has already
                   // cleaned up.
                   if (shownAd == null)
                       return null;

                   // Hijack metadata field and store external data info that could be used by external parsers
                   session.AdData = shownAd.RequestAd;
                   // Session details are filled only after the ad starts, then saved in one bulk
                   // write. Completing the entry's ready task afterwards lets a waiting
                   // OnStateChanged load the saved row.
                   session.ReadyIn = shownAd.ReadyIn;
                   session.User = config.UserId;
                   session.Incentivized = config.Incentivized;
                   await db.BulkWriteAsync(() =>
                   {
                       sessions.Save(session);
                   });
                   lock (sessionsByAdId)
                   {
                       sessionsByAdId[shownAd.Id].ready.SetResult(true);
                   }
                   return shownAd;
               }))();

                // A started ad makes the placement unplayable until availability is refreshed.
                if (ad != null)
                {
                    adPlayable[placement] = false;
                    return ad.Id;
                }

                lock (playStates)
                    playStates[placement] = PlayState.None;
                return null;
            }

            catch (Exception ex)
            {
                Log.Error(errPrefix, ex);
            }

            //
            // On Exception
            //
            lock (playStates)
                playStates[placement] = PlayState.None;

            return null;
        }

        /// <summary>
        /// A null target means full-screen mode, so the stored element goes back into the window
        /// instead of a container.
        /// </summary>
        private void RestoreContent(UserControl target, string placement)
        {
            // Restore control state
            if (previousContents.ContainsKey(placement))
            {
                if (target != null)
                    target.Content = previousContents[placement];
                else
                    MiscUtils.CurrentContent = previousContents[placement];

                previousContents.Remove(placement);
            }
        }

        /// <summary>
        /// Returns an action that raises the matching public event, or null, and the caller runs it
        /// after cleanup. On end it waits for the session save, stamps EndTime, reads the play
        /// delay, drops the session entry, then reports the session. On start it clears the
        /// playable flag and marks a non-streaming ad as seen.
        /// </summary>
        private async Task<Action> OnStateChanged(object sender, StartEndEvent e, string placement)
        {
            const string errPrefix = "OnStateChanged";

            var player = (IAdViewPlay)sender;
            string adId = player.Ad.Id;
            Action raiseEvent = null;

            if (e.IsEnd)
            {
                string seenAdId = null;
                adSessionInfo sessionInfo = null;
                lock (sessionsByAdId)
                {
                    if (sessionsByAdId.ContainsKey(adId))
                        sessionInfo = sessionsByAdId[adId];
                }

                if (sessionInfo != null)
                {
                    try
                    {
                        // Ensures playAdAsync has saved the session row before it is loaded by key
                        // below.
                        await sessionInfo.ready.Task;

                        AdSession session = null;
                        await db.BulkWriteAsync(() =>
                        {
                            session = sessions.LoadByKey<string>(sessionInfo.Id);
                            seenAdId = player.Ad.Id;
                            session.EndTime = DateTime.Now;
                            sessions.Save(session);
                            try
                            {
                                double delay;
                                // Reads the delay in seconds from the ad's request JSON. For
                                // example, -5 becomes 0, 90000 (25 hours) becomes 24 hours, and
                                // 120 sets nextPlayTime to now plus two minutes. A missing or
                                // unreadable delay leaves nextPlayTime unchanged.
                                if (MiscUtils.TryGetNamedValue<double>(JsonValue.Parse(player.Ad.RequestAd).GetObject(), "delay", out delay))
                                {
                                    // We only have 24 hour of delay and the input delay may have negative value.
                                    var playDelay = TimeSpan.FromSeconds(delay);
                                    if (playDelay.TotalMilliseconds < 0d)
                                    {
                                        Log.Warn($"Sleep before next play is lower than 0. Replaced to 0s");
                                        playDelay = TimeSpan.FromSeconds(0d);
                                    }
                                    else if (playDelay.TotalHours > 24d)
                                    {
                                        Log.Warn($"Sleep before next play is greater than 24h. Replaced to 24h");
                                        playDelay = TimeSpan.FromHours(24d);
                                    }
                                    nextPlayTime = DateTime.Now + playDelay;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error($"Error fetching play delay", ex);
                            }

                            // Session cleanup
                            lock (sessionsByAdId)
                            {
                                // Removing the entry here means a second end event for the same ad
                                // finds no session and only logs a warning.
                                sessionsByAdId.Remove(player.Ad.Id);
                            }

                            // Return placement control
                            raiseEvent = () =>
                            {
                                // Watched time is the longest recorded play, or TimeSpan.MinValue
                                // when none was recorded. A click named "download" or "cta" counts
                                // as a call-to-action click. Handlers run on a pool task.
                                EventHandler<AdEndEventArgs> onAdEnd = EventRegistrationTokenTable<EventHandler<AdEndEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref adEndTokens).InvocationList;
                                if (onAdEnd != null)
                                {
                                    TimeSpan watched = session.PlaysDuration.Count > 0 ? session.PlaysDuration.Max() : TimeSpan.MinValue;
                                    var ctaClicked = session.Clicks.Contains("download") || session.Clicks.Contains("cta");
                                    Log.Info($"Raising event OnAdEnd(CallToActionClicked: {ctaClicked}, Id: {adId}, placement: {placement}, isCompletedView: {session.IsCompletedView}, watched: {watched})");
                                    Task.Run(() => onAdEnd(this, new AdEndEventArgs(adId, ctaClicked, placement, session.IsCompletedView, watched)));
                                }
                            };
                        });

                        // seenAdId is set inside the bulk write only after the session row was
                        // loaded, so the report is sent only when that write got that far.
                        if (seenAdId != null)
                        {
                            await SendAdReport(session);
                            adManagers[placement].FireAdAvailabilityChanges();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(errPrefix, ex);
                    }
                }
                else
                    Log.Warn("Got state check for unknown session");
            }
            else
            {
                // Trigger OnAdStart event
                raiseEvent = () =>
                {
                    EventHandler<AdEventArgs> onAdStart = EventRegistrationTokenTable<EventHandler<AdEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref adStartTokens).InvocationList;
                    if (onAdStart != null)
                    {
                        Log.Info($"Raising event OnAdStart(Id: {adId}, placement: {placement})");
                        Task.Run(() => onAdStart(this, new AdEventArgs(adId, placement)));
                    }
                };

                // Placement now isn't playable
                adPlayable[placement] = false;

                // Only cached ads are reported to the manager as seen; streaming ads do not come
                // from its cache.
                if (!player.IsStreaming)
                    await adManagers[placement].NotifyAdIsSeen(adId);
            }

            return raiseEvent;
        }

        /// <summary>
        /// Queues a report for a session and then deletes the stored row. If queuing throws, the
        /// delete is skipped and the row stays, so startup sends it again on the next run. Errors
        /// are logged and not rethrown.
        /// </summary>
        private async Task SendAdReport(AdSession session)
        {
            const string errPrefix = "ReportAd fails";

            try
            {
                var req = InstanceManager.Environments[ns].NetworkRequest;

                req.Url = InstanceManager.Environments[ns].Config.EndpointReportAd;
                req.Method = NetworkRequestMethod.POSTJSON;
                req.RetryCount = InstanceManager.Environments[ns].RetryAttemptCritical;
                req.RetryPeriod = InstanceManager.Environments[ns].DelayForSoftError;
                req.Group = nsReportAd;

                // Closes a play still open at end. For example, starts [t0, t1] with durations
                // [d0] gains EndTime minus t1 as its second duration.
                if (session.PlaysStart.Count > session.PlaysDuration.Count)
                    session.PlaysDuration.Add(session.EndTime - session.PlaysStart.Last());


                req.Data = session.CreateAdReportData(ns, locationManager);

                await netManager.AddRequestAsync(req);

                sessions.DeleteByKey(session.Id);
            }
            catch (Exception ex)
            {
                Log.Error(errPrefix, ex);
            }
        }

        /// <summary>
        /// Routes network completions by group. Report, TPAT and session errors are only logged. A
        /// DONE first-start request clears IsFirstStart. Config replies are applied, and while the
        /// client is initialized and the status is not 400, the next refresh is scheduled and
        /// carries the applied text, or null when applying failed.
        /// </summary>
        private void NetManager_RequestComplete(object sender, NetworkResult e)
        {
            EventHandler<InitCompletedArgs> onInitCompleted = EventRegistrationTokenTable<EventHandler<InitCompletedArgs>>.GetOrCreateEventRegistrationTokenTable(ref initCompletedTokens).InvocationList;

            if (e.Group == nsReportAd || e.Group == nsTPAT || e.Group == nsSessionEnd || e.Group == nsSessionStart)
            {
                if (e.Result == NetworkResultStatus.ERROR)
                {
                    Log.Warn($"Request fails: {e.Group}" + " - " + e.Data);
                }
            }

            if (e.Group == nsNewRequest && e.Result == NetworkResultStatus.DONE)
            {
                InstanceManager.Environments[ns].IsFirstStart = false;
            }
            else if (e.Group == nsConfig)
            {
                string appliedConfig = null;
                if (e.Result != NetworkResultStatus.ERROR)
                {
                    try
                    {
                        // This event handler cannot await, so it blocks on ApplyConfig. GetResult
                        // rethrows the original exception rather than an AggregateException.
                        ApplyConfig(e.Data).GetAwaiter().GetResult();
                        // Successfully applied config, remember it for updates
                        appliedConfig = e.Data;
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Failed apply remote config", ex);
                        if (onInitCompleted != null)
                            onInitCompleted(this, new InitCompletedArgs("Failed apply remote config"));
                    }
                }
                else
                {
                    Log.Warn($"Can't fetch config after all attempts");
                    // A 400 reply marks the client uninitialized, which also stops any further
                    // refresh from being scheduled.
                    if (e.Status == 400)
                    {
                        isInitialized = false;
                        if (onInitCompleted != null)
                        {
                            Log.Info($"Raising event OnInitCompleted(ApplyConfig: failure): {e.Data}");
                            onInitCompleted(this, new InitCompletedArgs("400 - bad request - " + e.Data));
                        }
                    }
                    else if (!isInitialized && onInitCompleted != null)
                    {
                        // Before the first config, init ends as failed, so that calls waiting on it return.
                        Log.Info($"Raising event OnInitCompleted(config: failure): {e.Data}");
                        // Handlers run synchronously on the thread that raised RequestComplete.
                        onInitCompleted(this, new InitCompletedArgs("Can't fetch config - " + e.Data));
                    }
                }
                // Config updates are scheduled only after initialization
                // and not after a bad request
                if (isInitialized && e.Status != 400)
                    ScheduleConfigUpdate(appliedConfig);
            }
        }

        /// <summary>
        /// On a pool task holding the semaphore, cancels any queued config request and queues a new
        /// one after ConfigUpdateDelay, which ApplyConfig keeps between 2 seconds and 24 hours.
        /// prevConfig travels in the request's Cid2 so startup can reuse it.
        /// </summary>
        private void ScheduleConfigUpdate(string prevConfig)
        {
            Task.Run(async () =>
            {
                await configScheduleLock.WaitAsync();
                try
                {
                    var cids = await netManager.FindActiveRequestsByCidsAsync(nsConfig);
                    if (cids.Count > 0)
                    { // We have some other active request for config, cancel it
                        await netManager.CancelNewRequestByGroup(nsConfig, DateTime.Now);
                    }
                    RequestConfig(InstanceManager.Environments[ns].Config.ConfigUpdateDelay, prevConfig);
                }
                finally
                {
                    configScheduleLock.Release();
                }
            });
        }

        /// <summary>
        /// Removes managers for placements the new config no longer lists. For example, own
        /// placements {a, b} with a config listing only a drops b from the shared registry, shuts
        /// down b's manager and unsubscribes from it. A null or empty list removes nothing. The
        /// placements array itself is unchanged, so a later config listing b can create it again.
        /// </summary>
        private async Task CleanupObsoletedAdManagers(Placement[] newPlacements)
        {
            if (newPlacements != null && newPlacements.Length > 0)
            {
                foreach (var placement in this.placements)
                {
                    // Remove oldPlacementName if for sure number of new Placements with such name is 0
                    if (newPlacements.Where(p => p.referenceId.Equals(placement)).Count() == 0)
                    {
                        // Remove object from global registry that this class will no longer use
                        InstanceManager.Environments[ns].AdManagers.Remove(placement);

                        // and shutdown them by manually
                        if (adManagers.ContainsKey(placement))
                        {
                            // Give a chance to remove no longer used bundles
                            await adManagers[placement].ShutdownAndCleanup();
                            // Unsubscribing stops events from the dropped manager from reaching
                            // AdManager_AdAvailability.
                            adManagers[placement].AdAvailability -= AdManager_AdAvailability;
                            adManagers.Remove(placement);
                        }
                    }
                }
            }
        }

        // Apply zenteza ad configuration
        private async Task ApplyConfig(string config, bool noInit = false)
        {
            // Builds a new SharedConfig from scratch, so settings missing from the JSON take the
            // type's defaults rather than earlier values. Unparseable text throws
            // InvalidOperationException, which callers treat as a failed config. With noInit, the
            // client is not marked initialized, no init event is raised and the network manager is
            // not resumed.
            JsonValue jConfig = null;
            if (JsonValue.TryParse(config, out jConfig))
            {
                var jObj = jConfig.GetObject();
                SharedConfig confObj = new SharedConfig();
                // Workaround
                confObj.StreamingConnection = ConfigConnectionType.OTHER;
                JsonObject param = null;

                // Config changing
                JsonObject configObj = jObj.GetNamedObject("config", null);
                // refresh_time is in seconds, and request_timeout and buffer_timeout below are in
                // milliseconds.
                if (configObj != null)
                {
                    confObj.ConfigUpdateDelay = TimeSpan.FromSeconds(configObj.GetNamedValue<double>("refresh_time"));// Config expiring, seconds
                }

                // Streaming settings
                {
                    var willPlayAdSettings = jObj.GetNamedObject("will_play_ad", null);
                    if (willPlayAdSettings != null)
                    {
                        confObj.StreamingReplyWait = TimeSpan.FromMilliseconds(willPlayAdSettings.GetNamedValue<double>("request_timeout"));
                        confObj.EnableStreaming = willPlayAdSettings.GetNamedValue<bool>("enabled");
                    }
                    var playbackSettings = jObj.GetNamedObject("playback", null);
                    if (playbackSettings != null)
                    {
                        confObj.StreamingBufferWait = TimeSpan.FromMilliseconds(playbackSettings.GetNamedValue<double>("buffer_timeout"));
                    }
                    param = jObj.GetNamedObject("endpoints", null);
                    if (param != null)
                    {
                        confObj.EndpointWillPlayAd = param.GetNamedValue<string>("will_play_ad");
                        confObj.EndpointNew = param.GetNamedValue<string>("new");
                        confObj.EndpointAds = param.GetNamedValue<string>("ads");
                        confObj.EndpointReportAd = param.GetNamedValue<string>("report_ad");
                    }
                }

                // Placements information
                JsonArray configPlacements = jObj.GetNamedArray("placements", null);

                AdPlacementConfig[] adInit = new AdPlacementConfig[0];

                if (configPlacements != null)
                {
                    // remove unknown Placements from config
                    RemoveUnknownPlacements(configPlacements);

                    // After filtering, every entry is a known placement listed once, so the arrays
                    // below have one slot per kept placement.
                    var count = configPlacements.Count;
                    confObj.Placements = new Placement[count];
                    adInit = new AdPlacementConfig[count];

                    for (uint idx = 0; idx < count; idx++)
                    {
                        param = configPlacements.GetObjectAt(idx);

                        confObj.Placements[idx] = new Placement();
                        confObj.Placements[idx].id = param.GetNamedValue<string>("id");
                        confObj.Placements[idx].referenceId = param.GetNamedValue<string>("reference_id");

                        //Create AdManager
                        if (InstanceManager.Environments[ns].CreateAdManager(ns, InstanceManager.Environments[ns].EndPoint, AdManager.AdFetchMode.None, confObj.Placements[idx].referenceId))
                        {
                            // CreateAdManager returning true means a new manager in the shared
                            // registry, which this client stores and subscribes to. When it
                            // returns false, the lines below still index adManagers, so the
                            // manager must already be there from an earlier config.
                            adManagers.Add(confObj.Placements[idx].referenceId, InstanceManager.Environments[ns].AdManagers[confObj.Placements[idx].referenceId]);
                            adManagers[confObj.Placements[idx].referenceId].AdAvailability += AdManager_AdAvailability;
                        }

                        // Auto-cached placements fetch continuously. Others are set to None, which
                        // also resets a OneShot request made by LoadAd before this config.
                        bool isAutoCached = param.GetNamedValue<bool>("is_auto_cached");
                        if (isAutoCached)
                        {
                            adManagers[confObj.Placements[idx].referenceId].AdFetch = AdManager.AdFetchMode.Infinite;
                        }
                        else
                        {
                            adManagers[confObj.Placements[idx].referenceId].AdFetch = AdManager.AdFetchMode.None;
                        }
                        confObj.Placements[idx].isAutoCached = isAutoCached;
                        confObj.Placements[idx].isIncentivized = param.GetNamedValue<bool>("is_incentivized");
                        adInit[idx] = new AdPlacementConfig(confObj.Placements[idx].referenceId, isAutoCached, confObj.Placements[idx].isIncentivized);
                    }
                }


                // Cleanup runs after new managers exist, and compares the new list against this
                // client's placements.
                await CleanupObsoletedAdManagers(confObj.Placements);

                //Other settings
                {
                    confObj.ExceptionReporting = jObj.GetNamedValue<bool>("exception_reporting");

                    // The server's vduid string is stored in the app's local settings.
                    ApplicationData.Current.LocalSettings.Values["zenteza_vduid"] = jObj.GetNamedValue<string>("vduid");

                    // Negative waits become 1 ms so they stay positive, while zero stays zero. The
                    // streaming check in playAdAsync requires both waits to be above zero.
                    if (confObj.StreamingReplyWait.TotalMilliseconds < 0d)
                    {
                        Log.Warn($"Config StreamingReplyWait value is lower than 0. Replaced to 1ms");
                        confObj.StreamingReplyWait = TimeSpan.FromMilliseconds(1d);
                    }

                    if (confObj.StreamingBufferWait.TotalMilliseconds < 0d)
                    {
                        Log.Warn($"Config StreamingBufferWait value is lower than 0. Replaced to 1ms");
                        confObj.StreamingBufferWait = TimeSpan.FromMilliseconds(1d);
                    }

                    // For example, a refresh_time of 1 becomes 2 seconds and 172800 becomes 24
                    // hours.
                    if (confObj.ConfigUpdateDelay.TotalSeconds < 2d)
                    {
                        Log.Warn($"Config UpdateDelay value is lower than 2s. Replaced to 2s");
                        confObj.ConfigUpdateDelay = TimeSpan.FromSeconds(2d);
                    }
                    else if (confObj.ConfigUpdateDelay.TotalHours > 24d)
                    {
                        Log.Warn($"Config UpdateDelay value is greater than 24h. Replaced to 24h");
                        confObj.ConfigUpdateDelay = TimeSpan.FromHours(24d);
                    }
                }
                // Replaces the environment's config as a whole, so readers see either the old or
                // the new settings object.
                InstanceManager.Environments[ns].Config = confObj;

                if (!noInit)
                {
                    // Request first start, it could be cached!
                    await SendNewRequest();

                    bool wasInitialized = false;
                    lock (initializedLock)
                    {
                        wasInitialized = isInitialized;
                        // Only the first successful apply changes the flag from false, so
                        // OnInitCompleted with the placement list is raised once per
                        // initialization.
                        isInitialized = true;
                    }
                    if (!wasInitialized)
                    {
                        // Send init event
                        EventHandler<InitCompletedArgs> onInitCompleted = EventRegistrationTokenTable<EventHandler<InitCompletedArgs>>.GetOrCreateEventRegistrationTokenTable(ref initCompletedTokens).InvocationList;
                        if (onInitCompleted != null)
                        {
                            Log.Info($"Raising event OnInitCompleted(ApplyConfig: succsess)");
                            onInitCompleted(this, new InitCompletedArgs(true, adInit));
                        }
                    }

                    // Update adPlayable states
                    foreach (var p in adInit)
                    {
                        // Playable flags are refreshed only for the client's own placements,
                        // because the PlayableAd setter needs a key it was built with.
                        if (this.placements.Contains(p.ReferenceId))
                            adPlayable[p.ReferenceId] = await adManagers[p.ReferenceId].isAdAvailableAsync();
                    }
                    // Resuming here lets queued requests go out once a full config is in place.
                    InstanceManager.Environments[ns].NetworkManager.Resume();

                }
            }
            else
            {
                Log.Warn($"ApplyConfig got bad response");
                throw new InvalidOperationException("ApplyConfig got bad response");
            }
        }

        /// <summary>
        /// Filters the array in place, dropping entries whose reference_id is unknown or already
        /// seen. The index steps back after each removal so the shifted entry is checked. For
        /// example, ["a","x","a","b"] with placements {a, b} becomes ["a","b"].
        /// </summary>
        private void RemoveUnknownPlacements(JsonArray configPlacements)
        {
            var keptPlacements = new List<string>();
            for (int i = 0; i < configPlacements.Count; i++)
            {
                var placement = MiscUtils.GetNamedValue<string>(configPlacements.GetObjectAt((uint)i), "reference_id");
                if (!placements.Contains(placement) || keptPlacements.Contains(placement))
                {
                    configPlacements.RemoveAt(i);
                    i--;
                }
                else
                    keptPlacements.Add(placement);
            }
        }

        private void RequestConfig(TimeSpan delay, string previous = null)
        {
            Task.Run(async () =>
            {
                // Ask for Config
                NetworkRequest r = InstanceManager.Environments[ns].NetworkRequest;

                // Builds and queues the config request on a pool task: device id, device info and
                // placement list, sent to the endpoint's "/config" path at now plus the delay.
                // Callers do not wait for it to be queued.
                r.Data.Merge(InstanceManager.Environments[ns].DeviceId.AsUrlPost());
                r.Data.Merge(InstanceManager.Environments[ns].DeviceInfo.AsUrlPost());

                r.Data.Merge(MiscUtils.AddRequestPlacements(placements));

                r.Url = InstanceManager.Environments[ns].EndPoint + "/config";
                r.Method = NetworkRequestMethod.POSTJSON;
                r.RetryCount = InstanceManager.Environments[ns].RetryAttemptsNormal;
                r.RetryPeriod = InstanceManager.Environments[ns].DelayForSoftError;
                r.Group = nsConfig;
                r.ExpectedContentType = NetworkResultContentType.JSON;
                if (previous != null)
                {
                    // The last applied config rides in Cid2, so a stored request can be re-applied
                    // by startup on the next run.
                    r.Cid2 = previous;
                }
                r.When = DateTime.Now + delay;

                await netManager.AddRequestAsync(r);
            });
        }

        // Is called when platform requests to suspend the application
        private void DraleRel_Suspending(object sender, Windows.ApplicationModel.SuspendingEventArgs e)
        {
            // Sets the flag and takes a deferral so the platform waits until the flush has
            // finished. Every path completes the deferral, including a failed startup where there
            // is no database to flush.
            Suspending = true;
            Windows.ApplicationModel.SuspendingDeferral deferral = null;

            if (e != null)
            {
                Log.Info($"Suspending sdk with deadline {e.SuspendingOperation.Deadline.ToString()} ({(e.SuspendingOperation.Deadline - DateTime.Now).TotalSeconds}s)");
                deferral = e.SuspendingOperation.GetDeferral();
            }

            Task.Run(async () =>
            {
                // After a failed startup there is nothing to pause or flush, but the app may still suspend.
                if (!await ready.Task)
                {
                    if (deferral != null)
                        deferral.Complete();
                    return;
                }

                if (Suspending)
                {
                    // Pause network manager first and give it time to stop before flushing
                    InstanceManager.Environments[ns].NetworkManager.Pause();
                    // Pauses the network manager and waits 300 ms before flushing, but only when
                    // no resume has cleared the flag in the meantime. The flush below then runs in
                    // either case.
                    await Task.Delay(TimeSpan.FromMilliseconds(300));
                    db.Flush();
                }

                Log.Trace($"Suspending complete");

                // Flush in any situation, the application may not be resumed
                db.Flush();
                if (deferral != null)
                    deferral.Complete();
            });
        }

        /// <summary>
        /// Clearing the flag makes a pending suspend task skip its pause, and the network manager
        /// is resumed at once.
        /// </summary>
        private void DraleRel_Resuming(object sender, EventArgs e)
        {
            Suspending = false;

            InstanceManager.Environments[ns].NetworkManager.Resume();
            Log.Info($"Resuming sdk ...");
        }

        /// <summary>
        /// Pairs a stored session id with the completion source that playAdAsync sets after saving
        /// that session; OnStateChanged waits on it.
        /// </summary>
        private sealed class adSessionInfo
        {
            public string Id { get; set; }
            public TaskCompletionSource<bool> ready {get; set;}
        }
    }
}
