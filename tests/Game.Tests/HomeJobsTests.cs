/*
 * Drives the home screen and its popups the way a player would, by calling the button handlers of
 * HomeScene, Settings, EndlessController, TournamentInfo and RivalModeEnding directly. After each
 * action it steps game time, then checks the scene state in GameMgr and the saved flags in GameDb.
 * Each test starts from a fresh boot on a new data folder, so counters such as NumOfHomeSceneShow
 * begin at their boot values. A few tests call Boot again to check that a setting survives a
 * restart. The ending tests build the ending prefab inside the rival scene by hand.
 */
using UnityEngine;
using Xunit;

public class HomeJobsTests : GameTest
{
	static GameMgr Mgr => GameMgr.Instance;

	/// <summary>
	/// True only when the scene object exists and its canvas is active; a scene can stay in the
	/// hierarchy with its canvas hidden, so existence alone does not mean it is on screen.
	/// </summary>
	static bool Shown<T>() where T : BaseScene
	{
		T scene = Find<T>();
		return scene != null && scene.m_canvas.activeSelf;
	}

	/// <summary>
	/// Hides the home view and asks the scene manager to show it again, so each call counts as one
	/// more showing of home; the half second lets the show logic run before the caller asserts.
	/// </summary>
	static void ShowHomeAgain()
	{
		Find<HomeScene>().SetViewActive(false);
		Mgr.Scenes.PopupAndShowScene<HomeScene>();
		Run(0.5f);
	}

	[Fact]
	public void HomeShowsTitleAndLetsFightOpensRivalMode()
	{
		HomeScene home = Find<HomeScene>();
		Run(0.5f);
		Assert.Equal(GameMgr.SceneEnum.HomeScene, Mgr.curSceneState);
		Assert.Equal(Vector3.one * Mgr.UIScaleFactor, home.Title3Image.transform.localScale);

		// The down handler runs before the click check, as a real press would; the click opens the
		// first-time alert rather than the match, so the state is HomeScene_AlertShow until the
		// alert is accepted.
		home.OnLetsFightBtnDown();
		home.OnLetsFightBtnClick_CheckSurvey();
		Assert.Equal(GameMgr.SceneEnum.HomeScene_AlertShow, Mgr.curSceneState);
		home.OnCustomAlertClick();
		Assert.True(RunUntil(() => Shown<RivalModeScene>(), 3f));
		Assert.True(RunUntil(() => !Shown<HomeScene>(), 3f));
		Assert.True(Db.HomeScene_FirstTimeAlertShow);
		Assert.Equal(GameMgr.GameMode.RivalMode, Mgr.curGameMode);
	}

	[Fact]
	public void HomeGatesItsButtonsAndShowsCrossSellAtItsInterval()
	{
		HomeScene home = Find<HomeScene>();
		OGCrossSellPrefabScript crossSell = Find<OGCrossSellPrefabScript>();
		Assert.False(Db.isEndlessModeShow);
		Assert.False(crossSell.view.activeSelf);

		// These flags are set before home is shown again, because the endless button and the
		// cross-sell are decided when home shows, not when the flags change.
		TechMgr.Stats.db.numOfDaysInstalled = 1;
		Db.isTutorialPass = true;
		Db.OutterStageOrder = 2;
		ShowHomeAgain();
		Assert.True(Db.isEndlessModeShow);
		Assert.Equal(new Vector3(-205f, -726.8f, 0), home.EndlessModeBtnShadowImage.rectTransform.localPosition);
		Assert.True(crossSell.view.activeSelf);
		crossSell.CloseButtonClicked();
		Run(0.5f);

		Db.IsRivalModeComplete = true;
		ShowHomeAgain();
		// With rival mode complete the tournament button appears as well, and the endless button
		// moves left from x -205 to -358 beside it.
		Assert.Equal(new Vector3(-358f, -726.8f, 0), home.EndlessModeBtnShadowImage.rectTransform.localPosition);
		Assert.Equal(new Vector3(353.4f, -724.6f, 0), home.RentelorTournamentBtnShadowImage.rectTransform.localPosition);
		Assert.True(home.RentelorTournamentBtnImage.raycastTarget);

		// Counting the boot showing, cross-sell appeared at the second showing and now stays
		// hidden for the third, fourth and fifth; it returns at the sixth, so here it appears
		// every fourth showing.
		Assert.False(crossSell.view.activeSelf);
		ShowHomeAgain();
		ShowHomeAgain();
		Assert.False(crossSell.view.activeSelf);
		ShowHomeAgain();
		Assert.True(crossSell.view.activeSelf);
		Assert.Equal(6, Db.NumOfHomeSceneShow);
	}

