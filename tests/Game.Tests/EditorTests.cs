/*
 * Tests the level editor by tapping its tool buttons and the map, then reading the editor grid,
 * the play grid and the game objects by reflection. EditNewLevel adds a level to an empty custom
 * list and opens it with EDIT. Choose opens the tile palette and taps the entry for an id. Cell
 * converts a screen point to the map cell the editor paints there, and Tile and Object read back
 * what was placed. The tests cover painting, erasing, objects and their options, world choice, map
 * resizing, save and reload, spikeball placement, play testing and the rope angle.
 */
using System;
using System.IO;
using Croc_s_World_Run;
using Microsoft.Xna.Framework;
using Xunit;
using static Game.Tests.PlayHelpers;

namespace Game.Tests
{
    /// <summary>The level editor (gamestates 50, 51, 52) and its play test.</summary>
    [Collection("game")]
    public class EditorTests
    {
        readonly GameFixture f;

        public EditorTests(GameFixture fixture)
        {
            f = fixture;
        }

        /// <summary>Adds a level to an empty list and opens it with its EDIT button.</summary>
        void EditNewLevel()
        {
            // Starts from an empty list, so the new level is slot 1, which the first test checks
            // through mLevel.
            Custom.OpenEmptyList(f);
            Custom.Click(f, Custom.Row(f, 0, "getRect").Center);
            // EDIT on the new row enters gamestate 50 with editorMode set.
            Custom.Click(f, Custom.Row(f, 0, "getRectEdit").Center);
            Assert.Equal(50, f.Get<int>("gamestate"));
            Assert.True(f.Get<bool>("editorMode"));
            // One frame lets the editor draw before its buttons are tapped.
            f.Frames(1);
        }

        void TapTool(string button)
        {
            // Tool buttons are fields named rectEditorButton followed by the tool name, and each
            // is read at the moment of the tap.
            f.Tap(f.Get<Rectangle>("rectEditorButton" + button).Center);
        }

        /// <summary>Picks the palette entry that paints the id.</summary>
        void Choose(int id)
        {
            TapTool("Tile");
            // A frame lets the palette open and lay out its entries before their rectangles are
            // read.
            f.Frames(1);
            // The palette is searched on the game thread. An id with no entry fails the step
            // instead of tapping nowhere.
            f.Tap(f.Run(g =>
            {
                foreach (object entry in f.Get<Array>("editorObject"))
                    if (Of<int>(entry, "id") == id)
                        return Of<Rectangle>(entry, "rect");
                throw new Exception("no palette entry " + id);
            }).Center);
            // The selected tile must equal the id, which confirms the tap hit the entry.
            Assert.Equal(id, f.Get<int>("editorSelectedTile"));
        }

        /// <summary>The map cell (column, row from the top) that a tap at the point paints.</summary>
        Point Cell(Point p)
        {
            // Both coordinates come from the editor's own conversion, so the test reads the same
            // cell the tap paints, whatever the camera offset.
            return new Point((int)f.Call("editorGetTileXFromPosX", p.X), (int)f.Call("editorGetTileYFromPosY", p.Y));
        }

        int Tile(Point cell, int layer = 0)
        {
            // The index order is column, row, layer; painted tiles in these tests are read from
            // layer 0.
            return f.Get<int[,,]>("editorGameField")[cell.X, cell.Y, layer];
        }

        /// <summary>The first visible object of the type (a game sprite), or null.</summary>
        object Object(int typ)
        {
            return f.Run(g =>
            {
                // Only visible objects count, so invisible entries of the same typ are skipped.
                foreach (object o in f.Get<Array>("objects"))
                    if (Of<bool>(o, "visible") && Of<int>(o, "typ") == typ)
                        return o;
                return null;
            });
        }

