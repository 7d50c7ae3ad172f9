/*
 * Runs the endless-mode selection list. Opening it refreshes and animates every mode list
 * component. A mode button either shows a one-time intro alert for that mode or switches straight
 * to the mode's scene. While an intro is up, the chosen mode is held in curChooseMode, so
 * OnOKBtnClick can mark that intro as seen and re-run the same button handler, which then takes
 * the switching path. The intro flags and the "entered any mode" flag are kept in
 * TechMgr.Datastore.GameDb, and they decide both the intro check and the pulsing recommendation
 * image. Closing goes through BackBtnDown, which resets the list components and restores the scene
 * that matches the current game mode.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>Endless controller.
/// </summary> 
public class EndlessController : MonoBehaviour {
    [Header("Mode Intro Alert Group")]
    public GameObject ModeIntroGroup;
    public GameObject ComponentGroup;

    public Image ModeIntroAlertBGImage;
    public Image ModeIntroAlertOKBtnImage;
    public Image ModeIntroAlertBarImage;
    public Text EyesightModeIntroTitleText;
    public Text EyesightModeIntroContentText;
    public Text ConcentrateModeIntroTitleText;
    public Text ConcentrateModeIntroContentText;
    public Text ReverseModeIntroTitleText;
    public Text ReverseModeIntroContentText;
    public Image RecommandImage;
    public Text RecommandText;

    /// <summary>
    /// Guards ResolutionAdjust so the UI scale is applied once, on the first ShowEndlessModeList
    /// call.
    /// </summary>
    bool isInit = false;
    enum ModeType { None, ConcentrateMode, InvertMode, EyesightMode, };
    /// <summary>
    /// Mode whose intro alert is on screen; OnOKBtnClick reads it to choose which handler to
    /// re-run. It is not cleared afterwards, and while it is None the OK click runs no mode handler
    /// but still sets the entered-any-mode flag.
    /// </summary>
    ModeType curChooseMode = ModeType.None;

    public void ShowEndlessModeList() {
        if (!isInit) {
            ResolutionAdjust();
            isInit = true;
        }
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.EndlessListShow);
        Singleton<GameMgr>.Instance.canBack = true;

        // Every ModeListComponentBase found is refreshed from saved data and then animated;
        // BackBtnDown calls CloseAndReset on the same set to stop these animations.
        ModeListComponentBase[] listComponent = FindObjectsOfType<ModeListComponentBase>();
        foreach (ModeListComponentBase modeListShow in listComponent) {
            modeListShow.LoadData();
            modeListShow.PlayAnimation();
        }
        // endless recommand
        if (!TechMgr.Datastore.GameDb.isEndlessEndterAnyMode) {
            // The recommendation image pulses in height to 1.05 over 0.7 s with endless ping-pong
            // (-1) until a mode intro has been confirmed, because only OnOKBtnClick sets
            // isEndlessEndterAnyMode.
            LeanTween.scaleY(RecommandImage.gameObject, 1.05f, 0.7f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
            RecommandImage.enabled = true;
            RecommandText.enabled = true;
        }
        else {
            // The cancel is needed because the pulse loops forever; without it the disabled image
            // would keep scaling.
            LeanTween.cancel(RecommandImage.gameObject);
            RecommandImage.enabled = false;
            RecommandText.enabled = false;
        }
    }

    /// <summary>
    /// Handle of BackBtn down.
    /// </summary>
    public void BackBtnDown() {
        // Each list component is stopped and reset before the list group is hidden, so the next
        // ShowEndlessModeList starts its animations from their start positions.
        ModeListComponentBase[] listComponent = FindObjectsOfType<ModeListComponentBase>();
        foreach (ModeListComponentBase modeListShow in listComponent) {
            modeListShow.CloseAndReset();
        }

        // Returns to the scene matching the current game mode (RivalMode on Home). Any other mode leaves
        // the scene unchanged, but the list is still hidden.
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.None || Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode) {
            Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.HomeScene);
            Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.EyesightMode) {
            Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.EyesightModeScene_Retry);
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.ConcentrateMode) {
            Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.ConcentrateModeScene_Retry);
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.InvertMode) {
            Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.InvertModeScene_Retry);
        }
        // Hiding ModeIntroGroup here drops any intro left open; curChooseMode keeps its value.
        ModeIntroGroup.SetActive(false);
        Singleton<GameMgr>.Instance.EndlessModeListGroup.SetActive(false);
    }

    /// <summary>
    /// Handle of OnEndlessListClose button down.
    /// </summary>
    public void OnEndlessModeListCloseBtnDown() {
        BackBtnDown();
    }

    /// <summary>
    /// Handle of Eyesight mode button down.
    /// </summary>
    public void OnEyesightModeBtnDown() {
        // An unseen intro only shows the alert and records the mode. The switch happens once OK
        // sets HasModeIntroShow and re-calls this handler. The Eyesight and Concentrate intros
        // share one alert layout.
        if (!TechMgr.Datastore.GameDb.EyesightData.HasModeIntroShow) {
            ShowModeIntroAlert(new Vector2(1096.9f, 1203.4f), new Vector3(0, -47.2f, 0), EyesightModeIntroTitleText, EyesightModeIntroContentText,
                new Vector3(0, -370.2f, 0), new Vector3(0, 376f, 0));
            curChooseMode = ModeType.EyesightMode;
            return;
        }
        TechMgr.Datastore.GameDb.EyesightData.HasModeIntroShow = true;
        // Set past the intro, so an intro left by close or back keeps the mode the list was opened from.
        Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.EyesightMode;
        // From the home scene the HomeScene handler does the switch. From any other scene, every
        // BaseScene view is hidden, the Eyesight view is shown and this controller's GameObject is
        // deactivated.
        if (Singleton<GameMgr>.Instance.curSceneState == GameMgr.SceneEnum.HomeScene) {
            FindObjectOfType<HomeScene>().OnEyesightModeBtnDown();
        }
        else {
            BaseScene[] baseScenes = FindObjectsOfType<BaseScene>();
            foreach (BaseScene scene in baseScenes) {
                scene.SetViewActive(false);
            }
            FindObjectOfType<EyesightModeScene>().SetViewActive(true);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Handle of Concentration mode button down.
    /// </summary>
    public void OnConcentrationModeBtnDown() {
        if (!TechMgr.Datastore.GameDb.ConcentrateData.HasModeIntroShow) {
            ShowModeIntroAlert(new Vector2(1096.9f, 1203.4f), new Vector3(0, -47.2f, 0), ConcentrateModeIntroTitleText, ConcentrateModeIntroContentText,
                new Vector3(0, -370.2f, 0), new Vector3(0, 376f, 0));
            curChooseMode = ModeType.ConcentrateMode;
            return;
        }
        TechMgr.Datastore.GameDb.ConcentrateData.HasModeIntroShow = true;
        Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.ConcentrateMode;
        if (Singleton<GameMgr>.Instance.curSceneState == GameMgr.SceneEnum.HomeScene) {
            FindObjectOfType<HomeScene>().OnConcentrationModeBtnDown();
        }
        else {
            BaseScene[] baseScenes = FindObjectsOfType<BaseScene>();
            foreach (BaseScene scene in baseScenes) {
                scene.SetViewActive(false);
            }
            FindObjectOfType<ConcentrateModeScene>().SetViewActive(true);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Handle of Inversion mode button down.
    /// </summary>
    public void OnInvertModeBtnDown() {
        if (!TechMgr.Datastore.GameDb.InvertData.HasModeIntroShow) {
            // The invert intro uses a taller background (1351 against 1203.4), and its OK button
            // and bar sit further apart than in the shared layout of the other two modes.
            ShowModeIntroAlert(new Vector2(1096.9f, 1351), new Vector3(0, -0.7f, 0), ReverseModeIntroTitleText, ReverseModeIntroContentText,
                new Vector3(0, -448f, 0), new Vector3(0, 462f, 0));
            curChooseMode = ModeType.InvertMode;
            return;
        }
        TechMgr.Datastore.GameDb.InvertData.HasModeIntroShow = true;
        Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.InvertMode;
        if (Singleton<GameMgr>.Instance.curSceneState == GameMgr.SceneEnum.HomeScene) {
            FindObjectOfType<HomeScene>().OnInvertModeBtnDown();
        }
        else {
            BaseScene[] baseScenes = FindObjectsOfType<BaseScene>();
            foreach (BaseScene scene in baseScenes) {
                scene.SetViewActive(false);
            }
            FindObjectOfType<InvertModeScene>().SetViewActive(true);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Handle of ok button (mode alert) click.
    /// </summary>
    public void OnOKBtnClick() {
        // All six intro texts are disabled, not only the pair on screen, so the next alert shows
        // only the pair that ShowModeIntroAlert enables.
        EyesightModeIntroTitleText.enabled = false;
        EyesightModeIntroContentText.enabled = false;
        ConcentrateModeIntroTitleText.enabled = false;
        ConcentrateModeIntroContentText.enabled = false;
        ReverseModeIntroTitleText.enabled = false;
        ReverseModeIntroContentText.enabled = false;
        switch (curChooseMode) {
            case ModeType.EyesightMode:
                // Setting the flag before re-calling the handler makes its intro check pass, so
                // the call switches into the mode instead of reopening the alert.
                TechMgr.Datastore.GameDb.EyesightData.HasModeIntroShow = true;
                OnEyesightModeBtnDown();
                break;
            case ModeType.ConcentrateMode:
                TechMgr.Datastore.GameDb.ConcentrateData.HasModeIntroShow = true;
                OnConcentrationModeBtnDown();
                break;
            case ModeType.InvertMode:
                TechMgr.Datastore.GameDb.InvertData.HasModeIntroShow = true;
                OnInvertModeBtnDown();
                break;
        }
        // Confirming any intro counts as entering a mode, which turns off the recommendation pulse
        // the next time the list opens.
        TechMgr.Datastore.GameDb.isEndlessEndterAnyMode = true;
        // Scale is reset to zero so the next ShowModeIntroAlert tween grows the alert from
        // nothing.
        ModeIntroAlertBGImage.transform.localScale = Vector3.zero;
        ModeIntroGroup.SetActive(false);
    }

    /// <summary>
    /// Shows the mode intro alert.
    /// </summary> 
    /// <param name="alertBGSize">Alert size.</param> 
    /// <param name="alertBgPos">Alert bg position.</param> 
    /// <param name="TitleText">Title text.</param> 
    /// <param name="ContentText">Content text.</param> 
    /// <param name="OKBtnPos">OKBtn position.</param> 
    public void ShowModeIntroAlert(Vector2 alertBGSize, Vector3 alertBgPos, Text TitleText, Text ContentText, Vector3 OKBtnPos, Vector3 BarPos) {
        ModeIntroGroup.SetActive(true);
        ModeIntroAlertBGImage.rectTransform.localPosition = alertBgPos;
        ModeIntroAlertBarImage.rectTransform.localPosition = BarPos;
        ModeIntroAlertBGImage.rectTransform.sizeDelta = alertBGSize;
        ModeIntroAlertOKBtnImage.rectTransform.localPosition = OKBtnPos;
        TitleText.enabled = true;
        ContentText.enabled = true;
        // The background grows to UIScaleFactor in 0.2 s with easeOutBack, overshooting slightly
        // before it settles, so its final scale matches the ComponentGroup scale set by
        // ResolutionAdjust.
        LeanTween.scale(ModeIntroAlertBGImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.2f).setEase(LeanTweenType.easeOutBack);
    }

    /// <summary>
    /// Scales the whole component group uniformly by GameMgr's UIScaleFactor; a factor of 0.8, for
    /// example, draws every child at 80 percent.
    /// </summary>
    public void ResolutionAdjust() {
        ComponentGroup.transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
    }
}
