/*
 * Holds the game's fixed settings as static readonly fields that plug-ins read directly. For
 * example, OGAnalytics posts Sku and OGServerApiKey to OGServerApiPath, and it returns at once
 * when EnableAllTech or EnableOGAnalytics is false. BasePlugin seeds each plug-in's log flag from
 * EnableTechLogs. Nothing here changes after the static initializer runs, and OGKeyUtil.PrintOGKey
 * lists the public fields by reflection.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine.Purchasing;

/// <summary>
/// The game's build settings: identity, feature switches, server addresses and texts. Every server
/// address points at this machine; the port comes from OG_SERVER_PORT (default 18080), read once.
/// </summary>
public static class OGKey
{
	//-----Identity-----
	public static readonly string Sku = "tablefull";
	/// <summary>
	/// Kept apart from Sku, although both hold the same text.
	/// </summary>
	public static readonly string OGRemoteSku = "tablefull";
	public static readonly string AppVersion = "1.0";
	/// <summary>
	/// Build numbers are per platform and separate from AppVersion.
	/// </summary>
	public static readonly string AndroidBuildNumber = "1";
	public static readonly string IOSBuildNumber = "1";
	public static readonly string BundleID = "com.example.tablefull";
	public static readonly string AndroidPackageName = "com.example.tablefull";
	public static readonly string IOSAppID = "000000000";
	public static readonly string AppStoreTitle = "Table Tennis";
	public static readonly string AppShortNameOnDevice = "Table Tennis";
	public static readonly string DeepLinkScheme = "tablefull://";
	public static readonly string DeepLinkSchemeIOS9Index = "tablefull-index://";
	public static readonly bool IsPortrait = true;
	public static readonly int GameFps = 60;

	//-----Switches-----
	public static readonly bool IsDevMode = false;
	/// <summary>
	/// OGAnalytics.PostDataToServerIfOk returns at once if this or EnableOGAnalytics is false.
	/// </summary>
	public static readonly bool EnableAllTech = true;
	/// <summary>
	/// Becomes every plug-in's starting m_logEnabled through BasePlugin; a plug-in's LogEnabled
	/// setter can still turn its own logs on.
	/// </summary>
	public static readonly bool EnableTechLogs = false;
	public static readonly bool EnableOGAd = true;
	public static readonly bool EnableOGAnalytics = true;
	public static readonly bool EnableOGBilling = true;
	public static readonly bool EnableOGCloudData = true;
	public static readonly bool EnableOGCrossSell = true;
	public static readonly bool EnableOGDatastoreCountLog = false;
	public static readonly bool EnableOGFacebook = true;
	public static readonly bool EnableOGGeoip = true;
	public static readonly bool EnableOGGoogleAnalytics = true;
	public static readonly bool EnableOGPromotion = true;
	public static readonly bool EnableOGRateUs = true;
	public static readonly bool EnableOGTuner = true;
	public static readonly bool OGDatastoreSaveAsXml = true;

	//-----Servers-----
	static readonly int ServerPort = ReadServerPort();
	/// <summary>
	/// Static fields initialize in textual order, so ServerPort must stay above the three addresses
	/// built from it; moved below them, they would read its default 0 and hold port 0. OGAnalytics
	/// appends /analytics to this path.
	/// </summary>
	public static readonly string OGServerApiPath = "http://127.0.0.1:" + ServerPort + "/api";
	public static readonly string OGRemoteServerPath = "http://127.0.0.1:" + ServerPort + "/remote";
	/// <summary>
	/// Sent by OGAnalytics as the api_key header, added to the form's own headers.
	/// </summary>
	public static readonly string OGServerApiKey = "YOUR_OG_SERVER_API_KEY";
	public static readonly string OGGeoipUrl = "http://127.0.0.1:" + ServerPort + "/geoip";
	public static readonly string OGGeoipUserID = "YOUR_GEOIP_USER_ID";
	public static readonly string OGGeoipLicenseKey = "YOUR_GEOIP_LICENSE_KEY";
	public static readonly string FacebookAppID = "YOUR_FACEBOOK_APP_ID";
	public static readonly string FacebookAppNamespace = string.Empty;

	//-----Ads-----
	public static readonly string OGAdAndroidAdmobBannerID = "ca-app-pub-3940256099942544/6300978111";
	public static readonly string OGAdIOSAdmobBannerID = "ca-app-pub-3940256099942544/2934735716";
	public static readonly string OGAdAndroidAdmobInterstitialID = "ca-app-pub-3940256099942544/1033173712";
	public static readonly string OGAdIOSAdmobInterstitialID = "ca-app-pub-3940256099942544/4411468910";
	public static readonly string OGAdAndroidAdmobVideoID = "YOUR_ADMOB_VIDEO_ANDROID_ID";
	public static readonly string OGAdIOSAdmobVideoID = "YOUR_ADMOB_VIDEO_IOS_ID";
	public static readonly AdPosition OGAdBannerPosition = AdPosition.Bottom;
	public static readonly bool OGAdEnabledSmartBanner = true;

	//-----Store-----
	public static readonly List<OGBillingProductData> OGBillingProductDataList = new List<OGBillingProductData>
	{
		new OGBillingProductData { ID = "tablefull_remove_ads", PriceString = "USD$0.99", CurrencyCode = "USD", ProductType = ProductType.NonConsumable }
	};

	//-----Cross-sell-----
	public static readonly string OGCrossSellPriorityKey = "tablefull";

	//-----Texts-----
	public static readonly string NoInternetTitle = "No Internet Connection";
	public static readonly string NoInternetMessage = "Please check your internet connection and try again.";
	public static readonly string NoInternetPositiveButton = "OK";

	/// <summary>
	/// Grouped by the three OGRateUsMode names (Incent, NonIncent, Non5Star), with four texts each.
	/// In the Incent group the ask title, ask message and thank message carry a {0} slot for
	/// string.Format, and the thank title does not. The NonIncent and Non5Star texts carry no slot.
	/// </summary>
	public static readonly string OGRateUsAskTitleIncent = "Rate us and get {0} coins!";
	public static readonly string OGRateUsAskMessageIncent = "Enjoying the game? Rate us 5 stars and get {0} coins.";
	public static readonly string OGRateUsThankTitleIncent = "Thank you!";
	public static readonly string OGRateUsThankMessageIncent = "Here are your {0} coins.";
	public static readonly string OGRateUsAskTitleNonIncent = "Rate us";
	public static readonly string OGRateUsAskMessageNonIncent = "Enjoying the game? Please rate us.";
	public static readonly string OGRateUsThankTitleNonIncent = "Thank you!";
	public static readonly string OGRateUsThankMessageNonIncent = "Thanks for your rating.";
	public static readonly string OGRateUsAskTitleNon5Star = "Tell us more";
	public static readonly string OGRateUsAskMessageNon5Star = "How can we make the game better?";
	public static readonly string OGRateUsThankTitleNon5Star = "Thank you!";
	public static readonly string OGRateUsThankMessageNon5Star = "Thanks for your feedback.";

	/// <summary>
	/// Accepts only 1 to 65535. For example, "8080" gives 8080, while an unset variable, "abc", "0"
	/// or "70000" each give 18080.
	/// </summary>
	static int ReadServerPort()
	{
		int port;
		// TryParse returns false for null, so an unset variable takes the fallback without
		// throwing.
		if (int.TryParse(Environment.GetEnvironmentVariable("OG_SERVER_PORT"), out port) && port > 0 && port < 65536)
		{
			return port;
		}
		return 18080;
	}
}
