using System;
using Microsoft.Xna.Framework;

namespace Croc_s_World_Run
{
    // Declared so that the game compiles until [D] (online levels) writes them.
    public partial class Game1 : Game
    {
        void getLevelFromS3(string guid, int version) { throw new NotImplementedException("[D] getLevelFromS3"); }
        void newRating(string guid, int rating) { throw new NotImplementedException("[D] newRating"); }
    }
}
