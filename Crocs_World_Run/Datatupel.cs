/*
 * Holds one named data entry with float and int values and a server-send flag.
 */
namespace Crocs_World_Run
{
    public class datatupel
    {
        public string dataString;
        public float valueFloat;
        public int valueInt;
        public bool sendToServer;

    }
}
