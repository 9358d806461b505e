/*
 * Supplies app and device identifiers for ad requests: a hardware id, the app version and entry
 * class name, and an advertising id formatted like a GUID. The hardware id, version and name are
 * computed on first read and cached in fields. The formatted advertising id is rebuilt on each
 * read from the raw id captured when the object is created. AsUrlPost and AsQuery pack these
 * values into key-value maps for a form body and a query string.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Windows.ApplicationModel;
using Windows.System.UserProfile;
using Windows.UI.Xaml;
using DraleRel.utils;

namespace DraleRel
{
    class DeviceId : IDeviceId
    {
        private string hardwareId;

        public string HardwareId
        {
            get
            {
                // A null field means not yet computed. If the lookup throws, the raw advertising
                // id stands in; when that is null too, the field stays null and the next read
                // tries again.
                if (hardwareId == null)
                {
                    try
                    {
                        hardwareId = MiscUtils.getHardwareId();
                    }
                    catch (Exception)
                    {
                        hardwareId = advertisingId;
                    }

                }
                return hardwareId;
            }
        }

        private string packageName;
        private string appVersion;
        /// <summary>
        /// Read once as the object is built, so this instance does not see later changes to the
        /// system advertising id.
        /// </summary>
        private string advertisingId = AdvertisingManager.AdvertisingId;

        public string AppVersion
        {
            get
            {
                if (appVersion == null)
                {
                    appVersion = string.Format("{0}.{1}.{2}", Package.Current.Id.Version.Major, Package.Current.Id.Version.Minor, Package.Current.Id.Version.Build);
                }
                return appVersion;
            }
        }

        public string PackageName
        {
            get
            {
                if (packageName == null)
                {
                    try
                    {
                        packageName = Application.Current.GetType().FullName;
                    }
                    catch (Exception)
                    {
                        packageName = "invalid package name";
                    }
                }

                // The raw type name is cached, but URL-encoding runs on every read, so the result
                // can go straight into a form or query.
                return WebUtility.UrlEncode(packageName);
            }
        }

        public string AdvertisingId
        {
            get
            {
                string ifa = string.Empty;
                // A raw id of any length other than 32, or none at all, is replaced by an MD5 of a
                // fixed prefix plus HardwareId, so the id stays tied to this device.
                if (advertisingId == null || advertisingId.Length != 32)
                {
                     ifa = "this is fake ifa" + HardwareId;

                    ifa = MiscUtils.GetStringMD5(ifa);
                }
                else
                {
                    ifa = advertisingId;
                }

                // For a 32-character value these inserts give the 8-4-4-4-12 grouping, 36
                // characters in all, because each index counts the dashes already added. The
                // result is then upper-cased.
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
                // Tests the raw advertising id: the formatted value is never empty, as a fake id
                // takes the place of one the user turned off.
                return !string.IsNullOrEmpty(advertisingId);
            }
        }
        
        /// <summary>
        /// Form-body fields for the app: publisher id, URL-encoded package name and version.
        /// </summary>
        public Dictionary<string, string> AsUrlPost()
        {
            var map = new Dictionary<string, string>();
            map.Add("app[id]", PublisherId);
            map.Add("app[bundle]", PackageName);
            map.Add("app[ver]", AppVersion);
            return map;
        }

        /// <summary>
        /// Query-string fields: publisher id and the formatted advertising id.
        /// </summary>
        public Dictionary<string, string> AsQuery()
        {
            var map = new Dictionary<string, string>();
            map.Add("app_id", PublisherId);
            map.Add("ifa", AdvertisingId);
            return map;
        }

        /// <summary>
        /// Holds zentezaTest until a caller sets a publisher id.
        /// </summary>
        public string PublisherId { get; set; } = "zentezaTest";
    }
}
