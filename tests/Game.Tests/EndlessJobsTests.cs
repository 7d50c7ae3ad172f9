/*
 * Plays the endless modes end to end from the home screen: EnterFromList opens the mode list and a
 * mode, the Return helpers play rallies, and WinPoint and ShowResult wait for the game to settle
 * before the next step. Each test then checks scene state, score texts, the pause group, the
 * result page and the saved best score, grade and retry count. Eyesight starts its score at 1,
 * invert at 0.
 */
using System;
using UnityEngine;
using Xunit;

// Rallies are played through Core: returns by the hit buttons, a miss by letting the ball pass.
public class EndlessJobsTests : GameTest
{
	static GameMgr Mgr => GameMgr.Instance;

	// Home -> endless list (with its first-time intro) -> the mode's button -> the mode's intro -> OK.
	static T EnterFromList<T>(Action<EndlessController> press) where T : BaseScene
	{
		// The list is opened from home, with its first-time intro accepted, only when no list
		// controller is found; otherwise the found list is used as it is.
		if (Find<EndlessController>() == null)
		{
			Find<HomeScene>().OnEndlessModeBtnDown();
			Find<HomeScene>().OnEndlessIntroOkBtnDown();
			Run(1f);
		}
		EndlessController list = Find<EndlessController>();
		press(list);
		// A mode's button shows its intro first; only OK enters the mode, hiding the list and
		// activating the scene's canvas.
		Assert.True(list.ModeIntroGroup.activeSelf);
		list.OnOKBtnClick();
		Assert.False(Mgr.EndlessModeListGroup.activeSelf);
		T scene = Find<T>();
		Assert.True(scene.m_canvas.activeSelf);
		// Five seconds let the transition finish, after which home must be gone or its canvas off.
		Run(5f);
		Assert.False(Find<HomeScene>() != null && Find<HomeScene>().m_canvas.activeSelf);
		return scene;
	}

	static void WinPoint(EyesightModeScene scene)
	{
		int score = scene.PlayerScore;
		// Returns until the score changes, then waits up to six seconds for the touch block panel
		// to lift so the next rally can be played.
		ReturnUntil(scene, () => scene.PlayerScore != score);
		Assert.True(RunUntil(() => !scene.TouchBlockPanel.enabled, 6f));
	}

	// The next ball is missed, and the result page shows.
	static void ShowResult(ResultPageBase page, GameMgr.SceneEnum retryState)
	{
		// With no return the next ball passes; the game reaches the retry state within twelve
		// seconds and the retry button becomes clickable within three more.
		Assert.True(RunUntil(() => Mgr.curSceneState == retryState, 12f));
		Assert.True(page.gameObject.activeSelf);
		Assert.True(RunUntil(() => page.RetryBtnImage.raycastTarget, 3f));
	}