	[Fact]
	public void EndlessListOpensAfterItsIntroAndClosesBackToHome()
	{
		HomeScene home = Find<HomeScene>();
		// The endless list is a group object held by GameMgr, not a scene, so its controller is
		// fetched from that object.
		EndlessController list = Mgr.EndlessModeListGroup.GetComponent<EndlessController>();
		home.OnEndlessModeBtnDown();
		Assert.True(home.EndlessModeIntroGroup.activeSelf);
		home.OnEndlessIntroOkBtnDown();
		Run(0.5f);
		Assert.True(Mgr.EndlessModeListGroup.activeSelf);
		Assert.Equal(GameMgr.SceneEnum.EndlessListShow, Mgr.curSceneState);
		Assert.True(Db.isEndlessModeEnter);
		Assert.True(list.RecommandImage.enabled);

		// Three ways out of the list are tried in turn: the back button, the controller's close
		// and the home scene's close; each must leave the state at HomeScene with the settings
		// button touchable again.
		list.BackBtnDown();
		Run(0.5f);
		Assert.False(Mgr.EndlessModeListGroup.activeSelf);
		Assert.Equal(GameMgr.SceneEnum.HomeScene, Mgr.curSceneState);
		Assert.True(Mgr.Settings.SettingBtnTouchPanel.enabled);

		home.OnEndlessModeBtnDown();
		list.OnEndlessModeListCloseBtnDown();
		Assert.Equal(GameMgr.SceneEnum.HomeScene, Mgr.curSceneState);
		home.OnEndlessModeBtnDown();
		home.OnEndlessModeListCloseBtnDown();
		Run(0.5f);
		Assert.False(Mgr.EndlessModeListGroup.activeSelf);
		Assert.Equal(GameMgr.SceneEnum.HomeScene, Mgr.curSceneState);
		Assert.True(Mgr.Settings.SettingBtnTouchPanel.enabled);
		// With nothing left open, Escape on home asks the engine to quit.
		Input.HostPressKey(KeyCode.Escape);
		Run(0.1f);
		Assert.True(UnityEngine.EngineHost.QuitRequested);
	}

