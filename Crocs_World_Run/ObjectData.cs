/*
 * Plain integer record of a placed object's position, type, direction, angle and length.
 */
namespace Crocs_World_Run
{
    class ObjectData
    {

        public int direction;
        public int degrees;
        public int x;
        public int y;
        public int typ;
        public int length;

    }
}
