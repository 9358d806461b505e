/*
 * Pairs a touch state from XNA touch input with an integer id.
 */
using Microsoft.Xna.Framework.Input.Touch;

namespace Crocs_World_Run
{
    class locationClass
    {
        public TouchLocationState State;
        public int Id;

    }
}
