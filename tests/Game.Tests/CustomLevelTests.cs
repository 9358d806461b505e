/*
 * Drives the custom level list through taps and reflection on the running game. Each test checks
 * that adding, renaming, deleting, saving from the editor and playing keep three things in step:
 * the in-memory rows, settings.xml and the level files in the roaming folder. The test class holds
 * the shared GameFixture, and the static Custom class wraps the steps. OpenEmptyList clears the
 * roaming folder except settings.xml and reopens the list. Row asks a row for one of its hit
 * rectangles at the current scroll, and Click taps that rectangle's centre. WriteFiles and Files
 * write and read the three files of a level slot, so a test can see whose files a slot holds after
 * rows shift.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Xunit;

namespace Game.Tests
{
    /// <summary>The custom level list (menustate 3): add, rename, play, delete.</summary>
    [Collection("game")]
    public class CustomLevelTests
    {
        readonly GameFixture f;

        public CustomLevelTests(GameFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public void AddedLevelsAreRenamedWithTheTypedTextAndSaved()
        {
            // Every test starts from an empty list, so row indexes match the levels the test adds.
            Custom.OpenEmptyList(f);
            // On an empty list, a tap on row 0 adds a level. After that, row 1 does the same,
            // which is why the second add taps row 1 and the new level is named "Level 2".
            Custom.Click(f, Custom.Row(f, 0, "getRect").Center);
            Custom.Click(f, Custom.Row(f, 1, "getRect").Center);
            Assert.Equal(2, f.Get<int>("numberLevels"));
            Assert.Equal("Level 2", Custom.Name(f, 1));

            // The game takes the text for a name edit from standard input, so the reply must be
            // queued before the tap on the text field.
            Console.SetIn(new StringReader("Cave run\n"));
            Custom.Click(f, Custom.Row(f, 1, "getRectTextEdit").Center);
            // The name changes a few frames after the tap, so the test waits instead of asserting
            // at once.
            f.WaitFor(g => Custom.Name(f, 1) == "Cave run");
            string xml = File.ReadAllText(Path.Combine(f.RoamingFolder, "settings.xml"));
            Assert.Contains("<numberLevels>2</numberLevels>", xml);
            // Carriage returns are stripped, so the check holds whether settings.xml was written
            // with CRLF or LF line endings.
            Assert.Contains("<string>Level 1</string>\n    <string>Cave run</string>", xml.Replace("\r", ""));
        }

        [Fact]
        public void DeletingLevelsKeepsNamesAndFilesPaired()
        {
            Custom.OpenEmptyList(f);
            for (int i = 0; i < 3; i++)
                Custom.Click(f, Custom.Row(f, i, "getRect").Center);
            // All three names are set in one game-thread step, so no frame sees a half-named list.
            f.Run(g => { Custom.SetName(f, 0, "A"); Custom.SetName(f, 1, "B"); Custom.SetName(f, 2, "C"); });
            // B was never saved: it has no files.
            Custom.WriteFiles(f, 1, "A");
            // Slots 1 and 3 get files holding their level's name, so Files can tell which level a
            // slot's files belong to after the rows close up.
            Custom.WriteFiles(f, 3, "C");

            // Deleting A closes the rows up to B, C, and the files must move with them. Slot 1
            // ends empty because B had no files, C's files move from slot 3 to slot 2, and slot 3
            // is left empty.
            Custom.Click(f, Custom.Row(f, 0, "getRectDelete").Center);
            Assert.Equal(1, f.Get<int>("showMessageBox"));
            Custom.Yes(f);
            Assert.Equal(0, f.Get<int>("showMessageBox"));
            Assert.Equal(2, f.Get<int>("numberLevels"));
            Assert.Equal("B", Custom.Name(f, 0));
            Assert.Equal("C", Custom.Name(f, 1));
            Assert.Null(Custom.Files(f, 1));
            Assert.Equal("C", Custom.Files(f, 2));
            Assert.Null(Custom.Files(f, 3));

            // Deleting C, now in row 1, leaves only B. Slot 2, which held C's files, and slot 1
            // both end up empty, because B never had files.
            Custom.Click(f, Custom.Row(f, 1, "getRectDelete").Center);
            Custom.Yes(f);
            Assert.Equal(1, f.Get<int>("numberLevels"));
            Assert.Equal("B", Custom.Name(f, 0));
            Assert.Null(Custom.Files(f, 2));
            Assert.Null(Custom.Files(f, 1));
        }

        [Fact]
        public void PlayRunsTheSavedLevelFromTheRoamingFolder()
        {
            Custom.OpenEmptyList(f);
            Custom.Click(f, Custom.Row(f, 0, "getRect").Center);
            f.Run(g =>
            {
                // Runs the editor in one game-thread step: start it on level 1, set world 4 and a
                // 45 by 30 map, save, and leave editor mode. This is how the level's files reach
                // the roaming folder.
                f.Call("initEditor", 1);
                f.Set("worldType", 4);
                f.Call("resizeMap", 45, 30);
                f.Call("editorSaveLevelData", 1);
                f.Set("editorMode", false);
            });
            // The list is reopened so its rows reflect the saved level before PLAY is tapped.
            Custom.OpenList(f);
            Custom.Click(f, Custom.Row(f, 0, "getRectPlay").Center);
            Assert.Equal(1, f.Get<int>("gamestate"));
            Assert.Equal(1, f.Get<int>("mLevel"));
            Assert.False(f.Get<bool>("editorMode"));
            // Width 45 and world 4 can only come from the saved file, so they show the level was
            // loaded from the roaming folder.
            Assert.Equal(45, f.Get<int>("mapWidth"));
            Assert.Equal(4, f.Get<int>("worldType"));
        }

        [Fact]
        public void EachKindOfLevelLoadsFromItsOwnRoamingFile()
        {
            Custom.OpenEmptyList(f);
            // The {0} slot is filled with a different width per file, so mapWidth after each load
            // shows which file was read.
            string map = "<map width=\"{0}\" height=\"1\" world=\"2\"><layer name=\"Ebene1\"><data>AAAAAAAAAAAAAAAA</data></layer></map>";
            foreach (var file in new[] { Tuple.Create("level7.map", 1), Tuple.Create("level.map", 2), Tuple.Create("levelab12.map", 3) })
                File.WriteAllText(Path.Combine(f.RoamingFolder, file.Item1), string.Format(map, file.Item2));
            // The arguments pick the file: 7 reads level7.map, 0 reads level.map, and -1 with
            // "ab12" reads levelab12.map. Widths 1, 2 and 3 confirm each read, and level 8, which
            // has no file, returns false.
            Assert.True((bool)f.Call("loadLevelData", 7, ""));
            Assert.Equal(1, f.Get<int>("mapWidth"));
            Assert.True((bool)f.Call("loadLevelData", 0, ""));
            Assert.Equal(2, f.Get<int>("mapWidth"));
            Assert.True((bool)f.Call("loadLevelData", -1, "ab12"));
            Assert.Equal(3, f.Get<int>("mapWidth"));
            Assert.False((bool)f.Call("loadLevelData", 8, ""));
        }

        [Fact]
        public void AClearedCustomLevelIsMarkedFinishedAndLeavesWorldProgressAlone()
        {
            Custom.OpenEmptyList(f);
            Custom.Click(f, Custom.Row(f, 0, "getRect").Center);
            Custom.Click(f, Custom.Row(f, 1, "getRect").Center);
            // The level is written for slot 2, so the second row is the one played.
            Custom.WriteRunLevel(f, 2);
            // levelSolved is changed in memory only. The in-memory copy and the copy saved in
            // settings.xml are therefore snapshotted separately, and each must be unchanged after
            // the run.
            f.Run(g => f.Get<int[]>("levelSolved")[1] = -1);
            string settings = Path.Combine(f.RoamingFolder, "settings.xml"), solved = string.Join(",", f.Get<int[]>("levelSolved"));
            string saved = Regex.Match(File.ReadAllText(settings), "<levelSolved>.*?</levelSolved>", RegexOptions.Singleline).Value;
            Custom.Click(f, Custom.Row(f, 1, "getRectPlay").Center);
            Assert.Equal(1, f.Get<int>("gamestate"));
            // A tap on the screen starts the run; gamestate 4 must be reached within 30 s.
            f.Tap(new Point(400, 240));
            f.WaitFor(g => f.Get<int>("gamestate") == 4, 30);
            // Waits for 2.txt, which the cleared slot-2 level leaves in the roaming folder, before
            // comparing progress.
            f.WaitFor(g => File.Exists(Path.Combine(f.RoamingFolder, "2.txt")));
            Assert.Equal(solved, string.Join(",", f.Get<int[]>("levelSolved")));
            Assert.Equal(saved, Regex.Match(File.ReadAllText(settings), "<levelSolved>.*?</levelSolved>", RegexOptions.Singleline).Value);
            Custom.OpenList(f);
            // After the list is reopened, the played row's levelUnlocked turns true, while the
            // unplayed first row's stays false.
            f.WaitFor(g => Custom.Field<bool>(f, 1, "levelUnlocked"));
            Assert.False(Custom.Field<bool>(f, 0, "levelUnlocked"));
        }
    }

    /// <summary>Steps on the custom level list shared by the custom level tests.</summary>
    static class Custom
    {
        /// <summary>The list as the world map's "make new level" button opens it.</summary>
        public static void OpenList(GameFixture f)
        {
            // Waits up to 15 s for gamestate to leave 100. It then resets the menu state in one
            // game-thread step, so no Update runs between the assignments.
            f.WaitFor(g => f.Get<int>("gamestate") != 100, 15);
            f.Run(g =>
            {
                f.Set("gamestate", 0);
                f.Set("menustate", 3);
                f.Set("showMessageBox", 0);
                f.Set("editorMode", false);
                // Scroll position and scroll speed are zeroed, so row rectangles start at their
                // unscrolled places.
                f.Set("dragOffsetY", 0f);
                f.Set("dragSpeedY", 0f);
                f.Call("loadLevelSelectScreen");
            });
            // Two frames let the list lay out and draw before any tap reads a row's rectangle.
            f.Frames(2);
        }

        /// <summary>
        /// A quick tap: the finger is down for one frame. The list counts a tap only when it is
        /// released within 0.33 s, and the message box acts on the press, so a finger left down
        /// would go on to drag the list behind the closed box.
        /// </summary>
        public static void Click(GameFixture f, Point p)
        {
            // holdFrames 1 gives the shortest press Tap allows.
            f.Tap(p, 1);
        }

        /// <summary>YES in the message box.</summary>
        public static void Yes(GameFixture f)
        {
            // Taps button 0 of the message box with the same one-frame hold as Click.
            f.TapButton(0, 1);
        }

        /// <summary>The list with no levels and no level files in the roaming folder.</summary>
        public static void OpenEmptyList(GameFixture f)
        {
            // Every file except settings.xml is deleted, so level files left by earlier tests
            // cannot be picked up; the game's saved settings stay.
            foreach (string file in Directory.GetFiles(f.RoamingFolder))
                if (!file.EndsWith("settings.xml"))
                    File.Delete(file);
            // numberLevels is zeroed before OpenList, so loadLevelSelectScreen builds the list
            // with no level rows.
            f.Set("numberLevels", 0);
            OpenList(f);
        }

        static object Level(GameFixture f, int i)
        {
            // levelSelect is read as a plain Array and indexed with GetValue.
            return f.Get<Array>("levelSelect").GetValue(i);
        }

        /// <summary>A rectangle of row i as the list hit-tests it (getRect, getRectEdit ...).</summary>
        public static Rectangle Row(GameFixture f, int i, string getter)
        {
            return f.Run(g =>
            {
                object row = Level(f, i);
                // The getter is a public method taking the scroll offset, so the rectangle is
                // where the row is drawn now. It runs on the game thread because rows can change
                // between frames.
                return (Rectangle)row.GetType().GetMethod(getter).Invoke(row, new object[] { f.Get<float>("dragOffsetY") });
            });
        }

        public static T Field<T>(GameFixture f, int i, string field)
        {
            // Reads a row field on the game thread through PlayHelpers.Of.
            return f.Run(g => PlayHelpers.Of<T>(Level(f, i), field));
        }

        public static string Name(GameFixture f, int i)
        {
            return Field<string>(f, i, "name");
        }

        public static void SetName(GameFixture f, int i, string name)
        {
            f.Run(g => PlayHelpers.Put(Level(f, i), "name", name));
        }

        /// <summary>Level n as the editor leaves it (level{n}.map, map{n}.png): 25 tiles of ground that the croc runs to its end.</summary>
        public static void WriteRunLevel(GameFixture f, int n)
        {
            // The map is 25 columns by 13 rows, with four bytes per cell in row-major order; both
            // arrays start all zero.
            byte[] ground = new byte[25 * 13 * 4], zero = new byte[25 * 13 * 4];
            for (int x = 0; x < 25; x++)
                ground[(x + 12 * 25) * 4] = 1;
            // Column 2 of row 11, just above the ground, holds 46.
            ground[(2 + 11 * 25) * 4] = 46;
            string map = "<map width=\"25\" height=\"13\" world=\"1\">";
            // The map has four layers; only Ebene1 has content, and the other three use the
            // all-zero array.
            foreach (var layer in new[] { ("Ebene1", ground), ("Ebene2", zero), ("Decoration", zero), ("Platform", zero) })
                map += "<layer name=\"" + layer.Item1 + "\"><data encoding=\"base64\">" + Convert.ToBase64String(layer.Item2) + "</data></layer>";
            File.WriteAllText(Path.Combine(f.RoamingFolder, "level" + n + ".map"), map + "</map>");
            // These PNG bytes are written as map{n}.png beside the map file.
            File.WriteAllBytes(Path.Combine(f.RoamingFolder, "map" + n + ".png"), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
        }

        /// <summary>Level n's three files, each holding the text.</summary>
        public static void WriteFiles(GameFixture f, int n, string text)
        {
            // The same text goes into all three files of slot n, so a later Files call can tell
            // them apart from another slot's files.
            foreach (string file in new[] { "level" + n + ".map", "level" + n + ".mapdata", "map" + n + ".png" })
                File.WriteAllText(Path.Combine(f.RoamingFolder, file), text);
        }

        /// <summary>The text of level n's files when all three hold the same, null when none exists.</summary>
        public static string Files(GameFixture f, int n)
        {
            // A missing file reads as null, so a slot with no files gives three nulls.
            string[] texts = Array.ConvertAll(new[] { "level" + n + ".map", "level" + n + ".mapdata", "map" + n + ".png" }, file => File.Exists(Path.Combine(f.RoamingFolder, file)) ? File.ReadAllText(Path.Combine(f.RoamingFolder, file)) : null);
            // Fails, listing the three texts, if a slot has only some of its files or files with
            // different texts.
            Assert.True(texts[0] == texts[1] && texts[1] == texts[2], string.Join(",", texts));
            return texts[0];
        }
    }
}
