/*
 * Describes one placed editor item by rectangle, id, layer and info; new items start on layer 1
 * with info 0.
 */
using Microsoft.Xna.Framework;
namespace Crocs_World_Run
{
    class EditorObject
    {
        public Rectangle rect;
        public int id;
        public bool isObject;
        public int layer;
        public int info;

        public EditorObject()
        {
            rect = new Rectangle();
            layer = 1;
            info = 0;
        }


    }
}
