/*
 * Declares the data shapes the ad library passes around: empty marker interfaces, the settings of
 * one ad play, the placements of the server's config, and the arguments of its ad, init and log
 * events. Most of these properties have private setters, so only their own class, in any of its
 * parts, can fill them.
 */
using System;
using Windows.UI.Xaml.Controls;

namespace DraleRel
{
    /// <summary>
    /// These interfaces declare no members, so implementing one adds nothing but the type.
    /// </summary>
    internal interface IAdFactoryClass { }
    internal interface IAdFactoryStatic { }
    internal interface IAdConfigClass { }
    internal interface IAdPlacementConfigClass { }
    internal interface IAdPlacementConfigFactory { }
    internal interface IAdPlayableEventArgsClass { }
    internal interface IAdPlayableEventArgsFactory { }
    internal interface IAdEventArgsClass { }
    internal interface IAdEventArgsFactory { }
    internal interface IAdEndEventArgsClass { }
    internal interface IAdEndEventArgsFactory { }
    internal interface IAdViewEventArgsClass { }
    internal interface IAdViewEventArgsFactory { }
    internal interface IZentezaAdClass { }
    internal interface IZentezaAdControlClass { }

    internal sealed partial class AdConfig
    {
        /// <summary>
        /// The control the ad plays in; null plays it over the whole window.
        /// </summary>
        public UserControl AdContainer { get; set; }
        public bool Incentivized { get; set; }
        public DisplayOrientations Orientation { get; set; }
        /// <summary>
        /// Sound is on unless turned off; every other setting starts at its type's default, such as
        /// false or null.
        /// </summary>
        public bool SoundEnabled { get; set; } = true;
        public string IncentivizedDialogTitle { get; set; }
        public string IncentivizedDialogBody { get; set; }
        public string IncentivizedDialogCloseButton { get; set; }
        public string IncentivizedDialogContinueButton { get; set; }
        public string UserId { get; set; }
        public string Placement { get; set; }
        public bool BackButtonImmediatelyEnabled { get; set; }
    }

    internal sealed partial class AdPlacementConfig
    {
        public string ReferenceId { get; private set; }
        public bool IsAutoCached { get; private set; }
        public bool IsIncentivized { get; private set; }
    }

    public sealed partial class AdPlayableEventArgs
    {
        public bool AdPlayable { get; private set; }
        public string Placement { get; private set; }
    }

    public sealed partial class AdEventArgs
    {
        public string Id { get; private set; }
        public string Placement { get; private set; }
    }

    public sealed partial class AdEndEventArgs
    {
        public string Id { get; private set; }
        public string Placement { get; private set; }
        public bool CallToActionClicked { get; private set; }
        public bool IsCompletedView { get; private set; }
        public TimeSpan WatchedDuration { get; private set; }
    }

    public sealed partial class AdViewEventArgs
    {
        /// <summary>
        /// IsCompletedView and WatchedDuration are also in AdEndEventArgs; this type adds
        /// VideoDuration.
        /// </summary>
        public bool IsCompletedView { get; private set; }
        public TimeSpan WatchedDuration { get; private set; }
        public TimeSpan VideoDuration { get; private set; }
        public string Id { get; private set; }
        public string Placement { get; private set; }
    }

    /// <summary>
    /// The outcome of initialization: success with the placements of the server's config, or an error.
    /// </summary>
    public sealed class InitCompletedArgs
    {
        internal InitCompletedArgs(string errorMessage)
        {
            // The error form leaves Initialized false and Placements null.
            this.ErrorMessage = errorMessage;
        }

        internal InitCompletedArgs(bool initialized, AdPlacementConfig[] placements)
        {
            // The success form leaves ErrorMessage null; initialized is passed in, so this form
            // can also report false.
            this.Initialized = initialized;
            this.Placements = placements;
        }

        public bool Initialized { get; private set; }
        public string ErrorMessage { get; private set; }
        /// <summary>
        /// Internal, so code outside the library sees only Initialized and ErrorMessage.
        /// </summary>
        internal AdPlacementConfig[] Placements { get; private set; }
    }

    /// <summary>
    /// One entry of the library's log.
    /// </summary>
    public sealed class DiagnosticLogEvent
    {
        internal DiagnosticLogEvent(LogLevel level, Type source, string message)
        {
            // The level is kept as its enum name and the source as the type's short name without
            // its namespace, so consumers get plain strings.
            this.Level = level.ToString();
            this.Source = source.Name;
            this.Message = message;
        }

        public string Level { get; private set; }
        public string Source { get; private set; }
        public string Message { get; private set; }
    }
}
