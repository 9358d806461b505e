using System;
using Microsoft.Xna.Framework;

namespace Croc_s_World_Run
{
    // Declared so that the game compiles until [C] (level editor and custom level list) writes them.
    public partial class Game1 : Game
    {
        void initEditor(int level) { throw new NotImplementedException("[C] initEditor"); }
        void addNewLevel() { throw new NotImplementedException("[C] addNewLevel"); }
        void removeLevel(int level) { throw new NotImplementedException("[C] removeLevel"); }
        void resizeMap(int width, int height) { throw new NotImplementedException("[C] resizeMap"); }
        void gameStart(int level, Point point) { throw new NotImplementedException("[C] editorPlayLevel"); }
        void prepareMainmenu(bool b = true) { throw new NotImplementedException("[C] editorSaveLevelAndMainmenu"); }
        void Wait(TimeSpan t, string s) { throw new NotImplementedException("[C] editorPlayLevel"); }
        static class paths { public const int LevelCustomIndex = 0; }
    }
}
