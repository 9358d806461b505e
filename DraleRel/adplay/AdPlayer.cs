// Stand-in for the ad renderer, the player that shows a video or HTML ad: nothing is shown or played
// here. It is created, loaded and started as the real one is; a cached ad is ready when its parts are
// stored, a streamed one when its video answers within the buffer time. It "plays" each ad for one
// second, records that as a full view in the AdSession and raises OnStartEnd at start and at end.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using DraleRel.utils;

namespace DraleRel.adplay
{
    internal interface IAdViewPlay
    {
        AdBundle Ad { get; }
        AdContext AdContext { get; }
        bool EndUnexpectedly { get; }
        bool IsStreaming { get; }

        event EventHandler<StartEndEvent> OnStartEnd;

        void Initialize(AdConfig config, UIElement content);
        Task<bool> LoadAdAsync(AdBundle ad, AdSession session);
        Task<bool> LoadAdAsync(AdBundle ad, AdSession session, TimeSpan bufferTime);
        void PlayAd();
        void Dispose();
    }

    /// <summary>
    /// What a player plays with: its config and the content its view replaces.
    /// </summary>
    internal sealed class AdContext
    {
        public AdConfig AdConfig { get; set; }
        public UIElement Content { get; set; }
    }

    internal sealed class StartEndEvent : EventArgs
    {
        public StartEndEvent(bool isEnd)
        {
            IsEnd = isEnd;
        }

        public bool IsEnd { get; private set; }
    }

    internal sealed class AdPlayer : UserControl, IAdViewPlay
    {
        private static readonly HttpClient http = new HttpClient();
        private static readonly TimeSpan playTime = TimeSpan.FromSeconds(1);
        private AdSession session;

        public AdBundle Ad { get; private set; }
        public AdContext AdContext { get; private set; }
        public bool IsStreaming { get; private set; }

        /// <summary>
        /// True when something else took the place of the player's view.
        /// </summary>
        public bool EndUnexpectedly
        {
            get { return (AdContext.AdConfig.AdContainer != null ? AdContext.AdConfig.AdContainer.Content : MiscUtils.CurrentContent) != this; }
        }

        public event EventHandler<StartEndEvent> OnStartEnd;

        public void Initialize(AdConfig config, UIElement content)
        {
            AdContext = new AdContext { AdConfig = config, Content = content };
        }

        public Task<bool> LoadAdAsync(AdBundle ad, AdSession session)
        {
            if (ad.BestBefore <= DateTime.Now || ad.State != AdBundleState.READY || ad.Parts.Keys.Any(p => !ad.Files.ContainsKey(p) || !File.Exists(ad.Files[p])))
                return Task.FromResult(false);
            Load(ad, session);
            return Task.FromResult(true);
        }

        public async Task<bool> LoadAdAsync(AdBundle ad, AdSession session, TimeSpan bufferTime)
        {
            if (bufferTime <= TimeSpan.Zero || !ad.Parts.ContainsKey(Constants.ADPART_VIDEO))
                return false;
            try
            {
                using (var cancel = new CancellationTokenSource(bufferTime))
                using (var response = await http.GetAsync(ad.Parts[Constants.ADPART_VIDEO], HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                    if (!response.IsSuccessStatusCode)
                        return false;
            }
            catch (Exception)
            {
                return false;
            }
            IsStreaming = true;
            Load(ad, session);
            return true;
        }

        private void Load(AdBundle ad, AdSession session)
        {
            Ad = ad;
            this.session = session;
            session.AdType = ad.AdType;
        }

        public void PlayAd()
        {
            Task.Run(async () =>
            {
                var start = DateTime.Now;
                OnStartEnd?.Invoke(this, new StartEndEvent(false));
                await Task.Delay(playTime);
                session.PlaysStart.Add(start);
                session.PlaysDuration.Add(DateTime.Now - start);
                session.AdDuration = session.PlaysDuration.Last();
                OnStartEnd?.Invoke(this, new StartEndEvent(true));
            });
        }

        public void Dispose()
        {
            OnStartEnd = null;
        }
    }
}
