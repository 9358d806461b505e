// Stand-in for the device facts DraleRel reads (Windows.Graphics.Display, Windows.Networking.Connectivity,
// Windows.Security.ExchangeActiveSyncProvisioning, Windows.System.UserProfile, Windows.Devices.Power,
// Windows.Devices.Geolocation): each comes from this machine, or says "unknown" / nothing where the
// machine has none (no advertising id, no location device, no mobile radio).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Windows.UI.Xaml;

namespace Windows.Graphics.Display
{
    [Flags]
    public enum DisplayOrientations { None = 0, Landscape = 1, Portrait = 2, LandscapeFlipped = 4, PortraitFlipped = 8 }

    public sealed class DisplayInformation
    {
        /// <summary>
        /// This stub only stores the value, while in WinRT setting it tells the system which
        /// orientations the app may rotate to.
        /// </summary>
        public static DisplayOrientations AutoRotationPreferences { get; set; }

        public static DisplayInformation GetForCurrentView() { return new DisplayInformation(); }

        /// <summary>The desktop draws one pixel for each view pixel.</summary>
        public double RawPixelsPerViewPixel { get { return 1.0; } }

        /// <summary>
        /// This stub works it out from the window's shape, so it is only ever Portrait or Landscape
        /// (a square window gives Landscape); WinRT reports the display's real orientation, flipped
        /// ones included.
        /// </summary>
        public DisplayOrientations CurrentOrientation
        {
            get { return Window.Current.Bounds.Height > Window.Current.Bounds.Width ? DisplayOrientations.Portrait : DisplayOrientations.Landscape; }
        }
    }
}

namespace Windows.Networking.Connectivity
{
    public enum WwanDataClass { None, Gprs, Edge, Umts, Hsdpa, Hsupa, LteAdvanced, Cdma1xRtt, Cdma1xEvdo, Cdma1xEvdoRevA, Cdma1xEvdv, Cdma3xRtt, Cdma1xEvdoRevB, CdmaUmb, Custom }

    public sealed class NetworkAdapter
    {
        public uint IanaInterfaceType { get; internal set; }
    }

    public sealed class WwanConnectionProfileDetails
    {
        /// <summary>The radio's data class is not known on this machine.</summary>
        public WwanDataClass GetCurrentDataClass() { return WwanDataClass.None; }
    }

    /// <summary>One network interface of this machine that is up.</summary>
    public sealed class ConnectionProfile
    {
        internal NetworkInterface Interface;

        public NetworkAdapter NetworkAdapter { get { return new NetworkAdapter { IanaInterfaceType = (uint)Interface.NetworkInterfaceType }; } }
        public bool IsWwanConnectionProfile { get { return Interface.NetworkInterfaceType == NetworkInterfaceType.Wwanpp || Interface.NetworkInterfaceType == NetworkInterfaceType.Wwanpp2; } }
        public WwanConnectionProfileDetails WwanConnectionProfileDetails { get { return IsWwanConnectionProfile ? new WwanConnectionProfileDetails() : null; } }
        /// <summary>
        /// This stub gives the interface's own name, while WinRT gives the names of the networks it
        /// is connected to, such as a Wi-Fi network's name.
        /// </summary>
        public IReadOnlyList<string> GetNetworkNames() { return new[] { Interface.Name }; }
    }

    public static class NetworkInformation
    {
        public static IReadOnlyList<ConnectionProfile> GetConnectionProfiles()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => new ConnectionProfile { Interface = n }).ToList();
        }

        /// <summary>The interface with a default gateway, null when this machine has none.</summary>
        public static ConnectionProfile GetInternetConnectionProfile()
        {
            return GetConnectionProfiles().FirstOrDefault(p => p.Interface.GetIPProperties().GatewayAddresses.Count > 0);
        }
    }
}

namespace Windows.Security.ExchangeActiveSyncProvisioning
{
    public sealed class EasClientDeviceInformation
    {
        public string SystemProductName { get { return Read("/sys/class/dmi/id/product_name"); } }
        public string SystemManufacturer { get { return Read("/sys/class/dmi/id/sys_vendor"); } }
        /// <summary>
        /// This stub gives the runtime's full OS description, while WinRT gives only a short
        /// platform name here.
        /// </summary>
        public string OperatingSystem { get { return global::System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }

        static string Read(string file)
        {
            try
            {
                return File.ReadAllText(file).Trim();
            }
            catch (Exception)
            {
                return "unknown";
            }
        }
    }
}

namespace Windows.System.UserProfile
{
    public static class AdvertisingManager
    {
        /// <summary>This machine has no advertising id: empty, as when the user turned it off.</summary>
        public static string AdvertisingId { get { return ""; } }
    }
}

namespace Windows.Devices.Power
{
    public enum BatteryStatus { NotPresent = 0, Discharging = 1, Idle = 2, Charging = 3 }

    public sealed class BatteryReport
    {
        public BatteryStatus Status { get; internal set; }
        public int? FullChargeCapacityInMilliwattHours { get; internal set; }
        public int? RemainingCapacityInMilliwattHours { get; internal set; }
    }

    /// <summary>The machine's first battery under /sys/class/power_supply, if it has one.</summary>
    public sealed class Battery
    {
        public static Battery AggregateBattery { get { return new Battery(); } }

        public BatteryReport GetReport()
        {
            BatteryReport report = new BatteryReport();
            string bat = Directory.Exists("/sys/class/power_supply") ? Directory.GetDirectories("/sys/class/power_supply", "BAT*").FirstOrDefault() : null;
            if (bat == null)
                return report;
            string status = Read(bat, "status");
            report.Status = status == "Charging" ? BatteryStatus.Charging : status == "Discharging" ? BatteryStatus.Discharging : BatteryStatus.Idle;
            int full, now;
            if (int.TryParse(Read(bat, "energy_full"), out full) && int.TryParse(Read(bat, "energy_now"), out now))
            {
                report.FullChargeCapacityInMilliwattHours = full / 1000;
                report.RemainingCapacityInMilliwattHours = now / 1000;
            }
            return report;
        }

        static string Read(string folder, string name)
        {
            string file = Path.Combine(folder, name);
            return File.Exists(file) ? File.ReadAllText(file).Trim() : "";
        }
    }
}

namespace Windows.Devices.Geolocation
{
    /// <summary>A position fix (this machine has no location device, so none is ever made).</summary>
    public sealed class Geocoordinate
    {
        public double Latitude { get; internal set; }
        public double Longitude { get; internal set; }
        public double Accuracy { get; internal set; }
    }
}
