using System.Collections.Generic;
using Windows.Devices.Geolocation;

namespace DraleRel
{
    /// <summary>
    /// Current geocoordinate, whether one is available, and the location as POST string pairs.
    /// </summary>
    internal interface ILocationManager
    {
        Geocoordinate Location { get; }

        bool IsLocationAvailable { get; }

        Dictionary<string, string> AsUrlPost();
    }
}
