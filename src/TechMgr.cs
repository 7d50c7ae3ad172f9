/*
 * Static access point to the running plug-ins and one shared OGTechUtil. OGTech's Start sets each
 * property as it adds that plug-in, before any Init runs, so each one is null until then. The
 * internal setters keep assignment within the assembly.
 */
using NOGCloudData;

/// <summary>
/// The game's way to the live plug-ins. OGTech fills these when it creates the plug-ins.
/// </summary>
public static class TechMgr
{
	public const string EngineVersion = "1.0";

	public static OGDatastore Datastore { get; internal set; }
	public static OGStats Stats { get; internal set; }
	public static OGRemote Remote { get; internal set; }
	public static OGNativeHelper NativeHelper { get; internal set; }
	public static OGBackdoor Backdoor { get; internal set; }
	public static OGAnalytics Analytics { get; internal set; }
	public static OGGeoip Geoip { get; internal set; }
	public static OGTuner Tuner { get; internal set; }
	public static OGAd Ad { get; internal set; }
	public static OGBilling Billing { get; internal set; }
	public static OGRateUs RateUs { get; internal set; }
	public static OGCrossSell CrossSell { get; internal set; }
	public static OGCloudData CloudData { get; internal set; }

	/// <summary>
	/// One OGTechUtil for the process, so every caller of Util.CheckShouldShowAd shares the same
	/// per-identifier ad timers.
	/// </summary>
	static readonly OGTechUtil s_util = new OGTechUtil();

	public static OGTechUtil Util
	{
		get { return s_util; }
	}
}
