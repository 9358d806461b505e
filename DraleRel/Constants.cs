/*
 * Holds the string keys and fixed values the ad code shares. These cover tracking event names, ad
 * type tags, field names read from an ad response, API call and parameter names, user action
 * names, device property keys, connection labels, a storage threshold and result codes. Each
 * member is an internal const, fixed at compile time and visible only inside this assembly.
 * Callers compare against these values, or build keys from them, rather than repeating the
 * literals.
 */
using Windows.Foundation.Metadata;

namespace DraleRel
{
    /// <summary>
    /// Holds no state; every member is a const read as Constants.NAME, so the class needs no
    /// instance.
    /// </summary>
    internal class Constants
    {
		/// <summary>
		/// Tracking event names. These use the plain verbs mute and unmute, unlike the user action
		/// names muted and unmuted further down, so the two sets cannot be swapped for each other.
		/// </summary>
		internal const string TPAT_POSTROLL_CLICK		= "postroll_click";
		internal const string TPAT_POSTROLL_VIEW		= "postroll_view";
		internal const string TPAT_MUTE					= "mute";
		internal const string TPAT_UNMUTE				= "unmute";
		internal const string TPAT_VIDEO_CLOSE			= "video_close";
		internal const string TPAT_PLAY_PERCENTAGE		= "play_percentage";
		/// <summary>
		/// A format string with one slot: string.Format(TPAT_PLAY_FORMAT, 25) yields
		/// play_percentage_25, a per-progress event name built on the TPAT_PLAY_PERCENTAGE text.
		/// </summary>
		internal const string TPAT_PLAY_FORMAT			= "play_percentage_{0}";

		internal const string ZENTEZA_PRIVACY = "https://www.adnetwork.example/privacy/";

		// NOTE: Legacy ad type for WebView
		internal const string AD_TYPE_LEGACY = "zenteza_local";
		// NOTE: Mraid
		internal const string Ad_TYPE_ZENTEZA_MRAID = "zenteza_mraid";
		// NOTE: Mraid but third party.
		internal const string Ad_TYPE_THIRD_PARTY_MRAID = "third_party_mraid";
		/// <summary>
		/// The ad type tags are distinct strings, so a tag read from the adType response field can
		/// be matched by exact comparison against them.
		/// </summary>
		internal const string Ad_TYPE_STREAMING = "zenteza_streaming";

		/// <summary>
		/// Field names as they appear in an ad response. String comparison is case-sensitive by
		/// default, so mixed-case names such as templateURL and callToActionUrl must keep their
		/// exact spelling.
		/// </summary>
		internal const string RESPONSE_ADTYPE					= "adType";
		internal const string RESPONSE_ID						= "id";
		internal const string RESPONSE_URL						= "url";
		internal const string RESPONSE_URLS						= "urls";
		internal const string RESPONSE_POSTBUNDLE				= "postBundle";
		internal const string RESPONSE_CAMPAIGN					= "campaign";
		internal const string RESPONSE_EXPIRY					= "expiry";
		internal const string RESPONSE_MRAIDCONTENT				= "mraidContent";
		internal const string RESPONSE_TEMPLATEURL				= "templateURL";
		internal const string RESPONSE_TEMPLATESETTINGS			= "templateSettings";
		internal const string RESPONSE_NORMALREPLACEMENTS		= "normal_replacements";
		internal const string RESPONSE_CACHEABLEREPLACEMENTS	= "cacheable_replacements";
		internal const string RESPONSE_EXTENSION				= "extension";
		internal const string RESPONSE_CHECKPOINT				= "checkpoint";
		internal const string RESPONSE_TPAT						= "tpat";
		internal const string RESPONSE_SLEEP					= "sleep";
		internal const string RESPONSE_SLEEPCODE				= "sleepCode";
		internal const string RESPONSE_SLEEPCODE_PUBNOTFOUND	= "pubNotFound";
		internal const string RESPONSE_SHOWCLOSE				= "showClose";
		internal const string RESPONSE_SHOWCLOSEINCENTIVIZED	= "showCloseIncentivized";
		internal const string RESPONSE_CTAOVERLAY				= "cta_overlay";
		internal const string RESPONSE_ENABLED					= "enabled";
		internal const string RESPONSE_TIMEENABLED				= "time_enabled";
		internal const string RESPONSE_TIMESHOW					= "time_show";
		internal const string RESPONSE_SHOWONCLICK				= "show_onclick";
		internal const string RESPONSE_CALLTOACTIONURL			= "callToActionUrl";
		internal const string RESPONSE_CALLTOACTIONDEST			= "callToActionDest";
		/// <summary>
		/// Ad part names. postBundle and templateURL have the same values as RESPONSE_POSTBUNDLE
		/// and RESPONSE_TEMPLATEURL, so a response field name also serves as the part name.
		/// </summary>
		internal const string ADPART_VIDEO						= "video";
		internal const string ADPART_POSTBUNDLE					= "postBundle";
		internal const string ADPART_TEMPLATEURL				= "templateURL";
		
		
		/// <summary>
		/// Each of these keys is an upper-case token ending in _TEXT, unlike the lower-case keys
		/// around it.
		/// </summary>
		internal const string INCENTIVIZED_TITLE		  		= "INCENTIVIZED_TITLE_TEXT";
		internal const string INCENTIVIZED_BODY		 	 		= "INCENTIVIZED_BODY_TEXT";
		internal const string INCENTIVIZED_CLOSE		  		= "INCENTIVIZED_CLOSE_TEXT";
		internal const string INCENTIVIZED_CONTINUE		  		= "INCENTIVIZED_CONTINUE_TEXT";
		
