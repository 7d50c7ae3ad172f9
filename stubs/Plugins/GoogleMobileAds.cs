// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api, 3.x API). No real ad: a request loads on the
// next engine frame and raises the loaded event; Show raises opening, then (video) rewarded, then closed,
// each on a following frame. Every call prints an "[Ads stand-in]" line.
// AdFailedToLoadEventArgs comes from src/GoogleMobileAds/Api (linked into this project).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// No ad request ever fails here: OnAdFailedToLoad and OnAdLeavingApplication are declared on
	/// each ad type but never raised, while the real plugin raises them when a request gets no fill
	/// or when a click leaves the app. Banners, interstitials and the shared rewarded-video
	/// instance all queue their events through StandInFrames, so a handler runs on the frame after
	/// the call at the earliest, never inside it.
	/// </summary>
	public enum AdPosition { Bottom }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize("Banner 320x50");
		public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

		readonly string m_name;

		AdSize(string name) { m_name = name; }

		public override string ToString() => m_name;
	}

	public class AdRequest
	{
		readonly Dictionary<string, string> m_extras;

		AdRequest(Dictionary<string, string> extras) { m_extras = extras; }

		public override string ToString()
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, string> e in m_extras)
				parts.Add(e.Key + "=" + e.Value);
			return "AdRequest{" + string.Join(", ", parts) + "}";
		}

		public class Builder
		{
			readonly Dictionary<string, string> m_extras = new Dictionary<string, string>();

			public Builder AddExtra(string key, string value)
			{
				m_extras[key] = value;
				return this;
			}

			public AdRequest Build() => new AdRequest(new Dictionary<string, string>(m_extras));
		}
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	internal static class AdsLog
	{
		public static void Write(string text) => Debug.Log("[Ads stand-in] " + text);
	}

	public class BannerView
	{
		readonly string m_adUnitId;
		bool m_visible = true;
		bool m_destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			m_adUnitId = adUnitId;
			AdsLog.Write("BannerView(" + adUnitId + ", " + adSize + ", " + position + ")");
		}

		public void LoadAd(AdRequest request)
		{
			AdsLog.Write("BannerView.LoadAd(" + request + ") unit " + m_adUnitId);
			StandInFrames.Later(() =>
			{
				if (m_destroyed)
					return;
				AdsLog.Write("BannerView loaded, unit " + m_adUnitId + (m_visible ? " (shown)" : " (hidden)"));
				if (OnAdLoaded != null)
					OnAdLoaded(this, EventArgs.Empty);
			});
		}

		public void Show()
		{
			AdsLog.Write("BannerView.Show() unit " + m_adUnitId);
			if (!m_destroyed)
				m_visible = true;
		}

		public void Hide()
		{
			AdsLog.Write("BannerView.Hide() unit " + m_adUnitId);
			m_visible = false;
		}

		public void Destroy()
		{
			AdsLog.Write("BannerView.Destroy() unit " + m_adUnitId);
			m_destroyed = true;
			m_visible = false;
		}
	}

	public class InterstitialAd
	{
		readonly string m_adUnitId;
		bool m_loaded;
		bool m_destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public InterstitialAd(string adUnitId)
		{
			m_adUnitId = adUnitId;
			AdsLog.Write("InterstitialAd(" + adUnitId + ")");
		}

		public void LoadAd(AdRequest request)
		{
			AdsLog.Write("InterstitialAd.LoadAd(" + request + ") unit " + m_adUnitId);
			StandInFrames.Later(() =>
			{
				if (m_destroyed)
					return;
				m_loaded = true;
				AdsLog.Write("InterstitialAd loaded, unit " + m_adUnitId);
				if (OnAdLoaded != null)
					OnAdLoaded(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded()
		{
			AdsLog.Write("InterstitialAd.IsLoaded() = " + m_loaded);
			return m_loaded;
		}

		public void Show()
		{
			AdsLog.Write("InterstitialAd.Show() unit " + m_adUnitId + (m_loaded ? "" : ": nothing loaded"));
			if (!m_loaded || m_destroyed)
				return;
			m_loaded = false;
			StandInFrames.Later(() =>
			{
				AdsLog.Write("InterstitialAd opening, unit " + m_adUnitId);
				if (OnAdOpening != null)
					OnAdOpening(this, EventArgs.Empty);
				StandInFrames.Later(() =>
				{
					AdsLog.Write("InterstitialAd closed, unit " + m_adUnitId);
					if (OnAdClosed != null)
						OnAdClosed(this, EventArgs.Empty);
				});
			});
		}

		public void Destroy()
		{
			AdsLog.Write("InterstitialAd.Destroy() unit " + m_adUnitId);
			m_destroyed = true;
			m_loaded = false;
		}
	}

	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd s_instance;

		public static RewardBasedVideoAd Instance => s_instance ?? (s_instance = new RewardBasedVideoAd());

		// The stand-in's own adapter; ads come from no mediation network.
		const string AdapterClassName = "AdsStandInAdapter";
		// What the stand-in ad unit grants for a watched video.
		const string RewardType = "reward";
		const double RewardAmount = 1;

		string m_adUnitId;
		bool m_loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		RewardBasedVideoAd() { }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			AdsLog.Write("RewardBasedVideoAd.LoadAd(" + request + ", " + adUnitId + ")");
			m_adUnitId = adUnitId;
			StandInFrames.Later(() =>
			{
				m_loaded = true;
				AdsLog.Write("RewardBasedVideoAd loaded, unit " + adUnitId);
				if (OnAdLoaded != null)
					OnAdLoaded(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded()
		{
			AdsLog.Write("RewardBasedVideoAd.IsLoaded() = " + m_loaded);
			return m_loaded;
		}

		/// <summary>
		/// Any Show that finds a loaded video raises OnAdRewarded before OnAdClosed, with no way to
		/// skip or close early and lose the reward. In the real plugin, OnAdRewarded comes only if
		/// the user watches enough of the video.
		/// </summary>
		public void Show()
		{
			AdsLog.Write("RewardBasedVideoAd.Show() unit " + m_adUnitId + (m_loaded ? "" : ": nothing loaded"));
			if (!m_loaded)
				return;
			m_loaded = false;
			StandInFrames.Later(() =>
			{
				AdsLog.Write("RewardBasedVideoAd opening");
				if (OnAdOpening != null)
					OnAdOpening(this, EventArgs.Empty);
				StandInFrames.Later(() =>
				{
					AdsLog.Write("RewardBasedVideoAd rewarded " + RewardAmount + " " + RewardType);
					if (OnAdRewarded != null)
						OnAdRewarded(this, new Reward { Type = RewardType, Amount = RewardAmount });
					StandInFrames.Later(() =>
					{
						AdsLog.Write("RewardBasedVideoAd closed");
						if (OnAdClosed != null)
							OnAdClosed(this, EventArgs.Empty);
					});
				});
			});
		}

		public string MediationAdapterClassName()
		{
			AdsLog.Write("RewardBasedVideoAd.MediationAdapterClassName() = " + AdapterClassName);
			return AdapterClassName;
		}
	}
}
