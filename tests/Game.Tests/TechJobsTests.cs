/*
 * Covers the platform services around the game: the hidden backdoor panel, the rate-us and
 * feedback prompts, the remove-ads purchase, banner, interstitial and rewarded-video pacing,
 * cross-sell, and plugin start-up. Much of it is checked through console output. Log swaps
 * Console.Out for a buffer while an action runs, and the Android, ad, store and SDK layers print
 * their calls there, so a test reads alert ids and call names back from the text. Native alert
 * answers go in through OGNativeHelper.OnAlertDismissed, touches and keyboard answers through the
 * Input and TouchScreenKeyboard host hooks, and server effects are read from GameSetup.Server.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GameStart;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class TechJobsTests : GameTest
{
	// What the game prints while the action runs: the Android, ads, store and SDK stand-ins print what they are given.
	static string Log(Action action)
	{
		TextWriter console = Console.Out;
		var log = new StringWriter();
		// TextWriter.Synchronized wraps the buffer so that writes from more than one thread do not
		// interleave within a call.
		Console.SetOut(TextWriter.Synchronized(log));
		try
		{
			action();
		}
		finally
		{
			// Restored in finally, so a failing action does not leave later code writing into this
			// buffer.
			Console.SetOut(console);
		}
		return log.ToString();
	}

	// The id of the last alert sent to the Android stand-in ("ShowAlert alertIdx N").
	static int LastAlert(string log) => int.Parse(Regex.Matches(log, @"ShowAlert alertIdx (\d+)").Last().Groups[1].Value);

	// What the Android side sends back when the player presses a button of an alert.
	static void Dismiss(int button, int alert)
	{
		// The message is button and alert id joined by a comma, e.g. Dismiss(1, 5) sends "1,5";
		// the half second lets the game react before the caller checks.
		Find<OGNativeHelper>().OnAlertDismissed(button + "," + alert);
		Run(0.5f);
	}

	// Two fingers that land together, stay, and lift after the given time.
	static void Hold(float seconds, float x = 1000f)
	{
		// The second finger sits 40 px right of and 100 px above the first; x moves both, so a
		// hold at another spot can be tried.
		Touch[] fingers = { new Touch { fingerId = 0, position = new Vector2(x, 900f) }, new Touch { fingerId = 1, position = new Vector2(x + 40f, 1000f) } };
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Stationary, TouchPhase.Ended })
		{
			for (int i = 0; i < fingers.Length; i++)
				fingers[i].phase = phase;
			Input.HostSetTouches(fingers);
			// Both fingers share each phase; Began and Ended last one 0.05 s step and Stationary
			// lasts the requested seconds, after which the touch list is emptied.
			Run(phase == TouchPhase.Stationary ? seconds : 0.05f);
		}
		Input.HostSetTouches();
		Run(0.1f);
	}

	[Fact]
	public void BackdoorKnobShowsOnAHoldAndTheServerRefusesThePassword()
	{
		OGBackdoorKnobScript knob = Find<OGBackdoorKnobScript>();
		// A hold at x 400 leaves the knob hidden while the same hold at the default x 1000 shows
		// it, so the gesture depends on where the fingers land.
		Hold(3.5f, 400f);
		Assert.False(knob.viewPanel.activeSelf);
		Hold(3.5f);
		Assert.True(knob.viewPanel.activeSelf);
		// HostAnswer returns false when no keyboard is open; the password keyboard appears only
		// after a second hold while the knob is shown.
		Assert.False(TouchScreenKeyboard.HostAnswer("too early"));
		Hold(3.5f);
		Assert.True(TouchScreenKeyboard.HostAnswer("guess"));
		Assert.True(RunUntil(() => !knob.viewPanel.activeSelf, 5f));
		Assert.EndsWith(" ~", knob.text.text);
		Assert.Contains(GameSetup.Server.Requests, r => r.Path.EndsWith("/backdoor/authenticate") && r.Form["password"] == "guess");
		Assert.False(TechMgr.Backdoor.Db.backdoorAllowed);
		Assert.Null(TechMgr.Backdoor.prefabCtrl);
		// A restart on the same data folder must leave the refused backdoor off.
		Boot();
		Assert.False(TechMgr.Backdoor.Db.backdoorAllowed);
		Assert.Null(TechMgr.Backdoor.prefabCtrl);
	}

	[Fact]
	public void BackdoorPanelOfAnAuthorisedUserTurnsOnTheGameHack()
	{
		// The knob, then the password that the server stand-in is given for this test only.
		Environment.SetEnvironmentVariable("OG_BACKDOOR_PASSWORD", "test-only-password");
		try
		{
			Hold(3.5f);
			Hold(3.5f);
			Assert.True(TouchScreenKeyboard.HostAnswer("test-only-password"));
			Assert.True(RunUntil(() => TechMgr.Backdoor.prefabCtrl != null, 5f));
		}
		finally
		{
			// Cleared in finally, so the password is gone even if the wait above fails.
			Environment.SetEnvironmentVariable("OG_BACKDOOR_PASSWORD", null);
		}
		Assert.True(TechMgr.Backdoor.Db.backdoorAllowed);
		OGBackdoorPanelScript panel = TechMgr.Backdoor.prefabCtrl;
		Assert.True(panel.view.activeSelf);
		Assert.True(TechMgr.Stats.db.hasOpenedBackdoor);
		// Buttons are found by the label of their child Text; Single fails the test if a label is
		// missing or found twice.
		Button hack = panel.contentPanel.Cast<Transform>().Select(t => t.GetComponent<Button>())
			.Single(b => b != null && b.transform.Find("Text")?.GetComponent<Text>().text == "Enable Game Hack");
		hack.onClick.Invoke();
		Assert.True(GameMgr.Instance.isEnableGameHack);
		// The stage is set to 4 first, so the reset can be seen clearing saved data back to 0.
		Db.OutterStageOrder = 4;
		Button reset = panel.contentPanel.Cast<Transform>().Select(t => t.GetComponent<Button>())
			.Single(b => b != null && b.transform.Find("Text")?.GetComponent<Text>().text == "Reset all Data & Reload");
		reset.onClick.Invoke();
		Assert.Equal("[OGDatastore] All data reset. Init GameMgr.", panel.statusText.text);
		Assert.Equal(0, Db.OutterStageOrder);
	}

	[Fact]
	public void RateUsNoThenFeedbackPostsTheCommentToTheServer()
	{
		// A relative count is used, so the check holds whatever the list already contained.
		int feedbacks = GameSetup.Server.FeedbackReceived.Count;
		string log = Log(() => Find<Settings>().OnRateUsBtnDown());
		Assert.Contains("ShowAlert(Rate us, ", log);
		Assert.Equal(1, Db.NumOfRateUsShow);
		Assert.Equal(1, TechMgr.Datastore.GetModel<OGRateUsDb>().nonincentPromptedCount);
		Assert.Single(TechMgr.Analytics.m_autoDb.RateUsDataList);
		// Button 0 on the rate-us alert is the negative answer: it leads to the feedback question,
		// where button 1 opens the keyboard for the comment.
		log = Log(() => Dismiss(0, LastAlert(log)));
		Assert.Contains("ShowAlert(Help us improve?", log);
		Dismiss(1, LastAlert(log));
		Assert.True(TouchScreenKeyboard.HostAnswer("the ball is too fast"));
		OGRateUsDb rateUs = TechMgr.Datastore.GetModel<OGRateUsDb>();
		// Waits until the feedback is counted and nothing is left pending to send; the server then
		// holds one more entry, stored URL-escaped.
		Assert.True(RunUntil(() => rateUs.numOfFeedback == 1 && rateUs.numOfPendingFeedbacksToServer == 0, 5f));
		Assert.Equal(feedbacks + 1, GameSetup.Server.FeedbackReceived.Count);
		Assert.Equal("the ball is too fast", Uri.UnescapeDataString(GameSetup.Server.FeedbackReceived.Last().Comment));
		Assert.Equal(1, rateUs.numOfFeedback);
		Assert.False(TechMgr.Analytics.m_autoDb.RateUsDataList.Single().IsPositiveButtonClicked);
	}

	[Fact]
	public void NativeAlertRateAnswerComesBackAndTheThankYouFollowsOnResume()
	{
		string log = Log(() => Find<Settings>().OnRateUsBtnDown());
		int alert = LastAlert(log);
		// An answer for an alert id that was never shown is ignored, so the rated count stays 0
		// until the real id is answered.
		Dismiss(1, alert + 7);
		Assert.Equal(0, TechMgr.Datastore.GetModel<OGRateUsDb>().nonincentRatedCount);
		Dismiss(1, alert);
		OGRateUsDb rateUs = TechMgr.Datastore.GetModel<OGRateUsDb>();
		Assert.Equal(1, rateUs.nonincentRatedCount);
		Assert.True(TechMgr.Analytics.m_autoDb.RateUsDataList.Single().IsPositiveButtonClicked);
		bool closed = false;
		TechMgr.RateUs.onRateUsAlertClosedDelegate += (a, b) => closed = true;
		// After a rating, a pause and resume shows the thank-you alert through the Android helper
		// and clears isPendingThankYou; answering it fires the closed delegate.
		log = Log(() =>
		{
			EngineHost.SendApplicationPause(true);
			EngineHost.SendApplicationPause(false);
			Run(1f);
		});
		Assert.Contains("[Android stand-in] com.rentelor.OGNativeHelper_v2.ShowAlert(", log);
		Assert.False(rateUs.isPendingThankYou);
		Dismiss(1, LastAlert(log));
		Assert.True(closed);
	}

	[Fact]
	public void RemoveAdsPurchaseFailsUnpaidAndIsSavedOncePaid()
	{
		// OGBilling keeps its store controller in static fields, which outlive EngineHost.Reset; an app starts without one.
		typeof(OGBilling).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Boot();
		Settings settings = Find<Settings>();
		string log = Log(() =>
		{
			// Without a purchase the buy fails and restore reports nothing restored.
			settings.OnNoAdsDown();
			Run(0.5f);
			settings.OnRestoreBtnDown();
			Run(0.5f);
		});
		Assert.Contains("ShowAlert(Remove Ads Purchase Failed", log);
		Assert.DoesNotContain("Restored", log);
		Assert.False(Db.IsRemoveAds);
		try
		{
			// The product is marked as bought only inside try and cleared in finally, so later
			// tests start unpaid.
			StoreStandIn.MarkBoughtForTest("tablefull_remove_ads");
			log = Log(() =>
			{
				settings.OnNoAdsDown();
				Run(0.5f);
			});
		}
		finally
		{
			StoreStandIn.ClearForTest();
		}
		Assert.True(log.Contains("ShowAlert(Remove Ads Purchase Successful"), log);
		Assert.True(Db.IsRemoveAds);
		// Pause, then a reboot on the same folder: IsRemoveAds must still be true.
		EngineHost.SendApplicationPause(true);
		Boot();
		Assert.True(Db.IsRemoveAds);
	}

	[Fact]
	public void BannerShowsOnlyPastTheConfiguredStage()
	{
		Db.isTutorialPass = true;
		// At exactly the configured stage the banner stays hidden; one stage past it, after 16
		// seconds, BannerView.Show is printed.
		Db.OutterStageOrder = TechMgr.Remote.Config.AdBannerShowFromStageNum;
		GameMgr.Instance.ShowBannerWithCondition();
		Run(6f);
		Assert.False(GameMgr.Instance.IsBannerShow);
		Db.OutterStageOrder++;
		string log = Log(() =>
		{
			GameMgr.Instance.ShowBannerWithCondition();
			Run(16f);
		});
		Assert.True(GameMgr.Instance.IsBannerShow);
		Assert.Contains("BannerView.Show()", log);
	}

	[Fact]
	public void InterstitialFollowsThePacingRulesFromRemoteConfig()
	{
		GameMgr mgr = GameMgr.Instance;
		Assert.Equal("3,90,1,180", TechMgr.Remote.Config.AdInterstitialShowLogic);
		Db.OutterStageOrder = TechMgr.Remote.Config.AdInterstitialShowFromStageNum;
		// With cross-sell probability 0 only the ad can show. Attempt 4 right after boot does not
		// show. After 90 game seconds, attempt 3 does not show but attempt 4 does and resets
		// numOfAttempt to 0. A second try at once is refused. After 91 more seconds with
		// probability 100, cross-sell shows instead and the interstitial count stays 1.
		TechMgr.Remote.Config.OGCrossSellInterstitialShowProbability = 0;
		mgr.numOfAttempt = 4;
		mgr.ShowInterStitialWithCondition();
		Assert.Equal(0, Db.NumOfInterstitialShow);
		Run(90f, 0.5f);
		mgr.numOfAttempt = 3;
		mgr.ShowInterStitialWithCondition();
		Assert.Equal(0, Db.NumOfInterstitialShow);
		mgr.numOfAttempt = 4;
		mgr.ShowInterStitialWithCondition();
		Assert.Equal(1, Db.NumOfInterstitialShow);
		Assert.Equal(0, mgr.numOfAttempt);
		mgr.numOfAttempt = 4;
		mgr.ShowInterStitialWithCondition();
		Assert.Equal(1, Db.NumOfInterstitialShow);
		Run(91f, 0.5f);
		TechMgr.Remote.Config.OGCrossSellInterstitialShowProbability = 100;
		mgr.ShowInterStitialWithCondition();
		Assert.Equal(1, Db.NumOfInterstitialShow);
		Assert.Equal(1, Db.NumOfCrossSellShow);
		Run(1f);
		Assert.True(TechMgr.CrossSell.prefabController.view.activeSelf);
	}

	[Fact]
	public void RewardedVideoLoadsRewardsAndStopsAtTheDailyQuota()
	{
		Run(4f);
		// Four seconds, then up to ten more, give the video ad time to load.
		Assert.True(RunUntil(() => TechMgr.Ad.HasVideo(), 10f));
		// The rival scene hooks the revive screen to the video when it shows (RivalModeScene.cs:241-242).
		Revive revive = Find<RivalModeScene>().Revive;
		revive.Init();
		bool revived = false;
		revive.VideoReward_Delegate += () => revived = true;
		revive.OnWatchVideoUp();
		Assert.True(RunUntil(() => revived, 2f));
		// Six seconds after the reward the ad has closed: one watch is counted and isAdsShowing is
		// false.
		Run(6f);
		Assert.Equal(1, Db.NumOfTodayVideoWatch);
		Assert.False(GameMgr.Instance.isAdsShowing);
		// Filling the daily count to the remote limit marks the quota as used and stops further
		// loads, seen as no LoadAd call during six seconds.
		Db.NumOfTodayVideoWatch = TechMgr.Remote.Config.AdVideoWatchLimitPerDay;
		GameMgr.Instance.LoadAndRefreshVideo();
		Assert.True(Db.RunOutOfVideoQuota);
		string log = Log(() => Run(6f));
		Assert.DoesNotContain("RewardBasedVideoAd.LoadAd", log);
		// Moving the quota date back by one makes the next refresh treat it as a new day, clearing
		// both the flag and the count.
		Db.RunOutOfVideoQuotaDate--;
		GameMgr.Instance.LoadAndRefreshVideo();
		Assert.False(Db.RunOutOfVideoQuota);
		Assert.Equal(0, Db.NumOfTodayVideoWatch);
	}

	[Fact]
	public void CrossSellShowsAServerAppAndCountsTheTick()
	{
		OGCrossSell crossSell = TechMgr.CrossSell;
		// Cross-sell apps come from the server, so the test waits for one marked ReadyToServe.
		Assert.True(RunUntil(() => crossSell.crossableCsApps != null && crossSell.crossableCsApps.Any(a => a.appData.status == CsAppStatus.ReadyToServe), 10f));
		CsApp app = crossSell.crossableCsApps.First(a => a.appData.status == CsAppStatus.ReadyToServe);
		OGCrossSellPrefabScript ad = crossSell.prefabController;
		crossSell.ShowFullAd();
		Run(1f);
		Assert.True(ad.view.activeSelf);
		Assert.NotNull(ad.adImage.GetComponent<Image>().sprite);
		Assert.Equal(1, app.appData.impressionCount);
		string log = Log(() =>
		{
			ad.OpenButtonClicked();
			Run(1f);
		});
		Assert.Contains("market://details?id=" + app.appConfig.androidPackage, log);
		Assert.Equal(1, app.appData.clickCount);
		Assert.Contains(app.appData.sku, TechMgr.Datastore.GetModel<OGCrossSellDb>().clickedYesStrings);
		Assert.False(ad.view.activeSelf);
		// This second showing is closed without opening, adding an impression but no click, so the
		// totals end at 2 and 1.
		crossSell.ShowFullAd();
		Run(1f);
		ad.CloseButtonClicked();
		Run(1f);
		Assert.False(ad.view.activeSelf);
		Assert.Equal(2, crossSell.crossableCsApps.Sum(a => a.appData.impressionCount));
		Assert.Equal(1, crossSell.crossableCsApps.Sum(a => a.appData.clickCount));
	}

	[Fact]
	public void CrashlyticsAndFirebaseStartWithThePlugins()
	{
		// Boot runs inside Log, so the messages the plugins print during start-up are captured.
		string log = Log(Boot);
		Assert.Contains("[Fabric stand-in] Fabric.Initialize()", log);
		Assert.Contains("[Firebase stand-in] LogEvent App_First_Open", log);
		Assert.Contains("[Firebase stand-in] SetUserProperty country=US", log);
		Assert.Contains("[Facebook stand-in] FB.Init(appId YOUR_FACEBOOK_APP_ID", log);
	}
}
