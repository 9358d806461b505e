/*
 * Static helpers for three jobs. The first is reading device facts: a hardware id hash, the OS
 * version, free space, battery, time zone and connection type. The second is running work on the
 * current window's dispatcher and reading or swapping the window's content. The third is handling
 * request data: the JSON helpers parse ads replies and read typed fields, and the form builders
 * flatten placements and an ad session into key/value maps. The report builder takes device fields
 * from the namespace's environment in InstanceManager and merges maps so that later keys overwrite
 * earlier ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Devices.Power;
using Windows.Networking.Connectivity;
using Windows.Storage;
using Windows.UI.Core;
using Windows.UI.Xaml;

namespace DraleRel.utils
{
    internal enum ConnectionType
    {
        None,
        Ethernet,
        Wifi,
        Cellular,
        Other
    }

    internal static class MiscUtils
    {
        /// <summary>
        /// Where this machine's id is kept: the first file, else the second; a machine may have neither.
        /// </summary>
        internal static string[] MachineIdFiles = { "/etc/machine-id", "/var/lib/dbus/machine-id" };

        /// <summary>
        /// This machine's id (MD5 of its machine-id); throws when it has none.
        /// </summary>
        public static string getHardwareId()
        {
            // The second file is read without a check; the text is trimmed so a trailing newline
            // does not change the hash.
            return GetStringMD5(File.ReadAllText(File.Exists(MachineIdFiles[0]) ? MachineIdFiles[0] : MachineIdFiles[1]).Trim());
        }

        /// <summary>
        /// 32 lowercase hex digits.
        /// </summary>
        public static string GetStringMD5(string s)
        {
            // ToHexString returns uppercase digits, hence the lowering.
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
        }

        public static object ToPrimitiveType(object o)
        {
            // CLR primitive types such as int, bool and double pass through; other values, for
            // example a Guid, a decimal or a DateTime, become their ToString text.
            return o == null || o is string || o.GetType().IsPrimitive ? o : o.ToString();
        }

        /// <summary>
        /// Runs the work through the window's dispatcher; the task completes when the work has finished.
        /// </summary>
        public static async Task ExecuteTaskInUIThreadAsync(Func<Task> work)
        {
            // The dispatcher takes a void handler, so RunAsync counts an async lambda as done at
            // its first await; this source carries the real end of the work, and any exception it
            // throws, back to the caller.
            var done = new TaskCompletionSource<bool>();
            await Window.Current.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
            {
                try
                {
                    await work();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    // Without this, the exception would escape the async void handler on the UI
                    // thread instead of reaching the caller.
                    done.SetException(e);
                }
            });
            await done.Task;
        }

        public static Task ExecuteActionInUIThreadAsync(Action work)
        {
            return Window.Current.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => work()).AsTask();
        }

        /// <summary>
        /// The Windows version, "" on another system.
        /// </summary>
        public static Task<string> GetWindowsVersionAsync()
        {
            return Task.FromResult(OperatingSystem.IsWindows() ? Environment.OSVersion.Version.ToString() : "");
        }

        public static Task<ulong> GetFreeSpace(StorageFolder folder)
        {
            return Task.FromResult((ulong)new DriveInfo(folder.Path).AvailableFreeSpace);
        }

        public static string GetBatteryState()
        {
            // Gives the status name, for example "Charging", or "NotPresent" when there is no
            // battery.
            return Battery.AggregateBattery.GetReport().Status.ToString();
        }

        /// <summary>
        /// Unknown here: "".
        /// </summary>
        public static string IsBatterySaverEnabled()
        {
            return "";
        }

        public static string GetBatteryLevel()
        {
            var report = Battery.AggregateBattery.GetReport();
            // Needs a known, non-zero full capacity and a known remaining capacity, else it
            // returns ""; a null full capacity fails the > 0 test. For example, 30000 of 60000 mWh
            // gives "0.5".
            if (report.FullChargeCapacityInMilliwattHours > 0 && report.RemainingCapacityInMilliwattHours != null)
                return ((double)report.RemainingCapacityInMilliwattHours.Value / report.FullChargeCapacityInMilliwattHours.Value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            return "";
        }

        public static string GetCurrentCLDRTimeZone()
        {
            // On Windows the id is a Windows zone id, for example "W. Europe Standard Time", which
            // converts to "Europe/Berlin". When no conversion exists, as for an id that is already
            // an IANA one, the id is returned unchanged.
            string id = TimeZoneInfo.Local.Id, iana;
            return TimeZoneInfo.TryConvertWindowsIdToIanaId(id, out iana) ? iana : id;
        }

        public static ConnectionType GetConnectionType()
        {
            var profile = NetworkInformation.GetInternetConnectionProfile();
            if (profile == null)
                return ConnectionType.None;
            // Checked before the adapter type, so mobile broadband is Cellular whatever its
            // adapter reports.
            if (profile.IsWwanConnectionProfile)
                return ConnectionType.Cellular;
            // These are IANA interface types: 71 is IEEE 802.11 wireless and 6 is Ethernet; any
            // other value gives Other.
            switch (profile.NetworkAdapter.IanaInterfaceType)
            {
                case 71: return ConnectionType.Wifi;
                case 6: return ConnectionType.Ethernet;
                default: return ConnectionType.Other;
            }
        }

        /// <summary>
        /// What the window shows.
        /// </summary>
        public static UIElement CurrentContent
        {
            get { return Window.Current.Content; }
            // The replaced element is not kept here; a caller that wants it back must store it
            // first.
            set { Window.Current.Content = value; }
        }

        /// <summary>
        /// The ads of an ads reply ({"ads": [ad, ...]}) by ad id.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, JsonObject>> GetAds(string body)
        {
            // Runs only when the result is enumerated, so a body that is not a JSON object throws
            // on the first MoveNext rather than at the call. A missing "ads" array yields nothing.
            var ads = JsonValue.Parse(body).GetObject().GetNamedArray("ads", new JsonArray());
            // The key is the ad's "id"; a JSON null id gives a null key, and ads with duplicate
            // ids are all yielded in array order.
            for (uint i = 0; i < ads.Count; i++)
                yield return new KeyValuePair<string, JsonObject>(ads.GetObjectAt(i).GetNamedValue<string>("id"), ads.GetObjectAt(i));
        }

        /// <summary>
        /// The placements as a JSON array under request[placements].
        /// </summary>
        public static Dictionary<string, string> AddRequestPlacements(string[] placements)
        {
            var array = new JsonArray();
            foreach (var p in placements)
                array.Add(JsonValue.CreateStringValue(p));
            // Gives one form field holding JSON text: {"a","b"} gives ["a","b"], and no placements
            // give "[]".
            return new Dictionary<string, string> { { "request[placements]", array.Stringify() } };
        }

        /// <summary>
        /// Reads only bool, double or string. Any other T, for example int, fails the cast with
        /// InvalidCastException, and a JSON value of the wrong kind throws from its getter.
        /// </summary>
        public static T GetNamedValue<T>(this JsonObject o, string name)
        {
            var v = o.GetNamedValue(name);
            if (typeof(T) == typeof(bool))
                return (T)(object)v.GetBoolean();
            if (typeof(T) == typeof(double))
                return (T)(object)v.GetNumber();
            // A JSON null yields null only on this string path.
            return (T)(object)(v.ValueType == JsonValueType.Null ? null : v.GetString());
        }

        public static bool TryGetNamedValue<T>(this JsonObject o, string name, out T value)
        {
            try
            {
                // Any failure, including an unsupported T, is reported as false with default(T).
                value = o.GetNamedValue<T>(name);
                return true;
            }
            catch (Exception)
            {
                value = default(T);
                return false;
            }
        }

        public static void Merge(this Dictionary<string, string> target, Dictionary<string, string> source)
        {
            // Overwrites existing keys, so the last merged map wins.
            foreach (var kv in source)
                target[kv.Key] = kv.Value;
        }

        /// <summary>
        /// The report_ad request's fields: app, device (and location) and the session.
        /// </summary>
        public static Dictionary<string, string> CreateAdReportData(this AdSession session, string ns, ILocationManager locationManager)
        {
            var env = InstanceManager.Environments[ns];
            var data = new Dictionary<string, string>();
            data.Merge(env.DeviceId.AsUrlPost());
            data.Merge(env.DeviceInfo.AsUrlPost());
            // Location fields are added only when a position exists.
            if (locationManager.IsLocationAvailable)
                data.Merge(locationManager.AsUrlPost());
            var plays = new JsonArray();
            // One entry per start time; a start without a matching duration gets 0, so two starts
            // and one duration give durations [d0, 0].
            for (int i = 0; i < session.PlaysStart.Count; i++)
            {
                var play = new JsonObject();
                play.Add("start", JsonValue.CreateNumberValue(ToUnixMs(session.PlaysStart[i])));
                play.Add("duration", JsonValue.CreateNumberValue(i < session.PlaysDuration.Count ? session.PlaysDuration[i].TotalMilliseconds : 0));
                plays.Add(play);
            }
            var actions = new JsonArray();
            // Each timed action becomes one object whose third field is named by its pair's key:
            // code 3 with ("url", "x") gives {"code":3,"time":<ms>,"url":"x"}.
            foreach (var codeActions in session.UserActions)
                foreach (var timedAction in codeActions.Value)
                {
                    var action = new JsonObject();
                    action.Add("code", JsonValue.CreateNumberValue(codeActions.Key));
                    action.Add("time", JsonValue.CreateNumberValue(ToUnixMs(timedAction.Key)));
                    action.Add(timedAction.Value.Key, JsonValue.CreateStringValue(timedAction.Value.Value));
                    actions.Add(action);
                }
            // These fields are set after the merges, so they overwrite any device key of the same
            // name.
            data["request[ad_report][id]"] = session.Id;
            data["request[ad_report][placement]"] = session.Placement;
            data["request[ad_report][user]"] = session.User;
            data["request[ad_report][ad_type]"] = session.AdType;
            // TimeSpan.MinValue is sent as -1; any other duration is sent in milliseconds, so 1.5
            // s gives "1500".
            data["request[ad_report][ad_duration]"] = (session.AdDuration == TimeSpan.MinValue ? -1 : session.AdDuration.TotalMilliseconds).ToString(System.Globalization.CultureInfo.InvariantCulture);
            data["request[ad_report][start_time]"] = ToUnixMs(session.StartTime).ToString();
            data["request[ad_report][end_time]"] = ToUnixMs(session.EndTime).ToString();
            data["request[ad_report][plays]"] = plays.Stringify();
            data["request[ad_report][errors]"] = ToJsonArray(session.ErrorList);
            data["request[ad_report][clicks]"] = ToJsonArray(session.Clicks);
            data["request[ad_report][user_actions]"] = actions.Stringify();
            data["request[ad_report][incentivized]"] = session.Incentivized ? Constants.APIPARAM_TRUE : Constants.APIPARAM_FALSE;
            data["request[ad_report][completed_view]"] = session.IsCompletedView ? Constants.APIPARAM_TRUE : Constants.APIPARAM_FALSE;
            data["request[ad_report][ad_data]"] = session.AdData;
            data["request[ad_report][download_clicked]"] = ToUnixMs(session.DownloadClicked).ToString();
            // Truncated: 1234.9 ms gives "1234".
            data["request[ad_report][ready_in]"] = ((long)session.ReadyIn.TotalMilliseconds).ToString();
            return data;
        }

        private static long ToUnixMs(DateTime t)
        {
            // The offset comes from the value's Kind: Utc uses zero, while Local and Unspecified
            // use the local zone's offset, so a local 12:00 and a UTC 12:00 give different
            // numbers.
            return new DateTimeOffset(t).ToUnixTimeMilliseconds();
        }

        private static string ToJsonArray(IEnumerable<string> values)
        {
            var array = new JsonArray();
            foreach (var v in values)
                array.Add(JsonValue.CreateStringValue(v));
            return array.Stringify();
        }
    }
}
