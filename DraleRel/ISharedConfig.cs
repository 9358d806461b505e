/*
 * Shared settings: the streaming switch with its connection type and wait times, the config
 * refresh delay, the placements, exception reporting, and the endpoints for new, ads, will-play
 * and report calls.
 */
using System;

namespace DraleRel
{
    internal interface ISharedConfig
    {
        ConfigConnectionType StreamingConnection { get; set; }

        TimeSpan ConfigUpdateDelay { get; set; }

        TimeSpan StreamingReplyWait { get; set; }

        TimeSpan StreamingBufferWait { get; set; }

        bool EnableStreaming { get; set; }

        Placement[] Placements { get; set; }

        bool ExceptionReporting { get; set; }

        string EndpointNew { get; set; }

        string EndpointAds { get; set; }

        string EndpointWillPlayAd { get; set; }

        string EndpointReportAd { get; set; }
    }
}
