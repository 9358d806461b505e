/*
 * Drives the running game through whole play scenarios and checks the result in its internal
 * fields, read by reflection. Each test starts a level or the world map with the PlayHelpers
 * extensions, then steers the croc by placing it, by adding Jumper components that press and hold
 * a finger at planned x positions, or by tapping buttons. It then waits on and asserts those
 * fields. The tests expect gamestate 1 while playing, 3 after a lost life, 2 after the last one, 4
 * after a finish and 5 while paused.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;
using static Game.Tests.PlayHelpers;

namespace Game.Tests
{
    /// <summary>
    /// Playing Level/level1-3.map (13 high, ground at y = 3): level 1 has jewels at x 4-6, a gap at
    /// 10-12 with a star above it, water at 15-18, star blocks at 21-22, stars at 24 and 37, a snail
    /// (28), the clock (31) and fire (34); level 2 a hedgehog; level 3 the boss door (26), ledges at
    /// 29-32 (4 above the ground) and 34-35 (7 above) held by a wall at 36, the boss (43) and a wall of
    /// doors (45).
    /// </summary>
    [Collection("game")]
    public class PlayTests : IDisposable
    {
        /// <summary>
        /// One fixture for the whole "game" collection: xUnit runs these tests one after another,
        /// and game state carries over from one test to the next.
        /// </summary>
        readonly GameFixture f;

        public PlayTests(GameFixture fixture)
        {
            f = fixture;
        }

        public void Dispose()
        {
            // Removes any Jumper a test left in the components and returns to the world map
            // (gamestate 0, menustate 10), so the next test does not start mid-level.
            f.BackToMap();
        }

        /// <summary>Level 1's entry of a progress array in settings.xml.</summary>
        string Saved(string array)
        {
            // Any failure, such as no file yet or no such element, gives null, so a WaitFor on
            // this keeps polling instead of throwing.
            try { return XDocument.Load(Path.Combine(f.RoamingFolder, "settings.xml")).Root.Element(array).Elements().First().Value; }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// The settings button's rectangle centre; tapping it while playing pauses the level.
        /// </summary>
        Point PauseButton { get { return f.Get<Rectangle>("rectButtonSettings").Center; } }

        [Fact]
        public void ALevelPlayedToItsEndSavesItsStarsAndJewelsAndTheMapShowsThemAfterARestart()
        {
            f.WorldMap(1);
            // Cleared so the three jewels asserted below must come from this run.
            f.Run(g => f.Get<int[]>("levelJewelsCollected")[0] = 0);
            f.TapButton(1);
            // Each pair is (x to reach, updates to hold the finger); the first jump is taken
            // before the gap at 10-12 and the second inside the water at 15-18.
            Jumper jumper = f.Jumps((8, 20), (17.2f, 30), (30, 8));
            f.WaitFor(g => f.Get<int>("gamestate") != 1, 20);
            f.Stop(jumper);
            Assert.Equal(4, f.Get<int>("gamestate"));
            // Of the three stars, two are expected from this run.
            Assert.Equal(2, f.Get<int>("numberOfSpecialStars"));
            Assert.Equal(3, f.Get<int>("jewelsCollected"));
            // No visible snail may be left unhit.
            Assert.DoesNotContain(f.Objects(4), snail => !Of<bool>(snail, "hit"));
            // levelSolved keeps the star count, here 2.
            Assert.Equal(2, f.Get<int[]>("levelSolved")[0]);
            // Waits for the saved file rather than asserting at once, since the write need not
            // have finished yet.
            f.WaitFor(g => Saved("levelSolved") == "2" && Saved("levelJewelsCollected") == "3");
            f.TapButton(0);
            Assert.Equal(10, f.Get<int>("menustate"));

            // the next start reads the progress back, and the map counts the level's stars
            f.Run(g => { f.Get<int[]>("levelSolved")[0] = -1; f.Get<int[]>("levelJewelsCollected")[0] = 0; });
            // The in-memory entries were reset just above, so only the saved file can bring 2 and
            // 3 back.
            f.Call("LoadGameData");
            f.WaitFor(g => f.Get<int[]>("levelSolved")[0] == 2);
            Assert.Equal(3, f.Get<int[]>("levelJewelsCollected")[0]);
            // Recounted from levelSolved, so it matches the two stars of level 1.
            Assert.Equal(2, f.Get<int>("totalNumberOfSpecialStars"));
        }

        [Fact]
        public void AFinishKeepsTheBestStarsAndJewels()
        {
            f.StartLevel(2);
            // Worked example: stored best is 2 stars and 10 jewels, this run has 1 star and 12
            // jewels, so the finish must keep 2 stars but take 12 jewels.
            f.Run(g => { f.Get<int[]>("levelSolved")[1] = 2; f.Get<int[]>("levelJewelsCollected")[1] = 10; });
            f.Set("numberOfSpecialStars", 1);
            f.Set("jewelsCollected", 12);
            // Placed at level 2's end so the level finishes without a run through it.
            f.PlacePlayer(37.5f, 3);
            f.WaitFor(g => f.Get<int>("gamestate") == 4);
            Assert.Equal(2, f.Get<int[]>("levelSolved")[1]);
            Assert.Equal(12, f.Get<int[]>("levelJewelsCollected")[1]);
        }

        [Fact]
        public void ALostLifeIsReplayedAndLosingTheLastEndsTheGame()
        {
            // With one life and no jumps the running croc loses it; lives goes from 1 to 0.
            f.StartLevel(1, 1);
            f.WaitFor(g => f.Get<int>("gamestate") == 3);
            Assert.Equal(0, f.Get<int>("lives"));
            // Button 1 replays the level from its start, so x is back below 4.
            f.TapButton(1);
            Assert.Equal(1, f.Get<int>("gamestate"));
            Assert.True(f.Player<float>("positionx") < 4);
            f.WaitFor(g => f.Get<int>("gamestate") != 1);
            // With no lives left, the next loss gives gamestate 2 instead of 3.
            Assert.Equal(2, f.Get<int>("gamestate"));
            f.TapButton(0);
            Assert.Equal(0, f.Get<int>("gamestate"));
            Assert.Equal(10, f.Get<int>("menustate"));

            f.StartLevel(1, 2);
            f.WaitFor(g => f.Get<int>("gamestate") == 3);
            // With a life to spare, button 0 on the lost-life screen leaves for the map.
            f.TapButton(0);
            Assert.Equal(10, f.Get<int>("menustate"));
            Assert.Equal(0, f.Get<int>("gamestate"));
        }

        [Fact]
        public void PauseTogglesSoundAndMusicReplaysAndResumes()
        {
            f.StartLevel(1);
            f.WaitFor(g => f.Player<float>("positionx") > 2);
            f.Tap(PauseButton);
            Assert.Equal(5, f.Get<int>("gamestate"));
            float x = f.Player<float>("positionx");
            // Ten frames with no change in x show that the pause stops the croc.
            f.Frames(10);
            Assert.Equal(x, f.Player<float>("positionx"));
            bool sound = f.Get<bool>("mSound"), music = f.Get<bool>("mMusic");
            // Buttons 0 then 1 flip both sound and music; the same two taps below flip them back.
            f.TapButton(0);
            f.TapButton(1);
            Assert.Equal(!sound, f.Get<bool>("mSound"));
            Assert.Equal(!music, f.Get<bool>("mMusic"));
            f.TapButton(0);
            f.TapButton(1);
            // Button 4 resumes where the croc stopped.
            f.TapButton(4);
            Assert.Equal(1, f.Get<int>("gamestate"));
            f.WaitFor(g => f.Player<float>("positionx") > x + 2);
            f.Tap(PauseButton);
            // Button 3 restarts the level, so x drops below 2.
            f.TapButton(3);
            Assert.Equal(1, f.Get<int>("gamestate"));
            Assert.True(f.Player<float>("positionx") < 2);
            f.Tap(PauseButton);
            // Button 2 leaves for the world map.
            f.TapButton(2);
            Assert.Equal(0, f.Get<int>("gamestate"));
            Assert.Equal(10, f.Get<int>("menustate"));
        }

        [Fact]
        public void TheCrocRunsByItselfAndJumpsHigherWhileTheTapIsHeld()
        {
            f.StartLevel(1);
            f.WaitFor(g => f.Player<float>("positionx") > 2.5f);
            // A one-update tap at x 3; MaxY records the highest y reached while the Jumper is
            // added.
            Jumper tap = f.Jumps((3, 1));
            f.WaitFor(g => f.Player<float>("positionx") > 6.5f);
            f.Stop(tap);
            Jumper hold = f.Jumps((7, 25));
            f.WaitFor(g => f.Player<float>("positionx") > 11f);
            f.Stop(hold);
            // Ground is at y 3, so a short tap rises between 0.5 and 2 tiles.
            Assert.InRange(tap.MaxY, 3.5f, 5f);
            // Holding 25 updates must reach more than 2 tiles above the tap's peak.
            Assert.True(hold.MaxY > tap.MaxY + 2);
        }

        [Fact]
        public void AWallJumpPushesOffTheWallAndWaterIsSwumOutOf()
        {
            // wall sliding against the wall of doors of level 3 raises dust clouds
            f.StartLevel(3);
            // Level 3's wall of doors is at 45; from y 7 the croc falls against it and slides.
            f.PlacePlayer(43.4f, 7);
            f.WaitFor(g => f.Get<bool>("wallJumpPossible") && f.Get<Array>("particleClouds").Cast<object>().Any(c => Of<bool>(c, "visible")));
            f.Press(new Point(300, 300));
            f.Frames(2);
            f.Release(new Point(300, 300));
            // dx < 0 pushes the croc left, away from the wall; dy > 0 is upward, as y counts up.
            Assert.True(f.Player<float>("dx") < 0);
            Assert.True(f.Player<float>("dy") > 0);
            // with every cloud in use a new one is left out
            f.Run(g => { foreach (object c in f.Get<Array>("particleClouds")) { Put(c, "visible", true); Put(c, "animTimer", 9f); } });
            // Every cloud is visible with time left, so this call must find no free cloud and
            // still not throw; the finally hides them all for later tests.
            try { f.Call("newParticleClouds", 1f, 1f, 0f, 0f, 0, 0); }
            finally { f.Run(g => { foreach (object c in f.Get<Array>("particleClouds")) Put(c, "visible", false); }); }

            f.StartLevel(1);
            // In the water at 15-18, below ground level, so mode becomes 1.
            f.PlacePlayer(15.2f, 2.5f);
            f.WaitFor(g => f.Player<int>("mode") == 1);
            f.Frames(20);
            Assert.Equal(1, f.Player<int>("mode"));
            // After 20 frames the croc is still in the water and has not crossed it.
            Assert.True(f.Player<float>("positionx") < 18.5f);
            // x 0 is already passed, so the finger goes down on the next update and is held for
            // 40.
            Jumper swim = f.Jumps((0, 40));
            f.WaitFor(g => f.Player<int>("mode") == 0 && f.Player<float>("positionx") > 19.5f);
            f.Stop(swim);
            f.WaitFor(g => f.Player<float>("dy") == 0);
            // Out of the water the croc lands on the ground at y 3.
            Assert.Equal(3f, f.Player<float>("positiony"));
        }

        [Fact]
        public void JewelsStarsAndTheClockAreCollectedAndEveryHundredthJewelGivesALife()
        {
            f.StartLevel(1);
            // Type 41 is the jewels at x 4-6.
            Assert.Equal(3, f.Objects(41).Count);
            // Worked example: 99 plus the 3 jewels reaches 102, so one life is added (2 to 3) and
            // bonus restarts at 2.
            f.Set("bonus", 99);
            f.WaitFor(g => f.Get<int>("jewelsCollected") == 3);
            Assert.Equal(3, f.Get<int>("lives"));
            Assert.Equal(2, f.Get<int>("bonus"));
            // the extra life's own sound is played
            Assert.True(f.Run(g =>
            {
                SoundEffect[] sounds = f.Get<SoundEffect[]>("soundEffect");
                SoundEffect extraLife = sounds[10];
                bool sound = f.Get<bool>("mSound");
                sounds[10] = null;
                f.Set("mSound", true);
                // With entry 10 nulled and sound on, playSound(11) throws a NullReferenceException
                // wrapped by reflection only if it plays entry 10.
                try { f.Call("playSound", 11); return false; }
                catch (System.Reflection.TargetInvocationException e) { return e.InnerException is NullReferenceException; }
                finally { sounds[10] = extraLife; f.Set("mSound", sound); }
            }));

            f.PlacePlayer(22.5f, 3);
            f.WaitFor(g => f.Get<int>("numberOfSpecialStars") == 1);
            // The snail (type 4) is hidden so it cannot hit the croc placed at 29.6.
            f.Run(g => Put(f.Objects(4)[0], "visible", false));
            float time = f.Get<float>("leveltime");
            f.PlacePlayer(29.6f, 3);
            // The clock at 31 must add more than 90 to the level time.
            f.WaitFor(g => f.Get<float>("leveltime") > time + 90);
        }

        [Fact]
        public void AStarBlockHitFromBelowGivesAnItem()
        {
            f.StartLevel(1);
            // Just before the star blocks at 21-22, left to land first.
            f.PlacePlayer(19.8f, 3);
            f.WaitFor(g => f.Player<float>("dy") == 0);
            Jumper tap = f.Jumps((0, 3));
            // A hit block's tile changes to 67.
            f.WaitFor(g => f.Tile(21, 7) == 67 || f.Tile(22, 7) == 67);
            f.Stop(tap);
            // The hit gives exactly one type 5 object.
            Assert.Single(f.Objects(5));
        }

        [Fact]
        public void AStompedSnailDiesAndAHedgehogCostsTheHelmetThenALife()
        {
            f.StartLevel(1);
            object snail = f.Objects(4)[0];
            // Half a tile right of the snail and 3.5 above the ground, so the croc falls onto it.
            f.PlacePlayer(Of<float>(snail, "positionx") + 0.5f, 6.5f);
            f.WaitFor(g => Of<bool>(snail, "hit"));
            Assert.False(f.Player<bool>("hit"));
            // A stomp bounces the croc upward instead of hurting it.
            Assert.True(f.Player<float>("dy") > 0);

            f.StartLevel(2);
            object hedgehog = f.Objects(7)[0];
            f.Run(g => Put(f.Get<object>("imagePlayer"), "hasHelmet", true));
            f.PlacePlayer(Of<float>(hedgehog, "positionx") + 0.5f, 6.5f);
            // A hedgehog (type 7) first takes the helmet and gives invincibility instead of a
            // life.
            f.WaitFor(g => !f.Player<bool>("hasHelmet"));
            Assert.False(f.Player<bool>("hit"));
            Assert.True(f.Player<float>("invincibleTimer") > 0);
            // Invincibility is cleared so the second fall costs a life: 2 lives become 1.
            f.Run(g => Put(f.Get<object>("imagePlayer"), "invincibleTimer", 0f));
            f.PlacePlayer(Of<float>(hedgehog, "positionx") + 0.5f, 6.5f);
            f.WaitFor(g => f.Player<bool>("hit"));
            f.WaitFor(g => f.Get<int>("gamestate") == 3);
            Assert.Equal(1, f.Get<int>("lives"));
        }

        [Fact]
        public void TheBossDoorClosesTheArenaAndTheBossAtFullEnergyIsStompedFromTheTopLedge()
        {
            f.StartLevel(3);
            f.PlacePlayer(22, 3);
            // the player's clicks: onto the first ledge just past the door, onto the top ledge from its end
            f.Jumps((26.6f, 40), (31.2f, 40));
            f.WaitFor(g => f.Get<bool>("endbossActive"));
            // The closed door shows as tile 43 at x 26.
            f.WaitFor(g => f.Tile(26, 7) == 43 && f.Tile(26, 9) == 43);
            float time = f.Get<float>("leveltime");
            f.Frames(10);
            // The level time stands still while the boss is active.
            Assert.Equal(time, f.Get<float>("leveltime"));
            object boss = f.Objects(24)[0];
            f.WaitFor(g => Of<float>(boss, "energy") < 7, 30);
            // The top ledge is 7 above ground 3, so the stomp comes from y 10 or higher.
            Assert.True(f.Player<float>("positiony") >= 10f);
            Assert.False(f.Player<bool>("hit"));
            // Energy 1 lets the next stomp end the fight.
            f.Run(g => Put(boss, "energy", 1f));
            f.WaitFor(g => Of<bool>(boss, "hit"), 30);
            Assert.False(f.Player<bool>("hit"));
            Assert.False(f.Get<bool>("endbossActive"));
            // With the boss beaten, both the boss door at 26 and the wall at 45 open.
            Assert.Equal(0, f.Tile(26, 8));
            Assert.Equal(0, f.Tile(45, 8));
            f.WaitFor(g => f.Player<float>("dy") == 0);
            f.Tap(new Point(300, 300), 20);
            f.WaitFor(g => f.Get<int>("gamestate") == 4, 20);
        }

        [Fact]
        public void WhenTheTimeRunsOutALifeIsLost()
        {
            f.StartLevel(1);
            // 0.2 runs out within moments; the loss costs one of the 2 lives.
            f.Set("leveltime", 0.2f);
            f.WaitFor(g => f.Player<bool>("hit"));
            f.WaitFor(g => f.Get<int>("gamestate") == 3);
            Assert.Equal(1, f.Get<int>("lives"));
        }
    }
}