	[Fact]
	public void SettingsSavesSoundAndOpensItsEntries()
	{
		Settings settings = Mgr.Settings;
		settings.OnSettingBtnDown();
		Run(0.6f);
		Assert.True(settings.SettingListGroup.activeSelf);

		// Pressing volume turns sound effects off and saves that; Boot reuses the same data
		// folder, so afterwards the flag and the mute sprite must still be set.
		settings.OnVolumeBtnDown();
		Assert.False(Db.IsEnableSfx);
		Assert.Equal(settings.MuteSprite, settings.VolumeBtnImage.sprite);
		Boot();
		Assert.False(Db.IsEnableSfx);
		// Boot replaces the game objects, so the Settings reference is fetched again from the new
		// GameMgr.
		settings = Mgr.Settings;
		Assert.Equal(settings.MuteSprite, settings.VolumeBtnImage.sprite);

		settings.OnCreditBtnDown();
		Assert.Equal(GameMgr.SceneEnum.HomeScene_Credit, Mgr.curSceneState);
		// 20.5 seconds in half-second frames lets the credits scroll to the bottom, where
		// verticalNormalizedPosition reads 0.
		Run(20.5f, 0.5f);
		Assert.Equal(0f, settings.CreditPanel.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition);
		settings.OnCreditCloseBtnDown();
		Assert.False(settings.CreditPanel.activeSelf);

		settings.OnHowToPlayBtnDown();
		Assert.Equal(GameMgr.SceneEnum.HomeScene_HowToPlay, Mgr.curSceneState);
		Run(2f);
		settings.OnHowToPlayCloseBtnDown();
		Assert.False(settings.HowToPlayPanel.activeSelf);
		Assert.Equal(GameMgr.SceneEnum.HomeScene, Mgr.curSceneState);

		// Invert mode is opened through the endless list, so the settings home button is tried
		// from inside a match scene.
		Find<HomeScene>().OnEndlessModeBtnDown();
		Mgr.EndlessModeListGroup.GetComponent<EndlessController>().OnInvertModeBtnDown();
		Mgr.EndlessModeListGroup.GetComponent<EndlessController>().OnOKBtnClick();
		Assert.True(RunUntil(() => Shown<InvertModeScene>(), 2f));
		settings.OnHomeBtnDown();
		Run(0.5f);
		Assert.True(Shown<HomeScene>());
		Assert.False(Shown<InvertModeScene>());
		Assert.Equal(GameMgr.SceneEnum.HomeScene, Mgr.curSceneState);
	}

	static void Back()
	{
		Input.HostPressKey(KeyCode.Escape);
		// Each close gets 0.6 game seconds before the next assertion.
		Run(0.6f);
	}

	[Fact]
	public void BackKeyClosesEachPopupAndPauseOpensTheMenuInAMatch()
	{
		Settings settings = Mgr.Settings;
		settings.OnHowToPlayBtnDown();
		Back();
		Assert.False(settings.HowToPlayPanel.activeSelf);
		settings.OnCreditBtnDown();
		Back();
		Assert.False(settings.CreditPanel.activeSelf);
		Find<HomeScene>().OnEndlessModeBtnDown();
		Find<HomeScene>().OnEndlessIntroOkBtnDown();
		Back();
		Assert.False(Mgr.EndlessModeListGroup.activeSelf);
		settings.OnSettingBtnDown();
		Back();
		// Popups close one per Escape; the quit request comes only from the Escape after the last
		// one is gone.
		Assert.False(settings.IsSettingShow);
		Assert.False(UnityEngine.EngineHost.QuitRequested);
		Back();
		Assert.True(UnityEngine.EngineHost.QuitRequested);

		Db.isTutorialPass = true;
		Find<HomeScene>().OnLetsFightBtnClick_CheckSurvey();
		// Escape on the first-time alert still records it as shown and carries on to the
		// rival-mode rule screen.
		Back();
		Assert.True(Db.HomeScene_FirstTimeAlertShow);
		Assert.True(RunUntil(() => Mgr.curSceneState == GameMgr.SceneEnum.RivalModeScene_RuleShow, 8f));
		Back();
		// Waits for both the match state and canBack before pausing.
		Assert.True(RunUntil(() => Mgr.curSceneState == GameMgr.SceneEnum.RivalModeScene && Mgr.canBack, 3f));
		// Pausing the app mid-match opens the settings menu; after the resume, Escape closes it
		// again.
		UnityEngine.EngineHost.SendApplicationPause(true);
		Assert.True(settings.IsSettingShow);
		UnityEngine.EngineHost.SendApplicationPause(false);
		Run(0.6f);
		Back();
		Assert.False(settings.IsSettingShow);
	}

	[Fact]
	public void TournamentButtonShowsItsInfoThenRivalModeInTournamentMode()
	{
		Db.isTutorialPass = true;
		Db.IsRivalModeComplete = true;
		// Tournament needs both the tutorial and rival mode done; the info popup's button is
		// clicked twice before rival mode opens in tournament mode, and the popup object is gone
		// afterwards.
		Find<HomeScene>().OnTournamentModeBtnUp();
		Run(1.5f);
		TournamentInfo info = Find<TournamentInfo>();
		info.OnTounamentInfoBtnClick();
		Run(0.5f);
		info.OnTounamentInfoBtnClick();
		Assert.True(RunUntil(() => Shown<RivalModeScene>(), 3f));
		Assert.Null(Find<TournamentInfo>());
		Assert.Equal(GameMgr.GameMode.OGTournamentMode, Mgr.curGameMode);
		Assert.True(Db.isTournamentModeEnter);
		Assert.True(RunUntil(() => !Shown<HomeScene>(), 3f));
	}

