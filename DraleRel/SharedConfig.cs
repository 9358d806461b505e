using System;

namespace DraleRel
{
    /// <summary>
    /// The settings the ad server's config gives.
    /// </summary>
    internal sealed class SharedConfig : ISharedConfig
    {
        public ConfigConnectionType StreamingConnection { get; set; }
        public TimeSpan ConfigUpdateDelay { get; set; }
        public TimeSpan StreamingReplyWait { get; set; }
        public TimeSpan StreamingBufferWait { get; set; }
        public bool EnableStreaming { get; set; }
        public Placement[] Placements { get; set; }
        public bool ExceptionReporting { get; set; }
        public string EndpointNew { get; set; }
        public string EndpointAds { get; set; }
        public string EndpointWillPlayAd { get; set; }
        public string EndpointReportAd { get; set; }
    }

    /// <summary>
    /// A placement as the server's config describes it.
    /// </summary>
    internal sealed class Placement
    {
        public string id;
        public string referenceId;
        public bool isAutoCached;
        public bool isIncentivized;
    }

    /// <summary>
    /// How an ad of a placement is playing: not at all, over the whole window, or inside a container.
    /// </summary>
    internal enum PlayState
    {
        None,
        FullScreen,
        InView
    }

    /// <summary>
    /// The caller's start options.
    /// </summary>
    internal sealed class AdInitConfig
    {
        public Uri ApiEndpoint { get; set; }
        public bool CleanStart { get; set; }
        public string PluginName { get; set; }
        public string PluginVersion { get; set; }
    }
}
