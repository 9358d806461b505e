/*
 * Shared context that gives components their common services: database access, networking, ad
 * managers, ad player, device, identity and location info, config and per-type loggers. It also
 * holds retry counts and delays for backoff and errors, and raises the app's suspend and resume
 * events.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using DraleRel.adplay;
using WINRTDB;

namespace DraleRel
{
    internal interface IEnvironment
    {
        /// <summary>
        /// Diagnostic log handlers are kept in this WinRT token table, which returns a token for
        /// each handler that is added and removes a handler by that token.
        /// </summary>
        EventRegistrationTokenTable<EventHandler<DiagnosticLogEvent>> Diagnostic { get; }

        event EventHandler<SuspendingEventArgs> Suspending;

        event EventHandler<EventArgs> Resuming;

        string NameSpace { get; set; }

        NetworkManager NetworkManager { get; set; }

        Dictionary<string, AdManager> AdManagers { get; set; }

        void CreateAdManagers(string ns, string endpoint, params string[] placements);

        void CreateAdManagers(string ns, string endpoint, AdManager.AdFetchMode mode, params string[] placements);

        bool CreateAdManager(string ns, string endpoint, AdManager.AdFetchMode mode, string placement);
         
        Task<WINRTDB.DbInstance> GetDbSafeAsync();

        /// <summary>
        /// The placement argument defaults to empty and rethrow defaults to false; T must implement
        /// DBEntity, which supplies primary keys and index values.
        /// </summary>
        DbTable<T> GetTableSafe<T>(string placement = "", bool rethrow = false) where T : DBEntity;

        IAdViewPlay AdPlayer { get; }

        IDeviceInfo DeviceInfo { get; }

        IDeviceId DeviceId { get; }

        bool IsFirstStart { get; set; }

        bool NeedCleanup { get; }

        bool IsFatal { get; set; }

        string SDKVersion { get; }

        string PluginName { get; set; }

        string EndPoint { get; set; }

        string[] Placements { get; set; }

        NetworkRequest NetworkRequest { get; }

        ISharedConfig Config { get; set; }

        IDiagnosticLog GetLogger<T>();

        TimeSpan DelayForBackoff { get; set; }

        TimeSpan DelayForSoftError { get; set; }

        TimeSpan DelayForHardError { get; set; }

        int RetryAttemptsImportant { get; set; }

        int RetryAttemptsNormal { get; set; }

        int RetryAttemptCritical { get; set; }

        int MaxEventsInReportAd { get; set; }

        TimeSpan LocationUpdateDelay { get; set; }

        bool IsMobileDevice { get; }

        /// <summary>
        /// Takes a request and returns one that carries the platform user agent, so callers should
        /// use the returned request.
        /// </summary>
        NetworkRequest SetPlatformUserAgent(NetworkRequest original);

        ILocationManager LocationManager { get; }

        /// <summary>
        /// Dispose is declared here directly, so IEnvironment does not extend IDisposable and
        /// cannot be used in a using statement.
        /// </summary>
        void Dispose();
    }
}
