/*
 * Pairs a connection category with its finer detail, as DeviceInfo reports them.
 */
namespace DraleRel
{
    class ConnectionInfo
    {
        public string Type;
        public string Detail;

        public ConnectionInfo(string type, string detail)
        {
            Type = type;
            Detail = detail;
        }
    }
}
