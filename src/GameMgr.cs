/*
 * Sets up the game and holds state shared across scenes. Init works in a fixed order: it patches
 * the saved data, starts audio and scenes, computes the UI scale, wires settings, the banner and
 * the Backdoor entries, and shows the home scene. It then starts ad loading and turns the remote
 * interstitial rules into lookup tables. The LoadAds coroutine keeps ads loaded and the daily
 * video quota current, while the ShowBanner and ShowInterStitial methods decide from shared
 * counters and timers whether to show an ad. Update routes the Escape key to a handler chosen by
 * curSceneState, so that field must follow the screen actually showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Application = UnityEngine.Application;
using DateTime = System.DateTime;
using Input = UnityEngine.Input;
using KeyCode = UnityEngine.KeyCode;
using Random = UnityEngine.Random;

public class GameMgr : Singleton<GameMgr> {

	//////////// Public Variables /////////
	public Audios Audios;
	public Scenes Scenes;
	public Tuner Tuner;
	public UnityEngine.GameObject BannerGroup;
	public BannerController BannerController;
	public Settings Settings;
	public float UIScaleFactor = 1f;
	/// <summary>
	/// While true, ShowBannerWithCondition only refreshes the remove-ads prompt instead of showing
	/// the banner again.
	/// </summary>
	public bool IsBannerShow = false;
	public bool IsFirstTimeBackHomeFromRivalEnding;

	UnityEngine.WaitForEndOfFrame EndFrameDelay;
	UnityEngine.WaitForSeconds OneSecondsDelay;
	/// <summary>
	/// When true, passes the banner condition in ShowBannerWithCondition regardless of tutorial,
	/// stage and network.
	/// </summary>
	bool isTestingBanner;
	bool isTestingRevive;

	public bool IsTestingRevive
	{
		get { return isTestingRevive; }
	}

	/// <summary>
	/// While true, LoadAds skips video loading and OnApplicationPause leaves settings alone.
	/// </summary>
	[UnityEngine.HideInInspector]
	public bool isAdsShowing = false;

	int[] interstitialLogicArray;
	/// <summary>
	/// Interstitial rules: each key is an attempt count that must be exceeded, and each value is
	/// the number of seconds that must have passed since the last interstitial.
	/// </summary>
	Dictionary<int, int> interstitialLogicDic = new Dictionary<int, int>();
	Dictionary<int, int> interstitialLogicDic_Endless = new Dictionary<int, int>();

	/// <summary>
	/// Shared by the normal and endless rules, so a show through either one delays the other.
	/// </summary>
	float lastInterstitialShowTime;
	float lastShowRemoveAdsTime;

	/// <summary>
	/// The back key and pause handling do nothing until this is set true.
	/// </summary>
	[UnityEngine.HideInInspector]
	public bool canBack = false;

	/// <summary>
	/// Compared with the rule keys; reset to 0 in Init and after each completed show by the
	/// matching ShowInterStitial method.
	/// </summary>
	public int numOfAttempt = 0;
	public int numOfAttempt_endless = 0;

	public bool isEnableGameHack;

	public SceneEnum curSceneState;

	/// <summary>
	/// Update has no branch for EyesightModeScene_ReviveShow or ConcentrateModeScene_ReviveShow, so
	/// Escape does nothing in those states.
	/// </summary>
	public enum SceneEnum
	{
		RivalModeScene,
		HomeScene,
		HomeScene_AlertShow,
		HomeScene_Credit,
		HomeScene_HowToPlay,
		Tutorial_SkipAlert1,
		Tutorial_SkipAlert2,
		RivalModeScene_GIFShareShow,
		RivalModeScene_ReviveShow,
		RivalModeScene_RuleShow,
		RivalModeScene_Retry,
		EyesightModeScene,
		EyesightModeScene_ReviveShow,
		EyesightModeScene_Retry,
		ConcentrateModeScene,
		ConcentrateModeScene_ReviveShow,
		ConcentrateModeScene_Retry,
		InvertModeScene,
		InvertModeScene_Retry,
		EndlessListShow
	}

	public enum GameMode
	{
		None = 0,
		RivalMode = 1,
		OGTournamentMode = 2,
		EyesightMode = 3,
		ConcentrateMode = 4,
		InvertMode = 5

	}

	public GameMode curGameMode;




	public UnityEngine.GameObject EndlessModeListGroup;



	public void Init() 
	{
		// The patch runs first so every later step reads the upgraded save data.
		DBPatching ();

		////////// Core Functions //////////
		Audios.Init();
		Scenes.Init();

		// Equals width×2272 / (height×1280) in float math: 1080×1920 gives 2453760/2457600 ≈
		// 0.998. Wider screens rise above 1 and are capped at 1.05.
		UIScaleFactor = UnityEngine.Screen.width / (UnityEngine.Screen.height / 2272f) / 1280;
		if (UIScaleFactor > 1.05f)
			UIScaleFactor = 1.05f;
			 
		if (!TechMgr.Datastore.GameDb.IsEnableSfx)
		{
			Settings.OnVolumeBtnDown();
		}


		Settings.Init();
		BannerController.Init();

		//Init backdoor process
		TechMgr.Backdoor.onBackdoorAuthorizedDelegate += this.OnBackdoorAuthorizedDelegate;
		// The delegate is attached before the knob is enabled, so an authorisation from here on
		// adds this manager's buttons.
		TechMgr.Backdoor.EnableKnob();


		Scenes.PopupAndShowScene<HomeScene>();

		// The detection result is ignored; the callback only sets the Backdoor status.
		TechMgr.Geoip.DetectCountry((bool isDetectSuccess, string iso_code, string geoname_id, GeoipData.Names names) => 
						            {
										TechMgr.Backdoor.SetStatus("Detect Done");
								    }
									);


		// On the first launch the flag is cleared and saved; analytics are posted only on later
		// launches.
		if (TechMgr.Datastore.GameDb.isVirginDb)
		{
			TechMgr.Datastore.GameDb.isVirginDb = false;
			TechMgr.Datastore.SaveGameDbToDiskIfOk();
		}
		else
		{
			TechMgr.Analytics.PostDataToServerIfOk();
		}


		////////// Default Game mode //////////
		curGameMode = GameMode.RivalMode;

		ShowBannerWithCondition();

		StartCoroutine ("LoadAds");


		numOfAttempt = 0;
		numOfAttempt_endless = 0;
		// The interstitial timer starts at launch, so even the first interstitial must wait out a
		// rule's seconds.
		lastInterstitialShowTime = TechMgr.Stats.AppTimeInSeconds;
		lastShowRemoveAdsTime = TechMgr.Stats.AppTimeInSeconds;
		
		interstitialLogicDic.Clear();
		interstitialLogicArray = OGTechUtil.ConvertStringtoIntArray (TechMgr.Remote.Config.AdInterstitialShowLogic);
		// Values are read two at a time: [3, 60, 10, 30] gives {3→60, 10→30}. An odd trailing
		// value is dropped, and a repeated key makes Dictionary.Add throw.
		for (int i = 0; i < interstitialLogicArray.Length/2; ++i)
		{
			interstitialLogicDic.Add(interstitialLogicArray[2*i], interstitialLogicArray[2*i + 1]);		
		}
		interstitialLogicDic_Endless.Clear();
		interstitialLogicArray = OGTechUtil.ConvertStringtoIntArray (TechMgr.Remote.Config.AdInterstitialShowLogic_EndlessMode);
		for (int i = 0; i < interstitialLogicArray.Length/2; ++i)
		{
			interstitialLogicDic_Endless.Add(interstitialLogicArray[2*i], interstitialLogicArray[2*i + 1]);		
		}




		// Each launch lowers the pivot by 5, clamped at 0: 10 → 5 → 0.
		TechMgr.Datastore.GameDb.BiasPercentagePivot -= 5;
		if (TechMgr.Datastore.GameDb.BiasPercentagePivot <= 0f)
			TechMgr.Datastore.GameDb.BiasPercentagePivot = 0f;


		// A save at stage 5 with that flag set is moved on to stage 6.
		if (TechMgr.Datastore.GameDb.isLevel5RatusShow && TechMgr.Datastore.GameDb.OutterStageOrder == 5)
		{
			TechMgr.Datastore.GameDb.OutterStageOrder = 6;
		}
	}

	void DBPatching()
	{
		// Schema 1 to 2: the share flags grow from 5 to 10 entries with the first 5 copied over,
		// so the old array must hold at least 5 values. The version bump and save keep the patch
		// from running again.
		if (TechMgr.Datastore.GameDb.gameDbSchemaVersion == 1) 
		{
			bool[] origin_RivalMode_GifShare = TechMgr.Datastore.GameDb.RivalMode_GifShare;	
			TechMgr.Datastore.GameDb.RivalMode_GifShare = new bool[10];

			for (int i = 0; i < 5; ++i)
			{
				TechMgr.Datastore.GameDb.RivalMode_GifShare[i] = origin_RivalMode_GifShare[i];
			}
			TechMgr.Datastore.GameDb.gameDbSchemaVersion = 2;
			TechMgr.Datastore.GameDb.BiasPercentagePivot = 10;
			TechMgr.Datastore.SaveGameDbToDiskIfOk();
		}
	}

	public void OnBackdoorAuthorizedDelegate() 
	{

		TechMgr.Backdoor.AddTitle("[ GameMgr ]");
		TechMgr.Backdoor.AddButton("Reset all Data & Reload", TechMgr.Datastore._DeleteAllDataAndInitGameMgr);
		TechMgr.Backdoor.AddButton("Test", 
								   () => {

								   		});
		TechMgr.Backdoor.AddTitle("[ GameHack ]");

		TechMgr.Backdoor.AddButton("Enable Game Hack", 
		                           () => {
		                           		// Each press toggles isEnableGameHack.
		                           		if (isEnableGameHack) 
		                           		{
		                           			isEnableGameHack = false;
		                           		} 
										else 
		                           		{
		                           			isEnableGameHack = true;
		                           		}
								   }
		                          );

	}

	public void SetCurScene(SceneEnum sceneEnum)
	{
		curSceneState = sceneEnum;
	}

	public System.Collections.IEnumerator LoadAds()
	{
		// Repeats every 5 s until stopped: it refreshes the daily video quota, then loads an
		// interstitial or a video only when none is ready.
		yield return new UnityEngine.WaitForSeconds (3.0f);
		while (true)
		{
			LoadAndRefreshVideo();

			if (!TechMgr.Ad.HasInterstitial())
			{
				TechMgr.Ad.LoadInterstitial();
			}

			// Video loading also waits while an ad is showing or today's quota is spent.
			if (!isAdsShowing && !TechMgr.Ad.HasVideo() && !TechMgr.Datastore.GameDb.RunOutOfVideoQuota)
			{
				TechMgr.Ad.LoadVideo();					
			}

			yield return new UnityEngine.WaitForSeconds(5);
		}
	}



	// =========================================================================
	// Show banner according to conditions
	// =========================================================================
	public void ShowBannerWithCondition ()
	{	
		if (TechMgr.Datastore.GameDb.IsRemoveAds)
		{
			return;
		}	

		if (IsBannerShow)
		{
			// With the banner already up, the remove-ads prompt is shown again only after more
			// than BannerRefreshInterval seconds since the last time.
			if (TechMgr.Stats.AccumAppTimeInSeconds - lastShowRemoveAdsTime > TechMgr.Remote.Config.BannerRefreshInterval)
			{
				lastShowRemoveAdsTime = TechMgr.Stats.AccumAppTimeInSeconds;
				StartCoroutine (BannerController.ShowRemoveAdsAgain ());
			}
			return;
		}
	
		// && binds tighter than ||, so isTestingBanner alone passes. Otherwise the tutorial must
		// be passed, the stage must be past AdBannerShowFromStageNum and the network must be
		// reachable. BannerController.Show is then called 5 s later.
		if (!TechMgr.Datastore.GameDb.IsRemoveAds && TechMgr.Datastore.GameDb.isTutorialPass && TechMgr.Datastore.GameDb.OutterStageOrder > TechMgr.Remote.Config.AdBannerShowFromStageNum
			&& UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable || isTestingBanner)
		{
			LeanTween.delayedCall(5f, () => {
													this.BannerController.Show ();	
										          }
			                      );
		}
	}
		
	public void ShowInterStitialWithCondition ()
	{
		if (TechMgr.Datastore.GameDb.IsRemoveAds)
		{
			return;
		}
		if (TechMgr.Datastore.GameDb.OutterStageOrder < TechMgr.Remote.Config.AdInterstitialShowFromStageNum)
		{
			return;
		}
		// The first rule enumerated with numOfAttempt above its key and more than its value in
		// seconds since the last show triggers one show, then the loop breaks.
		foreach ( KeyValuePair<int, int> kvp in interstitialLogicDic)
		{
			if (numOfAttempt > kvp.Key && TechMgr.Stats.AppTimeInSeconds - lastInterstitialShowTime > kvp.Value)
			{
				// Random.Range with ints excludes the upper bound, giving 1 to 100. With
				// OGCrossSellInterstitialShowProbability at 30, rolls of 31 to 100 (70%) try an
				// interstitial and rolls of 1 to 30 go straight to cross-sell.
				int rr = UnityEngine.Random.Range(1, 101);
				if (rr > TechMgr.Remote.Config.OGCrossSellInterstitialShowProbability)
				{
					if (TechMgr.Ad.HasInterstitial ())
					{
						TechMgr.Datastore.GameDb.LastInterstitialShowTimeInSeconds = TechMgr.Stats.AccumAppTimeInSeconds;
						TechMgr.Ad.ShowInterstitial ();	
						TechMgr.Datastore.GameDb.NumOfInterstitialShow ++;
					}
					else 
					{
						// With cross-sell off, the method returns before the counter and timer
						// reset, so a later call can try again.
						if (!TechMgr.Remote.Config.OGCrossSellEnable)
						{
							return;
						}
						TechMgr.CrossSell.ShowFullAd();	
						TechMgr.Datastore.GameDb.NumOfCrossSellShow += 1;
					}
				}
				else
				{
					if (!TechMgr.Remote.Config.OGCrossSellEnable)
					{
						return;
					}
					TechMgr.CrossSell.ShowFullAd();	
					TechMgr.Datastore.GameDb.NumOfCrossSellShow += 1;
				}
				// Any show resets the attempt count and restarts the shared timer.
				numOfAttempt = 0;
				lastInterstitialShowTime = TechMgr.Stats.AppTimeInSeconds;
				break;
			}
		}
	}

	/// <summary>
	/// Same flow as ShowInterStitialWithCondition but with the endless rules and counter, and
	/// without the stage threshold.
	/// </summary>
	public void ShowInterStitialWithCondition_Endless ()
	{
		if (TechMgr.Datastore.GameDb.IsRemoveAds)
		{
			return;
		}
		foreach ( KeyValuePair<int, int> kvp in interstitialLogicDic_Endless)
		{
			if (numOfAttempt_endless > kvp.Key && TechMgr.Stats.AppTimeInSeconds - lastInterstitialShowTime > kvp.Value)
			{
				int rr = UnityEngine.Random.Range(1, 101);
				if (rr > TechMgr.Remote.Config.OGCrossSellInterstitialShowProbability)
				{
					if (TechMgr.Ad.HasInterstitial ())
					{
						TechMgr.Datastore.GameDb.LastInterstitialShowTimeInSeconds = TechMgr.Stats.AccumAppTimeInSeconds;
						TechMgr.Ad.ShowInterstitial ();	
						TechMgr.Datastore.GameDb.NumOfInterstitialShow ++;
					}
					else 
					{
						if (!TechMgr.Remote.Config.OGCrossSellEnable)
						{
							return;
						}
						TechMgr.CrossSell.ShowFullAd();	
						TechMgr.Datastore.GameDb.NumOfCrossSellShow += 1;
					}
				}
				else
				{
					if (!TechMgr.Remote.Config.OGCrossSellEnable)
						{
							return;
						}
					TechMgr.CrossSell.ShowFullAd();	
					TechMgr.Datastore.GameDb.NumOfCrossSellShow += 1;
				}
				numOfAttempt_endless = 0;
				lastInterstitialShowTime = TechMgr.Stats.AppTimeInSeconds;
				break;
			}
		}
	}

	public void LoadAndRefreshVideo()
	{
		// The day number (year×372 + month×31 + day) grows with every new day, for example
		// 2024×372+3×31+5. It is used only to spot a new day and reset the quota.
		if (TechMgr.Datastore.GameDb.RunOutOfVideoQuotaDate < DateTime.UtcNow.Year * 372 + DateTime.UtcNow.Month * 31 + DateTime.UtcNow.Day)
		{
			// A stored day lower than today's clears the flag and the watch count.
			TechMgr.Datastore.GameDb.RunOutOfVideoQuota = false;
			TechMgr.Datastore.GameDb.NumOfTodayVideoWatch = 0;
			TechMgr.Datastore.GameDb.RunOutOfVideoQuotaDate = DateTime.UtcNow.Year * 372 + DateTime.UtcNow.Month * 31 + DateTime.UtcNow.Day;
		}
		
		if (TechMgr.Datastore.GameDb.RunOutOfVideoQuota)
		{
			return;
		}

		// The watch count reaching the remote limit, e.g. 5 of 5, marks the quota spent until the
		// day number changes.
		if (TechMgr.Remote.Config.AdVideoWatchLimitPerDay == TechMgr.Datastore.GameDb.NumOfTodayVideoWatch)
		{
			TechMgr.Datastore.GameDb.RunOutOfVideoQuota = true;
			TechMgr.Datastore.GameDb.RunOutOfVideoQuotaDate = DateTime.UtcNow.Year * 372 + DateTime.UtcNow.Month * 31 + DateTime.UtcNow.Day;
			return;
		}
	}

	void Update() 
	{

		////////// Back key is pressed //////////
		if (Input.GetKeyDown (KeyCode.Escape) && canBack)
		{
			// Escape, which is also Android's back key, runs the handler for the current state; in
			// states where settings can be open, closing settings takes priority.
			if (curSceneState == SceneEnum.HomeScene)
			{
				if (Settings.IsSettingShow)
				{
					Settings.OnSettingBtnDown ();
				}
				else
				{
					Application.Quit();
				}
			} 	
			else if (curSceneState == SceneEnum.RivalModeScene)
			{
				if (Settings.IsSettingShow)
				{
					Settings.OnSettingBtnDown ();
				}
				else
				{
					// FindObjectOfType returns null when that component is absent, so each state
					// must match the scene actually loaded.
					UnityEngine.GameObject.FindObjectOfType<RivalModeScene>().OnResumeBtnClick();	
				}
			} 
			else if (curSceneState == SceneEnum.HomeScene_AlertShow)
			{
				UnityEngine.GameObject.FindObjectOfType<HomeScene>().OnCustomAlertClick();	
			}
			else if (curSceneState == SceneEnum.RivalModeScene_GIFShareShow)
			{
				UnityEngine.GameObject.FindObjectOfType<ShareGIF>().OnCancelBtnClick();	
			}
			else if (curSceneState == SceneEnum.RivalModeScene_ReviveShow)
			{
				UnityEngine.GameObject.FindObjectOfType<Revive>().OnNoThanksClick();
			}
			else if (curSceneState == SceneEnum.RivalModeScene_RuleShow)
			{
				UnityEngine.GameObject.FindObjectOfType<RivalModeScene>().RuleAlertOKBtnClick();
			}
			else if (curSceneState == SceneEnum.HomeScene_Credit)
			{
				Settings.OnCreditCloseBtnDown();
			}
			else if (curSceneState == SceneEnum.RivalModeScene_Retry)
			{
				UnityEngine.GameObject.FindObjectOfType<RivalModeScene>().OnRetryBtnCLick();
			}
			else if (curSceneState == SceneEnum.Tutorial_SkipAlert1)
			{
				UnityEngine.GameObject.FindObjectOfType<RivalModeTutorial>().Tutorail_OnSkipAlert1_NoBtnClick();
			}
			else if (curSceneState == SceneEnum.Tutorial_SkipAlert2)
			{
				UnityEngine.GameObject.FindObjectOfType<RivalModeTutorial>().Tutorial_OnSkipAlert2_OKBtnClick();
			}
			else if (curSceneState == SceneEnum.HomeScene_HowToPlay)
			{
				Settings.OnHowToPlayCloseBtnDown();
			}
			else if (curSceneState == SceneEnum.EyesightModeScene)
			{
				if (Settings.IsSettingShow)
				{
					Settings.OnSettingBtnDown ();
				}
				else
				{
					UnityEngine.GameObject.FindObjectOfType<EyesightModeScene>().OnResumeBtnClick();	
				}
			} 
			else if (curSceneState == SceneEnum.EyesightModeScene_Retry)
			{
				UnityEngine.GameObject.FindObjectOfType<EyesightModeScene>().OnRetryBtnCLick();
			}
			else if (curSceneState == SceneEnum.ConcentrateModeScene)
			{
				if (Settings.IsSettingShow)
				{
					Settings.OnSettingBtnDown ();
				}
				else
				{
					UnityEngine.GameObject.FindObjectOfType<ConcentrateModeScene>().OnResumeBtnClick();	
				}
			} 
			else if (curSceneState == SceneEnum.ConcentrateModeScene_Retry)
			{
				UnityEngine.GameObject.FindObjectOfType<ConcentrateModeScene>().OnRetryBtnCLick();
			}
			else if (curSceneState == SceneEnum.InvertModeScene)
			{
				if (Settings.IsSettingShow)
				{
					Settings.OnSettingBtnDown ();
				}
				else
				{
					UnityEngine.GameObject.FindObjectOfType<InvertModeScene>().OnResumeBtnClick();	
				}
			} 
			else if (curSceneState == SceneEnum.InvertModeScene_Retry)
			{
				UnityEngine.GameObject.FindObjectOfType<InvertModeScene>().OnRetryBtnCLick();
			}				
			else if (curSceneState == SceneEnum.EndlessListShow)
			{		
				EndlessModeListGroup.GetComponent<EndlessController>().BackBtnDown();	
			}

		}
	}

	/// <summary>
	/// When the app goes to the background during rival mode, this makes the same OnSettingBtnDown
	/// call as the back key, unless settings are already open or an ad is showing.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) 
	{
		if (pauseStatus && canBack)
		{
			if (curSceneState == SceneEnum.RivalModeScene && !Settings.IsSettingShow && !Singleton<GameMgr>.Instance.isAdsShowing)
			{
				Settings.OnSettingBtnDown ();
			}

		}
	}
}
