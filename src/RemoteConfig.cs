using System;

/// <summary>
/// The remote settings, read as XML (root &lt;RemoteConfig&gt;) from the server or the cached
/// file. A new one is the built-in local config.
/// </summary>
[Serializable]
public class RemoteConfig
{
	//-----Source-----
	public string ConfigSource = OGRemote.ConfigSourceLocal;
	public int ConfigVersion = 0;
	public bool InReview = false;
	public int OGRemoteConfigRefreshRateInHours = 4;

	//-----Ads-----
	/// <summary>
	/// Pairs of "attempts,seconds": an interstitial after more than that many attempts and that many
	/// seconds since the last one.
	/// </summary>
	public string AdInterstitialShowLogic = "3,60,1,180";
	public string AdInterstitialShowLogic_EndlessMode = "3,60,1,180";
	public int AdBannerShowFromStageNum = 1;
	public int AdInterstitialShowFromStageNum = 2;
	public int BannerRefreshInterval = 60;
	public int AdVideoWatchLimitPerDay = 10;

	//-----Cross-sell-----
	public bool OGCrossSellEnable = true;
	/// <summary>
	/// Percent of full ads that are cross-sell ads.
	/// </summary>
	public int OGCrossSellInterstitialShowProbability = 30;
	/// <summary>
	/// The home screen shows a cross-sell ad on every showing n * interval + 1; 0 and 1 are not
	/// valid.
	/// </summary>
	public int OGCrossSellHomeShowInterval = 5;
	public int OGCrossSellDownloadConfigOnlyAfterXHours = 4;

	//-----Endless modes-----
	public int EndlessModeShowFromDay = 1;
	public int EndlessModeShowFromStage = 3;
	public bool EnableImpossibleTestIntro = true;

	//-----Share-----
	/// <summary>
	/// The highest share GIF index before it wraps to 0 (eight GIFs: 0 to 7).
	/// </summary>
	public int FBPostCount = 7;
	public string FBFansPageLink = "https://www.facebook.com/SampleGameMaker/";
	public string FBPostLink_BoxStep = "https://www.facebook.com/SampleGameMaker/";
	public string FBPostLink_TwistingBum = "https://www.facebook.com/SampleGameMaker/";
	public string FBPostLink_HandUpDown = "https://www.facebook.com/SampleGameMaker/";
	public string FBPostLink_A3Cut = "https://www.facebook.com/SampleGameMaker/";
	public string FBPostLink_CatchTheBall = "https://www.facebook.com/SampleGameMaker/";
	public string FBPostLink_KungFu = "https://www.facebook.com/SampleGameMaker/";
	public string FBPostLink_Ballet = "https://www.facebook.com/SampleGameMaker/";
	public string FBPostLink_RivalModeEnding = "https://www.facebook.com/SampleGameMaker/";
	public string FBPostLink_TournamentModeEnding = "https://www.facebook.com/SampleGameMaker/";

	//-----Rate us-----
	/// <summary>
	/// "Incent", "NonIncent" or "Non5Star".
	/// </summary>
	public string OGRateUsMode = "NonIncent";
	public int OGRateUsIncentCoins = 50;
	public int OGRateUsMaxNumOfFeedbackPrompt = 3;

	//-----Analytics-----
	/// <summary>
	/// Percent of users whose analytics are sent.
	/// </summary>
	public float OGAnalyticsSamplingProbability = 10f;
	public bool AppLovinInAppPurchaseTrackEnable = false;
}