		/// <summary>
		/// API call names, all in lower case. The values download and close also appear among the
		/// user action names below, so the same text can arrive as either kind.
		/// </summary>
		internal const string API_DOWNLOAD				  		= "download";
		internal const string API_CLOSE					  		= "close";
		internal const string API_REPLAY				  		= "replay";
		internal const string API_PRIVACY				  		= "privacy";
		internal const string API_OPENPRIVACY			  		= "openprivacy";
		internal const string API_TPAT					  		= "tpat";
		internal const string API_OPEN					  		= "open";
		internal const string API_SETORIENTATION		  		= "setorientationproperties";
		internal const string API_ERROR					  		= "error";
		internal const string API_USECUSTOMCLOSE		  		= "usecustomclose";
		internal const string API_USECUSTOMPRIVACY		  		= "usecustomprivacy";
		internal const string API_USERINTERACTION		  		= "action";
		internal const string API_ACTIONWITHVALUE		  		= "actionwithvalue";
		internal const string API_SUCCESSFULVIEW		  		= "successfulview";
		/// <summary>
		/// User action names. download, close and replay have the same text as API call names; cta,
		/// back, muted and unmuted do not.
		/// </summary>
		internal const string USER_ACTION_CTA			  		= "cta";
		internal const string USER_ACTION_DOWNLOAD		  		= "download";
		internal const string USER_ACTION_CLOSE			  		= "close";
		internal const string USER_ACTION_REPLAY		  		= "replay";
		internal const string USER_ACTION_BACK			  		= "back";
		internal const string USER_ACTION_MUTE			  		= "muted";
		internal const string USER_ACTION_UNMUTE		  		= "unmuted";
		
		/// <summary>
		/// Visibility values (invisible, visible, gone) and orientation values (portrait,
		/// landscape, none) share this group with undefined.
		/// </summary>
		internal const string APIPARAM_INVISIBLE				= "invisible";
		internal const string APIPARAM_VISIBLE			  		= "visible";
		internal const string APIPARAM_GONE				  		= "gone";
		internal const string APIPARAM_PORTRAIT			  		= "portrait";
		internal const string APIPARAM_LANDSCAPE		  		= "landscape";
		internal const string APIPARAM_NONE				  		= "none";
		internal const string APIPARAM_UNDEFINED		  		= "undefined";
		
		/// <summary>
		/// Booleans travel as these lower-case strings. bool.ToString() gives True and False with a
		/// capital letter, so its output does not match them.
		/// </summary>
		internal const string APIPARAM_TRUE						= "true";
		internal const string APIPARAM_FALSE					= "false";

		internal const string PROPERTYKEY_OS					= "os";
		internal const string PROPERTYKEY_OSVERSION 			= "osVersion";
		internal const string PROPERTYKEY_OSVERSION_WIN10 		= "Win10";
		internal const string PROPERTYKEY_OSVERSION_WINPHONE81 	= "WinPhone81";
		internal const string PROPERTYKEY_OSVERSION_WIN81 		= "Win81";
		internal const string PROPERTYKEY_SCREENSIZE			= "screenSize";
		internal const string PROPERTYKEY_DEFAULTPOSITION		= "defaultPosition";
		internal const string PROPERTYKEY_SUPPORTS				= "supports";
		internal const string PROPERTYKEY_CURRENTPOSITION		= "currentPosition";
		internal const string PROPERTYKEY_VERSION				= "version";
		internal const string PROPERTYKEY_MAXSIZE				= "maxSize";
		internal const string PROPERTYKEY_ENABLEBACKIMMEDIATELY	= "enableBackImmediately";
		internal const string PROPERTYKEY_INCENTIVIZED			= "incentivized";
		internal const string PROPERTYKEY_ISVIEWABLE			= "isViewable";
		internal const string PROPERTYKEY_ORIENTATIONPROPERTIES	= "orientationProperties";
		internal const string PROPERTYKEY_STATE					= "state";
		internal const string PROPERTYKEY_EXPANDPROPERTIES		= "expandProperties";
		internal const string PROPERTYKEY_RESIZEPROPERTIES		= "resizeProperties";
		internal const string PROPERTYKEY_PLACEMENTTYPE			= "placementType";
		
