using System;
using System.Collections.Generic;
using System.Reflection;
using Croc_s_World_Run;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace Game.Tests
{
    /// <summary>Steps the world map and level tests share: starting a level, the croc's fields, fingers.</summary>
    static class PlayHelpers
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>A field of one of the game's objects (sprites, list rows: their types are internal to the game).</summary>
        public static T Of<T>(object sprite, string field) { return (T)sprite.GetType().GetField(field, All).GetValue(sprite); }
        public static void Put(object sprite, string field, object value) { sprite.GetType().GetField(field, All).SetValue(sprite, value); }

        public static T Player<T>(this GameFixture f, string field) { return f.Run(g => Of<T>(f.Get<object>("imagePlayer"), field)); }

        /// <summary>Puts the croc at (x, y) in tiles, y counted up from the map's bottom, at rest.</summary>
        public static void PlacePlayer(this GameFixture f, float x, float y)
        {
            f.Run(g => { object p = f.Get<object>("imagePlayer"); Put(p, "positionx", x); Put(p, "positiony", y); Put(p, "dy", 0f); Put(p, "lockJump", false); });
        }

        /// <summary>The visible objects of a type (objects[] holds the game's sprites).</summary>
        public static List<object> Objects(this GameFixture f, int typ)
        {
            return f.Run(g => { var list = new List<object>(); foreach (object o in f.Get<Array>("objects")) if (Of<bool>(o, "visible") && Of<int>(o, "typ") == typ) list.Add(o); return list; });
        }

        public static int Tile(this GameFixture f, int x, int row) { return f.Get<int[,,]>("gameField")[x, row, 0]; }

        public static void AfterSplash(this GameFixture f) { f.WaitFor(g => f.Get<int>("gamestate") != 100, 15); }

        /// <summary>Loads Level/levelN.map as the world map's Play does and starts playing it.</summary>
        public static void StartLevel(this GameFixture f, int level, int lives = 2)
        {
            f.AfterSplash();
            f.Run(g =>
            {
                f.Set("showMessageBox", 0);
                f.Set("mLevel", level);
                f.Set("lives", lives);
                f.Call("loadLevel", level, "1");
                f.Set("gamestate", 1);
            });
        }

        /// <summary>Shows the world map with the given levels solved (stars per level, -1 = not solved) and the croc on a level spot.</summary>
        public static void WorldMap(this GameFixture f, int crocOnLevel, params int[] solvedStars)
        {
            f.AfterSplash();
            f.Run(g =>
            {
                int[] solved = f.Get<int[]>("levelSolved");
                for (int i = 0; i < solved.Length; i++)
                    solved[i] = i < solvedStars.Length ? solvedStars[i] : -1;
                f.Call("CalculateTotalNumberOfSpecialStars");
                f.Set("levelCrocPosition", crocOnLevel);
                f.Call("loadWorldMapData");
                object croc = f.Get<object>("spriteSmallCroc");
                f.Call("setWorldMapCenter", Of<float>(croc, "positionx") * f.Get<int>("tileWidthWorld"), Of<float>(croc, "positiony") * f.Get<int>("tileWidthWorld"));
                f.Set("showMessageBox", 0);
                f.Set("buttonPressed", 0);
                f.Set("gamestate", 0);
                f.Set("menustate", 10);
            });
            f.Frames(3);
        }

        public static void Press(this GameFixture f, Point p) { int id = lastTouch = GameFixture.NewTouchId(); f.Run(g => GameFixture.Touch(id, TouchLocationState.Pressed, p.ToVector2())); }
        public static void Release(this GameFixture f, Point p) { int id = lastTouch; f.Run(g => GameFixture.Touch(id, TouchLocationState.Released, p.ToVector2())); }
        static int lastTouch;

        /// <summary>
        /// A player inside the game loop: on every Update it presses a finger once the croc's x reaches
        /// the next planned point and holds it for the planned number of updates.
        /// </summary>
        public sealed class Jumper : GameComponent
        {
            readonly Queue<(float x, int frames)> plan;
            int held, id;
            public float MaxY = float.MinValue;

            public Jumper(Microsoft.Xna.Framework.Game game, params (float x, int frames)[] jumps) : base(game) { plan = new Queue<(float, int)>(jumps); }

            public override void Update(GameTime gameTime)
            {
                object p = typeof(Game1).GetField("imagePlayer", All).GetValue(Game);
                MaxY = Math.Max(MaxY, Of<float>(p, "positiony"));
                if (held > 0 && --held == 0)
                    GameFixture.Touch(id, TouchLocationState.Released, new Vector2(300, 300));
                else if (held == 0 && plan.Count > 0 && Of<float>(p, "positionx") >= plan.Peek().x)
                {
                    held = plan.Dequeue().frames;
                    id = GameFixture.NewTouchId();
                    GameFixture.Touch(id, TouchLocationState.Pressed, new Vector2(300, 300));
                }
            }
        }

        public static Jumper Jumps(this GameFixture f, params (float x, int frames)[] jumps)
        {
            return f.Run(g => { var j = new Jumper(g, jumps); g.Components.Add(j); return j; });
        }

        public static void Stop(this GameFixture f, Jumper j) { f.Run(g => g.Components.Remove(j)); }

        /// <summary>Leaves the game as a player leaves a level: on the world map, with the banner back.</summary>
        public static void BackToMap(this GameFixture f)
        {
            f.Run(g =>
            {
                foreach (IGameComponent c in new List<IGameComponent>(g.Components))
                    if (c is Jumper)
                        g.Components.Remove(c);
                f.Set("showMessageBox", 0);
                f.Set("gamestate", 0);
                f.Set("menustate", 10);
                f.Call("showAds");
            });
        }
    }
}
