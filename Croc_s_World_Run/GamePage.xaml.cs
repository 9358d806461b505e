using System;
using System.Threading.Tasks;
using DraleRel.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Croc_s_World_Run
{
    /// <summary>
    /// The page that hosts the game, its banner ad and its text box. XAML's text box is not here:
    /// the text is read from the terminal the game was started from.
    /// </summary>
    public sealed partial class GamePage : Page
    {
        readonly Game1 _game;

        // The banner ad (a plain stand-in control: no banner ads are shown here).
        readonly UserControl adBanner = new UserControl { Visibility = Visibility.Collapsed };
        bool adsEnabled;

        // The video ads (DraleRel); the setting CWR_AD_SERVER points them at the ad server.
        readonly ZentezaAdControl rewardedAd;
        readonly ZentezaAdControl interstitialAd;

        readonly SwapChainPanel swapChainPanel = new SwapChainPanel();
        readonly UserControl textEdit = new UserControl { Visibility = Visibility.Collapsed };

        public GamePage(string launchArguments)
        {
            _game = MonoGame.Framework.XamlGame<Game1>.Create(launchArguments, Window.Current.CoreWindow, swapChainPanel);

            string adServer = Environment.GetEnvironmentVariable("CWR_AD_SERVER") ?? "http://127.0.0.1:8090";
            rewardedAd = new ZentezaAdControl { Placement = "rewarded", ApiEndpoint = adServer };
            interstitialAd = new ZentezaAdControl { Placement = "interstitial", ApiEndpoint = adServer };
            rewardedAd.OnAdPlayableChanged += (sender, e) => ((App)Application.Current).adAvailable = e.AdPlayable;
            foreach (ZentezaAdControl ad in new[] { rewardedAd, interstitialAd })
            {
                ad.AppID = "CrocsWorldRun";
                ad.Placements = "rewarded,interstitial";
            }
        }

        public Game1 Game { get { return _game; } }
        public bool BannerVisible { get { return adBanner.Visibility == Visibility.Visible; } }

        #region Text box
        /// <summary>
        /// Opens the text box with the current text. The typed line (an empty line keeps the text)
        /// is handed to the game through App.textboxText and App.textboxClosed.
        /// </summary>
        public void showTextEdit(string text, string title)
        {
            textEdit.Visibility = Visibility.Visible;
            Console.Write(title + " [" + text + "]: ");
            Task.Run(() =>
            {
                string line = Console.ReadLine();
                App app = (App)Application.Current;
                app.textboxText = string.IsNullOrEmpty(line) ? text : line;
                app.textboxClosed = true;
            });
        }

        public void hideTextEdit()
        {
            textEdit.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region Banner
        public void showAds()
        {
            adsEnabled = true;
            adBanner.Visibility = Visibility.Visible;
        }

        public void hideAds()
        {
            adsEnabled = false;
            adBanner.Visibility = Visibility.Collapsed;
        }

        /// <summary>Brings back a banner that hideBanner took away, while ads are on.</summary>
        public void showBanner()
        {
            if (adsEnabled)
                adBanner.Visibility = Visibility.Visible;
        }

        public void hideBanner()
        {
            adBanner.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region Video ads
        public bool vungleHasAd(int placement)
        {
            return rewardedAd.IsAdPlayable();
        }

        public void fetchRewardedAd()
        {
            rewardedAd.LoadAd();
        }

        public void vunglePlayRewardedAd()
        {
            rewardedAd.PlayAdAsync();
        }

        public void showInterstitial()
        {
            interstitialAd.PlayAdAsync();
        }
        #endregion
    }
}
