/*
 * Runs the rally, scoring and between-match flow for rival mode and its tournament variant, on top
 * of a Core component that plays the ball and player animations. OnViewEnable subscribes to Core,
 * Revive, ShareGIF and rate-us events. Core's Set_FromBall, Set_ToBall, table-touch and Lose
 * events land in handlers that pick court positions, sequence names and frame intervals from
 * RivalModeModel round data and a persisted difficulty bias. Won and lost points run the WinAnim
 * and LoseAnim coroutines, which flip the score pads, update GameDb counters and, at match end,
 * hand over to the revive, share, rating, bridge, rule or ending screens. Progress lives in
 * TechMgr.Datastore.GameDb: OutterStageOrder for rival mode, and OGTournamentStageOrder offset by
 * 10 for tournament rival data. OnViewDisable removes the subscriptions, stops coroutines and
 * tweens, and restores the default pad state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overrides BaseScene's OnViewEnable and OnViewDisable, and uses its m_canvas as the parent for
/// the tutorial, rule alert and ending instances created at run time.
/// </summary>
public class RivalModeScene : BaseScene
{
	/// <summary>
	/// Core's Init must run before the event subscriptions in OnViewEnable. This class writes
	/// Core's position strings directly: A1–A3 for ManA, the side moved by GoLeft and GoRight, and
	/// B1–B3 for ManB. It also writes Core's frame intervals and sequence names.
	/// </summary>
	public Core BTCore;
	/// <summary>
	/// Supplies the round goal, per-round data, rival data by index (the stage number, or 10 plus
	/// the tournament stage) and level probabilities through LoadLevelProb, whose index is built
	/// from stage and score.
	/// </summary>
	public RivalModeModel RivalModeModel;
	/// <summary>
	/// Between-match screen that shows the current rival with the previous and next one. Init
	/// receives the model, and the screen is shown after won matches, lost matches, retries and the
	/// first tournament entry.
	/// </summary>
	public RivalModeBridge Bridge;
	/// <summary>
	/// Revive offer shown after some lost matches. Its reward event leads to Revive_VideoReward and
	/// its decline event to Revive_NoThanksClick.
	/// </summary>
	public Revive Revive;
	/// <summary>
	/// Instantiated into Ending after the last rival-mode stage (9) or the last tournament stage
	/// (5). OnViewDisable destroys that instance if one exists.
	/// </summary>
	public GameObject EndingPrefab;
	public RivalModeEnding Ending;
	/// <summary>
	/// Share panel configured in WinAnim. Its complete and cancel events both resume the post-match
	/// flow through Share_ShareSceneCloseAnim.
	/// </summary>
	public ShareGIF ShareGIF;
	/// <summary>
	/// Crowd shown when a match is won. The pattern depends on whether the stage number is odd or
	/// even.
	/// </summary>
	public RivalModeAudiance Audiance;
	/// <summary>
	/// Instantiated only when GameDb.isTutorialPass is false, and handed Core, Bridge, the model
	/// and this scene.
	/// </summary>
	public GameObject ToturialPrefab;

	[Header("Prefab")]
	public GameObject RuleGroup;
	/// <summary>
	/// Live rule-alert instance, created in Reset_EnterGame, WinAnim and ShareSceneCloseAnim.
	/// RuleAlertOKBtnClick hides it at once and destroys it later, so the OK button must only be
	/// reachable while it is set.
	/// </summary>
	private GameObject ruleGameObjTmp;
	/// <summary>
	/// Taken from the model and removed there in SetFromBall for the shot toward the player.
	/// SetFromBall may change its MovementType and SpeedType in place for rival positions B2 and
	/// B3.
	/// </summary>
	public RoundData CurRoundData;
	/// <summary>
	/// Read in SetToBall only to decide Core.IsSwingHard for the next incoming shot.
	/// </summary>
	public RoundData NextRoundData;

	//======================
	//= Used Values =
	//======================

	//-- 回合數 ---
	public int RoundCount = 1;

	//--- 比例 ---
	public float BiasPercentagePivot;

	//--- 速度 ---
	public float MiddleFrameInterval = 0.023f;		//東 飛行速度
	/// <summary>
	/// Recomputed each round by SetUserSpeedByBiasPercentage. SetFromBall then scales it again
	/// (×0.9, ×0.7 or ×0.64), and Touch_ManA_Table applies the result when the ball touches the
	/// player's half.
	/// </summary>
	public float PlayerSideFrameInterval = 0.023f;	//南 飛行速度
	public float EnemySideFrameInterval = 0.023f;	//北 飛行速度
	/// <summary>
	/// Points in the current match. A match ends at 3 points while OutterStageOrder is 4 or less
	/// and at 5 points above that. PlayerScore also offsets the StageRetryCount index and the
	/// LoadLevelProb index.
	/// </summary>
	public int PlayerScore;
	public int EnemyScore;
	public GameObject PlayerShoutGroup;
	public GameObject ManAGroup;
	public Image BgImage;

	//==================
	//= Buttons values =
	//==================

	[Header("Button")]
	public Image HitLeftBtnImage;
	public Image HitRightBtnImage;
	public Image HitLeftBtnShadowImage;
	public Image HitRightBtnShadowImage;
	public Text HitLeftBtnText;
	public Text HitRightBtnText;
	/// <summary>
	/// Five hex colours chosen by stage. Rival mode uses OutterStageOrder % 5 and tournament uses
	/// (10 + OGTournamentStageOrder) % 5, which is the same as OGTournamentStageOrder % 5; for
	/// example, stage 7 picks index 2. HitBtnSprites uses the same index, so both arrays need five
	/// entries.
	/// </summary>
	public string[] BgColors = { "FFCB39", "7FE0EA", "FF9376", "88D0ED", "FF8F9F" };
	public Sprite[] HitBtnSprites = new Sprite[5];

	//=================================
	//= Score, touchPanel, win and lose values =
	//=================================

	[Header("Top Group")]
	public GameObject TopGroup;

	//-- Top --
	public Image PlayerScorePadImage;
	public Image EnemyScorePadImage;
	public Text PlayerScoreText;
	public Text EnemyScoreText;
	public Text DotText;
	public Text WinLoseBallText;

	//-우승 또는 패배-
	public Text MissNotificationText;
	//-------Revive-------
	public Text RuleText;
	/// <summary>
	/// The finger and the revive pad are used by ReviveAnim, which slides the finger across and
	/// starts EnemyScorePadFlipBack.
	/// </summary>
	public Image ReviveFingerImage;
	public Image ReviveScorePadImage;
	public Text ReviveScoreText;

	//======================
	//= Flip group values =
	//======================

	//----- 東西南北 Flip -----
	//玩家西 Flip
	public GameObject PlayerScorePadTopGroup;
	/// <summary>
	/// The top and bottom halves are active only while PlayerScorePadFlip runs and are hidden at
	/// its end. The long group holds the resting score between flips.
	/// </summary>
	public GameObject PlayerScorePadBottomGroup;
	public GameObject PlayerScorePadLongGroup;
	public Image PlayerScoreTopGroupBgImage;
	public Image PlayerScoreBottomGroupBgImage;
	public Image PlayerScoreLongGroupBgImage;
	public Text PlayerScoreTopSideText;
	public Text PlayerScoreDownSideText;
	public Text PlayerScoreTotalText;

	//敵人東 Flip
	public GameObject EnemyScorePadTotalGroup;
	public GameObject EnemyScorePadTopGroup;
	public GameObject EnemyScorePadBottomGroup;
	public GameObject EnemyScorePadLongGroup;
	public Image EnemyScorePadTopImage;
	public Image EnemyScorePadDownImage;
	public Image EnemyScoreTopGroupBgImage;
	public Image EnemyScoreBottomGroupBgImage;
	public Image EnemyScoreLongGroupBgImage;
	public Text EnemyScoreTopSideText;
	public Text EnemyScoreDownSideText;
	public Text EnemyScoreTotalText;

	//======================
	//= Touch Panel Group =
	//======================
	[Header("Touch Panel")]
	public Image TouchPanel;
	/// <summary>
	/// Blocks input while animations play. TouchBlockEnable turns both its GameObject and its
	/// raycast image on or off together.
	/// </summary>
	public Image TouchBlockPanel;
	/// <summary>
	/// Left and right input halves, sized to half the screen width by
	/// Reset_ControlPanelToFitResolution. They are disabled after a lost match and re-enabled by
	/// ShowHitBtn or the retry flow.
	/// </summary>
	public Image GoLeftPanel;
	public Image GoRightPanel;

	//*********
	//= Audio =
	//*********
	//碰撞 sweet 音效
	private bool isHitSweetSpot;

	//=========
	//= Anim =
	//=========
	//--是否是 Lose --
	private bool isLose;

	//--踢出比較晚--
	private bool isHitTooLate;

	//*********
	//= Reste =
	//*********
	WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();
	WaitForSeconds WaitFor1SecondDelay = new WaitForSeconds(1);

	//Upperbound & Lowerbound
	private float EnemySide_FrameIntervalUpperBound = 0.067f;	// 1/15
	/// <summary>
	/// Only initial values. SetUserSpeedByBiasPercentage reassigns all six bounds each time it runs
	/// (for example, the enemy lower bound becomes 0.024), and the interpolation uses those values.
	/// </summary>
	private float EnemySide_FrameIntervalLowerBound = 0.028f;	// 1/35

	private float Middle_FrameIntervalUpperBound = 0.04f;		// 1/25
	private float Middle_FrameIntervalLowerBound = 0.02f;		// 1/50

	private float PlayerSide_FrameIntervalUpperBound = 0.067f;	// 1/15
	private float PlayerSide_FrameIntervalLowerBound = 0.027f;	// 1/37

	//*******************
	//= Share GIF Group =
	//*******************
	[Header("Share GIF")]
	public Sprite[] GIF_A3Ball;
	/// <summary>
	/// Frame arrays passed to ShareGIF.SetShareGIF in WinAnim, picked by
	/// GameDb.RivalMode_CurShareGIFIndex.
	/// </summary>
	public Sprite[] GIF_StartBall;
	public Sprite[] GIF_BoxStep;
	public Sprite[] GIF_HandUpDown;
	public Sprite[] GIF_TwistingBum;
	public Sprite[] GIF_LikeUs;
	public Sprite[] GIF_Ballet;
	public Sprite[] GIF_CatchTheBall;
	public Sprite[] GIF_KungFu;

	//=================
	//= Game Hack Btn =
	//=================
	[Header("Game Hack Btn")]
	public Image GameHackWinBtnImage;
	/// <summary>
	/// Shown only when GameMgr.isEnableGameHack is set. That same flag sets isTestingShareGIF in
	/// OnViewEnable.
	/// </summary>
	public Image GameHackLoseBtnImage;

	//*******
	//= Sta =
	//*******
	private bool isThisMatchAlreadyRevive;

	/// <summary>
	/// Set by Pause. The coroutines test it after their waits and, while it is true, defer one
	/// extra end-of-frame before carrying on. OnViewDisable clears it.
	/// </summary>
	private bool isGamePause;

	/// <summary>
	/// When true, WinAnim shows the share panel after every won match, whatever the spacing and
	/// stage conditions.
	/// </summary>
	private bool isTestingShareGIF;

	//=================
	//= Basic methods =
	//=================
	protected override void OnViewEnable()
	{
		// Registers this scene with GameMgr first, so that back handling and settings refer to
		// rival mode during the intro.
		Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);

		//遊戲核心
		BTCore.Init();
		// Subscribed only after BTCore.Init, so the handlers are attached to an initialised core.
		// OnViewDisable removes these same five handlers.
		BTCore.Set_FromBall_Delegate += new Core.Set_FromBall_Event(SetFromBall);
		BTCore.Set_ToBall_Delegate += new Core.Set_ToBall_Event(SetToBall);
		BTCore.Lose_Delegate += new Core.Lose_Event(Lose);
		BTCore.Touch_ManA_Table_Delegate += new Core.Touch_ManA_Table_Event(Touch_ManA_Table);
		BTCore.Touch_ManB_Table_Delegate += new Core.Touch_ManB_Table_Event(Touch_ManB_Table);

		//Revive
		Revive.Init();
		Revive.VideoReward_Delegate += new Revive.VideoReward_Event(Revive_VideoReward);
		Revive.NoThanksBtnClick_Delegate += new Revive.NoThanksBtn_Event(Revive_NoThanksClick);

		// Share complete and share cancel take the same path, because both must continue the
		// post-match flow that WinAnim stopped.
		ShareGIF.Init();
		ShareGIF.ShareComplete_Delegate += new ShareGIF.ShareComplete_Event(Share_ShareSceneCloseAnim);
		ShareGIF.CancelShare_Delegate += new ShareGIF.CancelShare_Event(Share_ShareSceneCloseAnim);

		// Rate-us closure only sets isRateUsDone, which WinAnim polls after showing the prompt at
		// stage 5.
		TechMgr.RateUs.onRateUsAlertClosedDelegate += onRateUsAlertClosedDelegate;

		// Bridge must be initialised before Reset_EnterGame, which reads Bridge.BridgeEnemySprites
		// to set the rival's first-look sprite.
		Bridge.Init(RivalModeModel);
		Audiance.Init();

		// Back is blocked during the intro. Reset_EnterGame or RuleAlertOKBtnClick enables it
		// again once play is ready.
		Singleton<GameMgr>.Instance.canBack = false;
		Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);
		// The sprite swap waits 0.1 s so that it follows the 0.1 s hide of the settings button.
		LeanTween.delayedCall(0.1f, () => {
			Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToPauseSprite();
		});

		// Sizes the input panels and hit buttons before any play begins.
		Reset_ControlPanelToFitResolution();

		//開場
		if (TechMgr.Datastore.GameDb.isTutorialPass)
		{
			// First tournament entry after rival mode is complete. The flag is set at once so this
			// intro plays only once. Timeline: the bridge shows rivals 10 and 11 at 0 s,
			// Reset_EnterGame runs at 2 s, and the bridge hides at 3 s.
			if (TechMgr.Datastore.GameDb.IsRivalModeComplete && !TechMgr.Datastore.GameDb.isTournamentModeEnter && Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
			{
				TechMgr.Datastore.GameDb.isTournamentModeEnter = true;
				StartCoroutine(Bridge.Tournament_BridgeShowWhenEnterGame(
					OGGameUtil.HexToColor("FFCB39"),
					RivalModeModel.GetRivalData(10),
					RivalModeModel.GetRivalData(11))
				);

				LeanTween.delayedCall(2f, () => {
					Reset_EnterGame();
					LeanTween.delayedCall(1f, () => {
						Bridge.BridgeHide();
					});
				});
			}
			else
			{
				Reset_EnterGame();
			}
		}
		else
		{
			// Tutorial path: score pads are hidden and the tutorial instance is placed at sibling
			// index 8, among the scene's UI layers.
			Reset_EnterTutorial();
			GameObject tutorialObj = GameObject.Instantiate(ToturialPrefab, m_canvas.transform);
			tutorialObj.transform.SetSiblingIndex(8);
			tutorialObj.SetActive(true);
			// After 0.7 s the table fades in and the tutorial takes control, with the core,
			// bridge, model and this scene as its collaborators.
			LeanTween.delayedCall(0.7f, () => {
				LeanTween.alpha(BTCore.TableImage.rectTransform, 1f, 0.2f);
				tutorialObj.GetComponent<RivalModeTutorial>().Init(BTCore, Bridge, RivalModeModel, this);
			});
		}

		//Game Hack
		if (Singleton<GameMgr>.Instance.isEnableGameHack)
		{
			// The game-hack flag shows the forced win and lose buttons and also forces the share
			// panel after each won match.
			GameHackWinBtnImage.gameObject.SetActive(true);
			GameHackLoseBtnImage.gameObject.SetActive(true);
			isTestingShareGIF = true;
		}
		else
		{
			GameHackWinBtnImage.gameObject.SetActive(false);
			GameHackLoseBtnImage.gameObject.SetActive(false);
			isTestingShareGIF = false;
		}
	}

	/// <summary>
	/// Undoes OnViewEnable and returns the scene to a neutral state, so that the next enable starts
	/// with zero scores, hidden flip halves and no running coroutines or tweens.
	/// </summary>
	protected override void OnViewDisable()
	{
		// Removing a new delegate instance works because delegate equality compares target and
		// method, so each of these matches the handler added in OnViewEnable.
		BTCore.Set_FromBall_Delegate -= new Core.Set_FromBall_Event(SetFromBall);
		BTCore.Set_ToBall_Delegate -= new Core.Set_ToBall_Event(SetToBall);
		BTCore.Lose_Delegate -= new Core.Lose_Event(Lose);
		BTCore.Touch_ManA_Table_Delegate -= new Core.Touch_ManA_Table_Event(Touch_ManA_Table);
		BTCore.Touch_ManB_Table_Delegate -= new Core.Touch_ManB_Table_Event(Touch_ManB_Table);

		Revive.VideoReward_Delegate -= new Revive.VideoReward_Event(Revive_VideoReward);
		Revive.NoThanksBtnClick_Delegate -= new Revive.NoThanksBtn_Event(Revive_NoThanksClick);

		ShareGIF.ShareComplete_Delegate -= new ShareGIF.ShareComplete_Event(Share_ShareSceneCloseAnim);
		ShareGIF.CancelShare_Delegate -= new ShareGIF.CancelShare_Event(Share_ShareSceneCloseAnim);

		TechMgr.RateUs.onRateUsAlertClosedDelegate -= onRateUsAlertClosedDelegate;

		// RoundCount returns to 0 here, not to its initial 1. The match flows also reset it to 0
		// before each new rally.
		PlayerScore = EnemyScore = RoundCount = 0;
		PlayerScoreText.text = "0";
		EnemyScoreText.text = "0";

		isGamePause = false;

		PlayerScorePadImage.color = OGGameUtil.HexToColor("161616FF");
		EnemyScorePadImage.color = OGGameUtil.HexToColor("161616FF");
		PlayerScoreText.color = OGGameUtil.HexToColor("161616FF");
		EnemyScoreText.color = OGGameUtil.HexToColor("161616FF");
		DotText.color = OGGameUtil.HexToColor("161616FF");
		WinLoseBallText.text = string.Empty;
		// Raycasts on the touch panel are turned off, so OnTouchPanelClick cannot fire until
		// LoseAnim turns them on again for a lost point.
		TouchPanel.raycastTarget = false;

		EnemyScorePadImage.rectTransform.localScale = Vector3.one;
		PlayerScorePadImage.rectTransform.localScale = Vector3.one;

		// The bridge is deactivated but also unpaused, as are the crowd, so that a scene left
		// while paused does not return paused.
		Bridge.gameObject.SetActive(false);
		Bridge.Pause(false);
		Audiance.Pause(false);

		// The hit buttons and shadows are left active with the same transparent-variant colour, so
		// ShowHitBtn can fade them in later.
		HitLeftBtnImage.color = OGGameUtil.HexToColor("FFFFFF00");
		HitLeftBtnImage.gameObject.SetActive(true);

		HitRightBtnImage.color = OGGameUtil.HexToColor("FFFFFF00");
		HitRightBtnImage.gameObject.SetActive(true);

		HitLeftBtnShadowImage.gameObject.SetActive(true);
		HitLeftBtnShadowImage.color = OGGameUtil.HexToColor("FFFFFF00");

		HitRightBtnShadowImage.gameObject.SetActive(true);
		HitRightBtnShadowImage.color = OGGameUtil.HexToColor("FFFFFF00");

		HitLeftBtnText.color = OGGameUtil.HexToColor("16161600");
		HitRightBtnText.color = OGGameUtil.HexToColor("16161600");

		EnemyScorePadImage.gameObject.SetActive(true);
		PlayerScorePadImage.gameObject.SetActive(true);
		EnemyScoreText.gameObject.SetActive(true);
		PlayerScoreText.gameObject.SetActive(true);
		DotText.gameObject.SetActive(true);

		// The flip halves are hidden in case a flip coroutine was cut off mid-way by
		// StopAllCoroutines below.
		PlayerScorePadTopGroup.SetActive(false);
		PlayerScorePadBottomGroup.SetActive(false);

		// Stops this scene's coroutines and cancels all LeanTween tweens. The delayed calls queued
		// by the retry, rule and intro chains then cannot fire after the scene is left.
		StopAllCoroutines();
		LeanTween.cancelAll();

		Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();

		// Ending only exists if an ending screen was reached during this visit.
		if (Ending != null)
		{
			Destroy(Ending.gameObject);
		}

		// Each child resets its own state. Core is reset after the tween cancel so that none of
		// its animations restart.
		Revive.ResetOnLeaveScene();
		BTCore.ResetOnLeaveScene();
		Bridge.ResetOnLeaveScene();
		ShareGIF.ResetOnLeaveScene();
	}

	//===============
	//= BaseManager =
	//===============
	public void SetFromBall()
	{
		// The rival now stands where the last shot sent him. When RoundCount has reached the
		// model's goal, the rival misses and the player wins the point. Otherwise the next round
		// is set up: the player's hit position is chosen from the standing tables, and then the
		// sequence name and the frame intervals for the shot toward the player.
		BTCore.ManBCurPos = BTCore.ManBNextPos;

		//Lose One Point
		if (RivalModeModel.Level_Goal() - RoundCount == 0)
		{
			// Point won: the lose sequence is named from the player's hit position and the rival's
			// next position, for example "Lose-A1-B2 Image".
			BTCore.SequenceState = Core.SequenceStates.ManBLose;
			BTCore.ChangeTrailImage("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
			BTCore.ChangeSequence("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
			// The lose ball plays at a fixed 0.04 interval, not one derived from difficulty.
			// LoseAnim uses 0.07 for the player's miss.
			BTCore.SetLoseBallFrameInterval(0.04f);

			// PlayerScore must rise before WinAnim starts, because the flip, the match-win tests
			// and LoadLevelProb all read the new value.
			PlayerScore++;
			// Each won point raises the persisted pivot. ChangeUserBiasPercentage turns a higher
			// pivot into a lower UserBiasPercentage, which pulls all three intervals toward their
			// lower bounds.
			TechMgr.Datastore.GameDb.BiasPercentagePivot++;
			StartCoroutine("WinAnim");
		}
		//Next Round
		else
		{
			// Next round: the round data is consumed (removed from the model) at RoundCount, and
			// the frame intervals are then recomputed from the current bias.
			BTCore.SequenceState = Core.SequenceStates.From;

			CurRoundData = RivalModeModel.Level_GetRoundDataAndDelete(RoundCount);
			MiddleFrameInterval = RivalModeModel.middleFrameInterval;
			PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;

			//從哪個角度打
			ChangeUserBiasPercentage();
			// ChangeUserBiasPercentage must run first, because the interval calculation reads the
			// UserBiasPercentage it updates.
			SetUserSpeedByBiasPercentage();

			// Stages above 1 use the Galaxy standing table, and stages 0–1 use the Normal one.
			// Each entry maps the rival's current position to a left target and a right target for
			// the player. List.Find returns null when no entry matches, so each table needs an
			// entry for every B position.
			if (TechMgr.Datastore.GameDb.OutterStageOrder > 1)
			{
				if (CurRoundData.IsFromLeft)
				{
					BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToLeft;
				}
				else
				{
					BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToRight;
				}
			}
			else
			{
				if (CurRoundData.IsFromLeft)
				{
					BTCore.ManAHitPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManBCurPos).ToLeft;
				}
				else
				{
					BTCore.ManAHitPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManBCurPos).ToRight;
				}
			}

			// From B2 the table result is replaced by a random pick: Random.Range(1, 4) yields 1,
			// 2 or 3, so A1 comes two times in three and A3 one time in three.
			if (BTCore.ManBCurPos == "B2")
			{
				int randomFromLeftRight = UnityEngine.Random.Range(1, 4);
				if (randomFromLeftRight >= 2)
				{
					BTCore.ManAHitPos = "A1";
				}
				else
				{
					BTCore.ManAHitPos = "A3";
				}
			}

			// Shots from B2 or B3 are always fast, whatever the round data says, and start at
			// 0.85× the middle interval. The branches below may replace this value.
			if (BTCore.ManBCurPos == "B2" || BTCore.ManBCurPos == "B3")
			{
				CurRoundData.MovementType = MovementType.Fast;
				CurRoundData.SpeedType = SpeedType.Nothing;
				BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.85f);
			}

			// Slow shots use the "-Slow" sequence, for example "From-B1-A2-Slow Image", and two
			// chained tweens vary the interval over time.
			if (CurRoundData.MovementType == MovementType.Slow)
			{
				BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
				BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");

				// With MiddleFrameInterval 0.023 the first tween moves the interval from 0.0092 up
				// to 0.023 over 0.138 s. The second then moves it from 0.023 to 0.024 over 0.115
				// s. Both durations scale with the middle interval.
				LeanTween.value(gameObject, (float obj) =>
				{
					BTCore.SetFromBallFrameInterval(obj);
				}, MiddleFrameInterval * 0.4f, MiddleFrameInterval, MiddleFrameInterval * 6f).setOnComplete(() =>
				{
					LeanTween.value(gameObject, (float obj) =>
					{
						BTCore.SetFromBallFrameInterval(obj);
					}, MiddleFrameInterval, 0.024f, MiddleFrameInterval * 5f);
				});
			}
			else
			{
				BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
				BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");

				// Impulse shots start much faster, and the factor shrinks as the stage rises: ×0.4
				// up to stage 3, ×0.3 for 4–5, ×0.27 for 6–7 and ×0.24 above 7. The player-side
				// interval becomes ×0.7, or ×0.64 above stage 7.
				if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
				{
					float impulseFrameInterval = MiddleFrameInterval * 0.7f;

					if (TechMgr.Datastore.GameDb.OutterStageOrder <= 3)
					{
						BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.4f);
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder > 3 && TechMgr.Datastore.GameDb.OutterStageOrder <= 5)
					{
						BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.3f);
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder > 5 && TechMgr.Datastore.GameDb.OutterStageOrder <= 7)
					{
						BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.27f);
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder > 7)
					{
						BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.24f);
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.64f;
					}
				}
				else
				{
					//Not Impulse
					BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.9f);
					// Plain fast shots use 0.9× for both the middle and the player-side intervals.
					PlayerSideFrameInterval = PlayerSideFrameInterval * 0.9f;
				}
			}
		}
	}

	/// <summary>
	/// Handles the shot back toward the rival. It advances the round, decides whether the rival
	/// will miss it, picks where the rival stands next and sets the speed of the returning ball
	/// from how early the player swung.
	/// </summary>
	public void SetToBall()
	{
		// RoundCount is incremented here and compared with Level_Goal in both this method and
		// SetFromBall. The same goal test therefore marks the rival's miss here and plays it in
		// SetFromBall.
		RoundCount++;
		NextRoundData = RivalModeModel.Level_GetNextRoundData();

		if (RivalModeModel.Level_Goal() - RoundCount == 0)
		{
			// Core learns in advance that the rival loses this rally, before the next Set_FromBall
			// event arrives.
			BTCore.IsManBLoseAtThisRound = true;
		}

		// Random.Range(0, 2) returns 0 or 1, so the left and right targets are equally likely. As
		// in SetFromBall, stages above 1 use the Galaxy table.
		int isRightSideOrLeftSide = UnityEngine.Random.Range(0, 2);
		if (TechMgr.Datastore.GameDb.OutterStageOrder > 1)
		{
			if (isRightSideOrLeftSide == 0)
			{
				BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
			}
			else
			{
				BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToRight;
			}
		}
		else
		{
			if (isRightSideOrLeftSide == 0)
			{
				BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
			}
			else
			{
				BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToRight;
			}
		}

		// After the player hits from A2, the rival always moves to B1, overriding the random table
		// pick.
		if (BTCore.ManAHitPos == "A2")
		{
			BTCore.ManBNextPos = "B1";
		}

		//假如下一球是slow的話，0.7倍的frameInterval淹沒掉swing end，造成 < 0.3 frameInterval但沒作用
		if (NextRoundData.MovementType != MovementType.Slow || BTCore.ManBNextPos == "B3")
		{
			// As the existing note says, a slow next ball would hide the effect of the swing end,
			// so a hard swing is only used when the next ball is not slow or the rival is going to
			// B3.
			BTCore.IsSwingHard = true;
		}
		else
		{
			BTCore.IsSwingHard = false;
		}

		// The "To" sequence is named from the player's hit position and the rival's target, for
		// example "To-A3-B1 Image".
		BTCore.ChangeTrailImage("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
		BTCore.ChangeSequence("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");

		//Hit at the right time
		if (BTCore.curSpriteIndex_Getter < BTCore.hitBackStartFrame + 6)
		{
			// Sweet spot: a swing whose sprite index is still below hitBackStartFrame + 6 sends
			// the ball back at 0.4× the model's middle interval and plays the forceful-hit sound.
			// With 0.023 that is 0.0092, against 0.0161 for a late hit.
			BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.4f);
			isHitSweetSpot = true;
			Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.ManAUseForce);
		}
		else
		{
			BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.7f);
			isHitSweetSpot = false;
		}
	}

	/// <summary>
	/// Core's Lose event means the player conceded a point. The score, the pivot and the background
	/// change here, and LoseAnim handles the rest.
	/// </summary>
	public void Lose()
	{
		EnemyScore++;
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
		Singleton<GameMgr>.Instance.Settings.SetBgColor(Color.white, 0.3f);

		// The reverse of the rise in SetFromBall. Lost points raise UserBiasPercentage on the next
		// round, which lengthens the intervals.
		TechMgr.Datastore.GameDb.BiasPercentagePivot--;

		// Started by name so that StopCoroutine("LoseAnim") in OnTouchPanelClick and inside
		// LoseAnim itself can stop it.
		StartCoroutine("LoseAnim");
	}

	/// <summary>
	/// Sets the ball speed once it reaches the player's half. A3 targets get longer intervals
	/// depending on where the rival hit from. For example, a player-side interval of 0.03 becomes
	/// 0.039 from B2 below stage 8 and 0.0435 from stage 8 on.
	/// </summary>
	public void Touch_ManA_Table()
	{
		// For an A3 target the interval is set only when the rival is at B3 or B2. From B1 it
		// keeps whatever value was last set.
		if (BTCore.ManAHitPos == "A3")
		{
			if (TechMgr.Datastore.GameDb.OutterStageOrder < 8)
			{
				if (BTCore.ManBCurPos == "B3")
				{
					BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1f);
				}
				else if (BTCore.ManBCurPos == "B2")
				{
					BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.3f);
				}
			}
			else
			{
				if (BTCore.ManBCurPos == "B3")
				{
					BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.1f);
				}
				else if (BTCore.ManBCurPos == "B2")
				{
					BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.45f);
				}
			}
		}
		else
		{
			BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval);
		}
	}

	/// <summary>
	/// After the bounce on the rival's half the returning ball slows to 1.1× the model's middle
	/// interval, replacing the sweet-spot or late-hit value set in SetToBall.
	/// </summary>
	public void Touch_ManB_Table()
	{
		BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
	}

	/// <summary>
	/// Revive reward: the court goes back to the start-of-rally layout with the stage colours, and
	/// then ReviveAnim removes one enemy point and restarts play. Scores are otherwise kept.
	/// </summary>
	public void Revive_VideoReward()
	{
		Revive.gameObject.SetActive(false);
		// Cancels the tweens on the miss text so that a pending fade cannot bring it back over the
		// restarted rally.
		LeanTween.cancel(BTCore.MissHitInfoText.gameObject);
		BTCore.BallTrailImageTmp.enabled = false;

		BTCore.SequenceState = Core.SequenceStates.From;
		BTCore.ManAImage.enabled = true;
		BTCore.ManBImage.enabled = true;
		BTCore.ManAWinLoseImage.enabled = false;
		BTCore.ManBWinLoseImage.enabled = false;

		// Undoes the black swing set, table and sprites that LoseAnim applied.
		BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
		BTCore.TableImage.sprite = BTCore.NormalTableSprite;
		BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
		// These are the standard start positions, scaled by UIScaleFactor. Reset_WinGame,
		// Reset_WinBall, Reset_Retry and OnTouchPanelClick use the same coordinates.
		BTCore.ManAImage.rectTransform.transform.localPosition = new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
		BTCore.ManBImage.rectTransform.transform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);

		BTCore.BallTrailImageTmp.color = Color.black;
		// The rally restarts from the fixed pair A1 and B1.
		BTCore.ManACurPos = "A1";
		BTCore.ManBCurPos = "B1";
		BTCore.ManAHitPos = "A1";
		BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");

		// 分數面板改色
		if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
		{
			// The stage colour is reapplied to the background, to all flip-pad backgrounds and to
			// the settings background, over 0.7 s.
			BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
		}
		else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
		{
			// Tournament colours use (10 + OGTournamentStageOrder) % 5, so tournament stage 2
			// picks index 2.
			BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), 0.7f);
		}

		EnemyScorePadImage.color = OGGameUtil.HexToColor("161616FF");
		PlayerScorePadImage.color = OGGameUtil.HexToColor("161616FF");
		EnemyScoreText.color = OGGameUtil.HexToColor("161616FF");
		PlayerScoreText.color = OGGameUtil.HexToColor("161616FF");
		DotText.color = OGGameUtil.HexToColor("161616FF");
		WinLoseBallText.color = OGGameUtil.HexToColor("16161600");

		// Started by name, like the other scene coroutines.
		StartCoroutine("ReviveAnim");
	}

	/// <summary>
	/// Declining the revive shows the lose version of the bridge after 0.5 s, with a random win
	/// line from the rival. Another 0.5 s later the rival's first-look sprite is prepared for a
	/// retry.
	/// </summary>
	public void Revive_NoThanksClick()
	{
		Singleton<GameMgr>.Instance.canBack = false;
		Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);

		// Rival data is fetched for the stage and both neighbours, for example 3, 2 and 4 for
		// stage 3. In tournament mode the indices are offset by 10.
		LeanTween.delayedCall(0.5f, () =>
		{
			if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
			{
				StartCoroutine(Bridge.BridgeShowUpWhenLose(0.2f, OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]),
					RivalModeModel.RivalWinWord[UnityEngine.Random.Range(0, RivalModeModel.RivalWinWord.Length)],
					RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder),
					RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder - 1),
					RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1)));
			}
			else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
			{
				StartCoroutine(Bridge.BridgeShowUpWhenLose(0.2f, OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]),
					RivalModeModel.RivalWinWord[UnityEngine.Random.Range(0, RivalModeModel.RivalWinWord.Length)],
					RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder),
					RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder - 1),
					RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1)));
			}

			// The first-look sprite comes from Bridge.BridgeEnemySprites through the rival's
			// SpriteIndex. ManBImage stays hidden until a retry reveals him.
			LeanTween.delayedCall(0.5f, () =>
			{
				if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
				{
					BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).SpriteIndex];
				}
				else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
				{
					BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).SpriteIndex];
				}

				// The final tournament rival (stage 5) uses a larger first-look size. All other
				// rivals use 319×428. The same test appears wherever the first-look image is set.
				if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode && TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
				{
					BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(450.36f, 411.579f);
				}
				else
				{
					BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(319, 428);
				}

				BTCore.ManBFirstLookImage.enabled = true;
				BTCore.ManBImage.enabled = false;
				BTCore.BallTrailImageTmp.enabled = false;
			});
		});
	}

	/// <summary>
	/// Both share outcomes land here. Back is disabled, and ShareSceneCloseAnim carries on the
	/// post-match sequence that WinAnim stopped before the bridge.
	/// </summary>
	public void Share_ShareSceneCloseAnim()
	{
		Singleton<GameMgr>.Instance.canBack = false;
		Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
		StartCoroutine("ShareSceneCloseAnim");
	}

	//蒙版
	public void RuleAlertOKBtnClick()
	{
		// Back is allowed again at once and re-set in the delayed call. The scene also leaves the
		// RuleShow state set when the alert finished sliding in.
		Singleton<GameMgr>.Instance.canBack = true;
		Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);

		// The alert is hidden at once but destroyed only 2.65 s later, inside the nested delayed
		// call.
		ruleGameObjTmp.SetActive(false);
		// Settings come back after 0.15 s, and the rally starts at 0.3 s with StartRun(true).
		LeanTween.delayedCall(0.15f, () =>
		{
			Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
			Singleton<GameMgr>.Instance.canBack = true;
		});

		LeanTween.delayedCall(0.3f, () =>
		{
			BTCore.StartRun(true);

			// 2.35 s after the start run the rival bobs 30 px, and his first-look image is swapped
			// for the live ManBImage when the bob ends. Pads fade in, input is unblocked and the
			// hit buttons appear.
			LeanTween.delayedCall(2.35f, () =>
			{
				LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete(() =>
				{
					BTCore.ManBFirstLookImage.enabled = false;
					BTCore.ManBImage.enabled = true;
				});

				LeanTween.alpha(PlayerScorePadImage.rectTransform, 1f, 0.2f);
				LeanTween.alpha(EnemyScorePadImage.rectTransform, 1f, 0.2f);
				LeanTween.textAlpha(PlayerScoreText.rectTransform, 1f, 0.2f);
				LeanTween.textAlpha(EnemyScoreText.rectTransform, 1f, 0.2f);
				LeanTween.textAlpha(DotText.rectTransform, 1f, 0.2f);
				TouchBlockEnable(false);
				ShowHitBtn(1f);

				// The alert instance is destroyed last. It must not be reused after this.
				GameObject.Destroy(ruleGameObjTmp);
			});
		});
	}

	/// <summary>
	/// Only records that the prompt closed. The answer and the incentive flag are not used here.
	/// </summary>
	public void onRateUsAlertClosedDelegate(bool isYes, bool isIncent)
	{
		isRateUsDone = true;
	}

	//================
	//= OnBtnClick() =
	//================
	public void OnBtnClick()
	{
		// Direct swing without moving. GoLeft and GoRight move first and then call the same
		// ManASwing.
		BTCore.ManASwing();
	}

	//========
	//= Anim =
	//========
	private IEnumerator LoseAnim()
	{
		// LoseAnim turns the court black and updates the enemy pad. After 0.7 s it shows the win
		// and lose figures. A lost match leads to analytics, saving and either the revive offer or
		// the bridge lose screen. A lost point instead shows the miss reason and waits for
		// OnTouchPanelClick.
		if (isGamePause) { yield return WaitForEndOfFrameDelay; }

		// The buttons are hidden at once, not faded, so the player cannot swing during the lose
		// sequence.
		HideHitBtnImmidiatly();

		//動畫
		BTCore.TableImage.sprite = BTCore.BlackTableSprite;
		// Black table, black rival sprite and a 0.07 lose-ball interval mark the lost point
		// visually.
		BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];
		BTCore.SetLoseBallFrameInterval(0.07f);

		// The player's sprite is replaced only when no swing is running, so a swing already in
		// progress is not cut off.
		if (!BTCore.IsInSwingColddown)
		{
			BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
		}

		// Later swings during the sequence use the black frames. GoLeft chooses the same set while
		// Core's state is Lose.
		BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
		BTCore.BallTrailImageTmp.color = Color.white;

		// The background and every pad background take the same lose colour, and the pad faces and
		// texts turn white.
		BgImage.color = OGGameUtil.HexToColor("161616FF");

		PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor("161616FF");
		PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor("161616FF");
		PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor("161616FF");
		EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor("161616FF");
		EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor("161616FF");
		EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor("161616FF");

		PlayerScorePadImage.color = Color.white;
		EnemyScorePadImage.color = Color.white;
		PlayerScoreText.color = Color.white;
		EnemyScoreText.color = Color.white;
		DotText.color = Color.white;
		WinLoseBallText.color = Color.white;
		EnemyScorePadTopImage.color = Color.white;
		EnemyScorePadDownImage.color = Color.white;
		EnemyScoreTopSideText.color = Color.white;
		EnemyScoreDownSideText.color = Color.white;

		// The pad text shows the old score (EnemyScore − 1) until EnemyScorePadFlip writes the new
		// one partway through the flip.
		EnemyScoreText.text = (EnemyScore - 1).ToString();
		// Started by name and not awaited. The flip runs alongside the rest of this coroutine.
		StartCoroutine("EnemyScorePadFlip");
		PlayerScoreText.text = PlayerScore.ToString();

		// The match is lost at 3 enemy points while OutterStageOrder is 4 or less and at 5 points
		// above that. numOfAttempt rises on every lost point in both branches.
		if (TechMgr.Datastore.GameDb.OutterStageOrder <= 4)
		{
			if (EnemyScore == 3)
			{
				WinLoseBallText.text = "LOSE A MATCH";
			}
			else
			{
				WinLoseBallText.text = "LOSE A POINT";
			}

			Singleton<GameMgr>.Instance.numOfAttempt++;
		}
		else
		{
			if (EnemyScore == 5)
			{
				WinLoseBallText.text = "LOSE A MATCH";
			}
			else
			{
				WinLoseBallText.text = "LOSE A POINT";
			}

			Singleton<GameMgr>.Instance.numOfAttempt++;
		}

		// The message sits at y 740.25. WinAnim moves its own message up to that same height.
		WinLoseBallText.rectTransform.localPosition = new Vector3(0, 740.25f);
		WinLoseBallText.enabled = true;
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);

		// The player's surprise image scales to (3, 2.4) with a bounce over 0.3 s, and the enemy
		// pad group shakes for 0.2 s.
		BTCore.ManASurpriseImage.enabled = true;
		Singleton<OGAnimation>.Instance.Shake(EnemyScorePadTotalGroup.gameObject, 0.2f, 0.4f, false);  // 分面震動
		LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3f, 2.4f, 0f), .3f).setEase(LeanTweenType.easeOutBounce);

		yield return new WaitForSeconds(0.7f);

		if (isGamePause) { yield return WaitForEndOfFrameDelay; }

		// Input is blocked from here until the point-lost branch or a later screen unblocks it.
		TouchBlockEnable(true);

		// The win and lose figures are placed from the player's current position and the rival's
		// position. A2 and A3 share one spot, and B2 and B3 share another.
		switch (BTCore.ManACurPos)
		{
			case "A1":
			{
				BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
			}
			break;

			case "A2":
			{
				BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
			}
			break;

			case "A3":
			{
				BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
			}
			break;
		}

		switch (BTCore.ManBCurPos)
		{
			case "B1":
			{
				BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
			}
			break;

			case "B2":
			{
				BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
			}
			break;

			case "B3":
			{
				BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
			}
			break;
		}

		// The swinging figures are hidden and replaced by the black lose and win sprites, resized
		// to their native sprite size.
		BTCore.ManAImage.enabled = false;
		BTCore.ManAA3Image.enabled = false;
		BTCore.ManBImage.enabled = false;

		BTCore.ManAWinLoseImage.sprite = BTCore.BlackManLoseSprite;
		BTCore.ManBWinLoseImage.sprite = BTCore.BlackManWinSprite;
		BTCore.ManAWinLoseImage.color = new Color(1f, 1f, 1f, 1);
		BTCore.ManBWinLoseImage.color = new Color(1f, 1f, 1f, 1);

		BTCore.ManBWinLoseImage.SetNativeSize();
		BTCore.ManAWinLoseImage.SetNativeSize();
		BTCore.ManAWinLoseImage.enabled = true;
		BTCore.ManBWinLoseImage.enabled = true;
		BTCore.ManASurpriseImage.enabled = false;

		if (isGamePause) { yield return WaitForEndOfFrameDelay; }

		// The rival's win figure bobs 50 px twice.
		LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50f, 0.07f).setLoopPingPong(2);

		// isLose gates OnTouchPanelClick and OnRetryBtnCLick. Only OnRetryBtnCLick clears it.
		isLose = true;
		// Retries are counted per stage and score: stage 3 with 2 player points increments index
		// 17. The array needs stage×5 + maximum score + 1 entries.
		TechMgr.Datastore.GameDb.StageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore]++;

		//如果輸贏一球
		if ((TechMgr.Datastore.GameDb.OutterStageOrder <= 4 && EnemyScore == 3) || (TechMgr.Datastore.GameDb.OutterStageOrder > 4 && EnemyScore == 5))
		{
			// Match lost: analytics are posted and the per-stage match retry count rises. WinAnim
			// reads that count (at 5 or more) to allow the share panel.
			TechMgr.Analytics.PostDataToServerIfOk();
			TechMgr.Datastore.GameDb.OutterStageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder]++;

			// The message fades out over 0.25 s after 1.5 s, matching the wait below.
			LeanTween.delayedCall(1.5f, () =>
			{
				LeanTween.textAlpha(WinLoseBallText.rectTransform, 0f, 0.25f).setOnComplete(() =>
				{
					WinLoseBallText.enabled = false;
				});
			});

			yield return new WaitForSeconds(1.5f);
			// The game database is saved before any revive or ad screen appears.
			TechMgr.Datastore.SaveGameDbToDiskIfOk();
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }

			// The input halves and back are disabled while the end-of-match screens are up. The
			// retry flow enables them again.
			GoLeftPanel.enabled = false;
			GoRightPanel.enabled = false;
			Singleton<GameMgr>.Instance.canBack = false;
			Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);

			// && binds tighter than ||. The offer therefore needs the near-win score (2 points, or
			// 3–4 from stage 5), no revive yet in this match, a stage above 0 and an available
			// video. IsTestingRevive alone is also enough. HasVideo is only called when the
			// earlier tests pass.
			if (((TechMgr.Datastore.GameDb.OutterStageOrder <= 4 && PlayerScore == 2) || (TechMgr.Datastore.GameDb.OutterStageOrder > 4 && (PlayerScore == 3 || PlayerScore == 4))) &&
				!isThisMatchAlreadyRevive && TechMgr.Datastore.GameDb.OutterStageOrder > 0 && TechMgr.Ad.HasVideo() || Singleton<GameMgr>.Instance.IsTestingRevive)
			{
				// Only one revive per match. The reset methods clear this flag for the next match.
				isThisMatchAlreadyRevive = true;
				Revive.gameObject.SetActive(true);
				Revive.BallImage.rectTransform.localPosition = new Vector3(0, 496.5f, 0);
				Revive.ShowUpReviveScene();

				// Stops this coroutine. After the yield it does not resume, so the bridge below is
				// shown only through Revive_NoThanksClick.
				StopCoroutine("LoseAnim");
				yield return new WaitForEndOfFrame();
			}
			else if (!isThisMatchAlreadyRevive)
			{
				// Reached only when no revive was offered and none was used in this match.
				Singleton<GameMgr>.Instance.ShowInterStitialWithCondition();
			}

			// Lose bridge: the stage colour, a random rival win line and the rival with his
			// neighbours, as in Revive_NoThanksClick.
			if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
			{
				StartCoroutine(Bridge.BridgeShowUpWhenLose(0.2f, OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]),
					RivalModeModel.RivalWinWord[UnityEngine.Random.Range(0, RivalModeModel.RivalWinWord.Length)],
					RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder),
					RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder - 1),
					RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1)));

				// The first-look sprite changes 0.5 s later, behind the bridge.
				yield return new WaitForSeconds(.5f);
				if (isGamePause) { yield return WaitForEndOfFrameDelay; }
				BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).SpriteIndex];
			}
			else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
			{
				StartCoroutine(Bridge.BridgeShowUpWhenLose(0.2f, OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]),
					RivalModeModel.RivalWinWord[UnityEngine.Random.Range(0, RivalModeModel.RivalWinWord.Length)],
					RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder),
					RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder - 1),
					RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1)));

				yield return new WaitForSeconds(.5f);
				if (isGamePause) { yield return WaitForEndOfFrameDelay; }
				BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).SpriteIndex];
			}

			if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode && TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
			{
				BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(450.36f, 411.579f);
			}
			else
			{
				BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(319, 428);
			}

			// Banner display is left to GameMgr's conditions. The rival is then shown in his
			// first-look pose, ready for a retry.
			Singleton<GameMgr>.Instance.ShowBannerWithCondition();
			BTCore.ManBFirstLookImage.enabled = true;
			BTCore.ManBImage.enabled = false;
			BTCore.BallTrailImageTmp.enabled = false;

			yield return new WaitForSeconds(1.1f);
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }
		}
		else
		{
			// Point lost but match still on: raycasts on the touch panel let OnTouchPanelClick
			// restart the rally, and the input block is lifted so the tap can reach it.
			TouchPanel.raycastTarget = true;
			TouchBlockEnable(false);

			// "missed!" appears 0.5 s in.
			yield return new WaitForSeconds(0.5f);
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }

			BTCore.MissHitInfoText.color = Color.white;
			BTCore.MissHitInfoText.text = "missed!";
			LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 1, 0.18f);

			yield return new WaitForSeconds(0.35f);
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }

			// When Core recorded a reason, the text fades out over 0.18 s and returns as "Hit too
			// late!", "Hit too early!" or "Wrong side!". With MissHitState.None, "missed!" stays.
			if (BTCore.MissHitInfo != Core.MissHitState.None)
			{
				LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 0, 0.18f);

				yield return new WaitForSeconds(.18f);
				if (isGamePause) { yield return WaitForEndOfFrameDelay; }

				switch (BTCore.MissHitInfo)
				{
					case Core.MissHitState.TooLate:
					{
						BTCore.MissHitInfoText.text = "Hit too late!";
					}
					break;

					case Core.MissHitState.TooEarly:
					{
						BTCore.MissHitInfoText.text = "Hit too early!";
					}
					break;

					case Core.MissHitState.WrongSide:
					{
						BTCore.MissHitInfoText.text = "Wrong side!";
					}
					break;
				}

				LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 1, 0.18f);
			}

			// The reason stays for 2 s and then fades. The restart prompt fades in over 1 s.
			yield return new WaitForSeconds(2f);
			LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 0, 0.18f);

			yield return new WaitForSeconds(0.2f);
			LeanTween.textAlpha(BTCore.TapToRestartText.rectTransform, 1, 1f);
		}

		// Runs only when the coroutine reaches its end; the revive path saved earlier at the 1.5 s
		// mark.
		TechMgr.Datastore.SaveGameDbToDiskIfOk();
	}

	/// <summary>
	/// Cleared before the rate-us prompt and set by onRateUsAlertClosedDelegate. WinAnim polls it
	/// each end of frame.
	/// </summary>
	bool isRateUsDone = false;

	/// <summary>
	/// Shows the point win. When the match is won, it then runs the share panel, bridge, optional
	/// rate-us prompt, ending or next rival, stage advance and rule alert. For a single point it
	/// reloads probabilities and restarts the rally.
	/// </summary>
	private IEnumerator WinAnim()
	{
		if (isGamePause) { yield return WaitForEndOfFrameDelay; }
		// Same placement of the win and lose figures as LoseAnim, keyed on both current positions.
		BTCore.ManBSurpriseImage.enabled = true;

		switch (BTCore.ManACurPos)
		{
			case "A1":
			{
				BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
			}
			break;

			case "A2":
			{
				BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
			}
			break;

			case "A3":
			{
				BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
			}
			break;
		}

		switch (BTCore.ManBCurPos)
		{
			case "B1":
			{
				BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
			}
			break;

			case "B2":
			{
				BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
			}
			break;

			case "B3":
			{
				BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
			}
			break;
		}

		// Input stays blocked until the rally restarts or the next rival appears.
		TouchBlockEnable(true);

		yield return new WaitForSeconds(1.1f);
		if (isGamePause) { yield return WaitForEndOfFrameDelay; }

		// After 1.1 s the surprise image gives way to the normal win sprite for the player and the
		// lose sprite for the rival. The player's figure bobs 50 px twice.
		BTCore.ManBSurpriseImage.enabled = false;

		BTCore.ManAImage.enabled = false;
		BTCore.ManBImage.enabled = false;
		BTCore.ManBWinLoseImage.color = new Color(1f, 1f, 1f, 1);
		BTCore.ManAWinLoseImage.color = new Color(1f, 1f, 1f, 1);
		BTCore.ManAWinLoseImage.enabled = true;
		BTCore.ManBWinLoseImage.enabled = true;
		BTCore.ManAWinLoseImage.sprite = BTCore.NormalWinSprite;
		BTCore.ManBWinLoseImage.sprite = BTCore.NormalLoseSprite;
		LeanTween.moveLocalY(BTCore.ManAWinLoseImage.gameObject, BTCore.ManAWinLoseImage.gameObject.transform.localPosition.y + 50f, 0.07f).setLoopPingPong(2);
		BTCore.ManAWinLoseImage.SetNativeSize();
		BTCore.ManBWinLoseImage.SetNativeSize();

		yield return new WaitForSeconds(.15f);
		if (isGamePause) { yield return WaitForEndOfFrameDelay; }

		// The message starts lower (y 685), transparent, and slides up to 740.25 as it fades in.
		WinLoseBallText.rectTransform.localPosition = new Vector3(0, 685);
		WinLoseBallText.color = OGGameUtil.HexToColor("16161600");
		WinLoseBallText.enabled = true;

		//赢的条件

		if ((TechMgr.Datastore.GameDb.OutterStageOrder <= 4 && PlayerScore == 3) || (TechMgr.Datastore.GameDb.OutterStageOrder > 4 && PlayerScore == 5))
		{
			// Match won (3 points up to stage 4, 5 points after): analytics are posted, the pad
			// flips, and the player's pad grows to 1.2 with an elastic ease.
			TechMgr.Analytics.PostDataToServerIfOk();
			WinLoseBallText.text = "WIN A MATCH";
			StartCoroutine("PlayerScorePadFlip");

			yield return new WaitForSeconds(0.3f);
			LeanTween.scale(PlayerScorePadImage.gameObject, new Vector3(1.2f, 1.2f, 1.2f), .6f).setEase(LeanTweenType.easeOutElastic);

			yield return new WaitForSeconds(0.25f);
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }
			LeanTween.textAlpha(WinLoseBallText.rectTransform, 1f, 0.25f);
			LeanTween.moveLocalY(WinLoseBallText.gameObject, 740.25f, 0.25f).setEase(LeanTweenType.easeOutSine);

			// The buttons fade out here instead of hiding at once, and back is blocked through the
			// whole post-match sequence.
			HideHitBtnManually();
			Audiance.gameObject.SetActive(true);
			Singleton<GameMgr>.Instance.canBack = false;
			Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);

			// Odd stages use the Middle crowd pattern and get an extra 0.2 s wait. Even stages use
			// Common.
			if (TechMgr.Datastore.GameDb.OutterStageOrder % 2 == 1)
			{
				Audiance.Show(RivalModeAudiance.Pattern.Middle);
				yield return new WaitForSeconds(0.2f);
			}
			else
			{
				Audiance.Show(RivalModeAudiance.Pattern.Common);
			}

			Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Herray);

			yield return new WaitForSeconds(0.5f);
			// Saved before the share, bridge or ending screens.
			TechMgr.Datastore.SaveGameDbToDiskIfOk();
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }
		}
		else
		{
			// Single point: the flip runs, the buttons disappear at once, and after 0.35 s the
			// long pad pulses to 1.2 and back.
			WinLoseBallText.text = "WIN A POINT";
			StartCoroutine("PlayerScorePadFlip");

			HideHitBtnImmidiatly();
			LeanTween.textAlpha(WinLoseBallText.rectTransform, 1f, 0.25f);
			LeanTween.moveLocalY(WinLoseBallText.gameObject, 740.25f, 0.25f).setEase(LeanTweenType.easeOutSine);

			yield return new WaitForSeconds(0.35f);
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }

			LeanTween.scale(PlayerScorePadLongGroup.gameObject, new Vector3(1.2f, 1.2f, 1.2f), .1f).setLoopPingPong(1);
		}
		// The message rises to y 840.25 while fading, in both branches.
		yield return new WaitForSeconds(0.8f);
		if (isGamePause) { yield return WaitForEndOfFrameDelay; }

		LeanTween.moveLocalY(WinLoseBallText.gameObject, 840.25f, 0.25f).setEase(LeanTweenType.easeOutSine);
		LeanTween.textAlpha(WinLoseBallText.rectTransform, 0f, 0.25f);

		//如果比分贏的條件
		if ((TechMgr.Datastore.GameDb.OutterStageOrder <= 4 && PlayerScore == 3) || (TechMgr.Datastore.GameDb.OutterStageOrder > 4 && PlayerScore == 5))
		{
			// The crowd is hidden 0.4 s after the message starts to leave.
			yield return new WaitForSeconds(0.4f);
			Audiance.Hide();

			yield return new WaitForSeconds(0.15f);
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }

			// Shown when the stage's match retry count is 5 or more, or at least 3 stages (rival
			// plus tournament) have passed since the last showing. Stage 5 and stage sums 9 and 14
			// are excluded, as the existing note says for the rating screen. The testing flag
			// overrides everything. Example: last shown at 2, now at stage 6 → 6 − 2 = 4, sum 6,
			// so it shows.
			if ((TechMgr.Datastore.GameDb.OutterStageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder] >= 5
				|| TechMgr.Datastore.GameDb.OutterStageOrder + TechMgr.Datastore.GameDb.OGTournamentStageOrder - TechMgr.Datastore.GameDb.RivalMode_LastShareShowsUp >= 3)	// 至少隔三回合才秀
				&& (TechMgr.Datastore.GameDb.OutterStageOrder != 5 && TechMgr.Datastore.GameDb.OutterStageOrder + TechMgr.Datastore.GameDb.OGTournamentStageOrder != 9 && TechMgr.Datastore.GameDb.OutterStageOrder + TechMgr.Datastore.GameDb.OGTournamentStageOrder != 14)	// 給他評分畫面
				|| isTestingShareGIF)
			{
				//Show Share Scene
				TechMgr.Datastore.GameDb.RivalMode_LastShareShowsUp = TechMgr.Datastore.GameDb.OutterStageOrder + TechMgr.Datastore.GameDb.OGTournamentStageOrder;
				ShareGIF.gameObject.SetActive(true);
				ShareGIF.gameObject.transform.localPosition = new Vector3(2000, 0, 0);

				// The GIF index wraps to 0 once it exceeds the remote FBPostCount. Indices 0–7
				// each pick a frame set, text, link and like or share action.
				if (TechMgr.Datastore.GameDb.RivalMode_CurShareGIFIndex > TechMgr.Remote.Config.FBPostCount) { TechMgr.Datastore.GameDb.RivalMode_CurShareGIFIndex = 0; }
				switch (TechMgr.Datastore.GameDb.RivalMode_CurShareGIFIndex)
				{
					case 0:
						ShareGIF.SetShareGIF("Today's <color=\"#FFCB39FF\">GIF</color>", "This is the Ping Pong King Dance.\nLike it on our Facebook?", GIF_BoxStep, 0.075f, 0, TechMgr.Remote.Config.FBPostLink_BoxStep, ShareGIF.ActionType.Like);
						break;

					case 1:
						ShareGIF.SetShareGIF("Today's <color=\"#FFCB39FF\">GIF</color>", "Share this funny GIF on Facebook.\nYour friends will laugh, I promise.", GIF_TwistingBum, 0.075f, 1, TechMgr.Remote.Config.FBPostLink_TwistingBum, ShareGIF.ActionType.Share);
						break;

					case 2:
						ShareGIF.SetShareGIF("Today's <color=\"#FFCB39FF\">GIF</color>", "We worked for six sleepless months on the game.\nLike us on Facebook?", GIF_HandUpDown, 0.075f, 2, TechMgr.Remote.Config.FBPostLink_HandUpDown, ShareGIF.ActionType.Like);
						break;

					case 3:
						ShareGIF.SetShareGIF("Special Move", "Spread the joy!\nShare this special move to your friends on Facebook!", GIF_A3Ball, 0.075f, 3, TechMgr.Remote.Config.FBPostLink_A3Cut, ShareGIF.ActionType.Share);
						break;

					case 4:
						ShareGIF.SetShareGIF("<color=\"#7FE0EAFF\">Like</color> us?", "This is a great game, but we don't have enough players.\nLike us to spread the game to the world?", GIF_LikeUs, 0.075f, 4, TechMgr.Remote.Config.FBFansPageLink, ShareGIF.ActionType.Like);
						ShareGIF.ShowThumbAnim();
						break;

					case 5:
						ShareGIF.SetShareGIF("Today's <color=\"#FFCB39FF\">GIF</color>", "I can beat you with my legs anytime.\nCute? Share, please.", GIF_CatchTheBall, 0.075f, 5, TechMgr.Remote.Config.FBPostLink_CatchTheBall, ShareGIF.ActionType.Share);
						break;

					case 6:
						ShareGIF.SetShareGIF("Today's <color=\"#FFCB39FF\">GIF</color>", "Ping Pong vs Kong Fu.\nShare if you like it.", GIF_KungFu, 0.075f, 6, TechMgr.Remote.Config.FBPostLink_KungFu, ShareGIF.ActionType.Share);
						break;

					case 7:
						ShareGIF.SetShareGIF("Today's <color=\"#FFCB39FF\">GIF</color>", "Ballet and Ping Pong.\nLove the idea? Share plz.", GIF_Ballet, 0.075f, 7, TechMgr.Remote.Config.FBPostLink_Ballet, ShareGIF.ActionType.Share);
						break;

				}
				// The index advances after every showing, so the next qualifying win gets the next
				// entry.
				TechMgr.Datastore.GameDb.RivalMode_CurShareGIFIndex++;

				ShareGIF.ShowShareScene();

				// Stops WinAnim here. The rest of the flow continues in ShareSceneCloseAnim,
				// started by Share_ShareSceneCloseAnim, which repeats the steps below.
				StopCoroutine("WinAnim");
				yield return new WaitForEndOfFrame();
			}

			// The court, the figures and the pads fade out over 0.3 s while the bridge comes up.
			Bridge.gameObject.SetActive(true);

			LeanTween.alpha(BTCore.ManAImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(PlayerScorePadImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(EnemyScorePadImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(BTCore.TableImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(BTCore.ManAImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(BTCore.ManAWinLoseImage.rectTransform, 0f, 0.3f);
			LeanTween.alpha(BTCore.ManBWinLoseImage.rectTransform, 0f, 0.3f);
			LeanTween.textAlpha(PlayerScoreText.rectTransform, 0f, 0.3f);
			LeanTween.textAlpha(EnemyScoreText.rectTransform, 0f, 0.3f);
			LeanTween.textAlpha(DotText.rectTransform, 0f, 0.3f);

			Singleton<GameMgr>.Instance.canBack = false;
			Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);

			yield return new WaitForSeconds(0.5f);
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }

			// ManB is parked far to the right (2500 × UIScaleFactor), and ManBGroup is later slid
			// back in as the next rival's entrance.
			BTCore.ManBImage.rectTransform.localPosition = new Vector3(2500f * Singleton<GameMgr>.Instance.UIScaleFactor, BTCore.ManBImage.rectTransform.localPosition.y, 0);
			if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
			{
				StartCoroutine(Bridge.BridgeShowUp(0.2f, OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]),
					RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder),
					RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder - 1),
					RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1)));
			}
			else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
			{
				StartCoroutine(Bridge.BridgeShowUp(0.2f, OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]),
					RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder),
					RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder - 1),
					RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1)));
			}

			yield return new WaitForSeconds(0.5f);
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }

			// Half a second into the bridge, the beaten rival is switched to his lose sprite.
			BTCore.BallTrailImageTmp.enabled = false;
			if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
			{
				Bridge.ChangeMiddleEnemyToLoseSprite(RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder));
			}
			else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
			{
				Bridge.ChangeMiddleEnemyToLoseSprite(RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder));
			}

			yield return new WaitForSeconds(1.5f);
			/////////////////////////////////////////////////////////
			//  評分面板
			if (TechMgr.Datastore.GameDb.OutterStageOrder == 5)
			{
				// Stage 5 always shows the rate-us prompt. The coroutine then waits frame by frame
				// until its close callback sets isRateUsDone.
				TechMgr.Datastore.GameDb.NumOfRateUsShow++;
				TechMgr.RateUs.ShowRateUs();
				isRateUsDone = false;

				while (isRateUsDone == false)
				{
					yield return WaitForEndOfFrameDelay;
				}
			}

			if (isGamePause) { yield return WaitForEndOfFrameDelay; }

			yield return new WaitForSeconds(0.3f);
			// Rival mode: stage 9 ends the run with the ending screen. Other stages move the
			// bridge to the next challenger.
			if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
			{
				if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
				{
					TechMgr.Datastore.GameDb.isAllLevelComplete = true;
					TechMgr.Datastore.GameDb.IsRivalModeComplete = true;
					// The ending is placed one sibling above the bridge. After 2 s the bridge
					// hides and the coroutine stops, so the stage stays at 9 and no new match
					// starts.
					Ending = GameObject.Instantiate(EndingPrefab, m_canvas.transform).GetComponent<RivalModeEnding>();
					Ending.gameObject.transform.SetSiblingIndex(Bridge.gameObject.transform.GetSiblingIndex() + 1);
					Ending.gameObject.SetActive(true);
					Ending.Show_RivalModeEnding();

					yield return new WaitForSeconds(2f);
					if (isGamePause) { yield return WaitForEndOfFrameDelay; }
					Bridge.BridgeHide();

					StopCoroutine("WinAnim");
					yield return new WaitForEndOfFrame();
				}
				else
				{
					Bridge.ChangeToNextChallenger(TechMgr.Datastore.GameDb.OutterStageOrder, RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1));
				}

				// Reset_WinGame clears both scores before the index below is built, so
				// LoadLevelProb receives stage × 5: for example 15 after moving to stage 3.
				Reset_WinGame();

				// The stage advances only below 9, and only on this path.
				if (TechMgr.Datastore.GameDb.OutterStageOrder < 9)
				{
					TechMgr.Datastore.GameDb.OutterStageOrder++;
				}

				RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore);
			}
			else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
			{
				// Tournament: stage 5 leads to the tournament ending. Otherwise the bridge moves
				// to rival 10 + stage + 1, and the stage advances up to 5. Probabilities load from
				// index 50 + stage × 5, for example 60 at tournament stage 2.
				if (TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
				{
					TechMgr.Datastore.GameDb.isTournamentModeComplete = true;
					Ending = GameObject.Instantiate(EndingPrefab, m_canvas.transform).GetComponent<RivalModeEnding>();
					Ending.gameObject.transform.SetSiblingIndex(Bridge.gameObject.transform.GetSiblingIndex() + 1);
					Ending.gameObject.SetActive(true);
					Ending.Show_TournamentEnding();

					yield return new WaitForSeconds(2f);
					if (isGamePause) { yield return WaitForEndOfFrameDelay; }
					Bridge.BridgeHide();

					StopCoroutine("WinAnim");
					yield return new WaitForEndOfFrame();
				}
				else
				{
					Bridge.ChangeToNextChallenger(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder,
						RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1));
				}

				Reset_WinGame();

				if (TechMgr.Datastore.GameDb.OGTournamentStageOrder < 5)
				{
					TechMgr.Datastore.GameDb.OGTournamentStageOrder++;
				}
				RivalModeModel.LoadLevelProb(50 + TechMgr.Datastore.GameDb.OGTournamentStageOrder * 5 + PlayerScore);
			}
			// The new match starts counting rounds from 0.
			RoundCount = 0;

			if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
			{
				// Rival-mode labels count down: stage 0 shows "#10" and stage 9 shows "#1".
				// Tournament labels use BackTextInMenu.
				BTCore.ManBNameTextLine1.text = "#" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder);
				BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;
			}
			else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
			{
				BTCore.ManBNameTextLine1.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).BackTextInMenu;
				BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).EnemyName;
			}
			BTCore.ManBNameTextLine1.color = OGGameUtil.HexToColor("161616FF");
			BTCore.ManBNameTextLine2.color = OGGameUtil.HexToColor("161616FF");

			// The colours read the already-advanced stage, so the new rival's colour is set while
			// the bridge is still visible.
			if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
			{
				BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
				PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
				PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
				PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
				EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
				EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
				EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);

				Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
				BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).SpriteIndex];
			}
			else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
			{
				BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
				PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
				PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
				PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
				EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
				EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
				EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);

				Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), 0.7f);
				BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).SpriteIndex];
			}

			if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode && TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
			{
				BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(450.36f, 411.579f);
			}
			else
			{
				BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(319, 428);
			}

			// The new rival waits in his first-look pose. ManBGroup and TopGroup start at x 1500
			// and slide in with easeOutBack after the bridge hides.
			BTCore.ManBFirstLookImage.enabled = true;
			BTCore.ManBGroup.transform.localPosition = new Vector3(1500, 161, 0);
			BTCore.ManBImage.enabled = false;
			TopGroup.transform.localPosition = new Vector3(1500, 0, 0);

			yield return new WaitForSeconds(1.5f);
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }

			// Bridge out and table back in, then 0.5 s later the top group and the rival slide to
			// their places over 0.7 s.
			Bridge.BridgeHide();
			LeanTween.alpha(BTCore.TableImage.rectTransform, 1f, 0.2f);
			yield return new WaitForSeconds(0.5f);
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }

			LeanTween.moveLocalX(TopGroup, 0f, 0.7f).setEase(LeanTweenType.easeOutBack);
			LeanTween.moveLocalX(BTCore.ManBGroup.gameObject, 0f, 0.7f).setEase(LeanTweenType.easeOutBack);
			LeanTween.moveLocalX(BTCore.ManBImage.gameObject, 543.9f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.7f).setEase(LeanTweenType.easeOutBack);

			// Reaching stage 5 brings the 5-ball rule alert. It slides in from x −1500, and its
			// pad and OK button pulse without end.
			if (TechMgr.Datastore.GameDb.OutterStageOrder == 5)
			{
				yield return new WaitForSeconds(0.7f);
				if (isGamePause) { yield return WaitForEndOfFrameDelay; }

				ruleGameObjTmp = GameObject.Instantiate(RuleGroup, m_canvas.transform);
				ruleGameObjTmp.transform.Find("Alert Group").transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
				ruleGameObjTmp.transform.SetSiblingIndex(10);
				ruleGameObjTmp.transform.localPosition = new Vector3(-1500, 0, 0);

				// The OK button calls RuleAlertOKBtnClick, which starts the run that the code
				// after this block would otherwise start.
				RivalModeRule alert = ruleGameObjTmp.GetComponent<RivalModeRule>();
				alert.OKBtnClickDelegate += new RivalModeRule.OKBtnClickEvent(RuleAlertOKBtnClick);

				alert.RuleText.text = "For subsequent levels,\nWin 5 balls to win the game.";
				alert.PlayerScoreText.text = "5";

				// The scene switches to the RuleShow state only after the slide-in completes, so
				// back handling applies to the alert from then on.
				LeanTween.moveLocalX(ruleGameObjTmp, 0, .5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
				{
					Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene_RuleShow);
					Singleton<GameMgr>.Instance.canBack = true;
				});
				LeanTween.scale(alert.playerScorePad, Vector3.one * 1.2f, .3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
				LeanTween.scale(alert.OKBtnImage.gameObject, Vector3.one * 1.05f, .8f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);

				// WinAnim ends here on the rule path. Play resumes from RuleAlertOKBtnClick.
				StopCoroutine("WinAnim");
				yield return new WaitForEndOfFrame();
			}

			// 換接關時做
			Singleton<GameMgr>.Instance.ShowBannerWithCondition();

			// Settings show and back is allowed 0.9 s later. The run starts at once, and input
			// opens 2.2 s after it.
			Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.5f);
			yield return new WaitForSeconds(0.9f);

			Singleton<GameMgr>.Instance.canBack = true;

			if (isGamePause) { yield return WaitForEndOfFrameDelay; }

			BTCore.StartRun(true);
			yield return new WaitForSeconds(2.2f);
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }
			// Input opens only now, when the rival has had time to appear.
			TouchBlockEnable(false);
			ShowHitBtn(1f);

			LeanTween.alpha(PlayerScorePadImage.rectTransform, 1f, 0.2f);
			LeanTween.alpha(EnemyScorePadImage.rectTransform, 1f, 0.2f);
			LeanTween.textAlpha(PlayerScoreText.rectTransform, 1f, 0.2f);
			LeanTween.textAlpha(EnemyScoreText.rectTransform, 1f, 0.2f);
			LeanTween.textAlpha(DotText.rectTransform, 1f, 0.2f);

			// The 30 px bob of the first-look pose ends by swapping it for the live ManBImage, the
			// same hand-off used in the rule and retry paths.
			LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete(() =>
			{
				BTCore.ManBFirstLookImage.enabled = false;
				BTCore.ManBImage.enabled = true;
			});
		}
		else
		{
			// Point won but match continues: probabilities load for the new score, for example 17
			// at stage 3 with 2 points.
			yield return new WaitForSeconds(.25f);
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }

			RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore);

			// The first point won on stage 0 sets the player's level from the number of retries so
			// far.
			if (TechMgr.Datastore.GameDb.OutterStageOrder == 0 && PlayerScore == 1)
			{
				SetUserLevel();
			}

			// RoundCount goes back to 0 and the court resets before the rally restarts with
			// StartRun(false). The buttons return 0.25 s later.
			RoundCount = 0;
			Reset_WinBall();
			yield return new WaitForSeconds(.35f);
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }

			BTCore.StartRun(false);
			yield return new WaitForSeconds(.25f);
			if (isGamePause) { yield return WaitForEndOfFrameDelay; }
			TouchBlockEnable(false);
			ShowHitBtn(1f);
		}
	}

	/// <summary>
	/// Revive sequence: the finger slides in, taps and flips the enemy pad back. One enemy point is
	/// removed, the round sequence is rebuilt and the rally restarts with StartRun(true).
	/// </summary>
	private IEnumerator ReviveAnim()
	{
		Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);

		ReviveFingerImage.gameObject.SetActive(true);
		// The finger starts behind its siblings and is moved to the front 0.06 s after the tap
		// begins, so it appears to press onto the pad.
		ReviveFingerImage.transform.SetAsFirstSibling();
		// Revives are counted per rival-mode stage, also in tournament mode.
		TechMgr.Datastore.GameDb.ReviveCount[TechMgr.Datastore.GameDb.OutterStageOrder]++;

		LeanTween.moveLocalX(ReviveFingerImage.gameObject, 583, 0.7f).setEase(LeanTweenType.easeOutSine);

		yield return new WaitForSeconds(0.75f);
		LeanTween.moveLocalY(ReviveFingerImage.gameObject, 940, 0.12f);
		// The flip starts 0.86 s before EnemyScore is lowered. It therefore still reads the old
		// score and shows EnemyScore − 1, the value after the revive.
		StartCoroutine("EnemyScorePadFlipBack");

		yield return new WaitForSeconds(0.06f);
		ReviveFingerImage.transform.SetAsLastSibling();
		yield return new WaitForSeconds(0.3f);

		// The finger leaves to x 1500, and its y is set to 833 at the end of the move.
		LeanTween.moveLocalX(ReviveFingerImage.gameObject, 1500, 0.5f).setEase(LeanTweenType.easeOutSine)
			.setOnComplete(() =>
		{
			ReviveFingerImage.transform.localPosition = new Vector3(ReviveFingerImage.transform.localPosition.x, 833, 0);
		});

		yield return new WaitForSeconds(0.5f);

		// The score is lowered only after the flip has shown the lower number.
		EnemyScore--;
		RoundCount = 0;
		// The rebuilt round sequence and RoundCount 0 give the next rally a fresh set of rounds.
		RivalModeModel.RemakeLevelGroupSequence();

		BTCore.StopRun();
		BTCore.StartRun(true);

		// The tap panel for a lost point is switched off, so OnTouchPanelClick cannot restart the
		// rally a second time.
		TouchPanel.raycastTarget = false;

		yield return new WaitForSeconds(1.75f);

		// 重新把設定按鈕秀出來
		Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);

		// Input opens 1.75 s after the run starts.
		TouchBlockEnable(false);
		ShowHitBtn(1f);
	}

	/// <summary>
	/// Continues a won match after the share panel closes. It repeats WinAnim's tail: bridge, lose
	/// sprite, ending or next challenger, stage advance, colours, rule alert at stage 5, and the
	/// start of the next match. It has no rate-us step and no pause checks apart from the ending
	/// branches.
	/// </summary>
	private IEnumerator ShareSceneCloseAnim()
	{
		// The share panel is hidden and the bridge activated before the court fades out over 0.3 s
		// and the pads over 0.25 s.
		ShareGIF.gameObject.SetActive(false);
		Bridge.gameObject.SetActive(true);

		LeanTween.alpha(BTCore.ManAImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(PlayerScorePadImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(EnemyScorePadImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(BTCore.TableImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(BTCore.ManAImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(BTCore.ManAWinLoseImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(BTCore.ManBWinLoseImage.rectTransform, 0f, 0.3f);
		LeanTween.alpha(EnemyScorePadImage.rectTransform, 0f, 0.25f);
		LeanTween.alpha(PlayerScorePadImage.rectTransform, 0f, 0.25f);
		LeanTween.textAlpha(EnemyScoreText.rectTransform, 0f, 0.25f);
		LeanTween.textAlpha(PlayerScoreText.rectTransform, 0f, 0.25f);
		LeanTween.textAlpha(DotText.rectTransform, 0f, 0.25f);

		yield return new WaitForSeconds(0.5f);

		// ManB is parked off-screen, as in WinAnim, so the next rival can slide in later.
		BTCore.ManBImage.rectTransform.localPosition = new Vector3(2500 * Singleton<GameMgr>.Instance.UIScaleFactor, BTCore.ManBImage.rectTransform.localPosition.y, 0);
		if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
		{
			StartCoroutine(Bridge.BridgeShowUp(0.2f, OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]),
					RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder),
					RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder - 1),
					RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1)));
		}
		else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
		{
			StartCoroutine(Bridge.BridgeShowUp(0.2f, OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]),
				RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder),
				RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder - 1),
				RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1)));
		}

		yield return new WaitForSeconds(0.5f);

		BTCore.BallTrailImageTmp.enabled = false;
		if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
		{
			Bridge.ChangeMiddleEnemyToLoseSprite(RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder));
		}
		else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
		{
			Bridge.ChangeMiddleEnemyToLoseSprite(RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder));
		}

		yield return new WaitForSeconds(1.5f);

		yield return new WaitForSeconds(0.3f);
		// As in WinAnim: stage 9 shows the rival-mode ending and stops. Otherwise the scene resets
		// for the next match, and the stage advances and loads probabilities at index stage × 5.
		if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
		{
			if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
			{
				TechMgr.Datastore.GameDb.isAllLevelComplete = true;
				TechMgr.Datastore.GameDb.IsRivalModeComplete = true;
				Ending = GameObject.Instantiate(EndingPrefab, m_canvas.transform).GetComponent<RivalModeEnding>();
				Ending.gameObject.transform.SetSiblingIndex(Bridge.gameObject.transform.GetSiblingIndex() + 1);
				Ending.gameObject.SetActive(true);
				Ending.Show_RivalModeEnding();

				yield return new WaitForSeconds(2f);
				if (isGamePause) { yield return WaitForEndOfFrameDelay; }
				Bridge.BridgeHide();

				// Stopping here leaves the stage at 9 and starts no further match.
				StopCoroutine("ShareSceneCloseAnim");
				yield return new WaitForEndOfFrame();
			}
			else
			{
				Bridge.ChangeToNextChallenger(TechMgr.Datastore.GameDb.OutterStageOrder, RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1));
			}

			Reset_WinGame();

			if (TechMgr.Datastore.GameDb.OutterStageOrder < 9)
			{
				TechMgr.Datastore.GameDb.OutterStageOrder++;
			}

			RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore);
		}
		else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
		{
			if (TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
			{
				TechMgr.Datastore.GameDb.isTournamentModeComplete = true;
				Ending = GameObject.Instantiate(EndingPrefab, m_canvas.transform).GetComponent<RivalModeEnding>();
				Ending.gameObject.transform.SetSiblingIndex(Bridge.gameObject.transform.GetSiblingIndex() + 1);
				Ending.gameObject.SetActive(true);
				Ending.Show_TournamentEnding();

				yield return new WaitForSeconds(2f);
				if (isGamePause) { yield return WaitForEndOfFrameDelay; }
				Bridge.BridgeHide();

				StopCoroutine("ShareSceneCloseAnim");
				yield return new WaitForEndOfFrame();
			}
			else
			{
				Bridge.ChangeToNextChallenger(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder,
					RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1));
			}

			Reset_WinGame();

			if (TechMgr.Datastore.GameDb.OGTournamentStageOrder < 5)
			{
				TechMgr.Datastore.GameDb.OGTournamentStageOrder++;
			}
			// Tournament probabilities load from 50 + stage × 5 + PlayerScore. PlayerScore is
			// already 0 after Reset_WinGame.
			RivalModeModel.LoadLevelProb(50 + TechMgr.Datastore.GameDb.OGTournamentStageOrder * 5 + PlayerScore);
		}
		RoundCount = 0;

		if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
		{
			BTCore.ManBNameTextLine1.text = "#" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder);
			BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;
		}
		else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
		{
			BTCore.ManBNameTextLine1.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).BackTextInMenu;
			BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).EnemyName;
		}
		BTCore.ManBNameTextLine1.color = OGGameUtil.HexToColor("161616FF");
		BTCore.ManBNameTextLine2.color = OGGameUtil.HexToColor("161616FF");

		if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
		{
			BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);

			BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).SpriteIndex];

		}
		else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
		{
			BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);

			BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).SpriteIndex];

		}

		if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode && TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
		{
			BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(450.36f, 411.579f);
		}
		else
		{
			BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(319, 428);
		}

		BTCore.ManBFirstLookImage.enabled = true;
		BTCore.ManBGroup.transform.localPosition = new Vector3(1500, 161, 0);
		BTCore.ManBImage.enabled = false;
		TopGroup.transform.localPosition = new Vector3(1500, 0, 0);

		// Analytics are posted once the next rival is set up.
		TechMgr.Analytics.PostDataToServerIfOk();

		yield return new WaitForSeconds(1.5f);

		// Unlike WinAnim, the pads are faded in here as well as again at the end.
		Bridge.BridgeHide();
		LeanTween.alpha(PlayerScorePadImage.rectTransform, 1f, 0.2f);
		LeanTween.alpha(EnemyScorePadImage.rectTransform, 1f, 0.2f);
		LeanTween.textAlpha(PlayerScoreText.rectTransform, 1f, 0.2f);
		LeanTween.textAlpha(EnemyScoreText.rectTransform, 1f, 0.2f);
		LeanTween.textAlpha(DotText.rectTransform, 1f, 0.2f);
		LeanTween.alpha(BTCore.TableImage.rectTransform, 1f, 0.2f);

		yield return new WaitForSeconds(0.5f);

		LeanTween.moveLocalX(TopGroup, 0f, 0.7f).setEase(LeanTweenType.easeOutBack);
		LeanTween.moveLocalX(BTCore.ManBGroup.gameObject, 0f, 0.7f).setEase(LeanTweenType.easeOutBack);
		LeanTween.moveLocalX(BTCore.ManBImage.gameObject, 543.9f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.7f).setEase(LeanTweenType.easeOutBack);

		//蒙版
		if (TechMgr.Datastore.GameDb.OutterStageOrder == 5)
		{
			yield return new WaitForSeconds(0.8f);

			ruleGameObjTmp = GameObject.Instantiate(RuleGroup, m_canvas.transform);
			ruleGameObjTmp.transform.Find("Alert Group").transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
			ruleGameObjTmp.transform.SetSiblingIndex(10);
			ruleGameObjTmp.transform.localPosition = new Vector3(-1500, 0, 0);

			RivalModeRule alert = ruleGameObjTmp.GetComponent<RivalModeRule>();
			alert.OKBtnClickDelegate += new RivalModeRule.OKBtnClickEvent(RuleAlertOKBtnClick);

			alert.RuleText.text = "For subsequent levels,\nWin 5 balls to win the game.";
			alert.PlayerScoreText.text = "5";

			LeanTween.moveLocalX(ruleGameObjTmp, 0, .5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
			{
				Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene_RuleShow);
				Singleton<GameMgr>.Instance.canBack = true;
			});
			LeanTween.scale(alert.playerScorePad, Vector3.one * 1.2f, .3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
			LeanTween.scale(alert.OKBtnImage.gameObject, Vector3.one * 1.05f, .8f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);

			// The rule path stops here. RuleAlertOKBtnClick starts the next match.
			StopCoroutine("ShareSceneCloseAnim");
			yield return new WaitForEndOfFrame();
		}
		// The run starts 0.9 s after the slide, back is allowed 0.8 s later and input 1.4 s after
		// that.
		yield return new WaitForSeconds(0.9f);
		BTCore.StartRun(true);
		Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
		yield return new WaitForSeconds(0.8f);

		Singleton<GameMgr>.Instance.canBack = true;
		yield return new WaitForSeconds(1.4f);
		TouchBlockEnable(false);
		ShowHitBtn(1f);

		LeanTween.alpha(PlayerScorePadImage.rectTransform, 1f, 0.2f);
		LeanTween.alpha(EnemyScorePadImage.rectTransform, 1f, 0.2f);
		LeanTween.textAlpha(PlayerScoreText.rectTransform, 1f, 0.2f);
		LeanTween.textAlpha(EnemyScoreText.rectTransform, 1f, 0.2f);
		LeanTween.textAlpha(DotText.rectTransform, 1f, 0.2f);

		LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete(() =>
		{
			BTCore.ManBFirstLookImage.enabled = false;
			BTCore.ManBImage.enabled = true;
		});
	}

	/// <summary>
	/// Both the GameObject and the Image are toggled, so the panel blocks raycasts only while block
	/// is true.
	/// </summary>
	public void TouchBlockEnable(bool block)
	{
		TouchBlockPanel.gameObject.SetActive(block);
		TouchBlockPanel.enabled = block;
	}

	/// <summary>
	/// Interpolates each interval between its lower and upper bound by UserBiasPercentage, then
	/// scales by a stage factor chosen by UserLevelType (1–4). With bias 0.3, enemy = 0.024 + 0.043
	/// × 0.3 = 0.0369, middle = 0.017 + 0.023 × 0.3 = 0.0239 and player = 0.022 + 0.045 × 0.3 =
	/// 0.0355.
	/// </summary>
	public void SetUserSpeedByBiasPercentage()
	{
		//Upperbound & Lowerbound
		EnemySide_FrameIntervalUpperBound = 0.067f;
		// The bounds are reset on every call, so the scaling below always starts from these fixed
		// ranges and never compounds over earlier calls.
		EnemySide_FrameIntervalLowerBound = 0.024f;

		Middle_FrameIntervalUpperBound = 0.04f;
		Middle_FrameIntervalLowerBound = 0.017f;

		PlayerSide_FrameIntervalUpperBound = 0.067f;
		PlayerSide_FrameIntervalLowerBound = 0.022f;

		//Calculate
		EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
		// A bias of 0 gives the lower bound and 1 gives the upper bound. ChangeUserBiasPercentage
		// enforces a floor on the bias but no ceiling.
		MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
		PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;

		//Raise by stage
		switch (TechMgr.Datastore.GameDb.UserLevelType)
		{
			//Easy
			case 1:
				{
					// Stages 0–2 interpolate over step stage × 5 + score out of 15. At stage 1
					// with 2 points the step is 7/15, giving middle × 0.944 and player and enemy ×
					// 1.413 for level 1.
					if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
					{
						MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
						PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
						EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
					{
						// Stages 3–4 use step stage × 5 + score − 15 out of 30. Stage 3 with 2
						// points gives 2/30, so middle × 0.875.
						MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.88f, 0.8f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
						PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
						EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
					{
						// Stages 5–6 use step stage × 5 + score − 25 out of 40. Stage 5 with 0
						// points gives factor 0.8, and stage 6 with 4 points gives 9/40, so middle
						// × 0.78.
						MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.8f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40);
						PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40);
						EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40);
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
					{
						// From stage 7 each stage has fixed factors, with no dependence on the
						// score.
						MiddleFrameInterval = MiddleFrameInterval * 0.69f;
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
						EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
					{
						MiddleFrameInterval = MiddleFrameInterval * 0.66f;
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.68f;
						EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
					{
						MiddleFrameInterval = MiddleFrameInterval * 0.64f;
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.64f;
						EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
					}
				}
				break;

			//First Time MIDDLE
			case 2:
				{
					// Level 2 follows the same stage bands, but the middle factor falls to 0.92
					// instead of 0.88 in the first band, and the later bands use different end
					// factors and step offsets.
					if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
					{
						MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
						PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
						EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
					{
						MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
						PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
						EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
					{
						// For levels 2–4 the stage 5–6 step subtracts 45, not 25.
						MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.88f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
						PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(0.95f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
						EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(0.95f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
					{
						MiddleFrameInterval = MiddleFrameInterval * 0.73f;
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
						EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
					{
						MiddleFrameInterval = MiddleFrameInterval * 0.66f;
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.68f;
						EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
					{
						MiddleFrameInterval = MiddleFrameInterval * 0.64f;
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.64f;
						EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
					}
				}
				break;

			//SECOND Time
			case 3:
				{
					// Level 3 matches level 2 up to stage 4. It ends the stage 5–6 band at 0.78
					// and uses 0.76 at stage 7 and 0.68 and 0.74 at stage 8.
					if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
					{
						MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
						PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
						EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
					{
						MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
						PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
						EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
					{
						MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.88f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
						PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(0.95f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
						EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(0.95f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
					{
						MiddleFrameInterval = MiddleFrameInterval * 0.76f;
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.76f;
						EnemySideFrameInterval = EnemySideFrameInterval * 0.76f;
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
					{
						MiddleFrameInterval = MiddleFrameInterval * 0.68f;
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.68f;
						EnemySideFrameInterval = EnemySideFrameInterval * 0.74f;
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
					{
						MiddleFrameInterval = MiddleFrameInterval * 0.64f;
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.64f;
						EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
					}
				}
				break;

			//Third
			case 4:
				{
					// Level 4 equals level 3 except for the enemy-side factor in the stage 5–6
					// band, which ends at 0.76.
					if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
					{
						MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
						PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
						EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
					{
						MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
						PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
						EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
					{
						MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.88f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
						PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(0.95f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
						EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(0.95f, 0.76f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
					{
						MiddleFrameInterval = MiddleFrameInterval * 0.76f;
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.76f;
						EnemySideFrameInterval = EnemySideFrameInterval * 0.76f;
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
					{
						MiddleFrameInterval = MiddleFrameInterval * 0.68f;
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.68f;
						EnemySideFrameInterval = EnemySideFrameInterval * 0.74f;
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
					{
						MiddleFrameInterval = MiddleFrameInterval * 0.64f;
						PlayerSideFrameInterval = PlayerSideFrameInterval * 0.64f;
						EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Sets the persisted difficulty level from tutorial retries plus stage-0 retries: 0–1 gives
	/// level 1 (bias 0.3), 2 gives level 2 (0.45), 3 gives level 3 (0.45) and more gives level 4
	/// (0.7). WinAnim calls it after the first point won on stage 0.
	/// </summary>
	public void SetUserLevel()
	{
		// StageRetryCount[0] counts points lost on stage 0 with 0 player points, as LoseAnim
		// indexes stage × 5 + score.
		int totalRetryTryCount = TechMgr.Datastore.GameDb.Tutorial_RetryCount + TechMgr.Datastore.GameDb.StageRetryCount[0];
		if (totalRetryTryCount <= 1)
		{
			TechMgr.Datastore.GameDb.UserLevelType = 1;
			TechMgr.Datastore.GameDb.UserBiasPercentage = .3f;
		}
		else if (totalRetryTryCount > 1 && totalRetryTryCount <= 2)
		{
			TechMgr.Datastore.GameDb.UserLevelType = 2;
			TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
		}
		else if (totalRetryTryCount > 2 && totalRetryTryCount <= 3)
		{
			TechMgr.Datastore.GameDb.UserLevelType = 3;
			TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
		}
		else if (totalRetryTryCount > 3)
		{
			TechMgr.Datastore.GameDb.UserLevelType = 4;
			TechMgr.Datastore.GameDb.UserBiasPercentage = 0.7f;
		}
		// Saved at once so the chosen level persists even if the match is abandoned.
		TechMgr.Datastore.SaveGameDbToDiskIfOk();
	}

	//===============
	//= SetUserSpeed =
	//===============

	//0:初始值 沒set level
	//1:普通
	//2:第一次Middle方法
	//3:middle HIGH
	//4:高手級
	public void ChangeUserBiasPercentage()
	{
		// Players who reach beyond stage 2 without a level set (0) are given level 2.
		if (TechMgr.Datastore.GameDb.OutterStageOrder > 2 && TechMgr.Datastore.GameDb.UserLevelType == 0)
		{
			TechMgr.Datastore.GameDb.UserLevelType = 2;
		}

		//穩定難度
		if (TechMgr.Datastore.GameDb.OutterStageOrder == 7 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 15)
		{
			// The pivot is capped at 15, 13 and 11 on stages 7, 8 and 9. This limits how far
			// winning streaks can lower the bias there.
			TechMgr.Datastore.GameDb.BiasPercentagePivot = 15;
		}
		else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 13)
		{
			TechMgr.Datastore.GameDb.BiasPercentagePivot = 13;
		}
		else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 11)
		{
			TechMgr.Datastore.GameDb.BiasPercentagePivot = 11;
		}

		//難度系數
		if (TechMgr.Datastore.GameDb.UserLevelType == 1)
		{
			// Each level starts from its own stored base and subtracts a share of the pivot. For
			// level 1 the share is pivot/5 × 0.025, so a pivot of 10 takes off 0.05. A negative
			// pivot, after more points lost than won, adds to the base.
			TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Fast_BiasPercentage - (TechMgr.Datastore.GameDb.BiasPercentagePivot / 5f) * 0.025f;
		}
		else if (TechMgr.Datastore.GameDb.UserLevelType == 2)
		{
			// Levels 2 and 3 subtract pivot/4 × 0.03, so a pivot of 8 takes off 0.06.
			TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Middle_BiasPercentage - (TechMgr.Datastore.GameDb.BiasPercentagePivot / 4f) * 0.03f;
		}
		else if (TechMgr.Datastore.GameDb.UserLevelType == 3)
		{
			TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.MiddleHigh_BiasPercentage - (TechMgr.Datastore.GameDb.BiasPercentagePivot / 4f) * 0.03f;
		}
		else if (TechMgr.Datastore.GameDb.UserLevelType == 4)
		{
			// Level 4 subtracts pivot/4 × 0.027.
			TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Slow_BiasPercentage - (TechMgr.Datastore.GameDb.BiasPercentagePivot / 4f) * 0.027f;
		}

		// Floors keep the bias from falling too far: 0.095 for level 4, 0.091 for stages 10–15 and
		// 0.09 otherwise.
		if (TechMgr.Datastore.GameDb.UserLevelType == 4)
		{
			// Slow 保險用
			if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.095f)
			{
				TechMgr.Datastore.GameDb.UserBiasPercentage = 0.095f;
			}
		}
		else if (TechMgr.Datastore.GameDb.OutterStageOrder <= 9)
		{
			// 保險用
			if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.09f)
			{
				TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
			}
		}
		else if (TechMgr.Datastore.GameDb.OutterStageOrder > 9 && TechMgr.Datastore.GameDb.OutterStageOrder < 16)
		{
			// 保險用
			if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.091f)
			{
				TechMgr.Datastore.GameDb.UserBiasPercentage = 0.091f;
			}
		}
		else
		{
			// 保險用
			if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.09f)
			{
				TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
			}
		}
	}

	/// <summary>
	/// Linear interpolation by step over total. Mathf.Lerp clamps the fraction to 0–1, so a step
	/// below 0 returns startValue and one past totalstep returns endvalue. A totalstep of 0 would
	/// divide by zero.
	/// </summary>
	public float BiasFormula(float startValue, float endvalue, float curstep, float totalstep)
	{
		return Mathf.Lerp(startValue, endvalue, curstep / totalstep);
	}

	// ========================================================
	//= FlipAnim 的協程，共有三个，1为WinAnim所呼叫1为LoseAnim所呼叫、1为ReviveAnim所呼叫 =
	// ========================================================
	//比分牌翻转动画（用于Win）
	public IEnumerator PlayerScorePadFlip()
	{
		// Fakes a flip with three layers. The halves show the old score below and the new one on
		// top, the long background scales its height to zero, and the layers swap before the long
		// group scales back up with the new total. PlayerScore must already hold the new value.
		PlayerScorePadTopGroup.SetActive(true);
		PlayerScorePadBottomGroup.SetActive(true);
		// Each sibling change waits for the end of the frame, so the layer order is drawn before
		// the next step.
		PlayerScorePadLongGroup.transform.SetAsLastSibling();
		yield return new WaitForEndOfFrame();

		// The old score is PlayerScore − 1: after a point that raised the score to 2, the halves
		// read 1 and 2.
		PlayerScoreDownSideText.text = (PlayerScore - 1).ToString();
		PlayerScoreTopSideText.text = PlayerScore.ToString();

		yield return new WaitForEndOfFrame();

		PlayerScorePadTopGroup.transform.SetAsFirstSibling();
		PlayerScorePadBottomGroup.transform.SetAsLastSibling();
		yield return new WaitForEndOfFrame();

		// The height collapses over 0.12 s with easeInSine, and the wait that follows matches it.
		LeanTween.scaleY(PlayerScoreLongGroupBgImage.gameObject, 0f, 0.12f).setEase(LeanTweenType.easeInSine);
		yield return new WaitForSeconds(0.12f);

		// The resting total changes while the long background has zero height, so the switch is
		// hidden.
		PlayerScoreTotalText.text = PlayerScore.ToString();
		PlayerScorePadBottomGroup.transform.SetAsFirstSibling();
		PlayerScorePadTopGroup.transform.SetAsLastSibling();
		yield return new WaitForEndOfFrame();

		LeanTween.scaleY(PlayerScorePadLongGroup.gameObject, 1f, 0.12f).setEase(LeanTweenType.easeOutSine);
		yield return new WaitForSeconds(0.12f);
		yield return new WaitForEndOfFrame();

		// Both scales return to one, leaving the pad ready for the next flip or a LeanTween scale
		// in WinAnim.
		PlayerScoreLongGroupBgImage.transform.localScale = Vector3.one;
		PlayerScorePadLongGroup.transform.localScale = Vector3.one;
		yield return new WaitForEndOfFrame();

		// The halves are hidden until the next flip.
		PlayerScorePadTopGroup.SetActive(false);
		PlayerScorePadBottomGroup.SetActive(false);
	}

	// 分数牌翻转（用于输球）
	public IEnumerator EnemyScorePadFlip()
	{
		// Same layer trick as PlayerScorePadFlip for the enemy pad. The faces and texts turn white
		// to match the lose colours LoseAnim applies, and EnemyScoreText changes from the old to
		// the new value partway through.
		EnemyScorePadTopGroup.SetActive(true);
		EnemyScorePadBottomGroup.SetActive(true);
		EnemyScorePadTopGroup.transform.SetAsLastSibling();
		yield return new WaitForEndOfFrame();

		EnemyScorePadDownImage.color = Color.white;
		EnemyScorePadTopImage.color = Color.white;
		EnemyScoreDownSideText.color = Color.white;
		EnemyScoreTopSideText.color = Color.white;
		// The old value EnemyScore − 1 is shown below and the new value on top. Lose has already
		// incremented EnemyScore.
		EnemyScoreDownSideText.text = (EnemyScore - 1).ToString();
		EnemyScoreTopSideText.text = EnemyScore.ToString();

		yield return new WaitForEndOfFrame();

		EnemyScorePadBottomGroup.transform.SetAsLastSibling();
		EnemyScorePadTopGroup.transform.SetAsFirstSibling();
		yield return new WaitForEndOfFrame();

		LeanTween.scaleY(EnemyScoreLongGroupBgImage.gameObject, 0f, 0.12f).setEase(LeanTweenType.easeInSine);
		yield return new WaitForSeconds(0.12f);

		// The resting text takes the new score while the long background is collapsed.
		EnemyScoreText.text = EnemyScore.ToString();
		EnemyScorePadBottomGroup.transform.SetAsFirstSibling();
		EnemyScorePadTopGroup.transform.SetAsLastSibling();
		yield return new WaitForEndOfFrame();

		LeanTween.scaleY(EnemyScorePadLongGroup.gameObject, 1f, 0.12f).setEase(LeanTweenType.easeOutSine);
		yield return new WaitForSeconds(0.12f);

		// The lower half is set to the new score so that both halves match the total after the
		// flip.
		EnemyScoreDownSideText.text = EnemyScore.ToString();

		yield return new WaitForEndOfFrame();
		EnemyScoreLongGroupBgImage.transform.localScale = Vector3.one;
		EnemyScorePadLongGroup.transform.localScale = Vector3.one;

		yield return new WaitForEndOfFrame();
		// The halves are hidden again at the end.
		EnemyScorePadTopGroup.SetActive(false);
		EnemyScorePadBottomGroup.SetActive(false);
	}

	//比分牌翻转动画（用于Revive）
	public IEnumerator EnemyScorePadFlipBack()
	{
		// Reverse flip for a revive: the faces and texts take the standard hex colour again, and
		// the text steps from the current score down to EnemyScore − 1. ReviveAnim lowers
		// EnemyScore only after this flip has finished.
		EnemyScorePadTopGroup.SetActive(true);
		EnemyScorePadBottomGroup.SetActive(true);
		EnemyScorePadTopGroup.transform.SetAsLastSibling();
		// The halves use the same hex colour that Revive_VideoReward restores on the main pad.
		EnemyScorePadDownImage.color = OGGameUtil.HexToColor("161616FF");
		EnemyScorePadTopImage.color = OGGameUtil.HexToColor("161616FF");
		EnemyScoreDownSideText.color = OGGameUtil.HexToColor("161616FF");
		EnemyScoreTopSideText.color = OGGameUtil.HexToColor("161616FF");

		yield return new WaitForEndOfFrame();

		// It starts by showing the current total so the flip visibly counts down.
		EnemyScoreDownSideText.text = (EnemyScore - 1).ToString();
		EnemyScoreTopSideText.text = EnemyScore.ToString();
		EnemyScoreText.text = EnemyScore.ToString();

		yield return new WaitForEndOfFrame();

		EnemyScorePadBottomGroup.transform.SetAsFirstSibling();
		EnemyScorePadTopGroup.transform.SetAsLastSibling();
		yield return new WaitForEndOfFrame();

		// The height collapses over 0.12 s, and the layers then swap so the lower half with the
		// smaller value ends on top.
		LeanTween.scaleY(EnemyScoreLongGroupBgImage.gameObject, 0f, 0.12f).setEase(LeanTweenType.easeInSine);
		yield return new WaitForSeconds(0.12f);

		// The lower value appears while the long background is collapsed.
		EnemyScoreText.text = (EnemyScore - 1).ToString();
		EnemyScorePadBottomGroup.transform.SetAsLastSibling();
		EnemyScorePadTopGroup.transform.SetAsFirstSibling();
		yield return new WaitForEndOfFrame();

		LeanTween.scaleY(EnemyScorePadLongGroup.gameObject, 1f, 0.12f).setEase(LeanTweenType.easeOutSine);
		yield return new WaitForSeconds(0.12f);

		// Both halves settle on EnemyScore − 1 before they are hidden, so the next
		// EnemyScorePadFlip starts from matching text.
		EnemyScorePadTopGroup.transform.SetAsLastSibling();
		EnemyScoreDownSideText.text = (EnemyScore - 1).ToString();
		EnemyScoreTopSideText.text = (EnemyScore - 1).ToString();

		yield return new WaitForEndOfFrame();

		EnemyScoreLongGroupBgImage.transform.localScale = Vector3.one;
		EnemyScorePadLongGroup.transform.localScale = Vector3.one;

		yield return new WaitForEndOfFrame();

		EnemyScorePadTopGroup.SetActive(false);
		EnemyScorePadBottomGroup.SetActive(false);
	}

	/// <summary>
	/// Tap to continue after a lost point: stops the remaining LoseAnim messages, restores the
	/// normal court and stage colours, rebuilds the round sequence and restarts the rally with
	/// StartRun(false), keeping the score.
	/// </summary>
	public void OnTouchPanelClick()
	{
		// Only acts after LoseAnim has set isLose. The panel's raycasts also have to be on, which
		// LoseAnim does only for a lost point.
		if (isLose)
		{
			// Stopping LoseAnim by name cuts off any messages still waiting. The tweens on the
			// miss and restart texts are cancelled as well.
			StopCoroutine("LoseAnim");

			LeanTween.cancel(BTCore.MissHitInfoText.gameObject);
			LeanTween.cancel(BTCore.TapToRestartText.gameObject);
			BTCore.BallTrailImageTmp.enabled = false;

			//動畫
			BTCore.SequenceState = Core.SequenceStates.From;
			BTCore.ManAImage.enabled = true;
			BTCore.ManBImage.enabled = true;
			BTCore.ManAWinLoseImage.enabled = false;
			BTCore.ManBWinLoseImage.enabled = false;

			BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
			BTCore.TableImage.sprite = BTCore.NormalTableSprite;
			BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
			BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
			BTCore.ManAImage.rectTransform.transform.localPosition = new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
			BTCore.ManBImage.rectTransform.transform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);

			BTCore.BallTrailImageTmp.color = Color.black;
			// The rally restarts from A1 and B1, and the restart prompt is made fully transparent.
			BTCore.ManACurPos = "A1";
			BTCore.ManBCurPos = "B1";
			BTCore.ManAHitPos = "A1";
			BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
			BTCore.TapToRestartText.color = new Color(1f, 1f, 1f, 0f);

			// 分數面板改色
			if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
			{
				BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
				PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
				PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
				PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
				EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
				EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
				EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
				Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
			}
			else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
			{
				BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
				PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
				PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
				PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
				EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
				EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
				EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
				Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), 0.7f);
			}

			EnemyScorePadImage.color = OGGameUtil.HexToColor("161616FF");
			PlayerScorePadImage.color = OGGameUtil.HexToColor("161616FF");
			EnemyScoreText.color = OGGameUtil.HexToColor("161616FF");
			PlayerScoreText.color = OGGameUtil.HexToColor("161616FF");
			DotText.color = OGGameUtil.HexToColor("161616FF");
			WinLoseBallText.color = OGGameUtil.HexToColor("16161600");

			// RoundCount 0 and a rebuilt sequence restart the rounds of the current point without
			// changing level probabilities.
			RoundCount = 0;
			RivalModeModel.RemakeLevelGroupSequence();

			// StopRun before StartRun restarts the core's run cleanly. false is the value also
			// used when a won point restarts the rally.
			BTCore.StopRun();
			BTCore.StartRun(false);
			// The hit buttons fade back 0.25 s after the restart.
			LeanTween.delayedCall(0.25f, () =>
			{
				ShowHitBtn(1f);
			});

			// The tap panel is switched off again so one lost point gives only one restart.
			TouchPanel.raycastTarget = false;
		}
	}

	//Lose，按OK回去
	public void OnRetryBtnCLick()
	{
		// Retry after a lost match: clears isLose, resets the match, scrolls the bridge back to
		// the current rival and replays the entry sequence with the first-look pose and the
		// delayed input.
		if (isLose)
		{
			// Clearing isLose here stops OnTouchPanelClick and a second retry from acting until
			// the next loss.
			isLose = false;
			Singleton<GameMgr>.Instance.canBack = false;

			// Reset_Retry runs before StopRun, so scores, colours, names and probabilities are in
			// place before the bridge scrolls.
			Reset_Retry();

			BTCore.StopRun();
			Bridge.MoveToCurRival();

			// The bridge hides after a delay proportional to its scroll distance, 0.2 s per unit
			// of ScrollCenterDiff. A distance of 5 waits 1 s.
			LeanTween.delayedCall(Bridge.ScrollCenterDiff * 0.2f, () =>
			{
				Bridge.BridgeHide();

				// 0.5 s after the bridge hides, settings return and the run starts, and back is
				// allowed 0.2 s later.
				LeanTween.delayedCall(0.5f, () =>
				{
					Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
					LeanTween.delayedCall(0.2f, () =>
					{
						Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
						Singleton<GameMgr>.Instance.canBack = true;
					});

					// The run starts right away, but the pads, buttons and input wait another 2.35
					// s, the same wait used on first entry.
					BTCore.StartRun(true);
					TouchPanel.raycastTarget = false;
					GoLeftPanel.enabled = true;
					GoRightPanel.enabled = true;

					LeanTween.delayedCall(2.35f, () =>
					{
						LeanTween.alpha(PlayerScorePadImage.rectTransform, 1f, 0.2f);
						LeanTween.alpha(EnemyScorePadImage.rectTransform, 1f, 0.2f);
						LeanTween.textAlpha(PlayerScoreText.rectTransform, 1f, 0.2f);
						LeanTween.textAlpha(EnemyScoreText.rectTransform, 1f, 0.2f);
						LeanTween.textAlpha(DotText.rectTransform, 1f, 0.2f);

						ShowHitBtn(1f);
						TouchBlockEnable(false);

						LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1)
							.setOnComplete(() =>
							{
								BTCore.ManBFirstLookImage.enabled = false;
								BTCore.ManBImage.enabled = true;
							});
					});
				});
			});
		}
	}

	/// <summary>
	/// The bridge's resume button stops taking raycasts, and the pause toggle is passed to
	/// Settings.OnSettingBtnDown.
	/// </summary>
	public void OnResumeBtnClick()
	{
		Bridge.ResumeBtnImage.raycastTarget = false;
		Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
	}

	/// <summary>
	/// Going home is left to Settings.OnHomeBtnDown.
	/// </summary>
	public void OnGoHomeBtnClick()
	{
		Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
	}

	/// <summary>
	/// Moves the player to A1 if needed and swings. Core's IsInSwingColddown flag lets only one
	/// swing start until Core clears it.
	/// </summary>
	public void GoLeft()
	{
		if (!BTCore.IsInSwingColddown)
		{
			// The flag is set before any tween, so repeated taps during the 0.05 s move are
			// ignored.
			BTCore.IsInSwingColddown = true;

			//判断gameover与否
			if (BTCore.SequenceState == Core.SequenceStates.Lose)
			{
				// During Core's Lose state the swing uses the black frames, matching LoseAnim's
				// court.
				BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
			}
			else
			{
				BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
			}

			// From A1 the swing starts at once. From A2 or A3 the figure first moves to the A1
			// spot over 0.05 s and swings when the move completes.
			switch (BTCore.ManACurPos)
			{
				case "A1":
				{
					BTCore.ManACurPos = "A1";
					BTCore.ManASwing();
				}
				break;

				case "A2":
				{
					BTCore.ManACurPos = "A1";
					LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
					{
						BTCore.ManASwing();
					});
				}
				break;

				case "A3":
				{
					BTCore.ManACurPos = "A1";
					LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
					{
						BTCore.ManASwing();
					});
				}
				break;
			}
		}
	}

	/// <summary>
	/// Moves right and swings. The target depends on where the incoming ball is aimed: A3 if
	/// ManAHitPos is A3, otherwise A2. A2 and A3 share the same screen spot (x 0).
	/// </summary>
	public void GoRight()
	{
		if (!BTCore.IsInSwingColddown)
		{
			BTCore.IsInSwingColddown = true;

			switch (BTCore.ManACurPos)
			{
				case "A1":
				{
					// From A1 the figure moves over 0.05 s to the shared centre spot and records
					// A3 or A2 from the hit target. The swing follows the move.
					if (BTCore.ManAHitPos == "A3")
					{
						BTCore.ManACurPos = "A3";
						LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0f, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
						{
							BTCore.ManASwing();
						});
					}
					else
					{
						BTCore.ManACurPos = "A2";
						LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0f, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
						{
							BTCore.ManASwing();
						});
					}
				}
				break;

				case "A2":
				{
					// From A2 or A3 no move is needed. Only the recorded position changes to match
					// the hit target before the swing.
					if (BTCore.ManAHitPos == "A3")
					{
						BTCore.ManACurPos = "A3";
						BTCore.ManASwing();
					}
					else
					{
						BTCore.ManACurPos = "A2";
						BTCore.ManASwing();
					}
				}
				break;

				case "A3":
				{
					if (BTCore.ManAHitPos == "A2")
					{
						BTCore.ManACurPos = "A2";
						BTCore.ManASwing();
					}
					else
					{
						BTCore.ManACurPos = "A3";
						BTCore.ManASwing();
					}
				}
				break;
			}
		}
	}

	//======================
	//= Reset methods =
	//======================

	/// <summary> 玩家贏得一場比賽時，要把所有資訊reset掉</summary>
	public void Reset_WinGame()
	{
		// Used after a won match: both scores go back to 0, the figures return to normal sprites
		// at the start positions, and the revive allowance is renewed for the next match.
		PlayerScore = 0;
		EnemyScore = 0;
		PlayerScoreText.text = PlayerScore + "";
		EnemyScoreText.text = EnemyScore + "";

		BTCore.ManAWinLoseImage.enabled = false;
		BTCore.ManBWinLoseImage.enabled = false;

		// Normal frames replace the win and lose sprites that WinAnim showed. ManB's alpha is
		// restored for the fade-in.
		BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];

		BTCore.ManAImage.color = new Color(1f, 1f, 1f, 1);
		BTCore.ManBImage.color = new Color(1f, 1f, 1f, 1);

		BTCore.ManAImage.enabled = true;

		//動畫
		LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
		// ManB is tweened and then placed directly at the same point. The direct set takes effect
		// at once, whatever the tween does.
		LeanTween.moveLocal(BTCore.ManBImage.gameObject, new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
		BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
		// Positions are reset to A1 and B1 for the next match's first rally.
		BTCore.ManACurPos = "A1";
		BTCore.ManBCurPos = "B1";
		BTCore.ManAHitPos = "A1";
		BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");

		WinLoseBallText.enabled = false;

		PlayerScorePadImage.rectTransform.localScale = Vector3.one; //因为LeanTween.scale会把scorePad缩放
		PlayerScorePadImage.enabled = true;
		EnemyScorePadImage.enabled = true;
		PlayerScoreText.enabled = true;
		EnemyScoreText.enabled = true;
		DotText.enabled = true;

		// Each match gets one revive.
		isThisMatchAlreadyRevive = false;
	}

	/// <summary> 玩家赢一球时，要把部分资讯reset到开始时，比分不能reset </summary>
	public void Reset_WinBall()
	{
		// Used after a won point: clears the trail and the win figures and returns both players to
		// the start positions. Scores, RoundCount and probabilities are handled by WinAnim.
		BTCore.BallTrailImageTmp.enabled = false;
		BTCore.ManAWinLoseImage.enabled = false;
		BTCore.ManBWinLoseImage.enabled = false;

		BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];

		// Both swinging figures are re-enabled because WinAnim hid them to show the win and lose
		// sprites.
		BTCore.ManAImage.enabled = true;
		BTCore.ManBImage.enabled = true;

		LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
		BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
		// The rally restarts from A1 and B1, matching the start positions above.
		BTCore.ManACurPos = "A1";
		BTCore.ManBCurPos = "B1";
		BTCore.ManAHitPos = "A1";
		BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");

		WinLoseBallText.enabled = false;
	}

	/// <summary>
	/// 玩家输球重來時，会reset一些东西
	/// </summary>
	public void Reset_Retry()
	{
		//动画
		BTCore.SequenceState = Core.SequenceStates.From;
		BTCore.ManAImage.enabled = true;
		BTCore.ManAWinLoseImage.enabled = false;
		BTCore.ManBWinLoseImage.enabled = false;

		BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
		BTCore.TableImage.sprite = BTCore.NormalTableSprite;
		BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];

		// Same start positions as the other resets. ManB is placed at once, and ManA tweens over
		// 0.05 s.
		LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
		BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);

		BTCore.BallTrailImageTmp.color = Color.black;
		BTCore.ManACurPos = "A1";
		BTCore.ManBCurPos = "B1";
		BTCore.ManAHitPos = "A1";
		BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");

		if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
		{
			// Rival labels are rebuilt for the current stage: "#" + (10 − stage) in rival mode,
			// BackTextInMenu in tournament mode.
			BTCore.ManBNameTextLine1.text = "#" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder);
			BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;
		}
		else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
		{
			BTCore.ManBNameTextLine1.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).BackTextInMenu;
			BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).EnemyName;
		}
		BTCore.ManBNameTextLine1.color = OGGameUtil.HexToColor("161616FF");
		BTCore.ManBNameTextLine2.color = OGGameUtil.HexToColor("161616FF");

		// Scores and RoundCount reset for the replayed match.
		PlayerScore = EnemyScore = 0;
		PlayerScoreText.text = PlayerScore + "";
		EnemyScoreText.text = EnemyScore + "";

		RoundCount = 0;

		// 分數面板改色
		if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
		{
			BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
		}
		else
		{
			BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), 0.7f);
		}

		// The pads take the transparent-variant colour so the retry flow can fade them in with
		// LeanTween.alpha after 2.35 s.
		EnemyScorePadImage.color = OGGameUtil.HexToColor("16161600");
		PlayerScorePadImage.color = OGGameUtil.HexToColor("16161600");
		EnemyScoreText.color = OGGameUtil.HexToColor("16161600");
		PlayerScoreText.color = OGGameUtil.HexToColor("16161600");
		DotText.color = OGGameUtil.HexToColor("16161600");
		WinLoseBallText.color = OGGameUtil.HexToColor("16161600");
		// The revive allowance is renewed for the replayed match.
		isThisMatchAlreadyRevive = false;

		// Probabilities load from stage × 5 + 1 with the score at 0, for example 16 at stage 3.
		RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore + 1);
	}

	// ===============================
	//         遊戲開始比分牌的初始位置
	// ===============================
	public void Reset_EnterGame()
	{
		// Prepares a new match on entry: stage colours, rival first-look and name labels, zero
		// scores, model init and probabilities. It then fades the court in and either shows the
		// rule alert (stage 0 or 5, first time) or starts the run.
		TouchBlockEnable(true);

		// Colours are chosen by mode, as in the other resets. Neither mode branch runs for any
		// other curGameMode value.
		if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
		{
			BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
			Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
		}
		else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
		{
			BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
			Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), 0.7f);
		}

		// ManB's live image is made opaque and placed at the start position, but stays hidden
		// behind the first-look pose until the run reveals him.
		BTCore.ManBImage.color = new Color(1f, 1f, 1f, 1);
		BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
		// ManA, the first-look image, the table and the name labels start transparent and fade in
		// at 0.7–0.8 s.
		BTCore.ManAImage.color = new Color(1f, 1f, 1f, 0);

		BTCore.ManBFirstLookImage.color = new Color(1f, 1f, 1f, 0);
		BTCore.TableImage.color = new Color(1f, 1f, 1f, 0);
		BTCore.ManBNameTextLine1.color = OGGameUtil.HexToColor("16161600");
		BTCore.ManBNameTextLine2.color = OGGameUtil.HexToColor("16161600");

		if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
		{
			BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).SpriteIndex];
			BTCore.ManBNameTextLine1.text = "#" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder);
			BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;
		}
		else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
		{
			BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).SpriteIndex];
			BTCore.ManBNameTextLine1.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).BackTextInMenu;
			BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).EnemyName;
		}

		// The last tournament rival uses the larger first-look size, as elsewhere.
		if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode && TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
		{
			BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(450.36f, 411.579f);
		}
		else
		{
			BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(319, 428);
		}

		BTCore.ManBFirstLookImage.enabled = true;
		BTCore.ManBImage.enabled = false;
		BTCore.ManAImage.enabled = true;
		BTCore.ManBNameTextLine1.enabled = true;
		BTCore.ManBNameTextLine2.enabled = true;

		// Core's hit-back flags are cleared so the first rally starts without a pending return.
		BTCore.IsAbleToHitBack = false;
		BTCore.IsHitBack = false;
		PlayerScore = EnemyScore = 0;

		PlayerScoreText.text = "" + PlayerScore;
		EnemyScoreText.text = "" + EnemyScore;

		//群組面板卷起
		PlayerScorePadImage.enabled = true;
		EnemyScorePadImage.enabled = true;
		PlayerScoreText.enabled = true;
		EnemyScoreText.enabled = true;
		DotText.enabled = true;

		// The model is initialised before LoadLevelProb, which loads from stage × 5 + 1 (1 on
		// stage 0).
		RivalModeModel.Init();

		RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore + 1);
		isThisMatchAlreadyRevive = false;

		//動畫
		LeanTween.delayedCall(0.7f, () =>
		{
			LeanTween.alpha(BTCore.TableImage.rectTransform, 1f, 0.2f);
		});

		LeanTween.delayedCall(0.8f, () =>
		{
			// 0.8 s in, the first-look image, the player figure and the rival labels fade in over
			// 0.4 s.
			LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1f, 0.4f);
			LeanTween.alpha(BTCore.ManAImage.rectTransform, 1f, 0.4f);
			LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1f, 0.4f);
			LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1f, 0.4f);

			// The rule alert appears on stage 0 or stage 5 only if GameDb's matching "shown" flag
			// is still false. Those flags are not changed here.
			if ((TechMgr.Datastore.GameDb.OutterStageOrder == 0 && !TechMgr.Datastore.GameDb.isWin3BallToPassShow) ||
				(TechMgr.Datastore.GameDb.OutterStageOrder == 5 && !TechMgr.Datastore.GameDb.isWin5BallToPassShow))
			{
				LeanTween.delayedCall(0.8f, () =>
				{
					// The alert is created 0.8 s later, slid in from x −1500 and wired to
					// RuleAlertOKBtnClick. That method starts the run, so the else branch below is
					// skipped.
					ruleGameObjTmp = GameObject.Instantiate(RuleGroup, m_canvas.transform);
					ruleGameObjTmp.transform.Find("Alert Group").transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
					ruleGameObjTmp.transform.SetSiblingIndex(10);
					ruleGameObjTmp.transform.localPosition = new Vector3(-1500, 0, 0);

					RivalModeRule alert = ruleGameObjTmp.GetComponent<RivalModeRule>();
					alert.OKBtnClickDelegate += new RivalModeRule.OKBtnClickEvent(RuleAlertOKBtnClick);

					// Stage 0 asks for 3 balls and stage 5 for 5, matching the match-win
					// thresholds in WinAnim and LoseAnim.
					if (TechMgr.Datastore.GameDb.OutterStageOrder == 0)
					{
						alert.RuleText.text = "Win 3 balls to win the game.";
						alert.PlayerScoreText.text = "3";
					}
					else if (TechMgr.Datastore.GameDb.OutterStageOrder == 5)
					{
						alert.RuleText.text = "For subsequent levels,\nWin 5 balls to win the game.";
						alert.PlayerScoreText.text = "5";
					}

					LeanTween.moveLocalX(ruleGameObjTmp, 0, .5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
					{
						Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene_RuleShow);
						Singleton<GameMgr>.Instance.canBack = true;
					});
					LeanTween.scale(alert.playerScorePad, Vector3.one * 1.2f, .3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
					LeanTween.scale(alert.OKBtnImage.gameObject, Vector3.one * 1.05f, .8f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
				});
			}
			else
			{
				// Without an alert, settings return after 1 s and back is allowed 0.1 s later. The
				// run starts with StartRun(true).
				LeanTween.delayedCall(1f, () =>
				{
					Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
					LeanTween.delayedCall(0.1f, () =>
					{
						Singleton<GameMgr>.Instance.canBack = true;
					});

					BTCore.StartRun(true);
					// 2.35 s after the run starts, the first-look pose hands over to the live
					// rival, the pads fade in and input opens. RuleAlertOKBtnClick and the retry
					// flow use the same timing.
					LeanTween.delayedCall(2.35f, () =>
					{
						LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1)
							.setOnComplete(() =>
							{
								BTCore.ManBFirstLookImage.enabled = false;
								BTCore.ManBImage.enabled = true;
							});

						LeanTween.alpha(PlayerScorePadImage.rectTransform, 1f, 0.2f);
						LeanTween.alpha(EnemyScorePadImage.rectTransform, 1f, 0.2f);
						LeanTween.textAlpha(PlayerScoreText.rectTransform, 1f, 0.2f);
						LeanTween.textAlpha(EnemyScoreText.rectTransform, 1f, 0.2f);
						LeanTween.textAlpha(DotText.rectTransform, 1f, 0.2f);

						TouchBlockEnable(false);
						ShowHitBtn(1f);
					});
				});
			}
		});
	}

	/// <summary>
	/// Tutorial entry: both figures are fully visible, the score pads and texts are disabled, and
	/// the revive allowance is cleared.
	/// </summary>
	public void Reset_EnterTutorial()
	{
		BTCore.ManBImage.color = new Color(1f, 1f, 1f, 1);
		BTCore.ManAImage.color = new Color(1f, 1f, 1f, 1);
		PlayerScorePadImage.enabled = false;
		EnemyScorePadImage.enabled = false;
		PlayerScoreText.enabled = false;
		EnemyScoreText.enabled = false;
		DotText.enabled = false;

		isThisMatchAlreadyRevive = false;
	}

	/// <summary>
	/// Sizes the input halves to half the screen width in units of a 2272-high layout. For
	/// 1080×1920: 1920/2272 = 0.845, and 1080/0.845 = 1278, so each half is 639 wide.
	/// </summary>
	public void Reset_ControlPanelToFitResolution()
	{
		// The 1280 factors cancel, so the width is just Screen.width × 2272 / Screen.height / 2.
		GoLeftPanel.rectTransform.sizeDelta = new Vector2(1280 * (Screen.width / (Screen.height / 2272f)) / 1280 / 2, 2272);
		GoRightPanel.rectTransform.sizeDelta = new Vector2(1280 * (Screen.width / (Screen.height / 2272f)) / 1280 / 2, 2272);

		// With UIScaleFactor 1 or below the hit buttons are scaled down. Above 1 they keep their
		// scale but are widened to the half-width minus 57, for example 582 on 1080×1920.
		if (Singleton<GameMgr>.Instance.UIScaleFactor <= 1)
		{
			HitLeftBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
			HitRightBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
		}
		else
		{
			HitLeftBtnImage.rectTransform.sizeDelta = new Vector2((Screen.width / 2f) / (Screen.height / 2272f) - 57, HitLeftBtnImage.rectTransform.sizeDelta.y);
			HitRightBtnImage.rectTransform.sizeDelta = new Vector2((Screen.width / 2f) / (Screen.height / 2272f) - 57, HitRightBtnImage.rectTransform.sizeDelta.y);
			HitLeftBtnShadowImage.rectTransform.sizeDelta = new Vector2((Screen.width / 2f) / (Screen.height / 2272f) - 57, HitLeftBtnShadowImage.rectTransform.sizeDelta.y);
			HitRightBtnShadowImage.rectTransform.sizeDelta = new Vector2((Screen.width / 2f) / (Screen.height / 2272f) - 57, HitRightBtnShadowImage.rectTransform.sizeDelta.y);
		}
	}

	/// <summary>
	///  球打击出去的瞬间，要把打击按钮show回来
	/// </summary>
	public void ShowHitBtn(float alpha)
	{
		// Button sprites follow the stage colour index, stage % 5.
		if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
		{
			HitRightBtnImage.sprite = HitBtnSprites[TechMgr.Datastore.GameDb.OutterStageOrder % 5];
			HitLeftBtnImage.sprite = HitBtnSprites[TechMgr.Datastore.GameDb.OutterStageOrder % 5];
		}
		else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
		{
			HitRightBtnImage.sprite = HitBtnSprites[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5];
			HitLeftBtnImage.sprite = HitBtnSprites[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5];
		}

		// Images, texts and input halves are enabled before the fades, because
		// HideHitBtnImmidiatly disables them.
		HitRightBtnImage.enabled = true;
		HitRightBtnText.enabled = true;
		HitLeftBtnImage.enabled = true;
		HitLeftBtnText.enabled = true;
		// Re-enabling the input halves here also undoes LoseAnim's disable after a lost match.
		GoLeftPanel.enabled = true;
		GoRightPanel.enabled = true;

		LeanTween.alpha(HitRightBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
		LeanTween.alpha(HitLeftBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
		// Shadows fade to one fifth of the given alpha: 0.2 for alpha 1.
		LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.textAlpha(HitRightBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
		LeanTween.textAlpha(HitLeftBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
	}

	/// <summary>
	/// 要把打击按钮淡出隐藏
	/// </summary>
	public void HideHitBtnManually()
	{
		// Fades out over 0.5 s but leaves the images enabled. WinAnim uses it on a won match,
		// while the input halves stay active.
		LeanTween.alpha(HitRightBtnImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitLeftBtnImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.textAlpha(HitRightBtnText.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
	}

	/// <summary>
	/// Disables the images and texts so they stop showing at once. The zero-duration tweens also
	/// set their alphas to 0, so ShowHitBtn fades in from transparent.
	/// </summary>
	public void HideHitBtnImmidiatly()
	{
		HitRightBtnImage.enabled = false;
		HitRightBtnText.enabled = false;
		HitLeftBtnImage.enabled = false;
		HitLeftBtnText.enabled = false;

		LeanTween.alpha(HitRightBtnImage.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitLeftBtnImage.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
		LeanTween.textAlpha(HitRightBtnText.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
		LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
	}

	/// <summary>
	/// Tween ids kept so that button release can cancel a press tween that is still running.
	/// </summary>
	private int leantweenLeftBtnClickID;
	private int leantweenRightBtnClickID;

	public void LeftBtnDownAnim()
	{
		// The press moves the button 30 px down over 0.05 s and hides its shadow.
		leantweenLeftBtnClickID = LeanTween.moveLocalY(HitLeftBtnImage.gameObject, HitLeftBtnImage.transform.localPosition.y - 30f, 0.05f).id;
		HitLeftBtnShadowImage.enabled = false;
	}

	public void RightBtnDownAnim()
	{
		leantweenRightBtnClickID = LeanTween.moveLocalY(HitRightBtnImage.gameObject, HitRightBtnImage.transform.localPosition.y - 30f, 0.05f).id;
		HitRightBtnShadowImage.enabled = false;
	}

	/// <summary>
	/// Release cancels the press tween and snaps the button to its fixed rest point (−17.5, −742),
	/// or (17.5, −742) for the right button. These coordinates must match the buttons' layout
	/// positions.
	/// </summary>
	public void LeftBtnUpAnim()
	{
		LeanTween.cancel(leantweenLeftBtnClickID);
		HitLeftBtnShadowImage.enabled = true;
		HitLeftBtnImage.rectTransform.localPosition = new Vector3(-17.5f, -742, 0);
	}

	public void RightBtnUpAnim()
	{
		LeanTween.cancel(leantweenRightBtnClickID);
		HitRightBtnShadowImage.enabled = true;
		HitRightBtnImage.rectTransform.localPosition = new Vector3(17.5f, -742, 0);
	}

	//================
	//= Pause method =
	//================
	public void Pause(bool pause)
	{
		// Pausing sets the flag the coroutines check. The bridge is activated in both directions
		// and its own Pause handles the view.
		isGamePause = pause;

		Bridge.gameObject.SetActive(true);
		Bridge.Pause(pause);
		Audiance.Pause(pause);
		// The hit buttons, shadows, pads and score texts are deactivated while paused and
		// reactivated on resume.
		HitLeftBtnImage.gameObject.SetActive(!pause);
		HitRightBtnImage.gameObject.SetActive(!pause);
		HitLeftBtnShadowImage.gameObject.SetActive(!pause);
		HitRightBtnShadowImage.gameObject.SetActive(!pause);

		EnemyScorePadImage.gameObject.SetActive(!pause);
		PlayerScorePadImage.gameObject.SetActive(!pause);
		EnemyScoreText.gameObject.SetActive(!pause);
		PlayerScoreText.gameObject.SetActive(!pause);
		DotText.gameObject.SetActive(!pause);
	}

	//=============
	//= Game Hack =
	//=============
	public void GameHack_Win()
	{
		// Forces the match-winning score: 3 below stage 5 and 5 from stage 5, the same thresholds
		// WinAnim tests. WinAnim then plays the flip from the threshold minus one.
		if (TechMgr.Datastore.GameDb.OutterStageOrder < 5)
		{
			PlayerScore = 3;
		}
		else
		{
			PlayerScore = 5;
		}

		StartCoroutine("WinAnim");
	}

	/// <summary>
	/// Forces the match-losing enemy score and runs LoseAnim, using the thresholds LoseAnim tests.
	/// The pivot and the enemy score sound in Lose are not applied.
	/// </summary>
	public void GameHack_Lose()
	{
		if (TechMgr.Datastore.GameDb.OutterStageOrder < 5)
		{
			EnemyScore = 3;
		}
		else
		{
			EnemyScore = 5;
		}

		StartCoroutine("LoseAnim");
	}
}
