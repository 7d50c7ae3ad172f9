using System.Collections.Generic;
using NOGCloudData;
using UnityEngine;

/// <summary>
/// The plug-in host and the game's start. On Start it puts each plug-in on its own child
/// GameObject, calls every Init in dependency order, has the backdoor register every plug-in once
/// it is authorized, and then starts the game with GameMgr.Init.
/// </summary>
public class OGTech : Singleton<OGTech>
{
	/// <summary>
	/// In Init order.
	/// </summary>
	List<IPlugin> m_plugins = new List<IPlugin>();

	void Start()
	{
		// All plug-ins exist before the first Init, because some Inits subscribe to plug-ins that
		// come later (Stats to Remote).
		TechMgr.Datastore = AddPlugin<OGDatastore>();
		TechMgr.Stats = AddPlugin<OGStats>();
		TechMgr.Remote = AddPlugin<OGRemote>();
		TechMgr.NativeHelper = AddPlugin<OGNativeHelper>();
		TechMgr.Backdoor = AddPlugin<OGBackdoor>();
		TechMgr.Analytics = AddPlugin<OGAnalytics>();
		TechMgr.Geoip = AddPlugin<OGGeoip>();
		TechMgr.Tuner = AddPlugin<OGTuner>();
		TechMgr.Ad = AddPlugin<OGAd>();
		TechMgr.Billing = AddPlugin<OGBilling>();
		TechMgr.RateUs = AddPlugin<OGRateUs>();
		TechMgr.CrossSell = AddPlugin<OGCrossSell>();
		AddPlugin<OGPromotion>();
		TechMgr.CloudData = AddPlugin<OGCloudData>();
		AddPlugin<OGFacebook>();
		AddPlugin<OGCrashlytics>();
		AddPlugin<OGGoogleAnalytics>();

		foreach (IPlugin plugin in m_plugins)
		{
			plugin.Init();
		}

		foreach (IPlugin plugin in m_plugins)
		{
			TechMgr.Backdoor.onBackdoorAuthorizedDelegate += plugin._RegisterBackdoor;
		}

		Singleton<GameMgr>.Instance.Init();
		Debug.Log("[OGTech] GameMgr.Init done");
	}

	T AddPlugin<T>() where T : BasePlugin
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.SetParent(transform, false);
		T plugin = go.AddComponent<T>();
		m_plugins.Add(plugin);
		return plugin;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		foreach (IPlugin plugin in m_plugins)
		{
			plugin._OnApplicationPause(pauseStatus);
		}
	}
}