	[Fact]
	public void AModeIntroLeftByTheCloseButtonOrTheBackKeyLeavesHomeAsItWas()
	{
		Find<HomeScene>().OnEndlessModeBtnDown();
		Find<HomeScene>().OnEndlessIntroOkBtnDown();
		Run(1f);
		EndlessController list = Find<EndlessController>();
		// Leaving a mode intro by the list's close button goes back to home with the settings
		// button usable again.
		list.OnEyesightModeBtnDown();
		list.OnEndlessModeListCloseBtnDown();
		Run(0.5f);
		Assert.Equal(GameMgr.SceneEnum.HomeScene, Mgr.curSceneState);
		Assert.True(Mgr.Settings.SettingBtnTouchPanel.enabled);

		Find<HomeScene>().OnEndlessModeBtnDown();
		// Reopening the list does not bring back the earlier intro.
		Assert.False(list.ModeIntroGroup.activeSelf);
		list.OnConcentrationModeBtnDown();
		// The first Escape closes the concentration intro; a second one at home asks the app to
		// quit.
		Input.HostPressKey(KeyCode.Escape);
		Run(0.5f);
		Assert.True(Mgr.Settings.SettingBtnTouchPanel.enabled);
		Input.HostPressKey(KeyCode.Escape);
		Run(0.1f);
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void EyesightFromTheListWinsAPointPausesLosesRetriesAndGoesBackToTheList()
	{
		var scene = EnterFromList<EyesightModeScene>(list => list.OnEyesightModeBtnDown());
		Assert.Equal(GameMgr.SceneEnum.EyesightModeScene, Mgr.curSceneState);
		// Entering any mode sets isEndlessEndterAnyMode in the save.
		Assert.True(Db.isEndlessEndterAnyMode);

		// The settings button pauses the mode, showing the pause group and the coach image; resume
		// hides the group again.
		Mgr.Settings.OnSettingBtnDown();
		Run(1f);
		Assert.True(scene.PauseGroup.activeSelf);
		Assert.True(Mgr.Settings.CoachImage.gameObject.activeSelf);
		scene.OnResumeBtnClick();
		Run(0.5f);
		Assert.False(scene.PauseGroup.activeSelf);

		WinPoint(scene);
		// Eyesight starts at 1, so one won point shows 2, and the core's scale drops to 0.85.
		Assert.Equal("2", scene.ScoreText.text);
		Assert.Equal(0.85f, scene.BTCore.transform.localScale.x, 3);

		ShowResult(scene.ResultPage, GameMgr.SceneEnum.EyesightModeScene_Retry);
		Assert.Equal("BEST 2", scene.ResultPage.BestScoreText.text);
		// Losing at 2 saves best 2 with grade D and one retry.
		Assert.Equal((2f, "D", 1), (Db.EyesightData.BestScore, Db.EyesightData.ScoreClass, Db.EyesightData.RetryCount));

		scene.OnRetryBtnCLick();
		Assert.True(RunUntil(() => Mgr.curSceneState == GameMgr.SceneEnum.EyesightModeScene, 3f));
		// Retry restarts the score at 1; losing at 1 keeps best 2 and raises the retry count to 2.
		Assert.Equal((1, "1"), (scene.PlayerScore, scene.ScoreText.text));
		ShowResult(scene.ResultPage, GameMgr.SceneEnum.EyesightModeScene_Retry);
		Assert.Equal(("1", "BEST 2"), (scene.ResultPage.ScoreText.text, scene.ResultPage.BestScoreText.text));
		Assert.Equal((2f, 2), (Db.EyesightData.BestScore, Db.EyesightData.RetryCount));

		// Changing mode goes back to the endless list.
		scene.OnModeChangeBtnClick();
		Assert.True(Mgr.EndlessModeListGroup.activeSelf);
		Assert.Equal(GameMgr.SceneEnum.EndlessListShow, Mgr.curSceneState);
	}

	[Fact]
	public void ConcentrateCountsRallyTimeButNotPausedTimeAndGradesItOnTheResultPage()
	{
		var scene = EnterFromList<ConcentrateModeScene>(list => list.OnConcentrationModeBtnDown());
		Assert.Equal(GameMgr.SceneEnum.ConcentrateModeScene, Mgr.curSceneState);
		// Rally time counts from entry; while paused, three seconds pass with no change to it.
		Assert.True(scene.ConcentrateTime > 0f);

		Mgr.Settings.OnSettingBtnDown();
		Run(0.2f);
		float paused = scene.ConcentrateTime;
		Run(3f);
		Assert.Equal(paused, scene.ConcentrateTime);
		scene.OnResumeBtnClick();
		Return(scene);

		ShowResult(scene.ResultPage, GameMgr.SceneEnum.ConcentrateModeScene_Retry);
		// Once the result shows the time stops; it is graded C and shown with one decimal and an
		// apostrophe, so 4.0 reads 4'0.
		float time = scene.ConcentrateTime;
		Run(1f);
		Assert.Equal(time, scene.ConcentrateTime);
		Assert.InRange(time, 3.5f, 4.5f);
		Assert.Equal(string.Format("{0:F1}", time).Replace(".", "'"), scene.ResultPage.ScoreText.text);
		Assert.Equal((time, "C", 1), (Db.ConcentrateData.BestScore, Db.ConcentrateData.ScoreClass, Db.ConcentrateData.RetryCount));

		scene.OnRetryBtnCLick();
		Assert.True(RunUntil(() => Mgr.curSceneState == GameMgr.SceneEnum.ConcentrateModeScene, 3f));
		scene.OnModeChangeBtnClick();
		Assert.Equal(GameMgr.SceneEnum.EndlessListShow, Mgr.curSceneState);
	}

	[Fact]
	public void InvertCountsEveryReturnAndShowsItOnTheResultPageThenRetriesFromZero()
	{
		var scene = EnterFromList<InvertModeScene>(list => list.OnInvertModeBtnDown());
		Assert.Equal(GameMgr.SceneEnum.InvertModeScene, Mgr.curSceneState);
		// Twelve returns make 12: the ones pad shows 2 and the tens pad 1.
		for (int i = 0; i < 12; i++)
			Return(scene);
		Assert.Equal(("2", "1"), (scene.ScorePad_one.PlayerScoreTotalText.text, scene.ScorePad_ten.PlayerScoreTotalText.text));

		ShowResult(scene.ResultPage, GameMgr.SceneEnum.InvertModeScene_Retry);
		Assert.Equal(("12", "BEST 12"), (scene.ResultPage.ScoreText.text, scene.ResultPage.BestScoreText.text));
		// Invert grades 12 as B.
		Assert.Equal((12f, "B", 1), (Db.InvertData.BestScore, Db.InvertData.ScoreClass, Db.InvertData.RetryCount));

		scene.OnRetryBtnCLick();
		Assert.True(RunUntil(() => Mgr.curSceneState == GameMgr.SceneEnum.InvertModeScene, 3f));
		// Retry starts invert again at 0.
		Assert.Equal((0, "0"), (scene.PlayerScore, scene.ScorePad_one.PlayerScoreTotalText.text));
		scene.OnModeChangeBtnClick();
		Assert.Equal(GameMgr.SceneEnum.EndlessListShow, Mgr.curSceneState);
	}

	[Fact]
	public void EndlessScoresPastTheLaddersRetrySlotsStillReachTheResultPageAndTheSave()
	{
		// Stage 9 is set before entering, and the scores below are built without playing full
		// rallies.
		Db.OutterStageOrder = 9;
		var invert = EnterFromList<InvertModeScene>(list => list.OnInvertModeBtnDown());
		for (int i = 0; i < 5; i++)
		{
			// Each SetToBall and SetFromBall pair adds one point, so five pairs give 5 before Lose
			// ends the run.
			invert.SetToBall();
			invert.SetFromBall();
		}
		invert.Lose();
		ShowResult(invert.ResultPage, GameMgr.SceneEnum.InvertModeScene_Retry);

		invert.OnModeChangeBtnClick();
		var eyesight = EnterFromList<EyesightModeScene>(list => list.OnEyesightModeBtnDown());
		// From the starting 1, reaching 5 takes four won points.
		while (eyesight.PlayerScore < 5)
			WinPoint(eyesight);
		eyesight.Lose();
		ShowResult(eyesight.ResultPage, GameMgr.SceneEnum.EyesightModeScene_Retry);

		// Boot reloads the save: a score of 5 grades C in invert but B in eyesight, each mode
		// grading on its own scale.
		Boot();
		Assert.Equal((5f, "C"), (Db.InvertData.BestScore, Db.InvertData.ScoreClass));
		Assert.Equal((5f, "B"), (Db.EyesightData.BestScore, Db.EyesightData.ScoreClass));
	}
}
