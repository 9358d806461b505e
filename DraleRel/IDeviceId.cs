/*
 * Device and app identifiers that can be turned into string pairs for a POST body or a query
 * string; PublisherId is the only one that can be set.
 */
using System.Collections.Generic;

namespace DraleRel
{
    internal interface IDeviceId
    {
        string PublisherId { get; set; }

        string HardwareId { get; }

        string AdvertisingId { get; }

        bool AdTrackingEnabled { get; }

        string PackageName { get; }

        string AppVersion { get; }

        Dictionary<string, string> AsUrlPost();

        Dictionary<string, string> AsQuery();
    }
}
