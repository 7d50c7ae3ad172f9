/*
 * Plays two end-of-game sequences on one panel. Show_RivalModeEnding runs a timed LeanTween reveal
 * of background, crown, text, man and buttons, and also starts an endless shine rotation and a
 * dancing loop. Show_TournamentEnding runs timed word fades, a credit scroll and a pulsing title.
 * Both sequences fade the background music through value tweens whose id is kept in endingBGMId,
 * so OnHomeBtnClick can cancel it. ResetOnLeaveScene puts every element back in its starting pose
 * and deactivates the panel, and it has to run before either sequence is shown again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static TechMgr;

public class RivalModeEnding : MonoBehaviour
{
    public GameObject ShiningGroup;
    public GameObject CreditGroup;
    public GameObject Tournament_WordGroup;
    public Image BgImage;
    public Image[] ShineImages;
    public Image CrownImage;
    public Image ManImage;
    public Image Title1Image;
    public Image Title2Image;
    public Image Title3Image;
    public Image UploadBtnImage;
    public Image UploadBtnShadowImage;
    public Image HomeBtnImage;
    public Image HomeBtnShadowImage;
    public Image NewImage;
    public Text EndingNowText;
    public Text EndingPingText;
    public Text EndingPongText;
    public Text EndingKingText;
    public Text Tournament_EndingWord1_1Text;
    public Text Tournament_EndingWord1_2Text;
    public Text Tournament_EndingWord1_3Text;
    public Text Tournament_EndingWord2Text;
    public Text Tournament_EndingWord3Text;
    public Image Tournament_HeartImage;
    public Image Tournament_PingPongKingImage;
    public Image Tournament_LikeUsBtnImage;
    public Image Tournament_LikeUsBtnTouchImage;
    public Image Dance1Image;
    public Image Dance2Image;
    public Image Dance3Image;
    public Sprite[] Dance1Sequence;
    public Sprite[] Dance2Sequence;
    public Sprite[] Dance3Sequence;

    public Sprite BigHomeBtnSprite;
    public Sprite SmallHomeBtnSprite;

    public Sprite BigUploadSprite;
    public Sprite SmallUploadSprite;
    /// <summary>
    /// Id of the most recent volume tween on the audio object, cancelled by id in OnHomeBtnClick
    /// before its own fade-out starts.
    /// </summary>
    int endingBGMId;
    /// <summary>
    /// Original text of EndingNowText, captured once when EndingAnim first overwrites it so
    /// ResetOnLeaveScene can restore it; it stays null if the sequence never reached that step.
    /// </summary>
    string endingNowFirstText;

    /// <summary>
    /// Both coroutines are started by name, which is what lets StopCoroutine with a string stop
    /// them later; ShinesRotate never ends by itself.
    /// </summary>
    public void Show_RivalModeEnding()
    {
        StartCoroutine("EndingAnim");
        StartCoroutine("ShinesRotate");
    }

    /// <summary>
    /// Each WaitForSeconds sets when the next group of tweens starts, while the tweens inside a
    /// group run in parallel, so changing one wait shifts every later step; the waits sum to 9.5
    /// seconds before the buttons accept touches and 10.15 seconds before the rate prompt.
    /// </summary>
    IEnumerator EndingAnim()
    {
        Singleton<GameMgr>.Instance.BannerController.HideBanner();

        // Fades background music volume from 0.25 * 0.6 = 0.15 down to 0 over 1 second, feeding
        // each tweened value into SetBGMVolume.
        endingBGMId = LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (float obj) => { Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj); }, 0.25f * 0.6f, 0f, 1).id;
        yield return new WaitForSeconds(0.2f);
        LeanTween.alpha(BgImage.rectTransform, 1, 0.5f);
        yield return new WaitForSeconds(1);
        LeanTween.scale(CrownImage.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        LeanTween.scale(EndingNowText.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        for (int i = 0; i < ShineImages.Length; i++)
        {
            LeanTween.alpha(ShineImages[i].rectTransform, 0.25f, 0.25f);
        }
        yield return new WaitForSeconds(0.9f);
        // Only the text alpha fades here; the same Text object is then moved, shrunk to zero and
        // given new words so it can pop in again as the second message.
        LeanTween.textAlpha(EndingNowText.rectTransform, 0, 0.2f);
        yield return new WaitForSeconds(0.85f);
        LeanTween.scale(CrownImage.gameObject, Vector3.one * 0.76f, 0.3f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(CrownImage.gameObject, 823.6f, 0.3f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(ShiningGroup, 801f, 0.3f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.25f);
        // The second message sits at y 351, and ResetOnLeaveScene later moves it back to y -113.
        EndingNowText.transform.localPosition = new Vector3(0f, 351f, 0f);
        EndingNowText.rectTransform.localScale = Vector3.zero;
        if (endingNowFirstText == null) endingNowFirstText = EndingNowText.text;
        EndingNowText.text = "You Are";
        EndingNowText.color = OGGameUtil.HexToColor("161616FF");
        // Removes every tween still on the audio object so nothing else drives SetBGMVolume while
        // the new track fades in from 0 to 1 over 3 seconds.
        LeanTween.cancel(Singleton<GameMgr>.Instance.Audios.gameObject);
        Singleton<GameMgr>.Instance.Audios.SetBGMVolume(0f);
        Singleton<GameMgr>.Instance.Audios.PlayBgm(Singleton<GameMgr>.Instance.Audios.FirstEndingSceneBGM, true);
        endingBGMId = LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (float obj) => { Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj); }, 0f, 1f, 3).id;
        LeanTween.scale(EndingNowText.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1.25f);
        LeanTween.textAlpha(EndingNowText.rectTransform, 0, 0.08f);
        yield return new WaitForSeconds(0.5f);
        // The man rises from the y of -2183 set in ResetOnLeaveScene while the crown and shines
        // drop, and the next block settles all three into their resting positions and scales.
        LeanTween.moveLocalY(CrownImage.gameObject, 492.6f, 0.7f);
        LeanTween.moveLocalY(ShiningGroup, 470f, 1f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(ManImage.gameObject, 0.36f, 0.7f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(1);
        LeanTween.moveLocalY(CrownImage.gameObject, 478.8f, 0.7f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(ShiningGroup, 460f, 0.45f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(ManImage.gameObject, 75f, 0.25f).setEase(LeanTweenType.easeOutSine);
        LeanTween.scale(CrownImage.gameObject, Vector3.one * 0.64f, 0.45f).setEase(LeanTweenType.easeOutSine);
        LeanTween.scale(ManImage.gameObject, Vector3.one * 0.819f, 0.45f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.5f);
        LeanTween.scale(EndingPingText.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(0.2f);
        LeanTween.scale(EndingPongText.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(0.2f);
        LeanTween.scale(EndingKingText.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1.3f);
        // Dancing starts here, but it replaces the man and crown only after its own 1-second wait.
        StartCoroutine("ManDancingAnim"); //man dancing

        //Set the size of the HomeBtn and UploadBtn
        HomeBtnShadowImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        // The rival ending uses the big home sprite at full UI scale and the small upload sprite
        // at 0.6 of it; the tournament ending swaps these, so each sequence must set both buttons
        // itself.
        HomeBtnImage.sprite = BigHomeBtnSprite;
        HomeBtnShadowImage.rectTransform.localPosition = new Vector3(-141.9f, -685.99f, 0);
        UploadBtnShadowImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor * 0.6f;
        UploadBtnImage.sprite = SmallUploadSprite;
        UploadBtnShadowImage.rectTransform.localPosition = new Vector3(199.9f, -743.6f, 0);

        yield return new WaitForSeconds(1f);

        LeanTween.alpha(HomeBtnImage.rectTransform, 1, 0.5f);
        LeanTween.alpha(NewImage.rectTransform, 1, 0.5f);
        LeanTween.alpha(UploadBtnImage.rectTransform, 1, 0.5f);
        LeanTween.alpha(HomeBtnShadowImage.rectTransform, 1, 0.5f);
        LeanTween.alpha(UploadBtnShadowImage.rectTransform, 1, 0.5f);
        // Ping-pongs the home shadow between its set scale and 1.05 times the UI scale, repeating
        // without end because the loop count is -1.
        LeanTween.scale(HomeBtnShadowImage.gameObject, Vector3.one * 1.05f * Singleton<GameMgr>.Instance.UIScaleFactor, 1f).setLoopPingPong(-1);

        yield return new WaitForSeconds(0.35f);
        // From here, buttons take touches after 9.5 seconds of waits, while their 0.5-second fade
        // is still running; ResetOnLeaveScene and OnHomeBtnClick switch this off again.
        HomeBtnImage.raycastTarget = true;
        UploadBtnImage.raycastTarget = true;
        yield return new WaitForSeconds(0.65f);
        // Unless the remote config flag InReview is set, the rate prompt is shown and its display
        // count in the game database goes up by one.
        if (!TechMgr.Remote.Config.InReview)
        {
            TechMgr.Datastore.GameDb.NumOfRateUsShow += 1;
            RateUs.ShowRateUs();
        }
    }

    /// <summary>
    /// Each pass rotates the shine group 100 degrees past its current angle over 3 seconds, then
    /// waits the same 3 seconds so one tween ends before the next begins. The loop runs until the
    /// GameObject is deactivated, which in Unity stops its coroutines.
    /// </summary>
    IEnumerator ShinesRotate()
    {
        while (true)
        {
            LeanTween.rotateLocal(ShiningGroup, ShiningGroup.transform.localEulerAngles + new Vector3(0, 0, 100), 3);
            yield return new WaitForSeconds(3);
        }
    }

    /// <summary>
    /// After 1 second, hides the static man and crown and cycles three frame sequences, playing
    /// each twice in a row at 0.095 seconds per frame with only its image enabled. For example, an
    /// 8-frame sequence takes 2 * 8 * 0.095 = 1.52 seconds per visit. Each sequence needs at least
    /// one frame, and ResetOnLeaveScene also reads element 0 of all three.
    /// </summary>
    IEnumerator ManDancingAnim()
    {
        yield return new WaitForSeconds(1f);
        ManImage.enabled = false;
        CrownImage.enabled = false;
        Dance1Image.enabled = true;
        while (true)
        {
            Dance1Image.enabled = true;
            Dance2Image.enabled = false;
            Dance3Image.enabled = false;
            for (int i = 0; i < Dance1Sequence.Length; i++)
            {
                Dance1Image.sprite = Dance1Sequence[i];
                yield return new WaitForSeconds(0.095f);
            }
            for (int i = 0; i < Dance1Sequence.Length; i++)
            {
                Dance1Image.sprite = Dance1Sequence[i];
                yield return new WaitForSeconds(0.095f);
            }
            Dance1Image.enabled = false;
            Dance2Image.enabled = true;
            Dance3Image.enabled = false;
            for (int i = 0; i < Dance2Sequence.Length; i++)
            {
                Dance2Image.sprite = Dance2Sequence[i];
                yield return new WaitForSeconds(0.095f);
            }
            for (int i = 0; i < Dance2Sequence.Length; i++)
            {
                Dance2Image.sprite = Dance2Sequence[i];
                yield return new WaitForSeconds(0.095f);
            }
            Dance1Image.enabled = false;
            Dance2Image.enabled = false;
            Dance3Image.enabled = true;
            for (int i = 0; i < Dance3Sequence.Length; i++)
            {
                Dance3Image.sprite = Dance3Sequence[i];
                yield return new WaitForSeconds(0.095f);
            }
            for (int i = 0; i < Dance3Sequence.Length; i++)
            {
                Dance3Image.sprite = Dance3Sequence[i];
                yield return new WaitForSeconds(0.095f);
            }
        }
    }

    /// <summary>
    /// Returns every animated element to the pose both sequences start from, then deactivates the
    /// panel, which in Unity halts the coroutines still running on it. The dance is stopped by
    /// name, which only works because it was started by name, so renaming the method breaks the
    /// stop without a compile error.
    /// </summary>
    public void ResetOnLeaveScene()
    {
        StopCoroutine("ManDancingAnim");
        Dance3Image.sprite = Dance3Sequence[0];
        Dance1Image.sprite = Dance1Sequence[0];
        Dance2Image.sprite = Dance2Sequence[0];
        Dance3Image.enabled = false;
        Dance1Image.enabled = false;
        Dance2Image.enabled = false;
        BgImage.color = OGGameUtil.HexToColor("FFCB3900");
        CrownImage.rectTransform.localScale = Vector3.zero;
        // Puts the text back where the first message appears, since EndingAnim moved it up to y
        // 351 for the second.
        EndingNowText.rectTransform.localPosition = new Vector3(0, -113, 0);
        if (endingNowFirstText != null) EndingNowText.text = endingNowFirstText;
        EndingNowText.rectTransform.localScale = Vector3.zero;
        EndingNowText.color = OGGameUtil.HexToColor("161616FF");
        ShiningGroup.transform.localPosition = new Vector3(0, 40, 0);
        for (int i = 0; i < ShineImages.Length; i++)
        {
            ShineImages[i].color = OGGameUtil.HexToColor("FFFFFF00");
        }
        CrownImage.rectTransform.localPosition = new Vector3(0, 80, 0);
        CrownImage.rectTransform.localScale = Vector3.zero;
        CrownImage.color = Color.white;
        // Parks the man at the starting y of the upward slide in EndingAnim.
        ManImage.rectTransform.localPosition = new Vector3(0, -2183f, 0);
        ManImage.rectTransform.localScale = new Vector3(1, 1, 1);
        EndingPingText.rectTransform.localScale = Vector3.zero;
        EndingPongText.rectTransform.localScale = Vector3.zero;
        EndingKingText.rectTransform.localScale = Vector3.zero;
        HomeBtnImage.color = OGGameUtil.HexToColor("FFFFFF00");
        UploadBtnImage.color = OGGameUtil.HexToColor("FFFFFF00");
        HomeBtnShadowImage.color = OGGameUtil.HexToColor("FFFFFF00");
        UploadBtnShadowImage.color = OGGameUtil.HexToColor("FFFFFF00");
        NewImage.color = OGGameUtil.HexToColor("FFFFFF00");
        // Buttons stay untouchable until a sequence enables them again near its end.
        HomeBtnImage.raycastTarget = false;
        UploadBtnImage.raycastTarget = false;
        // Brings back the static man and crown that ManDancingAnim hid.
        ManImage.enabled = true;
        CrownImage.enabled = true;
        gameObject.SetActive(false);
    }

    public void Show_TournamentEnding()
    {
        StartCoroutine("EndingAnim_TournamentMode");
    }

    /// <summary>
    /// The waits sum to about 38.85 seconds before the buttons accept touches, and the longest is
    /// the 21-second wait that covers the credit scroll. Unlike the rival ending, this sequence
    /// starts no shine rotation or dance and shows no rate prompt.
    /// </summary>
    IEnumerator EndingAnim_TournamentMode()
    {
        // The word group and title are scaled by UIScaleFactor before they appear, so the later
        // title pulse to 1.013 times that factor stays relative to it.
        Tournament_WordGroup.transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        Tournament_PingPongKingImage.transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;

        Singleton<GameMgr>.Instance.BannerController.HideBanner();
        // Same 0.15-to-0 music fade as the rival ending, but over 0.2 seconds to match the wait
        // that follows.
        endingBGMId = LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (float obj) => { Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj); }, 0.25f * 0.6f, 0f, 0.2f).id;
        yield return new WaitForSeconds(0.2f);
        LeanTween.alpha(BgImage.rectTransform, 1, 0.5f);
        yield return new WaitForSeconds(2f);
        // The volume is not set to 0 here; this relies on the earlier fade having already reached
        // 0 before the new track fades in from 0 to 1 over 2 seconds.
        LeanTween.cancel(Singleton<GameMgr>.Instance.Audios.gameObject);
        Singleton<GameMgr>.Instance.Audios.PlayBgm(Singleton<GameMgr>.Instance.Audios.TrueEndingSceneBGM, true);
        endingBGMId = LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (float obj) => { Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj); }, 0f, 1, 2).id;
        LeanTween.scale(Tournament_EndingWord1_1Text.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1.3f);
        LeanTween.textAlpha(Tournament_EndingWord1_2Text.rectTransform, 1, 0.5f);
        LeanTween.textAlpha(Tournament_EndingWord1_3Text.rectTransform, 1, 0.5f);
        yield return new WaitForSeconds(3.8f);
        LeanTween.textAlpha(Tournament_EndingWord1_1Text.rectTransform, 0, 0.3f);
        LeanTween.textAlpha(Tournament_EndingWord1_2Text.rectTransform, 0, 0.3f);
        LeanTween.textAlpha(Tournament_EndingWord1_3Text.rectTransform, 0, 0.3f);
        yield return new WaitForSeconds(0.8f);
        LeanTween.textAlpha(Tournament_EndingWord2Text.rectTransform, 1, 0.35f);
        yield return new WaitForSeconds(3.8f);
        LeanTween.textAlpha(Tournament_EndingWord2Text.rectTransform, 0, 0.3f);
        yield return new WaitForSeconds(0.8f);
        LeanTween.textAlpha(Tournament_EndingWord3Text.rectTransform, 1, 0.35f);
        yield return new WaitForSeconds(0.8f);
        LeanTween.scale(Tournament_HeartImage.gameObject, Vector3.one, 0.6f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(3.5f);
        // Scrolls the credits to y 3611 over 20 seconds, and the 21-second wait lets the scroll
        // finish with 1 second to spare before the title appears.
        LeanTween.moveLocalY(CreditGroup.gameObject, 3611f, 20f);
        LeanTween.alpha(Tournament_HeartImage.rectTransform, 0, 0.3f);
        LeanTween.textAlpha(Tournament_EndingWord3Text.rectTransform, 0, 0.3f);
        yield return new WaitForSeconds(21f);
        LeanTween.alpha(Tournament_PingPongKingImage.rectTransform, 1, 0.5f);
        LeanTween.moveLocalY(Tournament_PingPongKingImage.gameObject, -478.37f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(Tournament_LikeUsBtnImage.rectTransform, 1, 0.5f);
        // The LikeUs button pulses to 1.08 and the title to 1.013 times the UI scale, and both
        // loop without end.
        LeanTween.scale(Tournament_LikeUsBtnImage.gameObject, Vector3.one * 1.08f, 0.8f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        LeanTween.scale(Tournament_PingPongKingImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor * 1.013f, 1f).setLoopPingPong(-1);

        yield return new WaitForSeconds(0.5f);

        // The LikeUs touch image turns on only after the button has had 0.5 seconds to fade in.
        Tournament_LikeUsBtnTouchImage.enabled = true;
        // Reverses the button layout of the rival ending: small home button at 0.6 of the UI
        // scale, big upload button at full UI scale, and here the upload shadow pulses instead of
        // the home shadow.
        HomeBtnShadowImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor * 0.6f;
        HomeBtnImage.sprite = SmallHomeBtnSprite;
        HomeBtnShadowImage.rectTransform.localPosition = new Vector3(-174.4f, -755.7f, 0);
        UploadBtnShadowImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        UploadBtnImage.sprite = BigUploadSprite;
        UploadBtnShadowImage.rectTransform.localPosition = new Vector3(151.376f, -682.5f, 0);
        LeanTween.alpha(HomeBtnImage.rectTransform, 1, 0.5f);
        LeanTween.alpha(HomeBtnShadowImage.rectTransform, 1, 0.5f);
        LeanTween.alpha(UploadBtnImage.rectTransform, 1, 0.5f);
        LeanTween.alpha(UploadBtnShadowImage.rectTransform, 1, 0.5f);
        LeanTween.scale(UploadBtnShadowImage.gameObject, Vector3.one * 1.05f * Singleton<GameMgr>.Instance.UIScaleFactor, 1f).setLoopPingPong(-1);

        yield return new WaitForSeconds(0.35f);
        HomeBtnImage.raycastTarget = true;
        UploadBtnImage.raycastTarget = true;
        yield return new WaitForSeconds(0.65f);
    }

    /// <summary>
    /// Opens whichever post link from remote config matches the current mode; any other mode does
    /// nothing.
    /// </summary>
    public void OnShareBtnClick()
    {
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            Application.OpenURL(TechMgr.Remote.Config.FBPostLink_RivalModeEnding);
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            Application.OpenURL(TechMgr.Remote.Config.FBPostLink_TournamentModeEnding);
        }
    }

    /// <summary>
    /// Cancels the current music tween by its id, then fades the volume from 1 to 0 over 1 second,
    /// always starting at 1 whatever the current level is. The first-return flag is set only in
    /// rival mode when tournament mode has not yet been entered. Both buttons are disabled at once,
    /// so further taps are not registered while the home scene opens.
    /// </summary>
    public void OnHomeBtnClick()
    {
        LeanTween.cancel(endingBGMId);
        endingBGMId = LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (float obj) => { Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj); }, 1, 0f, 1).id;
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode && TechMgr.Datastore.GameDb.isTournamentModeEnter == false)
        {
            Singleton<GameMgr>.Instance.IsFirstTimeBackHomeFromRivalEnding = true;
        }
        HomeBtnImage.raycastTarget = false;
        UploadBtnImage.raycastTarget = false;
        Singleton<GameMgr>.Instance.Scenes.PopupAndShowScene<HomeScene>();
        // Hides the rival mode scene view, found at runtime, after the home scene has been pushed.
        GameObject.FindObjectOfType<RivalModeScene>().SetViewActive(false);
    }

    /// <summary>
    /// Opens a fixed page address in the system browser.
    /// </summary>
    public void OnLikeUsBtnClick_Tournament()
    {
        Application.OpenURL("https://www.facebook.com/SampleGameMaker/");
    }
}
