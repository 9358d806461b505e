/*
 * Provides the SDK's Windows Runtime-style entry types. AdFactory.GetInstance keeps a single
 * client for the whole process. Its first call registers the "DraleRel" environment and fills in
 * the clean-start, plugin, network, endpoint, publisher and placement settings, then builds the
 * client from that environment name. Later calls return the same client, but throw if the app id
 * or endpoint differs from the first call. AdConfig.Clone copies per-ad settings, and the
 * event-argument classes only store their constructor arguments in properties.
 */
using System;
using System.Linq;
using Windows.UI.Xaml;

namespace DraleRel
{
	//Fake Windows Runtime interfaces

	#region With factories

	[Windows.Foundation.Metadata.Activatable(83951621u)]
	[Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
	[Windows.Foundation.Metadata.Static(typeof(DraleRel.IAdFactoryStatic), 83951621u)]
	[Windows.Foundation.Metadata.Version(83951621u)]
	[Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
	internal sealed class AdFactory : DraleRel.IAdFactoryClass
	{
		/// <summary>
		/// This stays null until the first GetInstance call reaches the construction step, and
		/// every later call returns it.
		/// </summary>
		private static DraleRel.ZentezaAdClient instance = null;
		// Factories for type 'DraleRel.AdFactory'
		public static DraleRel.ZentezaAdClient GetInstance([System.Runtime.InteropServices.In] String appID, [System.Runtime.InteropServices.In] params String[] placements)
		{
			// Delegates to the full overload with a default AdInitConfig.
			return GetInstance(appID, new AdInitConfig(), placements);
		}

		public static DraleRel.ZentezaAdClient GetInstance([System.Runtime.InteropServices.In] String appID, [System.Runtime.InteropServices.In] AdInitConfig config, [System.Runtime.InteropServices.In] params String[] placements)
		{
			// Duplicate placement names are removed before they are stored on the environment and
			// handed to the client.
			placements = placements.Distinct().ToArray();

			//Quick hack to work with WPRT
			try
			{
				// Reading Application.Current only serves as a probe. Any exception becomes
				// NotSupportedException, before any environment state is touched.
				var current = Application.Current;
			}
			catch (Exception ex)
			{
				throw new NotSupportedException("DraleRel does not support environments that does not provide XAML framework");
			}

			// A null config is replaced by defaults.
			AdInitConfig cfg = (config == null)
				? new AdInitConfig()
				: config;
			// A fallback endpoint is used when ApiEndpoint is null or lacks a scheme or host.
			// Otherwise its OriginalString is kept verbatim, so two URIs that differ only by a
			// trailing slash compare as different endpoints on later calls.
			string endPointString = ((cfg.ApiEndpoint == null) || string.IsNullOrEmpty(cfg.ApiEndpoint.Scheme) || string.IsNullOrEmpty(cfg.ApiEndpoint.Host)
			? new Uri("https://ads.api.zenteza.com")
			: cfg.ApiEndpoint).OriginalString;
			// A null or empty appID is replaced by a fixed test publisher id, and that value is
			// also what later calls are compared against.
			string publisher = string.IsNullOrEmpty(appID) ? "zentezaTest" : appID;
			//This variable has turned to a singleton
			if (instance == null)
			{
				// The environment is registered and configured only on the first call. It must be
				// set up before the client is constructed, because the client is created from the
				// "DraleRel" name.
				DraleRel.InstanceManager.RegisterNameSpace("DraleRel", new DraleRel.StandardEnvironment());
				// A clean start is requested either by the config or by the environment's
				// NeedCleanup. The result is written back into cfg, which may be the caller's own
				// object.
				cfg.CleanStart = cfg.CleanStart || DraleRel.InstanceManager.Environments["DraleRel"].NeedCleanup;
				if (cfg.CleanStart)
				{
					// A clean start also marks the environment with IsFatal.
					DraleRel.InstanceManager.Environments["DraleRel"].IsFatal = true;
				}
				// Trying to catch switch to the null plugin
				if ((cfg.PluginName != null) && (validPluginNames.Contains(cfg.PluginName)))
				{
					DraleRel.InstanceManager.Environments["DraleRel"].PluginName = string.Format("{0}/{1}", cfg.PluginName, cfg.PluginVersion);
				}
				// All environment settings are assigned before the client is constructed, because
				// the client reads them through the "DraleRel" name.
				DraleRel.InstanceManager.Environments["DraleRel"].NetworkManager = new DraleRel.NetworkManager("DraleRel", true);
				DraleRel.InstanceManager.Environments["DraleRel"].EndPoint = endPointString;
				DraleRel.InstanceManager.Environments["DraleRel"].DeviceId.PublisherId = publisher;
				DraleRel.InstanceManager.Environments["DraleRel"].Placements = placements;
				// The singleton is assigned last, so an exception thrown during setup leaves it
				// null and the next call redoes the setup.
				instance = new DraleRel.ZentezaAdClient("DraleRel", placements);
			}
			else if (!publisher.Equals(DraleRel.InstanceManager.Environments["DraleRel"].DeviceId.PublisherId) || !endPointString.Equals(DraleRel.InstanceManager.Environments["DraleRel"].EndPoint))
			{
				// On later calls the config and placements are otherwise ignored, and only the
				// publisher and endpoint strings are compared, both case-sensitively.
				throw new System.InvalidOperationException("DraleRel already initialized with different AppID and/or EndPoint.");
			}
			return instance;
		}
		/// <summary>
		/// These are the plugin names accepted for PluginName.
		/// </summary>
		private static string[] validPluginNames = new string[] {"unity", "marmalade"};
	}

	[Windows.Foundation.Metadata.Activatable(83951621u)]
	[Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
	[Windows.Foundation.Metadata.Version(83951621u)]
	[Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
	internal sealed partial class AdConfig : DraleRel.IAdConfigClass
	{
		private string[] _extra;
		/// <summary>
		/// Returns the stored array reference itself.
		/// </summary>
		public string[] get_Extra()
		{
			return _extra;
		}

		/// <summary>
		/// This is a member-by-member shallow copy, so AdContainer refers to the same object in
		/// both configs, and _extra is not carried over.
		/// </summary>
		public AdConfig Clone()
		{
			AdConfig copy = new AdConfig();
			copy.AdContainer = this.AdContainer;
			copy.Incentivized = this.Incentivized;
			copy.Orientation = this.Orientation;
			copy.SoundEnabled = this.SoundEnabled;
			copy.IncentivizedDialogTitle = this.IncentivizedDialogTitle;
			copy.IncentivizedDialogBody = this.IncentivizedDialogBody;
			copy.IncentivizedDialogCloseButton = this.IncentivizedDialogCloseButton;
			copy.IncentivizedDialogContinueButton = this.IncentivizedDialogContinueButton;
			copy.UserId = this.UserId;
			copy.Placement = this.Placement;
			copy.BackButtonImmediatelyEnabled = this.BackButtonImmediatelyEnabled;

			return copy;
		}
	}

	[Windows.Foundation.Metadata.Activatable(typeof(DraleRel.IAdPlacementConfigFactory), 83951621u)]
	[Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
	[Windows.Foundation.Metadata.Version(83951621u)]
	[Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
	internal sealed partial class AdPlacementConfig : DraleRel.IAdPlacementConfigClass
	{
		// Factories for type 'DraleRel.AdPlacementConfig'
		public AdPlacementConfig([System.Runtime.InteropServices.In] String referenceId, [System.Runtime.InteropServices.In] Boolean isAutoCached, [System.Runtime.InteropServices.In] Boolean isIncentivized)
		{
			// The three placement settings are taken exactly as passed.
			this.ReferenceId = referenceId;
			this.IsAutoCached = isAutoCached;
			this.IsIncentivized = isIncentivized;
		}
	}

	[Windows.Foundation.Metadata.Activatable(typeof(DraleRel.IAdPlayableEventArgsFactory), 83951621u)]
	[Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
	[Windows.Foundation.Metadata.Version(83951621u)]
	[Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
	public sealed partial class AdPlayableEventArgs : DraleRel.IAdPlayableEventArgsClass
	{
		// Factories for type 'DraleRel.AdPlayableEventArgs'
		public AdPlayableEventArgs([System.Runtime.InteropServices.In] Boolean adPlayable, [System.Runtime.InteropServices.In] String placement)
		{
			this.AdPlayable = adPlayable;
			this.Placement = placement;
		}
	}

	[Windows.Foundation.Metadata.Activatable(typeof(DraleRel.IAdEventArgsFactory), 83951621u)]
	[Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
	[Windows.Foundation.Metadata.Version(83951621u)]
	[Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
	public sealed partial class AdEventArgs : DraleRel.IAdEventArgsClass
	{
		// Factories for type 'DraleRel.AdEventArgs'
		public AdEventArgs([System.Runtime.InteropServices.In] String id, [System.Runtime.InteropServices.In] String placement)
		{
			this.Id = id;
			this.Placement = placement;
		}
	}

	[Windows.Foundation.Metadata.Activatable(typeof(DraleRel.IAdEndEventArgsFactory), 83951621u)]
	[Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
	[Windows.Foundation.Metadata.Version(83951621u)]
	[Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
	public sealed partial class AdEndEventArgs : DraleRel.IAdEndEventArgsClass
	{
		// Factories for type 'DraleRel.AdEndEventArgs'
		public AdEndEventArgs([System.Runtime.InteropServices.In] String id, [System.Runtime.InteropServices.In] Boolean callToActionClicked, [System.Runtime.InteropServices.In] String placement, [System.Runtime.InteropServices.In] Boolean isCompletedView, [System.Runtime.InteropServices.In] System.TimeSpan watchedDuration)
		{
			// Every value is stored unchanged, and the caller supplies the completion flag and
			// watched time.
			this.Id = id;
			this.Placement = placement;
			this.CallToActionClicked = callToActionClicked;
			this.IsCompletedView = isCompletedView;
			this.WatchedDuration = watchedDuration;
		}
	}



	[Windows.Foundation.Metadata.Activatable(typeof(DraleRel.IAdViewEventArgsFactory), 83951621u)]
	[Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
	[Windows.Foundation.Metadata.Version(83951621u)]
	[Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
	public sealed partial class AdViewEventArgs : DraleRel.IAdViewEventArgsClass
	{
		// Factories for type 'DraleRel.AdViewEventArgs'
		public AdViewEventArgs([System.Runtime.InteropServices.In] Boolean isCompletedView, [System.Runtime.InteropServices.In] System.TimeSpan watchedMillis, [System.Runtime.InteropServices.In] System.TimeSpan videoDurationMillis, [System.Runtime.InteropServices.In] String id, [System.Runtime.InteropServices.In] String placement)
		{
			// The arguments named millis are TimeSpans and are stored as they are, with no unit
			// conversion.
			this.IsCompletedView = isCompletedView;
			this.WatchedDuration = watchedMillis;
			this.VideoDuration = videoDurationMillis;
			this.Id = id;
			this.Placement = placement;
		}
	}

	#endregion
}
