using System;

namespace DraleRel.UI
{
    public sealed partial class ZentezaAdControl
    {
        /// <summary>
        /// Property Placement: the placement this control loads and plays.
        /// </summary>
        public String Placement { get { return config.Placement; } set { config.Placement = value; } }

        /// <summary>
        /// Property CleanStart: drops what the library kept from earlier runs.
        /// </summary>
        public Boolean CleanStart { get; set; }

        /// <summary>
        /// Property ApiEndpoint: the ad server's address.
        /// </summary>
        public String ApiEndpoint { get; set; }
    }
}