	static RivalModeEnding EnterRivalModeAndInstantiateEnding()
	{
		// These two flags skip the tutorial and the first-time alert, so the Let's Fight press
		// goes straight into rival mode.
		Db.isTutorialPass = true;
		Db.HomeScene_FirstTimeAlertShow = true;
		Find<HomeScene>().OnLetsFightBtnClick_CheckSurvey();
		RunUntil(() => !Shown<HomeScene>(), 4f);
		// As RivalModeScene.WinAnim does after the last rival or tournament stage (RivalModeScene.cs:1486, 1522).
		RivalModeScene rival = Find<RivalModeScene>();
		rival.Ending = Object.Instantiate(rival.EndingPrefab, rival.m_canvas.transform).GetComponent<RivalModeEnding>();
		rival.Ending.gameObject.SetActive(true);
		return rival.Ending;
	}

	[Fact]
	public void RivalEndingLeadsHomeToTheTournamentButtonReveal()
	{
		RivalModeEnding ending = EnterRivalModeAndInstantiateEnding();
		// Set before the ending plays, so the return home runs the first-return sequence checked
		// below.
		Db.IsRivalModeComplete = true;
		ending.Show_RivalModeEnding();
		// Eleven seconds cover the ending animation up to the home button's final place, with the
		// rate-us prompt counted once along the way.
		Run(11f, 0.1f);
		Assert.Equal(Mgr.Audios.FirstEndingSceneBGM, Mgr.Audios.AudioSources[0].clip);
		Assert.Equal(new Vector3(-141.9f, -685.99f, 0), ending.HomeBtnShadowImage.rectTransform.localPosition);
		Assert.Equal(1, Db.NumOfRateUsShow);

		ending.OnHomeBtnClick();
		Assert.True(RunUntil(() => Shown<HomeScene>(), 1f));
		Assert.False(Shown<RivalModeScene>());
		HomeScene home = Find<HomeScene>();
		// Right after the return the tournament button is not yet clickable; three seconds later
		// the first-return flag is cleared, the play button sits near x -140 (checked to one
		// decimal place) and both buttons take touches.
		Assert.False(home.RentelorTournamentBtnImage.raycastTarget);
		Run(3f);
		Assert.False(Mgr.IsFirstTimeBackHomeFromRivalEnding);
		Assert.Equal(-140f, home.Home_PlayBtnShadowImage.rectTransform.localPosition.x, 1);
		Assert.True(home.RentelorTournamentBtnImage.raycastTarget);
		Assert.True(home.Home_PlayBtnImage.raycastTarget);
	}

	[Fact]
	public void TournamentEndingEndsWithItsHomeButton()
	{
		RivalModeEnding ending = EnterRivalModeAndInstantiateEnding();
		// Setting tournament mode by hand sends the ending down its tournament path, which runs
		// longer, so forty seconds are stepped in quarter-second frames.
		Mgr.curGameMode = GameMgr.GameMode.OGTournamentMode;
		ending.Show_TournamentEnding();
		Run(40f, 0.25f);
		Assert.Equal(Mgr.Audios.TrueEndingSceneBGM, Mgr.Audios.AudioSources[0].clip);
		Assert.Equal(new Vector3(-174.4f, -755.7f, 0), ending.HomeBtnShadowImage.rectTransform.localPosition);
		ending.OnHomeBtnClick();
		Assert.True(RunUntil(() => Shown<HomeScene>(), 1f));
		Assert.False(Mgr.IsFirstTimeBackHomeFromRivalEnding);
	}
}
