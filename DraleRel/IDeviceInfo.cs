/*
 * Device facts such as model, OS, screen size, sound, free space, connection and advertising
 * identity, turned into string pairs by AsUrlPost. OS version, screen size, volume and free space
 * can be set.
 */
using System.Collections.Generic;

namespace DraleRel
{
    internal interface IDeviceInfo
    {
        string UserAgent { get; }

        string Model { get; }

        string Manufacturer { get; }

        string OsVersion { get; set; }

        string OsName { get; }

        double ScreenWidth { get; set; }

        double ScreenHeight { get; set; }

        bool SoundEnabled { get; }

        double Volume { get; set; }

        ulong FreeSpace { get; set; }

        ConfigConnectionType ConnectionType { get; }

        string NetworkOperator { get; }

        string HardwareId { get; }

        bool AdTrackingEnabled { get; }

        string AdvertisingId { get; }

        Dictionary<string, string> AsUrlPost();
    }
}
