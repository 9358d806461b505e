using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Game.Tests.PlayHelpers;

namespace Game.Tests
{
    /// <summary>The world map (Level/worldmap.tmx): spots 1 (3,8) and 2 (7,8) on a row, 3 (7,4) below 2, 4 (11,4) right of 3 behind the 25-star lock.</summary>
    [Collection("game")]
    public class WorldMapTests : IDisposable
    {
        readonly GameFixture f;

        public WorldMapTests(GameFixture fixture)
        {
            f = fixture;
        }

        public void Dispose()
        {
            f.BackToMap();
        }

        Vector2 Croc()
        {
            return f.Run(g => { object c = f.Get<object>("spriteSmallCroc"); return new Vector2(Of<float>(c, "positionx"), Of<float>(c, "positiony")); });
        }

        bool CrocAt(float x, float y)
        {
            return f.Run(g => { object c = f.Get<object>("spriteSmallCroc"); return Of<float>(c, "positionx") == x && Of<float>(c, "positiony") == y && Of<float>(c, "dx") == 0 && Of<float>(c, "dy") == 0; });
        }

        /// <summary>The point a tap must hit to choose the map tile (x, y), y counted up from the bottom.</summary>
        Point Tile(int x, int y)
        {
            return f.Run(g =>
            {
                int w = f.Get<int>("tileWidthWorld");
                return new Point((int)(x * w + w / 2 - f.Get<float>("worldOffsetX")), (int)(f.Get<int>("mCanvasHeight") + f.Get<float>("worldOffsetY") - (y - 0.5f) * w));
            });
        }

        [Fact]
        public void TheCrocWalksTheOpenPathsAndPlayStartsTheLevelItStandsOn()
        {
            f.WorldMap(1, 2);
            Assert.Equal(new Vector2(3, 8), Croc());
            f.HoldKey(Keys.Right, 3);
            f.WaitFor(g => CrocAt(7, 8));
            // the path down to level 3 opens only once level 2 is finished
            f.HoldKey(Keys.S, 10);
            Assert.Equal(new Vector2(7, 8), Croc());
            f.Run(g => f.Get<int[]>("levelSolved")[1] = 0);
            f.Tap(f.Get<Rectangle[]>("rectOnscreenButton")[3].Center);
            f.WaitFor(g => CrocAt(7, 4));
            f.HoldKey(Keys.W, 3);
            f.WaitFor(g => CrocAt(7, 8));
            // a tap on an open path tile takes the croc there, one on a closed path does nothing
            f.Tap(Tile(9, 4));
            Assert.Equal(new Vector2(7, 8), Croc());
            // two spot tiles side by side, with no path beside them, are no path either
            f.Run(g => { int[,,] map = f.Get<int[,,]>("worldMapField"); map[14, 2, 1] = 36; map[15, 2, 1] = 36; });
            f.Tap(Tile(14, 10));
            f.Run(g => { int[,,] map = f.Get<int[,,]>("worldMapField"); map[14, 2, 1] = 0; map[15, 2, 1] = 0; });
            Assert.Equal(new Vector2(7, 8), Croc());
            f.Tap(Tile(3, 8));
            Assert.Equal(new Vector2(3, 8), Croc());

            f.Frames(2);
            Assert.Equal(1, f.Get<int>("selectedLevel"));
            Assert.True(f.Get<Rectangle>("rectPlayButtonWorld").Width > 0);
            f.TapButton(1);
            Assert.Equal(1, f.Get<int>("gamestate"));
            Assert.Equal(1, f.Get<int>("mLevel"));
            Assert.Equal(40, f.Get<int>("mapWidth"));
            Assert.Equal(2, f.Get<int>("lives"));
            Assert.False(f.Page.BannerVisible);
        }

        [Fact]
        public void ALockedSpotRefusesPlayUntilTheStarTotalReachesItsLock()
        {
            f.WorldMap(3, 3, 3, 3);
            f.Tap(Tile(11, 4));
            Assert.Equal(new Vector2(11, 4), Croc());
            f.Frames(2);
            Assert.Equal(4, f.Get<int>("selectedLevel"));
            Assert.Equal(25, f.Get<int[]>("lockNumberOfStars")[4]);

            f.Tap(Tile(11, 4));
            f.TapButton(1);
            Assert.Equal(4, f.Get<int>("showMessageBox"));
            Assert.Contains("25", f.Get<string>("messageBoxText"));
            Assert.Equal(0, f.Get<int>("gamestate"));
            // OK only closes the box, tapped or clicked (held one frame, then let go)
            f.Tap(f.Run(g => f.Get<Rectangle[]>("rectButton")[0].Center), 1);
            f.Frames(2);
            Assert.Equal(0, f.Get<int>("showMessageBox"));
            Assert.Equal(10, f.Get<int>("menustate"));
            f.Tap(Tile(11, 4));
            f.TapButton(1);
            Assert.Equal(4, f.Get<int>("showMessageBox"));
            f.Run(g => { f.Set("buttonPressed", 1); f.Set("mouseButtonPressed", 2); f.Call("checkInput", 0.016f); });
            f.Frames(2);
            Assert.Equal(0, f.Get<int>("showMessageBox"));
            Assert.Equal(10, f.Get<int>("menustate"));

            f.Run(g =>
            {
                int[] solved = f.Get<int[]>("levelSolved");
                for (int i = 10; i < 16; i++)
                    solved[i] = 3;
                f.Call("CalculateTotalNumberOfSpecialStars");
            });
            Assert.Equal(27, f.Get<int>("totalNumberOfSpecialStars"));
            f.TapButton(1);
            Assert.Equal(1, f.Get<int>("gamestate"));
            Assert.Equal(4, f.Get<int>("mLevel"));

            // the last level the saved progress holds (60) has a lock too
            f.WorldMap(3, 3, 3, 3);
            f.Run(g =>
            {
                f.Get<int[]>("lockNumberOfStars")[60] = 90;
                f.Set("selectedLevel", 60);
                f.Set("buttonPressed", 2);
                f.Call("checkInput", 0.016f);
            });
            Assert.Equal(4, f.Get<int>("showMessageBox"));
            Assert.Contains("90", f.Get<string>("messageBoxText"));
            f.Set("showMessageBox", 0);
        }
    }
}