		internal const string SUPPORTSKEY_INLINEVIDEO			= "inlineVideo";
		internal const string SUPPORTSKEY_SMS					= "sms";
		internal const string SUPPORTSKEY_STOREPICTURE			= "storePicture";
		internal const string SUPPORTSKEY_CALENDAR				= "calendar";
		internal const string SUPPORTSKEY_TEL					= "tel";
		
		/// <summary>
		/// Coordinate and size keys: x and y for a position, width and height for a size.
		/// </summary>
		internal const string SIZE_X							= "x";
		internal const string SIZE_Y							= "y";
		internal const string SIZE_HEIGHT						= "height";
		internal const string SIZE_WIDTH						= "width";

		// Gzip
		internal const string HEADER_KEY_ENCODING				= "Content-Encoding";
		/// <summary>
		/// Pairs with HEADER_KEY_ENCODING: a Content-Encoding header whose value is gzip marks a
		/// gzip-compressed body.
		/// </summary>
		internal const string HEADER_ENCODING_GZIP				= "gzip";

		// Cache
		internal const string LOCALDATA_RELATIVE_HEADER			= "/relativePath/";

		// Storage
		internal const ulong SPACE_BYTES_NEEDED					= 3 * 1024 * 1024; // try 3m first
		/// <summary>
		/// SPACE_BYTES_NEEDED is a ulong, so it compares with DeviceInfo.FreeSpace, also a ulong,
		/// without a cast; 3 * 1024 * 1024 is 3,145,728 bytes.
		/// </summary>
		internal const string REQUEST_DISK_FREE_SPACE			= "bytesAvailable";

		// Requst device info
		internal const string BATTERY_LEVEL						= "batteryLevel";
		/// <summary>
		/// Battery keys in camel case; DeviceInfo.AsUrlPost sends battery data under its own
		/// snake-case keys.
		/// </summary>
		internal const string BATTERY_OPTIMIZATION				= "isBatterySaverEnabled";
		internal const string BATTERY_STATE						= "batteryState";
		/// <summary>
		/// DeviceInfo.ConnInfo puts the lower-case pair (mobile, wifi) in ConnectionInfo.Type and
		/// the upper-case names below in ConnectionInfo.Detail.
		/// </summary>
		internal const string CONNECTION_TYPE_MOBILE			= "mobile";
		internal const string CONNECTION_TYPE_WIFI				= "wifi";
		/// <summary>
		/// ConnInfo reports UNKNOWN as the detail in three cases: there is no internet profile, the
		/// connection is neither Wi-Fi/Ethernet nor WWAN, or the WWAN data class matches no case.
		/// </summary>
		internal const string CONNECTION_UNKNOWN				= "UNKNOWN";
		internal const string CONNECTION_WIFI					= "WIFI";
		internal const string CONNECTION_EDGE					= "EDGE";
		internal const string CONNECTION_GPRS					= "GPRS";
		internal const string CONNECTION_CDMA					= "CDMA";
		internal const string CONNECTION_1XRTT					= "1xRTT";
		internal const string CONNECTION_3XRTT					= "3xRTT";
		internal const string CONNECTION_UMB					= "UMB";
		internal const string CONNECTION_EVDV					= "1xEVDV";
		internal const string CONNECTION_IDEN					= "IDEN";
		internal const string CONNECTION_UMTS					= "UMTS";
		/// <summary>
		/// DeviceInfo.ConnInfo gives EVDO_0 for WwanDataClass.Cdma1xEvdo, and EVDO_A and EVDO_B for
		/// its revisions A and B.
		/// </summary>
		internal const string CONNECTION_EVDO					= "EVDO_0";
		internal const string CONNECTION_EVDOA					= "EVDO_A";
		internal const string CONNECTION_EVDOB					= "EVDO_B";
		internal const string CONNECTION_HSDPA					= "HSDPA";
		internal const string CONNECTION_HSUPA					= "HSUPA";
		internal const string CONNECTION_HSPA					= "HSPA";
		internal const string CONNECTION_EHRPD					= "EHRPD";
		internal const string CONNECTION_HSPAP					= "HSPAP";
		/// <summary>
		/// DeviceInfo.ConnInfo reports WwanDataClass.LteAdvanced as LTE.
		/// </summary>
		internal const string CONNECTION_LTE					= "LTE";

		/// <summary>
		/// RESULT_NONE is 0, the default value of an int, so a result that was never set reads as
		/// none.
		/// </summary>
		internal const int RESULT_NONE							= 0;
		internal const int RESULT_CONTINUE						= 1;
		internal const int RESULT_CLOSE							= 2;
	}
}
