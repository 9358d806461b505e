/*
 * A XAML user control that plays ads from a client obtained through AdFactory and hands the
 * client's events on to its own listeners. Once both AppID and Placements are set, initSdk creates
 * the client and subscribes weakly held handlers. PlayAd waits for initialization, saves the
 * control's Content and asks the client to play the selected placement with the control's
 * AdConfig, whose AdContainer is this control. The start and end events update playingPlacement
 * and targetPlacement under playingLock. The end handler then restores the saved content on the UI
 * thread and completes adEnded, which a later PlayAd call may be awaiting.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using DraleRel.utils;

namespace DraleRel.UI
{
    public sealed partial class ZentezaAdControl : UserControl, IZentezaAdControlClass
    {
        /// <summary>
        /// Static, so client creation is serialized across all instances of the control, not just
        /// within one.
        /// </summary>
        private static Object zentezaInstanceLock = new Object();
        /// <summary>
        /// Guards the writes to playingPlacement and targetPlacement made from the client's start
        /// and end events.
        /// </summary>
        private Object playingLock = new Object();
        private ZentezaAdClient m_zenteza_ad;
        private AdConfig config = new AdConfig();
        /// <summary>
        /// Placement asked for by the latest PlayAd call; start events for any other placement are
        /// ignored. Empty when none is requested.
        /// </summary>
        private String targetPlacement = "";
        /// <summary>
        /// Placement whose ad has started and not yet ended; a non-empty value makes isPlaying
        /// true.
        /// </summary>
        private String playingPlacement = "";
        /// <summary>
        /// Replaced before each wait in PlayAd and completed by the end handler, so a new play
        /// request can wait for the current ad to finish.
        /// </summary>
        private TaskCompletionSource<Boolean> adEnded = new TaskCompletionSource<Boolean>();
        /// <summary>
        /// Completed once, with the Initialized flag of the first init-completed event, so every
        /// awaiter in initSdk sees that first result.
        /// </summary>
        private TaskCompletionSource<Boolean> initCompleted = new TaskCompletionSource<Boolean>();
        private String appId;
        private String placements;
        /// <summary>
        /// Content shown before an ad took over the control; put back when the ad ends.
        /// </summary>
        UIElement originalContent;
        // The handlers the shared client holds: they reach this control only through a weak reference.
        private EventHandler<AdPlayableEventArgs> onAdPlayableChanged;
        private EventHandler<AdEventArgs> onAdStart;
        private EventHandler<AdEndEventArgs> onAdEnd;
        private EventHandler<InitCompletedArgs> onInitCompleted;
        private EventHandler<DiagnosticLogEvent> onDiagnostic;

        public event EventHandler<AdPlayableEventArgs> OnAdPlayableChanged;

        public event EventHandler<AdEventArgs> OnAdStart;

        public event EventHandler<AdEndEventArgs> OnAdEnd;

        public event EventHandler<AdViewEventArgs> OnVideoView;

        public event EventHandler<InitCompletedArgs> OnInitCompleted;

        public event EventHandler<DiagnosticLogEvent> Diagnostic;

        private Boolean isPlaying
        {
            get
            {
                return !string.IsNullOrEmpty(playingPlacement);
            }
        } // isPlaying

        /// <summary>
        /// Returns false at once unless AppID and Placements are both non-empty, so setting only
        /// one of them never creates the client. Otherwise it returns true if the client reports it
        /// is initialized, or waits for the init-completed flag.
        /// </summary>
        private async Task<Boolean> initSdk()
        {
            if (string.IsNullOrEmpty(this.AppID) || string.IsNullOrEmpty(this.Placements))
            {
                return false;
            }

            // create instance
            lock (zentezaInstanceLock)
            {
                // Checked under the lock because both setters and LoadAd run this on pool threads;
                // without the check a control could create and subscribe more than once.
                if (m_zenteza_ad == null)
                {
                    AdInitConfig initSetting = new AdInitConfig()
                    {
                        CleanStart=CleanStart
                    };
                    if (this.ApiEndpoint != null)
                    {
                        initSetting.ApiEndpoint = new Uri(ApiEndpoint);
                    }
                    // Placements is split on commas without trimming: "a,b" gives placements "a"
                    // and "b", while "a, b" gives "a" and " b".
                    m_zenteza_ad = AdFactory.GetInstance(AppID, initSetting, Placements.Split(','));
                    // Regist Event
                    m_zenteza_ad.OnAdPlayableChanged += onAdPlayableChanged = Weak<AdPlayableEventArgs>((c, s, e) => c.M_zenteza_ad_OnAdPlayableChanged(s, e));
                    m_zenteza_ad.OnAdStart += onAdStart = Weak<AdEventArgs>((c, s, e) => c.M_zenteza_ad_OnAdStart(s, e));
                    m_zenteza_ad.OnAdEnd += onAdEnd = Weak<AdEndEventArgs>((c, s, e) => c.M_zenteza_ad_OnAdEnd(s, e));
                    m_zenteza_ad.OnInitCompleted += onInitCompleted = Weak<InitCompletedArgs>((c, s, e) => c.M_zenteza_ad_OnInitCompleted(s, e));
                    m_zenteza_ad.Diagnostic += onDiagnostic = Weak<DiagnosticLogEvent>((c, s, e) => c.M_zenteza_ad_Diagnostic(s, e));

                    // Expose player contact
                    config.AdContainer = this;
                }
            }
            // Skips the wait on initCompleted, which only the init-completed event can complete.
            if (m_zenteza_ad.IsInitialized()) return true;

            return await initCompleted.Task;
        } // initSdk

        /// <summary>
        /// A handler that hands the event on to this control while it lives, so that the shared client does
        /// not keep a control that was removed from its page (its finalizer then unsubscribes).
        /// </summary>
        private EventHandler<T> Weak<T>(Action<ZentezaAdControl, Object, T> handler)
        {
            // The returned delegate captures only this weak reference, not the control itself.
            WeakReference<ZentezaAdControl> control = new WeakReference<ZentezaAdControl>(this);
            return (s, e) =>
            {
                ZentezaAdControl c;
                // Once the control has been collected, events are dropped without a call.
                if (control.TryGetTarget(out c)) handler(c, s, e);
            };
        }

        /// <summary>
        /// Property AppID
        /// </summary>
        public String AppID
        {
            get { return appId; }
            set
            {
                appId = value;
                // The task is not awaited, so the setter returns before initialization; whichever
                // of AppID and Placements is set last starts the client's creation.
                Task.Run(() => { initSdk(); });
            }
        }

        /// <summary>
        /// Property Placements
        /// </summary>
        public String Placements
        {
            get { return placements; }
            set
            {
                placements = value;
                Task.Run(() => { initSdk(); });
            }
        }

        /// <summary>
        /// Property UserId
        /// </summary>
        public String UserId { get { return config.UserId; } set { config.UserId = value; } }

        /// <summary>
        /// Property SoundEnabled
        /// </summary>
        public Boolean SoundEnabled { get { return config.SoundEnabled; } set { config.SoundEnabled = value; } }

        /// <summary>
        /// Property BackButtonImmediatelyEnabled
        /// </summary>
        public Boolean BackButtonImmediatelyEnabled { get { return config.BackButtonImmediatelyEnabled; } set { config.BackButtonImmediatelyEnabled = value; } }

        /// <summary>
        /// Property IncentivizedDialogTitle
        /// </summary>
        public string IncentivizedDialogTitle { get { return config.IncentivizedDialogTitle; } set { config.IncentivizedDialogTitle = value; } }

        /// <summary>
        /// Property IncentivizedDialogBody
        /// </summary>
        public string IncentivizedDialogBody { get { return config.IncentivizedDialogBody; } set { config.IncentivizedDialogBody = value; } }

        /// <summary>
        /// Property IncentivizedDialogCloseButton
        /// </summary>
        public string IncentivizedDialogCloseButton { get { return config.IncentivizedDialogCloseButton; } set { config.IncentivizedDialogCloseButton = value; } }

        /// <summary>
        /// Property IncentivizedDialogContinueButton
        /// </summary>
        public string IncentivizedDialogContinueButton { get { return config.IncentivizedDialogContinueButton; } set { config.IncentivizedDialogContinueButton = value; } }

        public void LoadAd()
        {
            Task.Run(async () =>
            {
                // Read once so the check and the load use the same value even if Placement changes
                // meanwhile.
                String placement = Placement;
                if (await initSdk() && !string.IsNullOrEmpty(placement))
                    m_zenteza_ad.LoadAd(placement);
            });
        } // LoadAd

        public bool IsAdPlayable()
        {
            if (string.IsNullOrEmpty(this.Placement))
            {
                return false;
            }
            // Not awaited: this only starts client creation if needed, and the result below uses
            // whatever client exists at this moment.
            initSdk();
            // The client exists only once AppID and Placements are set.
            return m_zenteza_ad != null && m_zenteza_ad.IsAdPlayable(this.Placement);
        } // IsAdPlayable

        /// <summary>
        /// play ad
        /// </summary>
        /// <returns></returns>
        public IAsyncOperation<String> PlayAdAsync()
        {
            // Wraps the task as a Windows Runtime async operation.
            return PlayAd().AsAsyncOperation();
        } // PlayAdAsync

        /// <summary>
        /// Returns null when initialization fails or the requested placement is already playing;
        /// otherwise returns the client's result string.
        /// </summary>
        private async Task<String> PlayAd()
        {
            if (!await initSdk())
            {
                return null;
            }
            targetPlacement = Placement;
            if (isPlaying)
            {
                if (m_zenteza_ad.IsPlaying(targetPlacement))
                {
                    return null;
                }
                else
                {
                    // A XAML element can have only one parent, so originalContent is detached from
                    // any panel before it becomes this control's Content again.
                    if (originalContent != null)
                    {
                        Windows.UI.Xaml.DependencyObject parentObject = Windows.UI.Xaml.Media.VisualTreeHelper.GetParent(originalContent);
                        if (parentObject is Panel)
                        {
                            (parentObject as Panel).Children.Remove(originalContent);
                        }
                    }

                    // A fresh source, so the wait below is not satisfied by an earlier ad's end.
                    adEnded = new TaskCompletionSource<Boolean>();
                    this.Content = originalContent;
                    // Resumes when the end handler fires for the playing ad; the new placement is
                    // played after that.
                    await adEnded.Task;
                }
            }
            else
            {
                // Saved only when nothing is playing, so a request made during an ad does not
                // overwrite the saved content.
                originalContent = this.Content;
            }
            return await m_zenteza_ad.PlayAdAsync(config, targetPlacement);
        } // PlayAd

        private void M_zenteza_ad_OnAdPlayableChanged(Object sender, AdPlayableEventArgs e)
        {
            // Only events for this control's current Placement reach its listeners.
            if (!e.Placement.Equals(this.Placement)) return;
            OnAdPlayableChanged?.Invoke(sender, e);
        } // M_zenteza_ad_OnAdPlayableChanged

        private void M_zenteza_ad_OnAdStart(object sender, AdEventArgs e)
        {
            // Ignores starts for placements other than the one this control last requested.
            if (!e.Placement.Equals(targetPlacement)) return;
            lock (playingLock)
            {
                playingPlacement = e.Placement;
            }
            OnAdStart?.Invoke(sender, e);
        } // M_zenteza_ad_OnAdStart

        private void M_zenteza_ad_OnAdEnd(Object sender, AdEndEventArgs e)
        {
            // Ends for any placement other than the one that started are ignored.
            if (!e.Placement.Equals(playingPlacement)) return;
            lock (playingLock)
            {
                playingPlacement = "";
                // If PlayAd has already set a different target, that target is kept and only
                // playingPlacement is cleared.
                if (e.Placement.Equals(targetPlacement))
                {
                    targetPlacement = "";
                }
            }
            // Content is restored on the UI thread first, then listeners are told, and only then
            // is any PlayAd waiting on adEnded released.
            Task.Run(async () =>
            {
                await MiscUtils.ExecuteActionInUIThreadAsync(RestoreOriginalContent);
                OnAdEnd?.Invoke(sender, e);
                // Guarded because a completion source can be completed only once.
                if (!adEnded.Task.IsCompleted) adEnded.SetResult(true);
            });
        } // M_zenteza_ad_OnAdEnd

        private void M_zenteza_ad_OnInitCompleted(Object sender, InitCompletedArgs e)
        {
            // Only the first event sets the result; OnInitCompleted listeners still receive every
            // event.
            if (!initCompleted.Task.IsCompleted)
                initCompleted.SetResult(e.Initialized);
            OnInitCompleted?.Invoke(sender, e);
        } // M_zenteza_ad_OnInitCompleted

        private void M_zenteza_ad_Diagnostic(object sender, DiagnosticLogEvent e)
        {
            Diagnostic?.Invoke(sender, e);
        }

        private void RestoreOriginalContent()
        {
            // Skips the assignment when the saved content is already shown.
            if (this.Content != originalContent)
            {
                this.Content = originalContent;
            }
        }

        /// <summary>
        /// Runs on the finalizer thread. It clears the container reference and removes this
        /// control's handlers from the client so they no longer stay subscribed.
        /// </summary>
        ~ZentezaAdControl()
        {
            config.AdContainer = null;
            // Without a client, initSdk never subscribed anything.
            if (m_zenteza_ad == null) return;
            m_zenteza_ad.OnAdPlayableChanged -= onAdPlayableChanged;
            m_zenteza_ad.OnAdStart -= onAdStart;
            m_zenteza_ad.OnAdEnd -= onAdEnd;
            m_zenteza_ad.OnInitCompleted -= onInitCompleted;
            m_zenteza_ad.Diagnostic -= onDiagnostic;
        }
    }
}
