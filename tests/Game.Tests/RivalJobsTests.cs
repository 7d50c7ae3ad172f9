/*
 * Drives the rival-mode ladder through the same handlers a player's taps reach, on GameTest's boot
 * and game-time frames, and checks what the shared GameDb and the scene hold afterwards. Entering
 * the ladder, winning a point and losing a point are built from GameTest's Return, ReturnUntil and
 * RunUntil, and longer helpers chain them to reach a revive offer or the share scene. Some tests
 * set Db fields before EnterLadder and assert on the outcomes that follow; others call the scene's
 * level and speed methods directly. Tests that call Boot again check that a change survives a
 * restart on the same data folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RivalJobsTests : GameTest
{
	/// <summary>
	/// Looked up anew on each use, so after a Boot it finds the scene of that boot rather than one
	/// held from before.
	/// </summary>
	static RivalModeScene Scene => Find<RivalModeScene>();

	// The home screen's play button, for a player past the tutorial.
	static RivalModeScene EnterLadder()
	{
		// Without these two flags the same button leads through an alert into the tutorial, the
		// path SkippingTheTutorialCountsAsAPassAndOpensTheLadder takes.
		Db.isTutorialPass = true;
		Db.HomeScene_FirstTimeAlertShow = true;
		Find<HomeScene>().OnLetsFightBtnClick_CheckSurvey();
		// Up to three game seconds for the ladder canvas to show, then 4.5 more before the caller
		// acts.
		Assert.True(RunUntil(() => Scene.m_canvas.activeInHierarchy, 3));
		Run(4.5f);
		return Scene;
	}

	// Returns each ball through Core until the rival misses the last one.
	static void WinPoint(RivalModeScene scene)
	{
		// ReturnUntil stops as soon as PlayerScore differs from this snapshot, so each call wins
		// exactly one point; the four seconds after it leave room for the next serve.
		int score = scene.PlayerScore;
		ReturnUntil(scene, () => scene.PlayerScore != score);
		Run(4);
	}

	// A swing on the wrong side, then the ball passes; a lost point (not the match) is replayed by a tap on the table.
	static void LosePoint(RivalModeScene scene, bool tap)
	{
		int score = scene.EnemyScore;
		Return(scene, wrongSide: true);
		Assert.True(RunUntil(() => scene.EnemyScore != score, 5));
		// Checks that the point was lost through the wrong-side swing and not by some other miss.
		Assert.Equal(Core.MissHitState.WrongSide, scene.BTCore.MissHitInfo);
		Run(4);
		// Callers pass false for a point that ends the match, which leads to the retry bridge or
		// the revive offer instead of a replay.
		if (tap)
			scene.OnTouchPanelClick();
	}

	[Fact]
	public void LadderShowsTheRuleThenAWonMatchMovesToTheNextRival()
	{
		// The rule popup is closed before play; three won points move OutterStageOrder from 0 to
		// 1, and the reset score, the next rival's name and UserLevelType 1 show the new stage.
		// The pause before Boot is followed by a check that the stage order holds after the
		// restart.
		RivalModeScene scene = EnterLadder();
		RivalModeRule rule = Find<RivalModeRule>();
		Assert.Equal("Win 3 balls to win the game.", rule.RuleText.text);
		rule.OnOKBtnClick();
		Run(3);
		Assert.Null(Find<RivalModeRule>());
		for (int p = 0; p < 3; p++)
			WinPoint(scene);
		Assert.True(RunUntil(() => Db.OutterStageOrder == 1, 15));
		Run(6);
		Assert.Equal(0, scene.PlayerScore);
		Assert.Equal("MY GRANDMA", scene.BTCore.ManBNameTextLine2.text);
		Assert.Equal(1, Db.UserLevelType);
		Assert.Null(Find<RivalModeRule>());
		EngineHost.SendApplicationPause(true);
		Boot();
		Assert.Equal(1, Db.OutterStageOrder);
	}

	[Fact]
	public void LostMatchCountsRetriesThenPauseRetryAndHome()
	{
		RivalModeScene scene = EnterLadder();
		Find<RivalModeRule>().OnOKBtnClick();
		Run(3);
		LosePoint(scene, true);
		LosePoint(scene, true);
		LosePoint(scene, false);
		Run(3);
		// After three lost points at stage 0, StageRetryCount[0] reads 3 and
		// OutterStageRetryCount[0] reads 1; with no point won, no revive is offered.
		Assert.Equal(3, Db.StageRetryCount[0]);
		Assert.Equal(1, Db.OutterStageRetryCount[0]);
		Assert.Equal(0, Db.NumOfReviveShow);
		Assert.True(scene.Bridge.BridgeRetryBtnImage.gameObject.activeSelf);
		Assert.True(scene.Bridge.gameObject.activeInHierarchy);

		// Retry sets the rival back to zero in the same scene state; the settings button then
		// hides the hit buttons until resume.
		scene.OnRetryBtnCLick();
		Run(3);
		Assert.Equal(0, scene.EnemyScore);
		Assert.Equal(GameMgr.SceneEnum.RivalModeScene, Singleton<GameMgr>.Instance.curSceneState);

		Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
		Run(1);
		Assert.True(scene.Bridge.gameObject.activeSelf);
		Assert.False(scene.HitLeftBtnImage.gameObject.activeSelf);
		scene.OnResumeBtnClick();
		Run(1);
		Assert.True(scene.HitLeftBtnImage.gameObject.activeSelf);

		scene.OnGoHomeBtnClick();
		Run(2);
		Assert.False(scene.m_canvas.activeInHierarchy);
		Assert.True(Find<HomeScene>().m_canvas.activeInHierarchy);
	}

	[Fact]
	public void UserLevelAndBiasChooseTheBallSpeed()
	{
		// SetUserLevel maps the tutorial retry count to level and bias: 1 gives level 1 at 0.3, 2
		// and 3 give levels 2 and 3 at 0.45, 4 gives level 4 at 0.7.
		RivalModeScene scene = Scene;
		int[] retries = { 1, 2, 3, 4 };
		float[] bias = { 0.3f, 0.45f, 0.45f, 0.7f };
		for (int i = 0; i < retries.Length; i++)
		{
			Db.Tutorial_RetryCount = retries[i];
			scene.SetUserLevel();
			Assert.Equal(i + 1, Db.UserLevelType);
			Assert.Equal(bias[i], Db.UserBiasPercentage);
		}

		// At level 1 a pivot of 10 gives bias 0.25 and a pivot of 100 gives 0.09; at stage 7 the
		// pivot becomes 15, and at stage 3 level 0 is raised to 2.
		Db.UserLevelType = 1;
		Db.BiasPercentagePivot = 10;
		scene.ChangeUserBiasPercentage();
		Assert.Equal(0.25f, Db.UserBiasPercentage, 4);
		Db.BiasPercentagePivot = 100;
		scene.ChangeUserBiasPercentage();
		Assert.Equal(0.09f, Db.UserBiasPercentage);
		Db.OutterStageOrder = 7;
		scene.ChangeUserBiasPercentage();
		Assert.Equal(15, Db.BiasPercentagePivot);
		Db.OutterStageOrder = 3;
		Db.UserLevelType = 0;
		scene.ChangeUserBiasPercentage();
		Assert.Equal(2, Db.UserLevelType);

		// Bias 0 at level 1 gives a middle interval of 0.017 and a player-side one of 0.022 × 1.6;
		// bias 1 lengthens the middle to 0.04.
		Db.OutterStageOrder = 0;
		Db.UserLevelType = 1;
		Db.UserBiasPercentage = 0f;
		scene.SetUserSpeedByBiasPercentage();
		Assert.Equal(0.017f, scene.MiddleFrameInterval, 5);
		Assert.Equal(0.022f * 1.6f, scene.PlayerSideFrameInterval, 5);
		Db.UserBiasPercentage = 1f;
		scene.SetUserSpeedByBiasPercentage();
		Assert.Equal(0.04f, scene.MiddleFrameInterval, 5);
	}

	[Fact]
	public void ABallKeepsItsSideUnlessItsGroupChangesDirection()
	{
		// Only ChangeDirection flips IsFromLeft; ChangeNothing, and ChangeFastSlow with Impulse,
		// keep the side of the given round.
		RivalModeModel model = Scene.RivalModeModel;
		var fromLeft = new RoundData { IsFromLeft = true, MovementType = MovementType.Slow };
		Assert.True(model.BallData(fromLeft, FirstVariation.ChangeNothing, SecondVariation.Nothing).IsFromLeft);
		Assert.True(model.BallData(fromLeft, FirstVariation.ChangeFastSlow, SecondVariation.Impulse).IsFromLeft);
		Assert.False(model.BallData(fromLeft, FirstVariation.ChangeDirection, SecondVariation.Nothing).IsFromLeft);
	}

	[Fact]
	public void SkippingTheTutorialCountsAsAPassAndOpensTheLadder()
	{
		// The skip runs through two alerts and twelve game seconds before the rule button; the
		// pass and ready flags are then set and the pass survives a Boot.
		Find<HomeScene>().OnLetsFightBtnClick_CheckSurvey();
		Find<HomeScene>().OnCustomAlertClick();
		Assert.True(RunUntil(() => Find<RivalModeTutorial>() != null, 3));
		Run(3);
		RivalModeTutorial tutorial = Find<RivalModeTutorial>();
		Assert.True(Db.isTutorialStart);
		tutorial.Tutorial_OnSkipBtnClick();
		Run(0.5f);
		tutorial.Tutorail_OnSkipAlert1_YesBtnClick();
		Run(0.5f);
		tutorial.Tutorial_OnSkipAlert2_OKBtnClick();
		Run(12);
		tutorial.Tutorial_KnowRuleBtnClickDown();
		Assert.True(RunUntil(() => Db.isTutorialPass, 5));
		Assert.True(Db.isImReadyClick);
		Assert.True(RunUntil(() => Find<RivalModeTutorial>() == null && Find<RivalModeRule>() != null, 5));
		Boot();
		Assert.True(Db.isTutorialPass);
	}

	// One point short at stage 1: 2 won, 3 lost.
	static RivalModeScene LoseMatchOnePointShort()
	{
		Db.OutterStageOrder = 1;
		RivalModeScene scene = EnterLadder();
		WinPoint(scene);
		WinPoint(scene);
		LosePoint(scene, true);
		LosePoint(scene, true);
		// This third wrong-side swing would lose the match; the revive offer shows instead,
		// counted once.
		Return(scene, wrongSide: true);
		Assert.True(RunUntil(() => Db.NumOfReviveShow == 1, 8));
		Assert.True(scene.Revive.gameObject.activeSelf);
		return scene;
	}

	[Fact]
	public void ReviveByVideoRestoresAPointOnceAMatch()
	{
		// The video restores a point, rival 3 to 2, and counts the revive for stage 1; losing the
		// next point brings no second offer, NumOfReviveShow stays 1 and the retry bridge shows.
		RivalModeScene scene = LoseMatchOnePointShort();
		scene.Revive.OnWatchVideoDown();
		scene.Revive.OnWatchVideoUp();
		Assert.True(RunUntil(() => scene.EnemyScore == 2, 5));
		Assert.Equal(1, Db.ReviveCount[1]);
		Assert.Equal(1, Db.NumOfReviveWatch);
		Assert.Equal(1, Db.NumOfTodayVideoWatch);
		Assert.False(Singleton<GameMgr>.Instance.isAdsShowing);
		Assert.False(scene.Revive.gameObject.activeSelf);

		Run(3);
		LosePoint(scene, false);
		Run(3);
		Assert.Equal(1, Db.NumOfReviveShow);
		Assert.True(scene.Bridge.BridgeRetryBtnImage.gameObject.activeSelf);
	}

	[Fact]
	public void ReviveNoThanksShowsTheLoss()
	{
		RivalModeScene scene = LoseMatchOnePointShort();
		// Declining keeps the rival's third point, counts one close and goes to the retry bridge.
		scene.Revive.OnNoThanksClick();
		Run(2);
		Assert.Equal(1, Db.NumOfReviveClose);
		Assert.Equal(3, scene.EnemyScore);
		Assert.False(scene.Revive.gameObject.activeSelf);
		Assert.True(scene.Bridge.BridgeRetryBtnImage.gameObject.activeSelf);
	}

	// Three stages since the last share (WinAnim, RivalModeScene.cs:1348) bring the share scene after a won match.
	static RivalModeScene WinMatchAtStage3()
	{
		// Winning at stage 3 leads to the share scene state with back enabled and one share shown.
		Db.OutterStageOrder = 3;
		RivalModeScene scene = EnterLadder();
		for (int p = 0; p < 3; p++)
			WinPoint(scene);
		Assert.True(RunUntil(() => Singleton<GameMgr>.Instance.curSceneState == GameMgr.SceneEnum.RivalModeScene_GIFShareShow, 8));
		Assert.True(Singleton<GameMgr>.Instance.canBack);
		Assert.Equal(1, Db.NumOfShareShow);
		return scene;
	}

	[Fact]
	public void ShareGifSharesThenTheLadderGoesOn()
	{
		RivalModeScene scene = WinMatchAtStage3();
		// Sharing marks GIF 0 as shared and moves the index from 0 to 1; the ladder then reaches
		// stage 4.
		scene.ShareGIF.OnShareBtnClick();
		Assert.True(Db.RivalMode_GifShare[0]);
		Assert.Equal(1, Db.NumOfShareShare);
		Assert.Equal(1, Db.RivalMode_CurShareGIFIndex);
		Assert.True(RunUntil(() => Db.OutterStageOrder == 4, 6));
		Assert.False(scene.ShareGIF.gameObject.activeSelf);
	}

	[Fact]
	public void ShareGifForPostsWithoutAPrefabShowsAndCancels()
	{
		// From index 5, cancelling counts one close and still moves the index on to 6.
		Db.RivalMode_CurShareGIFIndex = 5;
		RivalModeScene scene = WinMatchAtStage3();
		scene.ShareGIF.OnCancelBtnClick();
		Assert.Equal(1, Db.NumOfShareClose);
		Assert.Equal(6, Db.RivalMode_CurShareGIFIndex);
		Assert.True(RunUntil(() => Db.OutterStageOrder == 4, 6));
	}

	[Fact]
	public void TheLikeUsPostAnimatesItsSprites()
	{
		// Index 4 cycles through the scene's GIF_LikeUs sprites, so after 0.2 game seconds a
		// different one from that array shows.
		Db.RivalMode_CurShareGIFIndex = 4;
		RivalModeScene scene = WinMatchAtStage3();
		Image image = scene.ShareGIF.ShareImage;
		Assert.True(image.gameObject.activeInHierarchy);
		Sprite shown = image.sprite;
		Run(0.2f);
		Assert.NotSame(shown, image.sprite);
		Assert.Contains(image.sprite, scene.GIF_LikeUs);
	}

	[Fact]
	public void AnA3ReturnOnTheWindowsLastFrameEndsThePoint()
	{
		RivalModeScene scene = EnterLadder();
		Find<RivalModeRule>().OnOKBtnClick();
		Run(3);
		Core core = scene.BTCore;
		// Up to 200 hit windows are returned until a ball comes to A3; then GoRight, the A3 side,
		// is pressed on hitBackEndFrame, and a change in the sum of both scores shows the point
		// ended, whoever won it.
		for (int n = 0; n < 200; n++)
		{
			Assert.True(RunUntil(() => core.IsAbleToHitBack, 20), "no hit window opened");
			if (core.ManAHitPos == "A3")
				break;
			Return(scene);
		}
		Assert.Equal("A3", core.ManAHitPos);
		Assert.True(RunUntil(() => core.curSpriteIndex_Getter == core.hitBackEndFrame, 2));
		int score = scene.PlayerScore + scene.EnemyScore;
		scene.GoRight();
		Assert.True(RunUntil(() => scene.PlayerScore + scene.EnemyScore != score, 5));
	}

	[Fact]
	public void AMissedServePlaysItsLoseTrailOnceFromTheFirstFrame()
	{
		RivalModeScene scene = EnterLadder();
		Find<RivalModeRule>().OnOKBtnClick();
		// A miss trail longer than the serve's hit window, which closes at frame 20.
		BallTrail_Lose lose = scene.BTCore.GetComponentsInChildren<BallTrail_Lose>().Single(t => t.name == "Lose-B1-A1 Image");
		// Appends one new sprite per existing one so the trail outlasts the window; each is a
		// distinct object, so IndexOf still tells the frames apart.
		lose.SpriteSequence = lose.SpriteSequence.Concat(lose.SpriteSequence.Select(s => Sprite.Create(null, default, default))).ToArray();
		var drawn = new List<int>();
		// Records the index of the shown sprite only when it changes; returning false keeps the
		// poll running the full eight seconds.
		RunUntil(() =>
		{
			int frame = Array.IndexOf(lose.SpriteSequence, lose.TrailImage.sprite);
			if (frame >= 0 && (drawn.Count == 0 || drawn[^1] != frame))
				drawn.Add(frame);
			return false;
		}, 8);
		// The trail must start at frame 0 and its recorded frames must never go back, so it plays
		// once without restarting.
		Assert.Equal(0, drawn[0]);
		Assert.Equal(drawn.OrderBy(f => f), drawn);
	}
}