        [Fact]
        public void ALevelMadeInTheEditorIsSavedAndComesBackTheSame()
        {
            EditNewLevel();
            Assert.Equal(1, f.Get<int>("mLevel"));

            Choose(67);
            // The cells are worked out before painting, so they stay fixed whatever the taps do to
            // the view.
            Point a = Cell(new Point(300, 200)), b = Cell(new Point(380, 200));
            f.Tap(new Point(300, 200));
            f.Tap(new Point(380, 200));
            Assert.Equal(67, Tile(a));
            Assert.Equal(67, Tile(b));
            // With the eraser tool selected, a tap clears the cell back to 0.
            TapTool("Eraser");
            f.Tap(new Point(380, 200));
            Assert.Equal(0, Tile(b));

            // Palette id 45 places an object of typ 1, id 5 one of typ 9, and id 88 one of typ 40;
            // the checks look for those objects.
            Choose(45);
            f.Tap(new Point(300, 100));
            Assert.NotNull(Object(1));
            Choose(5);
            f.Tap(new Point(420, 300));
            f.Frames(1);
            // the platform is an object: its tile is not left in the play grid
            Point platform = Cell(new Point(420, 300));
            Assert.Equal(0, f.Get<int[,,]>("gameField")[platform.X, platform.Y, 0]);
            // Tapping the typ 9 object's right adjust handle sets its limitX1 to 1.
            f.Tap(Of<Rectangle>(Object(9), "rectAdjustRight").Center);
            Assert.Equal(1f, Of<float>(Object(9), "limitX1"));
            Choose(88);
            f.Tap(new Point(650, 150));
            f.Frames(1);
            // Tapping the typ 40 object's option handle sets its dx to -1.
            f.Tap(Of<Rectangle>(Object(40), "rectAdjustOption").Center);
            Assert.Equal(-1f, Of<float>(Object(40), "dx"));

            TapTool("WorldSelect");
            f.Frames(1);
            // The third world entry sets worldType 3, which is later checked after save and
            // reload.
            f.Tap(f.Run(g => Of<Rectangle>((f.Get<Array>("editorObjectWorld")).GetValue(2), "rect")).Center);
            Assert.Equal(3, f.Get<int>("worldType"));

            TapTool("Map");
            // Opening the map screen enters gamestate 52 and writes map.png.
            Assert.Equal(52, f.Get<int>("gamestate"));
            Assert.True(File.Exists(Path.Combine(f.RoamingFolder, "map.png")));
            f.Frames(1);
            // One tap on each plus button gives a 61 by 31 map.
            Custom.Click(f, f.Get<Rectangle>("rectButtonWidthPlus").Center);
            Custom.Click(f, f.Get<Rectangle>("rectButtonHeightPlus").Center);
            Assert.Equal(61, f.Get<int>("mapWidth"));
            Assert.Equal(31, f.Get<int>("mapHeight"));
            // The new row is at the top: what was painted moved one row down.
            Assert.Equal(67, Tile(new Point(a.X, a.Y + 1)));
            float cameraX = f.Get<float>("offsetX");
            Rectangle minimap = f.Get<Rectangle>("rectMap");
            // A tap near the right edge of the minimap must move the camera to the right.
            f.Tap(new Point(minimap.Right - 2, minimap.Center.Y));
            Assert.True(f.Get<float>("offsetX") > cameraX);
            f.Tap(f.Get<Rectangle>("rectEditorButtonClose").Center);
            Assert.Equal(50, f.Get<int>("gamestate"));

            TapTool("Mainmenu");
            // Mainmenu opens gamestate 51. Its button 1 saves the level1 files and returns to the
            // editor, and its button 2 leaves for the custom list.
            Assert.Equal(51, f.Get<int>("gamestate"));
            f.Frames(1);
            Custom.Click(f, f.Get<Rectangle[]>("rectButton")[1].Center);
            Assert.Equal(50, f.Get<int>("gamestate"));
            foreach (string file in new[] { "level1.map", "level1.mapdata", "map1.png" })
                Assert.True(File.Exists(Path.Combine(f.RoamingFolder, file)), file);
            // The grid is cloned so the comparison after reload uses the values as they were
            // saved.
            int[,,] made = (int[,,])f.Get<int[,,]>("editorGameField").Clone();
            TapTool("Mainmenu");
            f.Frames(1);
            Custom.Click(f, f.Get<Rectangle[]>("rectButton")[2].Center);
            Assert.Equal(0, f.Get<int>("gamestate"));
            Assert.Equal(3, f.Get<int>("menustate"));
            Assert.False(f.Get<bool>("editorMode"));

            // worldType is set to 1 first, so reading 3 after EDIT shows it came from the saved
            // file.
            f.Run(g => f.Set("worldType", 1));
            Custom.Click(f, Custom.Row(f, 0, "getRectEdit").Center);
            Assert.Equal(50, f.Get<int>("gamestate"));
            Assert.Equal(3, f.Get<int>("worldType"));
            Assert.Equal(61, f.Get<int>("mapWidth"));
            Assert.Equal(31, f.Get<int>("mapHeight"));
            int[,,] loaded = f.Get<int[,,]>("editorGameField");
            for (int x = 0; x < 61; x++)
                for (int y = 0; y < 31; y++)
                    for (int l = 0; l < 4; l++)
                        if (made[x, y, l] != 46 && loaded[x, y, l] != 46)
                            Assert.True(made[x, y, l] == loaded[x, y, l], x + "," + y + "," + l);
            Assert.NotNull(Object(1));
            Assert.Equal(1f, Of<float>(Object(9), "limitX1"));
            Assert.Equal(-1f, Of<float>(Object(40), "dx"));
        }

