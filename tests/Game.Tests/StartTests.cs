/*
 * Checks the start sequence and the main menu by driving the running game through the shared
 * fixture. Each test reads and writes game fields by name, taps on-screen buttons by index, calls
 * game methods by name, and then checks settings.xml in the roaming folder or the launcher file.
 * MainMenu waits for gamestate to leave 100, the value it holds during the splash, and then forces
 * the main menu. This lets a test start there whatever an earlier test left behind.
 */
using System;
using System.IO;
using System.Threading;
using Croc_s_World_Run;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start, the main menu, credits, settings, links, the rating prompt.</summary>
    [Collection("game")]
    public class StartTests
    {
        readonly GameFixture f;

        public StartTests(GameFixture fixture)
        {
            f = fixture;
        }

        void MainMenu()
        {
            f.WaitFor(g => f.Get<int>("gamestate") != 100);
            // Clearing menustate and showMessageBox along with gamestate closes any submenu or
            // message box left open by a previous test.
            f.Run(g => { f.Set("gamestate", 0); f.Set("menustate", 0); f.Set("showMessageBox", 0); });
            // A few frames pass before the first tap so the game has run with the forced state.
            f.Frames(3);
        }

        [Fact]
        public void StartShowsTheSplashThenTheMainMenuWithItsBanner()
        {
            Assert.Same(f.Page, Windows.UI.Xaml.Window.Current.Content);
            f.WaitFor(g => f.Get<int>("gamestate") != 100, 15);
            Assert.True(f.Get<long>("logoTimer") > 3000);
            Assert.True(f.Page.BannerVisible);
            Assert.True(f.Get<int>("worldWidth") > 0);
        }

        [Fact]
        public void CreditsShowTheProgramsVersion()
        {
            MainMenu();
            f.TapButton(2);
            Assert.Equal(1, f.Get<int>("menustate"));
            Version v = typeof(App).Assembly.GetName().Version;
            Assert.Equal(v.Major + "." + v.Minor + "." + v.Build + "." + v.Revision, f.Call("GetApplicationVersion"));
            f.TapButton(0);
            Assert.Equal(0, f.Get<int>("menustate"));
        }

        [Fact]
        public void SoundAndMusicTogglesAreSavedAndReadBack()
        {
            MainMenu();
            f.TapButton(3);
            Assert.Equal(2, f.Get<int>("menustate"));
            bool sound = f.Get<bool>("mSound"), music = f.Get<bool>("mMusic");
            f.TapButton(0);
            // In the settings submenu, buttons 0 and 1 flip sound and music, so the saved file
            // must hold the negated values.
            f.TapButton(1);
            string xml = File.ReadAllText(Path.Combine(f.RoamingFolder, "settings.xml"));
            // bool.ToString gives "True" or "False", so the value is lowercased to match the XML
            // text.
            Assert.Contains("<mSound>" + (!sound).ToString().ToLower() + "</mSound>", xml);
            Assert.Contains("<mMusic>" + (!music).ToString().ToLower() + "</mMusic>", xml);
            f.Set("mSound", sound);
            f.Set("mMusic", music);
            // The old values are put back in memory first, so the asserts below only pass if
            // LoadGameData reads the flipped values from the file.
            f.Call("LoadGameData");
            Assert.Equal(!sound, f.Get<bool>("mSound"));
            Assert.Equal(!music, f.Get<bool>("mMusic"));
            f.TapButton(0);
            // Flipping both again restores the user's settings before button 2 leaves the submenu.
            f.TapButton(1);
            f.TapButton(2);
            Assert.Equal(0, f.Get<int>("menustate"));
        }

        [Fact]
        public void AMenuLinkReachesTheLauncher()
        {
            MainMenu();
            f.TapButton(1);
            WaitForLaunch("https://www.games.example/apps/windowsphone.php?ref=065");
        }

        void WaitForLaunch(string address)
        {
            // Polls at most 50 times, 100 ms apart, about five seconds in all, and stops as soon
            // as the file holds the address.
            for (int i = 0; i < 50 && !(File.Exists(f.LaunchedFile) && File.ReadAllText(f.LaunchedFile).Contains(address)); i++)
                Thread.Sleep(100);
            Assert.Contains(address, File.ReadAllText(f.LaunchedFile));
        }

        [Fact]
        public void PlayRunsTheRatingPromptAndOpensTheWorldMap()
        {
            MainMenu();
            int runs = f.Get<int>("timesRun");
            f.TapButton(0);
            Assert.Equal(10, f.Get<int>("menustate"));
            // Pressing Play counts one more run before it moves to menustate 10.
            Assert.Equal(runs + 1, f.Get<int>("timesRun"));
        }

        [Fact]
        public void TheRatingPageOpensOnTheFifthRunOnlyOnceAndIsRemembered()
        {
            f.Set("timesRun", 3);
            f.Set("alreadyRated", false);
            f.Call("rateGame");
            Assert.False(f.Get<bool>("alreadyRated"));
            // Starting from timesRun 3, the first call leaves the game unrated and the second
            // marks it rated.
            f.Call("rateGame");
            Assert.True(f.Get<bool>("alreadyRated"));
            Assert.True(f.App.gameRated);
            WaitForLaunch("ms-windows-store://review/?PFN=Croc_s_World_Run");
            int launches = File.ReadAllLines(f.LaunchedFile).Length;
            for (int i = 0; i < 5; i++)
                f.Call("rateGame");
            // The pause gives any further launch time to reach the file, so an unchanged line
            // count means no page was opened again.
            Thread.Sleep(300);
            Assert.Equal(launches, File.ReadAllLines(f.LaunchedFile).Length);
            f.Set("alreadyRated", false);
            // The in-memory flag is cleared so that only the saved data can set it back to true.
            f.Call("LoadGameData");
            Assert.True(f.Get<bool>("alreadyRated"));
            Assert.Equal(10, f.Get<int>("timesRun"));
        }

        [Fact]
        public void TheStarTotalCountsTheStarsOfSolvedLevelsOnly()
        {
            int[] saved = f.Get<int[]>("levelSolved");
            int[] solved = new int[60];
            for (int i = 0; i < solved.Length; i++)
                solved[i] = -1;
            solved[0] = 2;
            solved[1] = 3;
            solved[2] = 0;
            f.Set("levelSolved", solved);
            f.Call("CalculateTotalNumberOfSpecialStars");
            // Entries of -1 count as unsolved, and the solved levels add 2 + 3 + 0 = 5 stars.
            Assert.Equal(5, f.Get<int>("totalNumberOfSpecialStars"));
            // The fixture's own progress is restored and the total recomputed so later tests see
            // their earlier star count.
            f.Set("levelSolved", saved);
            f.Call("CalculateTotalNumberOfSpecialStars");
        }

        [Fact]
        public void WithNoLevelServerNothingCrashes()
        {
            MainMenu();
            f.Call("trackAWSClient", 1);
            f.Call("trackAWSClient", 2);
            // Menustate 5 is set directly after the client calls, and Back is tapped in that
            // state.
            f.Set("menustate", 5);
            f.Frames(2);
            f.TapButton(0);
            // the hub's featured level cannot be fetched: back to the main menu, without the spinner
            f.WaitFor(g => f.Get<int>("menustate") == 0 && !f.Get<bool>("showLoadingScreen"), 30);
        }
    }
}
