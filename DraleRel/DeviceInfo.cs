/*
 * Collects device facts and packs them into form fields for an ad request. The constructor does
 * the slow work once. On the UI thread it measures the screen in raw pixels, obtains a browser
 * user agent, buckets the Windows version, and reads free space. The user agent and the version
 * bucket are cached in local settings, so later constructions skip that work. After that it reads
 * the model, maker, OS name and mobile carrier. Connection type and advertising id are queried
 * fresh on each read. AsUrlPost depends on the settings the constructor writes, because OsVersion
 * reads the version bucket from them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Devices.Power;
using Windows.Foundation.Metadata;
using Windows.Graphics.Display;
using Windows.Networking.Connectivity;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using DraleRel.utils;

namespace DraleRel
{
    class DeviceInfo : IDeviceInfo
    {
        /// <summary>
        /// Starts at 1; SoundEnabled treats only exactly 0 as silent.
        /// </summary>
        public double Volume { get; set; } = 1;

        public DeviceInfo()
        {
            // Set only as the last step of the UI-thread lambda and awaited at the end of the
            // constructor, so construction does not return before the lambda's fields are filled.
            var done = new TaskCompletionSource<bool>();

            MiscUtils.ExecuteTaskInUIThreadAsync(async () =>
            {
                ApplicationDataContainer setting = ApplicationData.Current.LocalSettings;

                // Converts view pixels to physical pixels: a window 1280 wide at scale 1.5 gives
                // ScreenWidth 1920.
                var scale = DisplayInformation.GetForCurrentView().RawPixelsPerViewPixel;

                ScreenWidth = Math.Round(Window.Current.Bounds.Width * scale);
                ScreenHeight = Math.Round(Window.Current.Bounds.Height * scale);

                // Runs only when no user agent is cached; once stored, the value is reused by
                // every later instance.
                if (!setting.Values.ContainsKey("zenteza_user_agent"))
                {
                    // An empty page is loaded into a throwaway WebView, and its script engine is
                    // asked for navigator.userAgent once loading has finished.
                    var webView = new WebView();
                    webView.NavigateToString("<html></html>");
                    var navigated = new TaskCompletionSource<bool>();

                    // The handler completes navigated, which releases the await below; evaluating
                    // script before the load completes would query a page that is not ready.
                    webView.LoadCompleted += (s, arg) =>
                    {
                        navigated.SetResult(true);
                    };

                    await navigated.Task;

                    ApplicationDataContainer local = ApplicationData.Current.LocalSettings;
                    var useragent = await webView.InvokeScriptAsync("eval", new[] { "navigator.userAgent;" });

                    local.Values["zenteza_user_agent"] = useragent;

                    webView = null;
                }

                //Get Windows landing page version number from local setting
                if (!setting.Values.ContainsKey("zenteza_windows_version"))
                {
                    // Each Windows version is mapped to a bucket and cached; it is recomputed only
                    // when the key is missing.
                    string windowsVersion = await MiscUtils.GetWindowsVersionAsync();

                    switch (windowsVersion)
                    {
                        case "":
                            ApplicationData.Current.LocalSettings.Values["zenteza_windows_version"] = "unknown";
                            break;
                        case var _ when windowsVersion.StartsWith("10"):
                            ApplicationData.Current.LocalSettings.Values["zenteza_windows_version"] = "10.0.0.0"; //Win10
                            break;
                        case var _ when windowsVersion.StartsWith("6.3"):
                            ApplicationData.Current.LocalSettings.Values["zenteza_windows_version"] = "8.1.0.0";  //Win8.1
                            break;
                        default:
                            ApplicationData.Current.LocalSettings.Values["zenteza_windows_version"] = windowsVersion;
                            break;
                    }
                }

                // Read from settings rather than from the script result, so the cached value and a
                // freshly fetched one take the same path.
                UserAgent = (string)setting.Values["zenteza_user_agent"];

                // A snapshot taken at construction; it is not refreshed later unless a caller sets
                // FreeSpace.
                FreeSpace = await MiscUtils.GetFreeSpace(ApplicationData.Current.LocalFolder);
                done.SetResult(true);
            }).GetAwaiter().GetResult();

            var device = new EasClientDeviceInformation();

            Model = device.SystemProductName;
            Manufacturer = device.SystemManufacturer;
            OsName = device.OperatingSystem;

            // Only WWAN profiles with adapter type 243 or 244 and at least one network name count.
            // A later match overwrites an earlier one, and NetworkOperator stays null when none
            // matches.
            var connections = NetworkInformation.GetConnectionProfiles();
            foreach (ConnectionProfile profile in connections)
            {
                if (profile.IsWwanConnectionProfile)
                {
                    if (profile.NetworkAdapter.IanaInterfaceType == 243 ||
                        profile.NetworkAdapter.IanaInterfaceType == 244)
                    {
                        if (profile.GetNetworkNames().Count > 0)
                        {
                            NetworkOperator = profile.GetNetworkNames()[0];
                        }
                    }
                }
            }

            // Blocks until the UI-thread lambda has set every value it owns.
            done.Task.GetAwaiter().GetResult();
        }

        public ulong FreeSpace { get; set; }

        public string UserAgent { get; private set; }

        public double ScreenWidth { get; set; }
        public double ScreenHeight { get; set; }
        public string NetworkOperator { get; private set; }


        public string AdvertisingId
        {
            get
            {
                // Read from the system on every call, unlike DeviceId, which captures the id once.
                // The length check, MD5 fallback and dash grouping match DeviceId.AdvertisingId.
                string advertisingId = Windows.System.UserProfile.AdvertisingManager.AdvertisingId;
                string ifa = string.Empty;
                if (advertisingId == null || advertisingId.Length != 32)
                {
                    ifa = "this is fake ifa" + HardwareId;

                    ifa = MiscUtils.GetStringMD5(ifa);
                }
                else
                {
                    ifa = advertisingId;
                }

                ifa = ifa.Insert(8, "-");
                ifa = ifa.Insert(13, "-");
                ifa = ifa.Insert(18, "-");
                ifa = ifa.Insert(23, "-");

                return ifa.ToUpper();
            }
        }

        public bool AdTrackingEnabled
        {
            get
            {
                // True whenever the system returns a non-empty advertising id; AsUrlPost turns
                // this into lmt 0, or 1 when there is no id.
                var advertisingId = Windows.System.UserProfile.AdvertisingManager.AdvertisingId;

                return !String.IsNullOrEmpty(advertisingId);
            }
        }

        public ConfigConnectionType ConnectionType
        {
            get
            {
                // A missing internet profile gives OTHER. Ethernet (6) is grouped with Wi-Fi (71)
                // as WIFI, and every other adapter type gives OTHER.
                var connectionProfile = NetworkInformation.GetInternetConnectionProfile();

                if (connectionProfile == null)
                    return ConfigConnectionType.OTHER;
                else
                {
                    //WiFi=71 Ethernet=6
                    if (connectionProfile.NetworkAdapter.IanaInterfaceType == 71 || connectionProfile.NetworkAdapter.IanaInterfaceType == 6)
                        return ConfigConnectionType.WIFI;
                    else
                        return ConfigConnectionType.OTHER;
                }
            }
        }

        private ConnectionInfo ConnInfo
        {
            get
            {
                // Uses the same adapter test as ConnectionType for the wifi category. A WWAN
                // profile is labelled mobile with a data-class detail, and every other case falls
                // through to mobile with UNKNOWN.
                var connectionProfile = NetworkInformation.GetInternetConnectionProfile();

                if (connectionProfile != null)
                {
                    if (connectionProfile.NetworkAdapter.IanaInterfaceType == 71 || connectionProfile.NetworkAdapter.IanaInterfaceType == 6)
                        return new ConnectionInfo(Constants.CONNECTION_TYPE_WIFI, Constants.CONNECTION_WIFI);
                    else if (connectionProfile.IsWwanConnectionProfile)
                    {
                        string mode = Constants.CONNECTION_UNKNOWN;

                        // WwanDataClass is a flags enum; only a single class matches a case, and a
                        // combination of flags falls to the default.
                        switch(connectionProfile.WwanConnectionProfileDetails.GetCurrentDataClass())
                        {
                            case WwanDataClass.Edge:
                                mode = Constants.CONNECTION_EDGE;
                                break;
                            case WwanDataClass.Gprs:
                                mode = Constants.CONNECTION_GPRS;
                                break;
                            case WwanDataClass.Cdma1xEvdo:
                                mode = Constants.CONNECTION_EVDO;
                                break;
                            case WwanDataClass.Cdma1xEvdoRevA:
                                mode = Constants.CONNECTION_EVDOA;
                                break;
                            case WwanDataClass.Cdma1xRtt:
                                mode = Constants.CONNECTION_1XRTT;
                                break;
                            case WwanDataClass.Cdma1xEvdoRevB:
                                mode = Constants.CONNECTION_EVDOB;
                                break;
                            case WwanDataClass.CdmaUmb:
                                mode = Constants.CONNECTION_UMB;
                                break;
                            case WwanDataClass.Hsdpa:
                                mode = Constants.CONNECTION_HSDPA;
                                break;
                            case WwanDataClass.Hsupa:
                                mode = Constants.CONNECTION_HSUPA;
                                break;
                            case WwanDataClass.Umts:
                                mode = Constants.CONNECTION_UMTS;
                                break;
                            case WwanDataClass.LteAdvanced:
                                mode = Constants.CONNECTION_LTE;
                                break;
                            case WwanDataClass.Cdma3xRtt:
                                mode = Constants.CONNECTION_3XRTT;
                                break;
                            case WwanDataClass.Cdma1xEvdv:
                                mode = Constants.CONNECTION_EVDV;
                                break;
                            default:
                                mode = Constants.CONNECTION_UNKNOWN;
                                break;
                        }

                        return new ConnectionInfo(Constants.CONNECTION_TYPE_MOBILE, mode);
                    }
                }

                return new ConnectionInfo(Constants.CONNECTION_TYPE_MOBILE, Constants.CONNECTION_UNKNOWN);
            }
        }

        public string OsVersion {
            get {
                // Lazily reads the bucket the constructor stored; a value set through the setter
                // takes precedence and is never overwritten by the settings value.
                if (osVersion == null)
                    osVersion = ApplicationData.Current.LocalSettings.Values["zenteza_windows_version"].ToString();
                return osVersion;
            }
            set {
                osVersion = value;
            }
        }

        private string hardwareId;
        private string osVersion;

        public string HardwareId
        {
            get {
                // A null field means not yet computed. If the lookup throws and there is no
                // advertising id, the field stays null and the next read tries again.
                if (hardwareId == null)
                {
                    try
                    {
                        hardwareId = MiscUtils.getHardwareId();
                    }
                    catch(Exception)
                    {
                        // The raw advertising id, as in DeviceId: AdvertisingId itself reads HardwareId.
                        hardwareId = Windows.System.UserProfile.AdvertisingManager.AdvertisingId;
                    }

                }

                return hardwareId;
            }
        }
  
        private string GetVduid()
        {
            string result = "";

            // Returns an empty string when the setting is absent, so the request field is always
            // present.
            bool hasVduid = ApplicationData.Current.LocalSettings.Values.ContainsKey("zenteza_vduid");

            if (hasVduid)
            {
                result = (string)ApplicationData.Current.LocalSettings.Values["zenteza_vduid"];
            }

            return result;
        }

        public Dictionary<string,string> AsUrlPost()
        {
            var conn = ConnInfo;
            // Empty results from the battery helpers are replaced by fixed defaults: state
            // NotPresent, saver 0, level -1.
            string batteryState = MiscUtils.GetBatteryState();
            if (batteryState.Equals("")) {
                batteryState = "NotPresent";
            }

            string batteryOptimizationState = MiscUtils.IsBatterySaverEnabled();
            if (batteryOptimizationState.Equals("")) {
                batteryOptimizationState = "0";
            }
            

            string batteryLevel = MiscUtils.GetBatteryLevel();
            if (batteryLevel.Equals("")) {
                batteryLevel = "-1";
            }

            // Limited ad tracking is 1 unless an advertising id is present.
            string limitedAdTracking = "1";
            if (AdTrackingEnabled) {
                limitedAdTracking = "0";
            }

            var map = new Dictionary<string, string>();
            map.Add("device[osv]", OsVersion);
            map.Add("device[carrier]", NetworkOperator);
            map.Add("device[os]", "windows");
            // The screen sizes were rounded in the constructor, so they print as whole numbers
            // such as 1920. Dictionary.Add throws on a repeated key, so each key here must stay
            // distinct.
            map.Add("device[h]", ScreenHeight.ToString());
            map.Add("device[w]", ScreenWidth.ToString());
            map.Add("device[ua]", UserAgent);
            map.Add("device[model]", Model);
            map.Add("device[ifa]", AdvertisingId);
            map.Add("device[lmt]", limitedAdTracking);
            map.Add("device[make]", Manufacturer);


            // Name gives the full culture tag, for example en-US, and TwoLetterISOLanguageName
            // below gives just the language, en.
            map.Add("device[ext][zenteza][windows][locale]", CultureInfo.CurrentCulture.Name);
            map.Add("device[ext][zenteza][windows][vduid]", GetVduid());
            map.Add("device[ext][zenteza][windows][msaid]", AdvertisingId);
            map.Add("device[ext][zenteza][windows][ashwid]", HardwareId);
            map.Add("device[ext][zenteza][windows][language]", CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
            map.Add("device[ext][zenteza][windows][connection_type]", conn.Type);
            map.Add("device[ext][zenteza][windows][battery_state]", batteryState);
            map.Add("device[ext][zenteza][windows][battery_saver_enabled]", batteryOptimizationState);
            map.Add("device[ext][zenteza][windows][battery_level]", batteryLevel);
            map.Add("device[ext][zenteza][windows][storage_bytes_available]", FreeSpace.ToString());
            map.Add("device[ext][zenteza][windows][time_zone]", MiscUtils.GetCurrentCLDRTimeZone());
            map.Add("device[ext][zenteza][windows][os_name]", OsName);

            return map;

        }
        /// <summary>
        /// Model, maker and OS name are set once, in the constructor.
        /// </summary>
        public string Model { get; private set; }
        public string Manufacturer { get; private set; }
        public string OsName
        {
            get;
            private set;
        }

        public bool SoundEnabled
        {
            get
            {
                // Any non-zero volume, even 0.01, counts as sound enabled.
                return Volume != 0;
            }
        }
     }
}