        [Fact]
        public void ASpikeballGetsItsHingeAndNoneGoesBetweenAHingeAndItsBall()
        {
            EditNewLevel();
            // Palette id 28 places 28 in the tapped cell and 29 two rows above it.
            Choose(28);
            Point at = new Point(400, 300), cell = Cell(at);
            f.Tap(at);
            Assert.Equal(28, Tile(cell));
            Assert.Equal(29, Tile(new Point(cell.X, cell.Y - 2)));
            int[,,] before = (int[,,])f.Get<int[,,]>("editorGameField").Clone();
            Point between = at;
            // Moves the tap point up 4 pixels at a time until it falls in the row between the two,
            // whatever the tile size.
            while (Cell(between).Y != cell.Y - 1)
                between.Y -= 4;
            f.Tap(between);
            // Comparing with the clone shows that the tap in between placed nothing.
            Assert.Equal(before, f.Get<int[,,]>("editorGameField"));
        }

        [Fact]
        public void PlayTestRunsTheEditedLevelAndComesBackToTheEditor()
        {
            EditNewLevel();
            Choose(67);
            Point a = Cell(new Point(300, 200));
            f.Tap(new Point(300, 200));

            TapTool("Play");
            Assert.Equal(1, f.Get<int>("gamestate"));
            // Play test writes level.map, not level1.map, so the slot's saved file is left alone.
            Assert.True(File.Exists(Path.Combine(f.RoamingFolder, "level.map")));
            Assert.False(File.Exists(Path.Combine(f.RoamingFolder, "level1.map")));
            Assert.Equal(67, f.Get<int[,,]>("gameField")[a.X, a.Y, 0]);
            // Five frames of the play test run before the test leaves it.
            f.Frames(5);

            // During a play test the settings button returns to the editor on the same level, with
            // the painted tile kept.
            f.Tap(f.Get<Rectangle>("rectButtonSettings").Center);
            Assert.Equal(50, f.Get<int>("gamestate"));
            Assert.True(f.Get<bool>("editorMode"));
            Assert.Equal(1, f.Get<int>("mLevel"));
            Assert.Equal(67, Tile(a));

            TapTool("Play");
            // The croc is moved to two columns from the right edge. Two frames later the game is
            // back in the editor, so reaching the end returns to gamestate 50.
            f.Run(g => { object croc = f.Get<object>("imagePlayer"); Put(croc, "positionx", f.Get<int>("mapWidth") - 2f); });
            f.Frames(2);
            Assert.Equal(50, f.Get<int>("gamestate"));
            Assert.Equal(67, Tile(a));
        }

        [Fact]
        public void ResizingKeepsTheBottomAndTheLeftAndStaysWithin30To250()
        {
            EditNewLevel();
            f.Run(g =>
            {
                int[,,] field = f.Get<int[,,]>("editorGameField");
                // Column 59, row 29 is the bottom-right cell, so the new map is at least 60 by 30.
                field[59, 29, 0] = 67;
                field[10, 25, 0] = 45;
                // Resizing to 40 by 33 adds three rows at the top, so the tile at row 25 moves to
                // row 28. The typ 1 object's positiony of 4 matches row 28 counted from the bottom
                // of 33 rows: 33 - 1 - 28 = 4.
                f.Call("resizeMap", 40, 33);
            });
            Assert.Equal(45, Tile(new Point(10, 28)));
            Assert.Equal(4f, Of<float>(Object(1), "positiony"));
            Assert.Equal(1f, f.Run(g => Of<float>(f.Get<object>("editorImagePlayer"), "positiony")));
            // Cutting to 40 columns dropped column 59, so growing back to 60 leaves it empty.
            // Column 39 was inside the cut and still holds a tile.
            f.Call("resizeMap", 60, 30);
            Assert.Equal(0, Tile(new Point(59, 29)));
            Assert.NotEqual(0, Tile(new Point(39, 29)));

            // At the 250 width limit, WidthPlus must keep 250; at the 30 height limit, HeightMinus
            // must keep 30.
            f.Call("resizeMap", 250, 30);
            TapTool("Map");
            f.Frames(1);
            Custom.Click(f, f.Get<Rectangle>("rectButtonWidthPlus").Center);
            Custom.Click(f, f.Get<Rectangle>("rectButtonHeightMinus").Center);
            Assert.Equal(250, f.Get<int>("mapWidth"));
            Assert.Equal(30, f.Get<int>("mapHeight"));
        }

        [Fact]
        public void TheRopeAngleIsZeroStraightUpAnd180StraightDown()
        {
            // With y growing downwards: (5,3) to (5,1) points up and gives 0, the reverse gives
            // 180, and (1,2) to (3,2) points right and gives 90.
            Assert.Equal(0, f.Call("calcAngle", 5f, 3f, 5f, 1f));
            Assert.Equal(180, f.Call("calcAngle", 5f, 1f, 5f, 3f));
            Assert.Equal(90, f.Call("calcAngle", 1f, 2f, 3f, 2f));
        }
    }
}
