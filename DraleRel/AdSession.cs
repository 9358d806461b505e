/*
 * Holds the record of one ad session and is serialized through data contracts. It stores the
 * placement and user, timing, each play's duration and start time, errors, clicks and user
 * actions, along with a JSON copy of the ad data. Whether the view counts as completed comes
 * either from a stored flag or from the longest play measured against the ad's length. The primary
 * key is the string Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using DraleRel.utils;

namespace DraleRel
{
    [DataContract]
    class AdSession : DBEntity
    {
        /// <summary>
        /// A fresh GUID string is created for each instance, and GetPrimaryKey turns it into the
        /// key.
        /// </summary>
        [DataMember] public string Id { get; set; } = Guid.NewGuid().ToString();
        [DataMember] public string Placement { get; set; }
        [DataMember] public string User { get; set; }
        /// <summary>
        /// TimeSpan.MinValue means the length is unknown, and IsCompletedView then does not compute
        /// a ratio.
        /// </summary>
        [DataMember] public TimeSpan AdDuration { get; set; } = TimeSpan.MinValue;
        [DataMember] public string AdType { get; set; } = Constants.AD_TYPE_LEGACY;
        [DataMember] public DateTime StartTime { get; set; } = DateTime.Now;
        [DataMember] public DateTime EndTime { get; set; } = DateTime.Now;
        [DataMember] public List<TimeSpan> PlaysDuration { get; set; } = new List<TimeSpan>();
        [DataMember] public List<DateTime> PlaysStart { get; set; } = new List<DateTime>();
        [DataMember] public List<string> ErrorList { get; set; } = new List<string>();
        [DataMember] public List<string> Clicks { get; set; } = new List<string>();
        [DataMember] [Obsolete] public Dictionary<string, string> ExtraInfo { get; set; } = new Dictionary<string, string>();
        //First key UserActionCodes,data key, value pair
        [DataMember] public Dictionary<int, Dictionary<DateTime, KeyValuePair<string, string>>> UserActions { get; set; } = new Dictionary<int, Dictionary<DateTime, KeyValuePair<string, string>>>();
        /// <summary>
        /// The backing flag is itself a data member, so a completion set from outside survives
        /// serialization, while the ratio computed by the getter is never stored.
        /// </summary>
        [DataMember] private bool isCompletedView = false;
        [DataMember]
        public bool Incentivized { get; set; } = false;
        //This is a JSON dump of the adData
        [DataMember]
        public string AdData { get; set; }

        [DataMember]
        public DateTime DownloadClicked { get; set; } = DateTime.Now;
        [DataMember]
        public TimeSpan ReadyIn { get; set; } = TimeSpan.FromMilliseconds(0);
        public bool IsCompletedView
        {
            get
            {
                // When the flag is false, the longest play is divided by the ad length. For
                // example, 25s out of 30s gives 0.833, which counts as completed, while 24s out of
                // 30s gives 0.8, which is not greater than the threshold and so does not.
                if(!isCompletedView) 
                 {
                    //You may already set it
                    if (PlaysDuration.Count > 0 && AdDuration != TimeSpan.MinValue)
                        return PlaysDuration.Max().TotalMilliseconds/AdDuration.TotalMilliseconds > 0.8f;
                    else
                        return false;
                 }
                 else
                 {
                    return true;
                 }
            }
            set
            {
                // Setting false does not force the result to false, because the getter then falls
                // back to the ratio.
                isCompletedView = value;
            }
        }
        public AdSession(string placement = null)
        {
            if (placement != null)
            {
                this.Placement = placement;
            }
        }
        public object[] GetIndex(string name)
        {
            // Every call throws NotImplementedException.
            throw new NotImplementedException("Index is not implemented");
        }
        public object GetPrimaryKey()
        {
            // The key is derived from Id through MiscUtils.ToPrimitiveType.
            return MiscUtils.ToPrimitiveType(this.Id);
        }
    }
}
