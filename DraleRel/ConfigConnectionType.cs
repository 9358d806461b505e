/*
 * Connection type, either Wi-Fi or any other network.
 */
namespace DraleRel
{
    internal enum ConfigConnectionType
    {
        WIFI,
        OTHER
    }
}
