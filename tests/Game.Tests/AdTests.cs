/*
 * Plays the game through GameFixture and checks its ads end to end. The fixture reads, writes and
 * calls game members by name, taps buttons and advances frames, while the AdServer records the
 * reports the ad library sends. Each test starts level 1 through Playing, and Dispose sends the
 * game back to the map, so no test carries its state into the next. An ad counts as shown once the
 * server holds one more report naming its placement. Tests that change saved progress put the old
 * value back and save it.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's ads through DraleRel, against the ad server stand-in.</summary>
    [Collection("game")]
    public class AdTests : IDisposable
    {
        readonly GameFixture f;

        public AdTests(GameFixture fixture)
        {
            f = fixture;
        }

        /// <summary>Each test leaves the game on the world map with the banner, as a player leaves a level.</summary>
        public void Dispose()
        {
            f.BackToMap();
        }

        /// <summary>Level 1 being played (its start fetches a rewarded video).</summary>
        void Playing(int lives)
        {
            f.Set("editorMode", false);
            f.StartLevel(1, lives);
        }

        int Reports(string placement)
        {
            // Counts the reports whose JSON holds the placement as a quoted string.
            return f.AdServer.Reports.Count(r => r.ToJsonString().Contains("\"" + placement + "\""));
        }

        void WaitForReport(string placement, int before)
        {
            // Polls at most 200 times, 100 ms apart, so for about 20 seconds, then requires
            // exactly one new report.
            for (int i = 0; i < 200 && Reports(placement) == before; i++)
                Thread.Sleep(100);
            Assert.Equal(before + 1, Reports(placement));
        }

        [Fact]
        public void AfterALifeIsLostTheVideoButtonShowsAndItsVideoSkipsTheLevel()
        {
            int[] solved = f.Get<int[]>("levelSolved");
            int old = solved[0];
            Playing(2);
            // Waits for the page to hold a rewarded ad before the life is lost, so the video
            // button has something to play.
            f.WaitFor(g => f.Page.vungleHasAd(1), 30);
            Assert.True(f.App.adAvailable);
            f.Call("loseLife");
            Assert.Equal(3, f.Get<int>("gamestate"));
            int before = Reports("rewarded");
            f.TapButton(2);
            Assert.Equal(4, f.Get<int>("gamestate"));
            // The skipped level's entry is expected to be raised to at least 0 and otherwise left
            // unchanged.
            Assert.Equal(Math.Max(old, 0), f.Get<int[]>("levelSolved")[0]);
            WaitForReport("rewarded", before);
            // Puts back and saves the level's old progress, which the video changed.
            f.Run(g => { f.Get<int[]>("levelSolved")[0] = old; f.Call("saveSettingsData"); });
        }

        [Fact]
        public void OnTheLevelClearedScreenTheVideoAddsAStar()
        {
            int old = f.Get<int[]>("levelSolved")[0];
            Playing(2);
            f.WaitFor(g => f.Page.vungleHasAd(1), 30);
            // Progress, star count, video flag and game state are all set directly before the tap.
            // The tap is then expected to add one star and raise the level's entry from 1 to 2.
            f.Run(g => { f.Get<int[]>("levelSolved")[0] = 1; f.Set("numberOfSpecialStars", 1); f.Set("levelFinishedWithVideo", false); f.Set("gamestate", 4); });
            int before = Reports("rewarded");
            f.TapButton(1);
            Assert.Equal(2, f.Get<int>("numberOfSpecialStars"));
            Assert.Equal(2, f.Get<int[]>("levelSolved")[0]);
            Assert.True(f.Get<bool>("levelFinishedWithVideo"));
            WaitForReport("rewarded", before);
            f.Run(g => { f.Get<int[]>("levelSolved")[0] = old; f.Call("saveSettingsData"); });
        }

        [Fact]
        public void GameOverPlaysAnInterstitialWithTheBannerAndMusicAway()
        {
            Playing(0);
            int before = Reports("interstitial");
            f.Call("loseLife");
            Assert.Equal(2, f.Get<int>("gamestate"));
            WaitForReport("interstitial", before);
            // Once the interstitial's report is in, the banner is expected to be hidden and the
            // music volume back at 1.
            Assert.False(f.Page.BannerVisible);
            Assert.Equal(1f, Microsoft.Xna.Framework.Media.MediaPlayer.Volume);
            f.TapButton(0);
            Assert.Equal(10, f.Get<int>("menustate"));
            // Leaving for the menu is expected to bring the banner back.
            Assert.True(f.Page.BannerVisible);
        }

        [Fact]
        public void TheBannerShowsInThePauseAndHidesInPlay()
        {
            Playing(2);
            f.Call("hideAds");
            Assert.False(f.Page.BannerVisible);
            // Taps the centre of the settings button's rectangle, read from the game, to pause
            // play.
            f.Tap(() => f.Get<Microsoft.Xna.Framework.Rectangle>("rectButtonSettings").Center);
            Assert.Equal(5, f.Get<int>("gamestate"));
            Assert.True(f.Page.BannerVisible);
            f.TapButton(4);
            Assert.Equal(1, f.Get<int>("gamestate"));
            Assert.False(f.Page.BannerVisible);
        }

        [Fact]
        public void WithTheAdServerUnreachableNoVideoButtonShowsAndNothingHangs()
        {
            // The port is kept so that a new server can take it again in finally, for the tests
            // that follow.
            int port = new Uri(f.AdServer.BaseUrl).Port;
            f.AdServer.Dispose();
            try
            {
                Playing(2);
                // Whatever video is still kept is played away; no new one can be fetched.
                for (int i = 0; i < 5 && f.Page.vungleHasAd(1); i++)
                {
                    f.Page.vunglePlayRewardedAd();
                    f.WaitFor(g => !f.Page.vungleHasAd(1), 30);
                }
                f.Call("fetchRewardedAd");
                // Gives the failing fetch 120 frames before checking that no ad came of it.
                f.Frames(120);
                Assert.False(f.Page.vungleHasAd(1));
                f.Call("loseLife");
                f.Frames(2);
                f.TapButton(2);
                // With no video, the tap is expected to leave the game state as it was, and the
                // frames after it must run without hanging.
                Assert.Equal(3, f.Get<int>("gamestate"));
                f.Frames(60);
            }
            finally
            {
                f.AdServer = new AdServer(port);
            }
        }
    }
}
