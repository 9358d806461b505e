/*
 * Holds the services of one namespace behind IEnvironment: flags kept in local application
 * settings, a database opened once under the namespace's local folder, ad managers keyed by
 * placement, device facts built on first use, and the server config with endpoint defaults.
 * NameSpace must be set before the database is first opened, because DbFolder is built from it.
 * DiagnosticLog turns each entry into text, writes it to debug output and calls the handlers in
 * the environment's Diagnostic table. LocationManager gives no position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Devices.Geolocation;
using Windows.Storage;
using Windows.UI.Xaml;
using DraleRel.adplay;
using WINRTDB;

namespace DraleRel
{
    /// <summary>
    /// The services of one namespace of the library: its settings, database, network queue, ad
    /// managers, device facts, player and log. It hands on the application's suspend and resume.
    /// </summary>
    internal sealed class StandardEnvironment : IEnvironment
    {
        private readonly object objectLock = new object();
        /// <summary>
        /// Lazy in its default thread-safe mode, so only one DeviceInfo is made even when first
        /// reads race.
        /// </summary>
        private readonly Lazy<IDeviceInfo> deviceInfo = new Lazy<IDeviceInfo>(() => new DeviceInfo());
        /// <summary>
        /// Set once by GetDbSafeAsync and then kept, whether the task is running, finished or
        /// faulted.
        /// </summary>
        private Task<DbInstance> db;
        private ISharedConfig config;

        public StandardEnvironment()
        {
            // Outside a running XAML application nothing is subscribed, so Suspending and Resuming
            // never fire.
            if (Application.Current != null)
            {
                Application.Current.Suspending += (s, e) => Suspending?.Invoke(this, e);
                Application.Current.Resuming += (s, e) => Resuming?.Invoke(this, EventArgs.Empty);
            }
        }

        public EventRegistrationTokenTable<EventHandler<DiagnosticLogEvent>> Diagnostic { get; } = new EventRegistrationTokenTable<EventHandler<DiagnosticLogEvent>>();

        public event EventHandler<SuspendingEventArgs> Suspending;

        public event EventHandler<EventArgs> Resuming;

        public string NameSpace { get; set; }

        public NetworkManager NetworkManager { get; set; }

        /// <summary>
        /// Keyed by placement alone, so ns and endpoint do not tell managers apart.
        /// </summary>
        public Dictionary<string, AdManager> AdManagers { get; set; } = new Dictionary<string, AdManager>();

        public void CreateAdManagers(string ns, string endpoint, params string[] placements)
        {
            CreateAdManagers(ns, endpoint, AdManager.AdFetchMode.None, placements);
        }

        public void CreateAdManagers(string ns, string endpoint, AdManager.AdFetchMode mode, params string[] placements)
        {
            // The results are ignored: a repeated placement, or one that already has a manager, is
            // skipped silently.
            foreach (var p in placements)
                CreateAdManager(ns, endpoint, mode, p);
        }

        public bool CreateAdManager(string ns, string endpoint, AdManager.AdFetchMode mode, string placement)
        {
            lock (objectLock)
            {
                // The first manager made for a placement stays; a later request returns false and
                // changes nothing.
                if (AdManagers.ContainsKey(placement))
                    return false;
                AdManagers[placement] = new AdManager(ns, endpoint, mode, placement);
                return true;
            }
        }

        private string DbFolder => Path.Combine(ApplicationData.Current.LocalFolder.Path, NameSpace, "db");

        /// <summary>
        /// The database; on a clean start (IsFatal) it starts empty, and an unreadable one is replaced by an empty one.
        /// </summary>
        public Task<DbInstance> GetDbSafeAsync()
        {
            // The lock makes the check and the assignment one step, so racing first callers share
            // one task while the work runs on the thread pool. A faulted task stays stored, and
            // later calls get the same exception.
            lock (objectLock)
                return db ?? (db = Task.Run(() =>
                {
                    // A requested clean start removes the whole db folder before opening, so the
                    // instance starts with no tables.
                    if (IsFatal && Directory.Exists(DbFolder))
                        Directory.Delete(DbFolder, true);
                    IsFatal = false;
                    // NeedCleanup compares against this value, so it reads false once this has
                    // run, until the assembly version changes.
                    ApplicationData.Current.LocalSettings.Values["zenteza_sdk_version"] = SDKVersion;
                    return new DbInstance(DbFolder);
                }));
        }

        public DbTable<T> GetTableSafe<T>(string placement = "", bool rethrow = false) where T : DBEntity
        {
            // Blocks until the open finishes; a failed open rethrows here as AggregateException,
            // outside the try.
            var instance = GetDbSafeAsync().Result;
            try
            {
                // The table name is T's name plus placement: a type Item with placement "p1" gives
                // "Itemp1", while the default "" gives one table per type.
                return instance.Table<T>(typeof(T).Name + placement, row => RowKey(row));
            }
            catch (Exception e)
            {
                GetLogger<StandardEnvironment>().Error($"Table {typeof(T).Name} is unreadable, starting it empty", e);
                if (rethrow)
                    throw;
                // In that example this removes DbFolder/Itemp1.json, so the retry opens an empty
                // table; a second failure is not caught.
                File.Delete(Path.Combine(DbFolder, typeof(T).Name + placement + ".json"));
                return instance.Table<T>(typeof(T).Name + placement, row => RowKey(row));
            }
        }

        /// <summary>
        /// Strings, primitives and null stay as they are; other keys, such as a Guid, are stored as
        /// their ToString text.
        /// </summary>
        private static object RowKey(DBEntity row) => utils.MiscUtils.ToPrimitiveType(row.GetPrimaryKey());

        /// <summary>
        /// A new player for each ad.
        /// </summary>
        public IAdViewPlay AdPlayer => new AdPlayer();

        /// <summary>
        /// Made on first use: its constructor waits for work on the UI thread.
        /// </summary>
        public IDeviceInfo DeviceInfo => deviceInfo.Value;

        public IDeviceId DeviceId { get; } = new DeviceId();

        public bool IsFirstStart
        {
            // Only a stored false means this is not a first start: with nothing stored the value
            // reads null, which counts as a first start.
            get { return !false.Equals(ApplicationData.Current.LocalSettings.Values["zenteza_first_start"]); }
            set { ApplicationData.Current.LocalSettings.Values["zenteza_first_start"] = value; }
        }

        /// <summary>
        /// True when the library of an earlier run was another version.
        /// </summary>
        public bool NeedCleanup => ApplicationData.Current.LocalSettings.Values.ContainsKey("zenteza_sdk_version") && !SDKVersion.Equals(ApplicationData.Current.LocalSettings.Values["zenteza_sdk_version"]);

        /// <summary>
        /// Asks for a clean start: the next database opened starts empty.
        /// </summary>
        public bool IsFatal
        {
            // Only a stored true counts; a missing key reads false.
            get { return true.Equals(ApplicationData.Current.LocalSettings.Values["zenteza_fatal"]); }
            set { ApplicationData.Current.LocalSettings.Values["zenteza_fatal"] = value; }
        }

        public string SDKVersion => GetType().Assembly.GetName().Version.ToString();

        public string PluginName { get; set; }

        public string EndPoint { get; set; }

        public string[] Placements { get; set; }

        public NetworkRequest NetworkRequest => SetPlatformUserAgent(new NetworkRequest());

        /// <summary>
        /// The server's config once one applied; before that, the endpoints under EndPoint.
        /// </summary>
        public ISharedConfig Config
        {
            get
            {
                // Until a config is set, each read builds a new object, so edits made to it are
                // lost. Only the four endpoints and a one-hour delay are filled: EndPoint "E"
                // gives "E/ads", while placements stay null and streaming stays off. Setting null
                // brings these defaults back.
                return config ?? new SharedConfig
                {
                    EndpointNew = EndPoint + "/new",
                    EndpointAds = EndPoint + "/ads",
                    EndpointWillPlayAd = EndPoint + "/will_play_ad",
                    EndpointReportAd = EndPoint + "/report_ad",
                    ConfigUpdateDelay = TimeSpan.FromHours(1)
                };
            }
            set { config = value; }
        }

        public IDiagnosticLog GetLogger<T>() => new DiagnosticLog(typeof(T), this);

        public TimeSpan DelayForBackoff { get; set; } = TimeSpan.FromSeconds(60);

        public TimeSpan DelayForSoftError { get; set; } = TimeSpan.FromSeconds(5);

        public TimeSpan DelayForHardError { get; set; } = TimeSpan.FromMinutes(5);

        public int RetryAttemptsImportant { get; set; } = 5;

        public int RetryAttemptsNormal { get; set; } = 3;

        public int RetryAttemptCritical { get; set; } = 10;

        public int MaxEventsInReportAd { get; set; } = 100;

        public TimeSpan LocationUpdateDelay { get; set; } = TimeSpan.FromMinutes(15);

        public bool IsMobileDevice => false;

        public NetworkRequest SetPlatformUserAgent(NetworkRequest original)
        {
            original.UserAgent = DeviceInfo.UserAgent;
            return original;
        }

        public ILocationManager LocationManager { get; } = new LocationManager();

        public void Dispose()
        {
            // Flushes only a database whose open has already finished; an open that is still
            // running is not waited for.
            if (db != null && db.IsCompleted)
                db.Result.Flush();
        }
    }

    /// <summary>
    /// The log of a type: each entry is raised as the environment's Diagnostic event. Values are
    /// joined, or put into a first value that is a format with {0}.
    /// </summary>
    internal sealed class DiagnosticLog : IDiagnosticLog
    {
        private readonly Type source;
        private readonly IEnvironment environment;

        public DiagnosticLog(Type source, IEnvironment environment)
        {
            this.source = source;
            this.environment = environment;
        }

        private void Log(LogLevel level, object[] values)
        {
            // The format branch needs two or more values and a first value that is a string
            // containing "{0}": Info("Ad {0} in {1} ms", "a1", 40) gives "Ad a1 in 40 ms",
            // formatted in the current culture. Otherwise the values are joined with ": " in the
            // invariant culture, an exception as its type name and message, so Error("Load
            // failed", e) gives "Load failed: IOException <message>". A null value gives "". A
            // "{1}" with only one extra value throws FormatException.
            var text = values.Length > 1 && values[0] is string && ((string)values[0]).Contains("{0}")
                ? string.Format((string)values[0], values.Skip(1).ToArray())
                : string.Join(": ", values.Select(v => v is Exception ? ((Exception)v).GetType().Name + " " + ((Exception)v).Message : Convert.ToString(v, CultureInfo.InvariantCulture)));
            System.Diagnostics.Debug.WriteLine($"DraleRel {level} {source.Name}: {text}");
            // Handlers run synchronously on the logging thread; one that throws stops the rest,
            // and its exception reaches the code that logged.
            var handlers = environment.Diagnostic.InvocationList;
            if (handlers != null)
                handlers(this, new DiagnosticLogEvent(level, source, text));
        }

        public void Trace(params object[] values) => Log(LogLevel.Trace, values);
        public void Debug(params object[] values) => Log(LogLevel.Debug, values);
        public void Info(params object[] values) => Log(LogLevel.Info, values);
        public void Warn(params object[] values) => Log(LogLevel.Warn, values);
        public void Error(params object[] values) => Log(LogLevel.Error, values);
        public void Fatal(params object[] values) => Log(LogLevel.Fatal, values);
    }

    /// <summary>
    /// The device's position. This machine has no location device, so there is none.
    /// </summary>
    internal sealed class LocationManager : ILocationManager
    {
        public Geocoordinate Location => null;

        public bool IsLocationAvailable => Location != null;

        /// <summary>
        /// The map stays empty while IsLocationAvailable is false; numbers use the invariant
        /// culture, so the decimal mark is always a point.
        /// </summary>
        public Dictionary<string, string> AsUrlPost()
        {
            var map = new Dictionary<string, string>();
            if (IsLocationAvailable)
            {
                map.Add("device[geo][lat]", Location.Latitude.ToString(CultureInfo.InvariantCulture));
                map.Add("device[geo][lon]", Location.Longitude.ToString(CultureInfo.InvariantCulture));
                map.Add("device[geo][accuracy]", Location.Accuracy.ToString(CultureInfo.InvariantCulture));
            }
            return map;
        }
    }
}
