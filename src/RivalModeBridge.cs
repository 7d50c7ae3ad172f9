/*
 * Runs the "bridge" screen between rival fights. It shows a large central enemy portrait with
 * smaller neighbours, a name and a large backdrop number, a taunt bubble, and a horizontally
 * scrollable strip of every rival with defeated markers. Behaviour branches on GameMgr's mode:
 * RivalMode indexes rivals by OutterStageOrder directly, while OGTournamentMode uses
 * OGTournamentStageOrder, reads rival data at an offset of 10 and uses only the first
 * ExtraRivalCount strip slots. Init binds the model and prepares the strip; the show coroutines
 * and PauseAnim then lay out and tween the screen through LeanTween, and BridgeHide or
 * ResetOnLeaveScene take it down. While the strip is open, a per-frame scrolling coroutine resizes
 * the slot nearest the centre and rewrites the labels, and OnEndDrag snaps to the nearest slot,
 * recording centerIndex for MoveToCurRival and ScrollCenterDiff.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RivalModeBridge : MonoBehaviour
{
    /// <summary>
    /// Assigned by Init and used for every rival lookup, both through BridgeDataList searches and
    /// through GetRivalData, so Init must run before any other method here.
    /// </summary>
    public RivalModeModel RivalModeModel;

    /// <summary>
    /// One cached end-of-frame yield, reused by the two scrolling loops every frame instead of
    /// allocating a new instruction per frame; the show coroutines still create their own.
    /// </summary>
    WaitForEndOfFrame EndOfFrameDelay = new WaitForEndOfFrame();

    public GameObject BridgeGroup;
    public GameObject BridgeMovingGroup;
    public GameObject HomeBtnGroup;

    /// <summary>
    /// Both sprite arrays are indexed by a rival's SpriteIndex, so each must be longer than the
    /// largest SpriteIndex in the model; the Unknow set is used for rivals beyond the player's
    /// current stage.
    /// </summary>
    public Sprite[] BridgeEnemySprites;
    public Sprite[] BridgeEnemyUnknowSprites;
    public Sprite FingerUpSprite;
    public Sprite FingerDownSprite;

    public Image BridgeBgImage;
    public Text EnemyNameText;
    public Text EnemyNumberText;
    public Image RightEnemyImage;
    public Image RightRightEnemyImage;
    public Image MiddleEnemyImage;
    public Image LeftEnemyImage;
    public Sprite BridgeEnemyLoseSprite;
    public Sprite BridgeEnemyWinSprite;
    public Sprite BridgeAllStaffsLoseSprite;

    public Image BridgeRetryBtnImage;
    public Image BridgeRetryBtnShadowImage;
    public Image MiddleEnemyLaughDialogImage;
    public Image MiddleEnemyLaughDialogTailImage;
    public Image ResumeBtnImage;
    public Image FingerImage;
    public Image HomeBtnBgImage;
    public Image HomeBtnShadowImage;
    public Image HomeImage;
    public Text MiddleEnemyLaughDialogText;
    public Text FirstChallengerInfoText;
    public Text PauseText;

    public GameObject RivalBridgeScrollRectGroup;
    public RectTransform RivalBridgeScrollContent;
    /// <summary>
    /// RivalBridgeImages and DefeatedImages are walked together by the same index, so
    /// DefeatedImages needs at least as many entries as RivalBridgeImages; slot 5 is addressed
    /// directly in several places, so the strip needs six or more slots.
    /// </summary>
    public Image[] RivalBridgeImages;
    public Image[] DefeatedImages;

    /// <summary>
    /// Set at the end of Init so that ResolutionAdjust is applied on the first Init only.
    /// </summary>
    bool isInit = false;
    /// <summary>
    /// Holds the id of the most recent looping "breath" tween; several methods overwrite it, and
    /// ChangeToNextChallenger and BridgeHide cancel whatever it holds at that moment.
    /// </summary>
    int middleEnemyImageBreathAnimId;
    int middleDialogBreathAnimId;
    /// <summary>
    /// Id of the background-music volume tween, so BridgeHide can cancel the lose-screen rise
    /// toward 1 before it starts its own fade down.
    /// </summary>
    int loseBGMId;
    /// <summary>
    /// Id of the retry button's press motion, cancelled on release so the down and up moves do not
    /// run at once.
    /// </summary>
    int BridgeRetryBtnClickAnimId;
    /// <summary>
    /// Written by MiddleEnemyAnim on each half of its bob and cancelled in BridgeHide's teardown.
    /// </summary>
    int middleEnemyImageAnimId;

    Scrollbar tmp;

    /// <summary>
    /// The last strip index a scrolling loop found within 500 units of the centre; when two slots
    /// qualify in one pass, the higher index is stored.
    /// </summary>
    private int curCenterRivalIndex = 0;
    /// <summary>
    /// Id of the snap tween from OnEndDrag, cancelled at the start of the next OnEndDrag so two
    /// snaps never pull the content at once.
    /// </summary>
    private int ScrolAnimId = 0;
    /// <summary>
    /// Strip slot currently centred: set to the current stage when the lose screen or pause opens,
    /// and to the nearest slot after each drag.
    /// </summary>
    private int centerIndex = 0;
    /// <summary>
    /// Number of slots between the centred slot and OutterStageOrder; for example stage 3 with slot
    /// 7 centred gives 4. It reads OutterStageOrder in both modes.
    /// </summary>
    public float ScrollCenterDiff => Mathf.Abs(TechMgr.Datastore.GameDb.OutterStageOrder - centerIndex);


    /// <summary>
    /// Fills the strip for the current mode and hides it. Every path through here ends with the
    /// strip group and this component's own object inactive.
    /// </summary>
    public void Init(RivalModeModel model)
    {
        RivalModeModel = model;

        // Slot i takes the rival whose StageOrder equals i, so BridgeDataList needs an entry for
        // each StageOrder from 0 to RivalBridgeImages.Length minus 1; a missing one makes Find
        // return null, which is then dereferenced.
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            for (int i = 0; i < RivalBridgeImages.Length; i++)
            {
                RivalBridgeImages[i].gameObject.SetActive(true);
                RivalBridgeImages[i].sprite = BridgeEnemySprites[RivalModeModel.BridgeDataList.Find(x => x.StageOrder == i).SpriteIndex];
                // Each defeated marker sits at its rival's DefeatedTextPos raised by 570 units,
                // and starts hidden until the lose screen or pause decides which stages are
                // beaten.
                DefeatedImages[i].rectTransform.localPosition = RivalModeModel.BridgeDataList.Find(x => x.StageOrder == i)
                    .DefeatedTextPos + new Vector3(0, 570, 0);
                DefeatedImages[i].gameObject.SetActive(false);
            }

            // RivalMode keeps a fixed size of 300 for its two-digit countdown; the tournament size
            // of 120 set below is later replaced by each rival's BackTextFontSize in SetUpBridge,
            // PauseAnim and the tournament scrolling loop.
            EnemyNumberText.fontSize = 300;
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            for (int i = 0; i < RivalBridgeImages.Length; i++)
            {
                // Only the first ExtraRivalCount slots are used in the tournament, and slot i maps
                // to StageOrder i + 10, so slot 2 shows StageOrder 12; the remaining slots are
                // switched off.
                if (i < TechMgr.Datastore.GameDb.ExtraRivalCount)
                {
                    RivalBridgeImages[i].gameObject.SetActive(true);
                    RivalBridgeImages[i].sprite = BridgeEnemySprites[RivalModeModel.BridgeDataList.Find(x => x.StageOrder == i + 10).SpriteIndex];
                    DefeatedImages[i].rectTransform.localPosition = RivalModeModel.BridgeDataList.Find(x => x.StageOrder == i + 10)
                        .DefeatedTextPos + new Vector3(0, 570, 0);
                    DefeatedImages[i].gameObject.SetActive(false);
                }
                else
                {
                    RivalBridgeImages[i].gameObject.SetActive(false);
                }
            }

            EnemyNumberText.fontSize = 120;
        }

        // Only screens with UIScaleFactor below 1 get the number-text rescale, and the isInit
        // check limits it to the first Init call.
        if (Singleton<GameMgr>.Instance.UIScaleFactor < 1 && !isInit)
        {
            ResolutionAdjust();
        }

        RivalBridgeScrollRectGroup.SetActive(false);
        this.gameObject.SetActive(false);
        isInit = true;
    }
    /// <summary>
    /// Shows the bridge between fights. It returns the taunt tail to the middle portrait, hides the
    /// bubble, waits one frame, resets the moving group, lays out the rivals through SetUpBridge,
    /// then fades everything in over fadeInTime and starts the middle portrait breathing.
    /// </summary>
    public IEnumerator BridgeShowUp(float fadeInTime, Color bgcolor, RivalModeModel.BridgeData middleRival, RivalModeModel.BridgeData leftRival = null,RivalModeModel.BridgeData rightRival = null)
    {
        BridgeGroup.SetActive(true);
        BridgeRetryBtnImage.gameObject.SetActive(false);
        RivalBridgeScrollRectGroup.SetActive(false);

        // BridgeShowUpWhenLose reparents the tail under a strip slot, so it is moved back under
        // the middle portrait before any position is written relative to it.
        MiddleEnemyLaughDialogTailImage.transform.SetParent(MiddleEnemyImage.transform);
        // The bubble stays disabled across the frame wait and is enabled again only after its
        // colours have been set fully transparent, so it cannot show at an old alpha.
        MiddleEnemyLaughDialogImage.enabled = false;
        MiddleEnemyLaughDialogTailImage.enabled = false;
        MiddleEnemyLaughDialogText.enabled = false;

        yield return new WaitForEndOfFrame();

        BridgeMovingGroup.transform.localPosition = new Vector3(0, 0, 0);
        MiddleEnemyLaughDialogImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogTailImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogText.color = OGGameUtil.HexToColor("16161600");

        SetUpBridge(middleRival, leftRival, rightRival);

        BridgeBgImage.color = bgcolor;
        // Overrides the number position SetUpBridge may have set, using the middle rival's own
        // NumberPos.
        EnemyNumberText.transform.localPosition = middleRival.NumberPos;

        MiddleEnemyLaughDialogImage.enabled = true;
        MiddleEnemyLaughDialogTailImage.enabled = true;
        MiddleEnemyLaughDialogText.enabled = true;

        // Images and name fade to full opacity, but the backdrop number only reaches 0.65 so it
        // stays partly see-through behind the portrait.
        LeanTween.alpha(BridgeBgImage.rectTransform, 1, fadeInTime);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 1, fadeInTime);
        LeanTween.textAlpha(EnemyNameText.rectTransform, 1, fadeInTime);
        LeanTween.textAlpha(EnemyNumberText.rectTransform, 0.65f, fadeInTime);
        LeanTween.alpha(RightRightEnemyImage.rectTransform, 1, fadeInTime);
        LeanTween.alpha(RightEnemyImage.rectTransform, 1, fadeInTime);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 1, fadeInTime);
        LeanTween.alpha(LeftEnemyImage.rectTransform, 1, fadeInTime);
        // The final tournament stage (order 5) shrinks the middle portrait to 0.8 and breathes it
        // to 0.85 × UIScaleFactor; every other stage breathes between its current height and 1.05
        // × UIScaleFactor. A loop count of -1 repeats until cancelled.
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode && TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
        {
            MiddleEnemyImage.rectTransform.localScale = Vector3.one * 0.8f;
            middleEnemyImageBreathAnimId = LeanTween.scaleY(MiddleEnemyImage.gameObject, 0.85f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setLoopPingPong(-1).id;
        }
        else
        {
            middleEnemyImageBreathAnimId = LeanTween.scaleY(MiddleEnemyImage.gameObject, 1.05f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setLoopPingPong(-1).id;
        }
    }
    /// <summary>
    /// Builds the lose screen. Timeline after the first frame: BGM rises over 3 s, the group slides
    /// in from the right over 0.3 s, the scrolling loop starts at 0.35 s, "YOU LOSE" shows over the
    /// current slot at 0.8 s, is swapped for dialogWord at 1.7 s and reappears at 2.2 s, the retry
    /// button arms after fadeInTime, and the finger hint starts after 2.2 s.
    /// </summary>
    public IEnumerator BridgeShowUpWhenLose(float fadeInTime, Color bgcolor, string dialogWord, RivalModeModel.BridgeData middleRival, RivalModeModel.BridgeData leftRival = null, RivalModeModel.BridgeData rightRival = null)
    {
        // centerIndex starts at OutterStageOrder in both modes, which is what MoveToCurRival and
        // ScrollCenterDiff measure from.
        centerIndex = TechMgr.Datastore.GameDb.OutterStageOrder;
        BridgeGroup.SetActive(true);
        RivalBridgeScrollRectGroup.SetActive(true);
        ResumeBtnImage.gameObject.SetActive(false);

        MiddleEnemyLaughDialogImage.enabled = false;
        MiddleEnemyLaughDialogTailImage.enabled = false;
        MiddleEnemyLaughDialogText.enabled = false;

        yield return new WaitForEndOfFrame();

        // Volume tweens from its current value up to 1 over 3 s; the id is kept so BridgeHide can
        // stop it.
        loseBGMId = LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, obj => { Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj); }, Singleton<GameMgr>.Instance.Audios.BGMVolume(), 1, 3).id;

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            // Setting the content's x to the negative of a slot's x puts that slot at the centre;
            // for a slot at x 1200 the content moves to -1200. The scrolling loop measures
            // distance as the sum of the two, which is then 0.
            RivalBridgeScrollContent.transform.localPosition = new Vector3(-RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].transform.localPosition.x, RivalBridgeScrollContent.localPosition.y, 0);
            for (int i = 0; i < RivalBridgeImages.Length; i++)
            {
                // During the slide-in only the current slot and its two neighbours are drawn; at
                // stage 4, slots 3, 4 and 5 stay. The others are re-enabled when the slide
                // finishes.
                if (i != TechMgr.Datastore.GameDb.OutterStageOrder && i != TechMgr.Datastore.GameDb.OutterStageOrder + 1 && i != TechMgr.Datastore.GameDb.OutterStageOrder - 1)
                {
                    RivalBridgeImages[i].enabled = false;
                    DefeatedImages[i].gameObject.SetActive(false);
                }
                RivalBridgeImages[i].color = new Color(1, 1, 1, 1);
                // Rivals after the current stage get the unknown sprite; the current one and those
                // before it get their normal sprite.
                if (i > TechMgr.Datastore.GameDb.OutterStageOrder)
                {
                    RivalBridgeImages[i].sprite = BridgeEnemyUnknowSprites[RivalModeModel.GetRivalData(i).SpriteIndex];
                }
                else
                {
                    RivalBridgeImages[i].sprite = BridgeEnemySprites[RivalModeModel.GetRivalData(i).SpriteIndex];
                }
            }
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            RivalBridgeScrollContent.transform.localPosition = new Vector3(-RivalBridgeImages[TechMgr.Datastore.GameDb.OGTournamentStageOrder].transform.localPosition.x, RivalBridgeScrollContent.localPosition.y, 0);
            for (int i = 0; i < RivalBridgeImages.Length; i++)
            {
                if (i != TechMgr.Datastore.GameDb.OGTournamentStageOrder && i != TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1 && i != TechMgr.Datastore.GameDb.OGTournamentStageOrder - 1)
                {
                    RivalBridgeImages[i].enabled = false;
                    DefeatedImages[i].gameObject.SetActive(false);
                }
                RivalBridgeImages[i].color = new Color(1, 1, 1, 1);
                if (i > TechMgr.Datastore.GameDb.OGTournamentStageOrder)
                {
                    // Tournament slot i reads rival 10 + i, matching the mapping Init used.
                    RivalBridgeImages[i].sprite = BridgeEnemyUnknowSprites[RivalModeModel.GetRivalData(10 + i).SpriteIndex];
                }
                else
                {
                    RivalBridgeImages[i].sprite = BridgeEnemySprites[RivalModeModel.GetRivalData(10 + i).SpriteIndex];
                }

                // Slot 5 is reset to its sprite's native size and shrunk to 85%; a native 1080 ×
                // 986 becomes 918 × 838.1, the same size the taunt step and PauseAnim write
                // explicitly.
                if (i == 5)
                {
                    RivalBridgeImages[5].SetNativeSize();
                    RivalBridgeImages[5].rectTransform.sizeDelta = RivalBridgeImages[5].rectTransform.sizeDelta * 0.85f;
                }
            }
        }

        // The 0.35 s name fade doubles as a timer; the scrolling loop is started by name on
        // completion so StopCoroutine with the same string can end it.
        LeanTween.textAlpha(EnemyNameText.rectTransform, 1, 0.35f).setOnComplete(() =>
        {
            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
            {
                StartCoroutine("ScrollingEffect");
            }
            else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
            {
                StartCoroutine("ScrollingEffect_Tournament");
            }
        });
        BridgeGroup.SetActive(true);
        BridgeRetryBtnImage.gameObject.SetActive(true);

        HomeBtnGroup.SetActive(true);
        HomeImage.color = Color.white;
        HomeBtnBgImage.color = OGGameUtil.HexToColor("161616FF");
        HomeBtnShadowImage.color = new Color(0, 0, 0, 0.25f);
        LeanTween.scale(HomeBtnGroup, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);

        BridgeBgImage.color = bgcolor;
        BridgeMovingGroup.transform.localPosition = new Vector3(0, 0, 0);

        MiddleEnemyImage.transform.localScale = new Vector3(1, 1, 1);

        var leftTmp = LeftEnemyImage.transform.localPosition;
        var midTmp = MiddleEnemyImage.transform.localPosition;
        var rightTmp = RightEnemyImage.transform.localPosition;
        // The whole group jumps 1700 units right and then slides back to 0 in 0.3 s.
        BridgeGroup.transform.localPosition = new Vector3(1700, 0, 0);
        LeanTween.alpha(BridgeBgImage.rectTransform, 1, 0.4f);
        LeanTween.alpha(BridgeRetryBtnImage.rectTransform, 1, 0.4f);
        LeanTween.alpha(BridgeRetryBtnShadowImage.rectTransform, 1, 0.4f);
        // Once the slide ends, every slot is drawn again and defeated markers appear for each
        // stage before the current one; the tournament loop stops at ExtraRivalCount.
        LeanTween.moveLocalX(BridgeGroup, 0, 0.3f).setOnComplete(() =>
        {
            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
            {
                for (int i = 0; i < RivalBridgeImages.Length; i++)
                {
                    RivalBridgeImages[i].enabled = true;
                    if (i < TechMgr.Datastore.GameDb.OutterStageOrder)
                    {
                        DefeatedImages[i].gameObject.SetActive(true);
                        DefeatedImages[i].color = new Color(1, 1, 1, 1);
                    }
                    else
                    {
                        DefeatedImages[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
            {
                for (int i = 0; i < TechMgr.Datastore.GameDb.ExtraRivalCount; i++)
                {
                    RivalBridgeImages[i].enabled = true;
                    if (i < TechMgr.Datastore.GameDb.OGTournamentStageOrder)
                    {
                        DefeatedImages[i].gameObject.SetActive(true);
                        DefeatedImages[i].color = new Color(1, 1, 1, 1);
                    }
                    else
                    {
                        DefeatedImages[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        );

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            // The tail is moved under the current slot so the positions set in the delayed steps
            // are relative to that portrait. SetParent keeps the world transform by default, which
            // changes localScale, so the scale is reset to 1 right after.
            MiddleEnemyLaughDialogTailImage.transform.SetParent(RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].transform);
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            MiddleEnemyLaughDialogTailImage.transform.SetParent(RivalBridgeImages[TechMgr.Datastore.GameDb.OGTournamentStageOrder].transform);
        }
        MiddleEnemyLaughDialogTailImage.rectTransform.localScale = Vector3.one;

        // At 0.8 s the bubble appears with "YOU LOSE" and the current slot switches to the win
        // sprite at native size.
        LeanTween.delayedCall(0.8f, () =>
        {
            #region DialogWindow Setup on Local Pos
            MiddleEnemyLaughDialogImage.enabled = true;
            MiddleEnemyLaughDialogTailImage.enabled = true;
            MiddleEnemyLaughDialogText.color = OGGameUtil.HexToColor("161616FF");
            MiddleEnemyLaughDialogText.enabled = true;
            // Tail sits at (175, 64) lifted by 603, giving (175, 667) above the slot.
            MiddleEnemyLaughDialogTailImage.transform.localPosition = new Vector3(175, 64, 0) + new Vector3(0, 603, 0);
            MiddleEnemyLaughDialogText.text = "YOU LOSE";

            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
            {
                RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].sprite = BridgeEnemyWinSprite;
                RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].SetNativeSize();
            }
            else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
            {
                RivalBridgeImages[TechMgr.Datastore.GameDb.OGTournamentStageOrder].sprite = BridgeEnemyWinSprite;
                RivalBridgeImages[TechMgr.Datastore.GameDb.OGTournamentStageOrder].SetNativeSize();
            }

            LeanTween.alpha(MiddleEnemyLaughDialogImage.rectTransform, 1, 0.15f);
            LeanTween.alpha(MiddleEnemyLaughDialogTailImage.rectTransform, 1, 0.15f);
            LeanTween.textAlpha(MiddleEnemyLaughDialogText.rectTransform, 1, 0.15f);
            #endregion

            #region HP Bar Charicter Scale Setup
            // The current slot hops 100 units up and back twice in 0.05 s steps, then its height
            // breathes between 1206 and 1266 at a fixed width of 901.
            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
            {
                LeanTween.moveLocalY(RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].gameObject,
                RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].transform.localPosition.y + 100, 0.05f).setLoopPingPong(2).setOnComplete(() =>
                 {
                     // This size tween is attached to MiddleEnemyImage's object although it
                     // resizes a strip slot, so BridgeHide's cancel on that object also stops it.
                     middleEnemyImageBreathAnimId = LeanTween.value(MiddleEnemyImage.gameObject, (obj =>
                     {
                         RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].rectTransform.sizeDelta = obj;
                     }), new Vector2(901, 1206), new Vector2(901, 1266), 0.5f).setLoopPingPong(-1).id;
                 });
            }
            else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
            {
                // The final tournament stage only hops here; its breathing is started in the 1.7 s
                // step once its normal sprite is back.
                if (TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
                {
                    LeanTween.moveLocalY(RivalBridgeImages[TechMgr.Datastore.GameDb.OGTournamentStageOrder].gameObject,
                RivalBridgeImages[TechMgr.Datastore.GameDb.OGTournamentStageOrder].transform.localPosition.y + 100, 0.05f).setLoopPingPong(2);
                }
                else
                {
                    LeanTween.moveLocalY(RivalBridgeImages[TechMgr.Datastore.GameDb.OGTournamentStageOrder].gameObject,
                RivalBridgeImages[TechMgr.Datastore.GameDb.OGTournamentStageOrder].transform.localPosition.y + 100, 0.05f).setLoopPingPong(2).setOnComplete(() =>
                {
                    middleEnemyImageBreathAnimId = LeanTween.value(MiddleEnemyImage.gameObject, (obj =>
                    {
                        RivalBridgeImages[TechMgr.Datastore.GameDb.OGTournamentStageOrder].rectTransform.sizeDelta = obj;
                    }), new Vector2(901, 1206), new Vector2(901, 1266), 0.5f).setLoopPingPong(-1).id;
                });
                }   
            }
            #endregion
        });

        // At 1.7 s the bubble fades out in 0.1 s; once faded, the slot gets middleRival's normal
        // sprite back, the tail moves to (96, 937) and the text becomes dialogWord, all while
        // invisible.
        LeanTween.delayedCall(1.7f, () =>
        {
            LeanTween.alpha(MiddleEnemyLaughDialogImage.rectTransform, 0, 0.1f);
            LeanTween.alpha(MiddleEnemyLaughDialogTailImage.rectTransform, 0, 0.1f);
            LeanTween.textAlpha(MiddleEnemyLaughDialogText.rectTransform, 0, 0.1f).setOnComplete(() =>
              {
                  if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
                  {
                      RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].sprite = BridgeEnemySprites[middleRival.SpriteIndex];
                  }
                  else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
                  {
                      RivalBridgeImages[TechMgr.Datastore.GameDb.OGTournamentStageOrder].sprite = BridgeEnemySprites[middleRival.SpriteIndex];
                      // Final tournament stage: size is pinned at 918 × 838.1 and its height
                      // breathes down to 788.8, about 49.3 units, every 0.5 s.
                      if (TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
                      {
                          RivalBridgeImages[TechMgr.Datastore.GameDb.OGTournamentStageOrder].rectTransform.sizeDelta = new Vector2(918, 838.1f);
                          middleEnemyImageBreathAnimId = LeanTween.value(MiddleEnemyImage.gameObject, (obj =>
                          {
                              RivalBridgeImages[TechMgr.Datastore.GameDb.OGTournamentStageOrder].rectTransform.sizeDelta = obj;
                          }), new Vector2(918, 838.1f), new Vector2(918, 788.8f), 0.5f).setLoopPingPong(-1).id;
                      }
                  }

                  MiddleEnemyLaughDialogTailImage.transform.localPosition = new Vector3(96, 937, 0);
                  MiddleEnemyLaughDialogText.text = dialogWord;
              });
        });

        // At 2.2 s the bubble, now holding dialogWord, fades back in.
        LeanTween.delayedCall(2.2f, () =>
        {
            LeanTween.alpha(MiddleEnemyLaughDialogImage.rectTransform, 1, 0.1f);
            LeanTween.alpha(MiddleEnemyLaughDialogTailImage.rectTransform, 1, 0.1f);
            LeanTween.textAlpha(MiddleEnemyLaughDialogText.rectTransform, 1, 0.1f);
        });

        // After fadeInTime the retry button fades in over another fadeInTime, the back action is
        // allowed and the scene is marked as the retry state.
        LeanTween.delayedCall(fadeInTime, () =>
        {
            LeanTween.alpha(BridgeRetryBtnImage.rectTransform, 1, fadeInTime);
            LeanTween.alpha(BridgeRetryBtnShadowImage.rectTransform, 1, fadeInTime);
            Singleton<GameMgr>.Instance.canBack = true;
            Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene_Retry);
        });

        // Waits until the last timed step has run before starting the finger hint by name, which
        // OnScrollRectValueChange stops the same way.
        yield return new WaitForSeconds(2.2f);
        StartCoroutine("ScrollFingerAnim");
    }
    /// <summary>
    /// Entry version of the bridge: no left neighbour is shown. The three portraits are pushed 500
    /// units right with the middle one at 0.65 scale, fade in over 0.1 s, then after 0.2 s slide
    /// back to their captured positions while the middle one scales to UIScaleFactor.
    /// </summary>
    public IEnumerator BridgeShowWhenEnterGame(Color bgcolor, RivalModeModel.BridgeData middleRival, RivalModeModel.BridgeData rightRival = null)
    {
        BridgeGroup.SetActive(true);
        BridgeRetryBtnImage.gameObject.SetActive(false);

        SetUpBridge(middleRival, null, rightRival);

        // Positions are captured before the 500-unit push, so the slide-back lands on the layout
        // SetUpBridge left.
        var leftTmp = LeftEnemyImage.transform.localPosition;
        var midTmp = MiddleEnemyImage.transform.localPosition;
        var rightTmp = RightEnemyImage.transform.localPosition;

        LeftEnemyImage.transform.localPosition = leftTmp + new Vector3(500, 0, 0);
        MiddleEnemyImage.transform.localPosition = midTmp + new Vector3(500, 0, 0);
        RightEnemyImage.transform.localPosition = rightTmp + new Vector3(500, 0, 0);
        MiddleEnemyImage.transform.localScale = Vector3.one * 0.65f;

        BridgeBgImage.color = bgcolor;
        BridgeMovingGroup.transform.localPosition = new Vector3(0, 0, 0);

        EnemyNumberText.transform.localPosition = middleRival.NumberPos;

        LeanTween.alpha(BridgeBgImage.rectTransform, 1, 0.1f);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 1, 0.1f);
        LeanTween.textAlpha(EnemyNameText.rectTransform, 1, 0.1f);

        LeanTween.alpha(RightRightEnemyImage.rectTransform, 1, 0.1f);
        LeanTween.alpha(RightEnemyImage.rectTransform, 1, 0.1f);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 1, 0.1f);
        LeanTween.alpha(LeftEnemyImage.rectTransform, 1, 0.1f);
        LeanTween.delayedCall(0.2f, () =>
        {
            LeanTween.textAlpha(EnemyNumberText.rectTransform, 0.65f, 0.28f);
            LeanTween.moveLocalX(LeftEnemyImage.gameObject, leftTmp.x, 0.35f);
            LeanTween.moveLocalX(MiddleEnemyImage.gameObject, midTmp.x, 0.35f).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocalX(RightEnemyImage.gameObject, rightTmp.x, 0.35f);
            // Scaling finishes in 0.1 s, well before the 0.35 s slide, so the middle portrait
            // reaches full size early in the move.
            LeanTween.scale(MiddleEnemyImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.1f);
        });

        yield return new WaitForEndOfFrame();

    }
    /// <summary>
    /// Tournament entry: same slide as BridgeShowWhenEnterGame, but only the background fades in
    /// first and the portraits are pushed and shown after a 0.8 s wait. The new bgcolor is assigned
    /// only after that wait, so the first fade uses the background's previous colour.
    /// </summary>
    public IEnumerator Tournament_BridgeShowWhenEnterGame(Color bgcolor, RivalModeModel.BridgeData middleRival, RivalModeModel.BridgeData rightRival = null)
    {
        BridgeGroup.SetActive(true);
        BridgeRetryBtnImage.gameObject.SetActive(false);

        SetUpBridge(middleRival, null, rightRival);

        var leftTmp = LeftEnemyImage.transform.localPosition;
        var midTmp = MiddleEnemyImage.transform.localPosition;
        var rightTmp = RightEnemyImage.transform.localPosition;

        LeanTween.alpha(BridgeBgImage.rectTransform, 1, 0.05f);

        yield return new WaitForSeconds(0.8f);

        LeftEnemyImage.transform.localPosition = leftTmp + new Vector3(500, 0, 0);
        MiddleEnemyImage.transform.localPosition = midTmp + new Vector3(500, 0, 0);
        RightEnemyImage.transform.localPosition = rightTmp + new Vector3(500, 0, 0);
        MiddleEnemyImage.transform.localScale = Vector3.one * 0.65f;

        BridgeBgImage.color = bgcolor;
        BridgeMovingGroup.transform.localPosition = new Vector3(0, 0, 0);

        EnemyNumberText.transform.localPosition = middleRival.NumberPos;

        LeanTween.alpha(MiddleEnemyImage.rectTransform, 1, 0.1f);
        LeanTween.textAlpha(EnemyNameText.rectTransform, 1, 0.1f);

        LeanTween.alpha(RightRightEnemyImage.rectTransform, 1, 0.1f);
        LeanTween.alpha(RightEnemyImage.rectTransform, 1, 0.1f);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 1, 0.1f);
        LeanTween.alpha(LeftEnemyImage.rectTransform, 1, 0.1f);
        LeanTween.delayedCall(0.2f, () =>
        {
            LeanTween.textAlpha(EnemyNumberText.rectTransform, 0.65f, 0.28f);
            LeanTween.moveLocalX(LeftEnemyImage.gameObject, leftTmp.x, 0.35f);
            LeanTween.moveLocalX(MiddleEnemyImage.gameObject, midTmp.x, 0.35f).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocalX(RightEnemyImage.gameObject, rightTmp.x, 0.35f);
            LeanTween.scale(MiddleEnemyImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.1f);
        });

        yield return null;

    }
    /// <summary>
    /// 設定當前掛橋階段資訊(boss名字/數字/怪物圖片)
    /// </summary>
    public void SetUpBridge(RivalModeModel.BridgeData middleRival, RivalModeModel.BridgeData leftRival = null,
        RivalModeModel.BridgeData rightRival = null)
    {
        // RivalMode: the left neighbour is hidden at stage 0 or when none is given, the right at
        // stage 9 or when none is given, and the far-right one from stage 8 on. Neighbours are
        // scaled to 0.4 × UIScaleFactor, and SetNativeSize changes only their size, not that
        // scale.
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            if (TechMgr.Datastore.GameDb.OutterStageOrder == 0 || leftRival == null)
            {
                LeftEnemyImage.enabled = false;
            }
            else
            {
                LeftEnemyImage.enabled = true;
                LeftEnemyImage.sprite = BridgeEnemySprites[leftRival.SpriteIndex];
                LeftEnemyImage.rectTransform.localScale = Vector3.one * 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor;
                LeftEnemyImage.SetNativeSize();
            }

            if (TechMgr.Datastore.GameDb.OutterStageOrder == 9 || rightRival == null)
            {
                RightEnemyImage.enabled = false;
            }
            else
            {
                RightEnemyImage.enabled = true;
                RightEnemyImage.sprite = BridgeEnemySprites[rightRival.SpriteIndex];
                RightEnemyImage.rectTransform.localScale = Vector3.one * 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor;
                RightEnemyImage.SetNativeSize();

            }

            if (TechMgr.Datastore.GameDb.OutterStageOrder > 7)
            {
                RightRightEnemyImage.enabled = false;
            }
            else
            {
                RightRightEnemyImage.enabled = true;
                // The far-right slot shows the unknown variant at the middle rival's SpriteIndex.
                RightRightEnemyImage.sprite = BridgeEnemyUnknowSprites[middleRival.SpriteIndex];
                RightRightEnemyImage.rectTransform.localScale = Vector3.one * 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor;
                RightRightEnemyImage.SetNativeSize();
            }
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            // Tournament: stage 5 counts as the last, so its right neighbour is hidden, and the
            // far-right slot disappears from stage 4 on.
            if (TechMgr.Datastore.GameDb.OGTournamentStageOrder == 0 || leftRival == null)
            {
                LeftEnemyImage.enabled = false;
            }
            else
            {
                LeftEnemyImage.enabled = true;
                LeftEnemyImage.sprite = BridgeEnemySprites[leftRival.SpriteIndex];
                LeftEnemyImage.rectTransform.localScale = Vector3.one * 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor;
                LeftEnemyImage.SetNativeSize();
            }

            if (TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5 || rightRival == null)
            {
                RightEnemyImage.enabled = false;
            }
            else
            {
                RightEnemyImage.enabled = true;
                RightEnemyImage.sprite = BridgeEnemySprites[rightRival.SpriteIndex];
                RightEnemyImage.rectTransform.localScale = Vector3.one * 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor;
                RightEnemyImage.SetNativeSize();

            }

            if (TechMgr.Datastore.GameDb.OGTournamentStageOrder > 3)
            {
                RightRightEnemyImage.enabled = false;
            }
            else
            {
                RightRightEnemyImage.enabled = true;
                RightRightEnemyImage.sprite = BridgeEnemyUnknowSprites[middleRival.SpriteIndex];
                RightRightEnemyImage.rectTransform.localScale = Vector3.one * 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor;
                RightRightEnemyImage.SetNativeSize();
            }
        }

        // The middle portrait is scaled to UIScaleFactor and sized to its sprite.
        MiddleEnemyImage.sprite = BridgeEnemySprites[middleRival.SpriteIndex];
        MiddleEnemyImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        MiddleEnemyImage.SetNativeSize();

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            // RivalMode number counts down as 10 minus the stage, padded to two digits: stage 3
            // gives 7, shown as "07"; stage 0 gives 10, which is not below 10 and shows as "10".
            if (10 - TechMgr.Datastore.GameDb.OutterStageOrder < 10)
            {
                EnemyNumberText.text = "0" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder);
            }
            else
            {
                EnemyNumberText.text = string.Empty + (10 - TechMgr.Datastore.GameDb.OutterStageOrder);
            }
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            // Tournament number text, font size and position all come from the current stage's
            // record at 10 + stage.
            EnemyNumberText.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).BackTextInMenu;
            EnemyNumberText.fontSize = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).BackTextFontSize;
            EnemyNumberText.rectTransform.localPosition = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).NumberPos;
        }

        EnemyNameText.text = middleRival.EnemyName;
    }
    /// <summary>
    /// 玩家失敗時，boss換成笑圖
    /// </summary>
    public void ChangeMiddleEnemyToLoseSprite(RivalModeModel.BridgeData middleRival)
    {
        // The final tournament stage swaps to its group lose sprite at native size; every other
        // case uses the shared lose sprite and keeps the current size.
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode && TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
        {
            MiddleEnemyImage.sprite = BridgeAllStaffsLoseSprite;
            MiddleEnemyImage.SetNativeSize();
        }
        else
        {
            MiddleEnemyImage.sprite = BridgeEnemyLoseSprite;
        }
        // The portrait dips 30 units and returns once in 0.07 s steps.
        LeanTween.moveLocalY(MiddleEnemyImage.gameObject, MiddleEnemyImage.transform.localPosition.y - 30, 0.07f).setLoopPingPong(1);

        MiddleEnemyLaughDialogText.text = middleRival.WordsWhenLose;
        // Tail goes to (96, -19) lifted by 603, giving (96, 584).
        MiddleEnemyLaughDialogTailImage.transform.localPosition = new Vector3(96, -19, 0) + new Vector3(0, 603, 0);

        // The bubble's enabled state is not touched here; it relies on BridgeShowUp having enabled
        // the parts, and only their alpha is raised after 0.3 s.
        LeanTween.delayedCall(0.3f, () =>
        {
            LeanTween.alpha(MiddleEnemyLaughDialogImage.rectTransform, 1, 0.1f);
            LeanTween.alpha(MiddleEnemyLaughDialogTailImage.rectTransform, 1, 0.1f);
            LeanTween.textAlpha(MiddleEnemyLaughDialogText.rectTransform, 1, 0.1f);
        });
    }
    /// <summary>
    /// 提示下一個挑戰者名字，並切換中間boss圖片
    /// </summary>
    public void ChangeToNextChallenger(int middleRivalNumber, RivalModeModel.BridgeData nextRival)
    {
        // Hides the bubble at once, fades name and number out in 0.08 s, swaps their contents
        // while invisible, slides the moving group 587 units left, shrinks the middle portrait to
        // 0.4 and grows the right one to 1, and fades the labels back at 0.2 s.
        MiddleEnemyLaughDialogImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogTailImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogText.color = new Color(0, 0, 0, 0);

        LeanTween.textAlpha(EnemyNumberText.rectTransform, 0, 0.08f);
        LeanTween.textAlpha(EnemyNameText.rectTransform, 0, 0.08f).setOnComplete(() =>
          {
              EnemyNameText.text = nextRival.EnemyName;
              EnemyNumberText.transform.localPosition = nextRival.NumberPos;
              if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
              {
                  // middleRivalNumber is the rival just shown, so the next number is 10 -
                  // middleRivalNumber - 1; with 3 that gives 6, shown as "06".
                  if (10 - middleRivalNumber - 1 < 10)
                  {
                      EnemyNumberText.text = "0" + (10 - middleRivalNumber - 1);
                  }
                  else
                  {
                      EnemyNumberText.text = string.Empty + (10 - middleRivalNumber - 1);
                  }
              }
              else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
              {
                  EnemyNumberText.text = nextRival.BackTextInMenu;
                  EnemyNumberText.fontSize = nextRival.BackTextFontSize;
              }
          });

        // Stops the old breath before the right portrait becomes the new centre; the id is then
        // reused for the right portrait's breath.
        LeanTween.cancel(middleEnemyImageBreathAnimId);
        LeanTween.cancel(middleDialogBreathAnimId);

        LeanTween.moveLocalX(BridgeMovingGroup.gameObject, -587, 0.3f).setEase(LeanTweenType.easeOutBack)
            .setOnComplete(() =>
            {
                middleEnemyImageBreathAnimId = LeanTween.scaleY(RightEnemyImage.gameObject, 1.05f, 0.5f).setLoopPingPong(-1).id;
            });

        // These target scales are fixed values, not multiplied by UIScaleFactor as in SetUpBridge.
        LeanTween.scale(MiddleEnemyImage.gameObject, new Vector3(0.4f, 0.4f, 0.4f), 0.16f);
        LeanTween.scale(RightEnemyImage.gameObject, new Vector3(1, 1, 1), 0.16f);

        LeanTween.delayedCall(0.2f, () =>
        {
            LeanTween.textAlpha(EnemyNameText.rectTransform, 1, 0.08f);
            LeanTween.textAlpha(EnemyNumberText.rectTransform, 0.65f, 0.08f);
        });
    }
    /// <summary>
    /// Scrolls the strip back to the current stage if a drag left it elsewhere, taking 0.15 s per
    /// slot of distance: from slot 7 to stage 3 takes 0.6 s. The distance always uses
    /// OutterStageOrder.
    /// </summary>
    public void MoveToCurRival()
    {
        float dis = Mathf.Abs(TechMgr.Datastore.GameDb.OutterStageOrder - centerIndex);
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            if (centerIndex != TechMgr.Datastore.GameDb.OutterStageOrder)
            {
                LeanTween.moveLocalX(RivalBridgeScrollContent.gameObject, -RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].rectTransform.localPosition.x, dis * 0.15f).setEase(LeanTweenType.easeInOutSine);
            }
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            if (centerIndex != TechMgr.Datastore.GameDb.OGTournamentStageOrder)
            {
                LeanTween.moveLocalX(RivalBridgeScrollContent.gameObject, -RivalBridgeImages[TechMgr.Datastore.GameDb.OGTournamentStageOrder].rectTransform.localPosition.x, dis * 0.15f).setEase(LeanTweenType.easeInOutSine);
            }
        }

    }
    /// <summary>
    /// Fades every part of the bridge out in 0.25 s and turns the BGM down to 0.15 over 2.5 s. When
    /// the left portrait's fade ends it stops the coroutines, cancels the breaths, resets positions
    /// and scales, hides the bubble and home button, and deactivates the group. The settings touch
    /// panel is disabled for the whole hide.
    /// </summary>
    public void BridgeHide()
    {
        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
        LeanTween.cancel(MiddleEnemyImage.gameObject);
        LeanTween.cancel(MiddleEnemyLaughDialogImage.gameObject);
        LeanTween.cancel(MiddleEnemyLaughDialogTailImage.gameObject);
        LeanTween.cancel(MiddleEnemyLaughDialogText.gameObject);
        // Stops the looping size tween PauseAnim attaches to slot 5's object.
        LeanTween.cancel(RivalBridgeImages[5].gameObject);
        // Cancels the lose-screen volume rise first so it cannot keep pushing toward 1 while the
        // new fade pulls down.
        LeanTween.cancel(loseBGMId);
        for (int i = 0; i < RivalBridgeImages.Length; i++)
        {
            LeanTween.alpha(RivalBridgeImages[i].rectTransform, 0, 0.25f);
            LeanTween.alpha(DefeatedImages[i].rectTransform, 0, 0.25f);
        }

        loseBGMId = LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, obj => { Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj); }, Singleton<GameMgr>.Instance.Audios.BGMVolume(), 0.15f, 2.5f).id;

        LeanTween.alpha(ResumeBtnImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(BridgeBgImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 0, 0.25f);

        LeanTween.alpha(HomeBtnBgImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(HomeBtnShadowImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(HomeImage.rectTransform, 0, 0.25f);
        LeanTween.textAlpha(EnemyNameText.rectTransform, 0, 0.25f);
        LeanTween.textAlpha(EnemyNameText.rectTransform, 0, 0.25f);

        LeanTween.alpha(RightEnemyImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(RightRightEnemyImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(MiddleEnemyImage.rectTransform, 0, 0.25f);

        LeanTween.alpha(BridgeRetryBtnImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(BridgeRetryBtnShadowImage.rectTransform, 0, 0.25f);

        LeanTween.rotateZ(MiddleEnemyLaughDialogImage.gameObject, 0, 0.25f);
        LeanTween.alpha(MiddleEnemyLaughDialogImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(MiddleEnemyLaughDialogTailImage.rectTransform, 0, 0.25f);
        LeanTween.textAlpha(MiddleEnemyLaughDialogText.rectTransform, 0, 0.25f);
        LeanTween.textAlpha(EnemyNumberText.rectTransform, 0, 0.25f);
        // All fades share the 0.25 s length, so this one's completion serves as the point where
        // everything is invisible and the teardown can run.
        LeanTween.alpha(LeftEnemyImage.rectTransform, 0, 0.25f)
                 .setOnComplete(() =>
                 {
                     StopCoroutine("MiddleEnemyAnim");
                     StopCoroutine("ScrollingEffect");
                     StopCoroutine("ScrollingEffect_Tournament");

                     LeanTween.cancel(middleEnemyImageAnimId);
                     // y = -152 is the lower end of MiddleEnemyAnim's bob, so the portrait is left
                     // at its resting height.
                     MiddleEnemyImage.transform.localPosition = new Vector3(MiddleEnemyImage.transform.localPosition.x, -152, 0);
                     BridgeGroup.transform.localPosition = new Vector3(0, 0, 0);
                     MiddleEnemyImage.transform.localScale = Vector3.one;
                     LeanTween.cancel(middleEnemyImageBreathAnimId);
                     LeanTween.cancel(middleDialogBreathAnimId);
                     MiddleEnemyLaughDialogImage.color = new Color(1, 1, 1, 0);
                     MiddleEnemyLaughDialogText.color = new Color(1, 1, 1, 0);
                     MiddleEnemyLaughDialogTailImage.color = new Color(1, 1, 1, 0);
                     MiddleEnemyLaughDialogImage.enabled = false;
                     MiddleEnemyLaughDialogText.enabled = false;
                     MiddleEnemyLaughDialogTailImage.enabled = false;
                     Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = true;
                     HomeBtnGroup.SetActive(false);
                     ResumeBtnImage.gameObject.SetActive(false);
                     BridgeGroup.SetActive(false);

                 });
    }
    /// <summary>
    /// Stops all tweens on the middle portrait and places the tail at (112, 300).
    /// </summary>
    public void BridgeAnimTest()
    {
        LeanTween.cancel(MiddleEnemyImage.gameObject);
        MiddleEnemyLaughDialogTailImage.transform.localPosition = new Vector3(112, 300, 0);
    }
    /// <summary>
    /// Press: hides the shadow and moves the button down to -824 × UIScaleFactor in 0.05 s.
    /// </summary>
    public void BridgeTryAgainBtnDown()
    {
        BridgeRetryBtnShadowImage.enabled = false;
        BridgeRetryBtnClickAnimId = LeanTween.moveLocalY(BridgeRetryBtnImage.gameObject, -824 * Singleton<GameMgr>.Instance.UIScaleFactor, 0.05f).id;
    }
    /// <summary>
    /// Release moves the button back up to -805 × UIScaleFactor, 19 scaled units above the pressed
    /// spot; with a factor of 0.9 that is -724.5 against -741.6. The shadow returns only after the
    /// move ends.
    /// </summary>
    public void BridgeTryAgainBtnUp()
    {
        LeanTween.cancel(BridgeRetryBtnClickAnimId);
        LeanTween.moveLocalY(BridgeRetryBtnImage.gameObject, -805 * Singleton<GameMgr>.Instance.UIScaleFactor, 0.05f).setOnComplete(() =>
         {
             BridgeRetryBtnShadowImage.enabled = true;
         });
    }
    /// <summary>
    /// Bobs the middle portrait between y -130 and -152, 0.5 s each way, until stopped by name;
    /// each half's tween id is kept for BridgeHide.
    /// </summary>
    IEnumerator MiddleEnemyAnim()
    {
        while (true)
        {
            middleEnemyImageAnimId = LeanTween.moveLocalY(MiddleEnemyImage.gameObject, -130, 0.5f).setEase(LeanTweenType.easeOutSine).id;
            yield return new WaitForSeconds(0.5f);
            middleEnemyImageAnimId = LeanTween.moveLocalY(MiddleEnemyImage.gameObject, -152, 0.5f).setEase(LeanTweenType.easeOutSine).id;
            yield return new WaitForSeconds(0.5f);
        }
    }
    /// <summary>
    /// 每次返回主目录时,需把此场景component里的值清空,以防有任何动画
    /// </summary>
    public void ResetOnLeaveScene()
    {
        // Stops every coroutine started on this component, including the scrolling loops, the
        // finger hint and PauseAnim, before values are reset.
        StopAllCoroutines();
        EnemyNameText.color = OGGameUtil.HexToColor("16161600");
        RightEnemyImage.color = new Color(1, 1, 1, 0);
        RightRightEnemyImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyImage.color = new Color(1, 1, 1, 0);
        BridgeRetryBtnImage.color = new Color(1, 1, 1, 0);
        BridgeRetryBtnShadowImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogTailImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogText.color = new Color(1, 1, 1, 0);
        EnemyNumberText.color = new Color(1, 1, 1, 0);
        // The home button is restored to its visible colours, while the other parts are set
        // transparent so the next show only has to fade them in.
        HomeBtnShadowImage.color = new Color(0, 0, 0, 0.25f);
        HomeBtnBgImage.color = OGGameUtil.HexToColor("161616FF");
        HomeImage.color = new Color(1, 1, 1, 1);
        // The resume button is left at zero scale and not clickable; PauseAnim restores both.
        ResumeBtnImage.rectTransform.localScale = Vector3.zero;
        ResumeBtnImage.raycastTarget = false;
        MiddleEnemyImage.transform.localPosition = new Vector3(MiddleEnemyImage.transform.localPosition.x, -152, 0);
        BridgeGroup.transform.localPosition = new Vector3(0, 0, 0);
        MiddleEnemyImage.transform.localScale = Vector3.one;
        MiddleEnemyLaughDialogImage.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogText.color = new Color(1, 1, 1, 0);
        MiddleEnemyLaughDialogTailImage.color = new Color(1, 1, 1, 0);
        HomeBtnGroup.SetActive(false);
        BridgeGroup.SetActive(false);
    }
    /// <summary>
    /// Loops a drag hint: each 2.7 s cycle shows the finger open at (400, -235), presses after 0.5
    /// s, slides to x 131 over 0.6 s after another 0.2 s, fades out after 1 s, and waits 1 s. Any
    /// scroll movement ends it through OnScrollRectValueChange.
    /// </summary>
    IEnumerator ScrollFingerAnim()
    {
        if (!TechMgr.Datastore.GameDb.IsBridgeScrolledByUser)
        {
            StopCoroutine("ScrollFingerAnim");
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(0.5f);
        FingerImage.gameObject.SetActive(true);
        while (true)
        {
            FingerImage.sprite = FingerUpSprite;
            FingerImage.rectTransform.localPosition = new Vector3(400, -235, 0);
            LeanTween.alpha(FingerImage.rectTransform, 1, 0.2f);
            yield return new WaitForSeconds(0.5f);
            FingerImage.sprite = FingerDownSprite;
            yield return new WaitForSeconds(0.2f);
            LeanTween.moveLocalX(FingerImage.gameObject, 131, 0.6f);
            yield return new WaitForSeconds(1f);
            LeanTween.alpha(FingerImage.rectTransform, 0, 0.3f);
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Each frame, gives every slot a size and height based on its distance from the centre, and
    /// fills the labels from the slot within range. Within 500 units, scale goes from 1 to 0.4 of
    /// UIScaleFactor and y from -214 to -161; at 250 that is 0.7 × UIScaleFactor and y -187.5.
    /// Slots farther away rest at 0.4 and -161.
    /// </summary>
    public IEnumerator ScrollingEffect()
    {
        var zeroVector = Vector3.one;
        float tmpDist = 0;
        while (true)
        {
            for (int i = 0; i < RivalBridgeImages.Length; i++)
            {
                tmpDist = Mathf.Abs(RivalBridgeImages[i].transform.localPosition.x + RivalBridgeScrollContent.transform.localPosition.x);
                if (tmpDist < 500)
                {
                    RivalBridgeImages[i].transform.localScale =
                        Mathf.Lerp(1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor, tmpDist / 500) * zeroVector;

                    RivalBridgeImages[i].transform.localPosition = new Vector3(RivalBridgeImages[i].transform.localPosition.x,
                        Mathf.Lerp(-214, -161, tmpDist / 500), 0);

                    // The labels fade over the first 250 units; Lerp clamps its factor, so from
                    // 250 to 500 the slot grows but the text stays invisible.
                    EnemyNameText.color = new Color(0.086f, 0.086f, 0.086f, Mathf.Lerp(1, 0, tmpDist / 250));
                    EnemyNumberText.color = new Color(1, 1, 1, Mathf.Lerp(0.65f, 0, tmpDist / 250));

                    EnemyNumberText.transform.localPosition = RivalModeModel.GetRivalData(i).NumberPos * Singleton<GameMgr>.Instance.UIScaleFactor;
                    // Slot 0 shows "10"; any other slot shows "0" followed by 10 minus its index,
                    // so slot 3 shows "07".
                    if (i == 0)
                    {
                        EnemyNumberText.text = "10";
                    }
                    else
                    {
                        EnemyNumberText.text = "0" + (10 - i);
                    }
                    // Names of rivals beyond the current stage stay hidden as "???".
                    if (i > TechMgr.Datastore.GameDb.OutterStageOrder)
                    {
                        EnemyNameText.text = "???";
                    }
                    else
                    {
                        EnemyNameText.text = RivalModeModel.GetRivalData(i).EnemyName;
                    }

                    // Only the current stage's slot drives the bubble, so the taunt fades as that
                    // slot is scrolled away.
                    if (i == TechMgr.Datastore.GameDb.OutterStageOrder)
                    {
                        MiddleEnemyLaughDialogText.color = new Color(0.086f, 0.086f, 0.086f, Mathf.Lerp(1, 0, tmpDist / 250));
                        MiddleEnemyLaughDialogImage.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, tmpDist / 250));
                        MiddleEnemyLaughDialogTailImage.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, tmpDist / 250));
                    }
                    // Each slot in range overwrites the labels in index order, so if two are
                    // within 500 units, the higher index's text wins.
                    curCenterRivalIndex = i;
                }
                else
                {
                    RivalBridgeImages[i].transform.localScale = zeroVector * 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor;
                    RivalBridgeImages[i].transform.localPosition = new Vector3(RivalBridgeImages[i].transform.localPosition.x, -161, 0);

                }
            }
            yield return EndOfFrameDelay;
        }
    }
    /// <summary>
    /// Tournament twin of ScrollingEffect: same distance, scale and height rules, but it covers
    /// only ExtraRivalCount slots and takes font size, position and text for the number from rival
    /// 10 + i.
    /// </summary>
    public IEnumerator ScrollingEffect_Tournament()
    {
        var zeroVector = Vector3.one;
        float tmpDist = 0;
        while (true)
        {
            for (int i = 0; i < TechMgr.Datastore.GameDb.ExtraRivalCount; i++)
            {
                tmpDist = Mathf.Abs(RivalBridgeImages[i].transform.localPosition.x + RivalBridgeScrollContent.transform.localPosition.x);
                if (tmpDist < 500)
                {
                    RivalBridgeImages[i].transform.localScale =
                        Mathf.Lerp(1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor, tmpDist / 500) * zeroVector;

                    RivalBridgeImages[i].transform.localPosition = new Vector3(RivalBridgeImages[i].transform.localPosition.x,
                        Mathf.Lerp(-214, -161, tmpDist / 500), 0);

                    EnemyNameText.color = new Color(0.086f, 0.086f, 0.086f, Mathf.Lerp(1, 0, tmpDist / 250));
                    EnemyNumberText.color = new Color(1, 1, 1, Mathf.Lerp(0.65f, 0, tmpDist / 250));

                    EnemyNumberText.fontSize = RivalModeModel.GetRivalData(10 + i).BackTextFontSize;
                    EnemyNumberText.transform.localPosition = RivalModeModel.GetRivalData(10 + i).NumberPos * Singleton<GameMgr>.Instance.UIScaleFactor;
                    EnemyNumberText.text = RivalModeModel.GetRivalData(10 + i).BackTextInMenu;

                    if (i > TechMgr.Datastore.GameDb.OGTournamentStageOrder)
                    {
                        EnemyNameText.text = "???";
                    }
                    else
                    {
                        EnemyNameText.text = RivalModeModel.GetRivalData(10 + i).EnemyName;
                    }

                    if (i == TechMgr.Datastore.GameDb.OGTournamentStageOrder)
                    {
                        MiddleEnemyLaughDialogText.color = new Color(0.086f, 0.086f, 0.086f, Mathf.Lerp(1, 0, tmpDist / 250));
                        MiddleEnemyLaughDialogImage.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, tmpDist / 250));
                        MiddleEnemyLaughDialogTailImage.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, tmpDist / 250));
                    }
                    curCenterRivalIndex = i;
                }
                else
                {
                    RivalBridgeImages[i].transform.localScale = zeroVector * 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor;
                    RivalBridgeImages[i].transform.localPosition = new Vector3(RivalBridgeImages[i].transform.localPosition.x, -161, 0);

                }
            }
            yield return EndOfFrameDelay;
        }
    }
    /// <summary>
    /// Snaps the strip to the slot nearest the centre. Starting from slot 0, it keeps the smallest
    /// |slot x + content x|; the strict comparison keeps the lower index on ties. With content at
    /// -1000 and slots at 0, 600 and 1200, the distances are 1000, 400 and 200, so slot 2 is chosen
    /// and the content eases to -1200 in 0.2 s.
    /// </summary>
    public void OnEndDrag()
    {
        LeanTween.cancel(ScrolAnimId);
        float centerPos = Mathf.Abs(RivalBridgeImages[0].transform.localPosition.x + RivalBridgeScrollContent.transform.localPosition.x);
        // centerIndex stays 0 if the game is in neither mode.
        centerIndex = 0;
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            for (int i = 0; i < RivalBridgeImages.Length; i++)
            {
                if (centerPos > Mathf.Abs(RivalBridgeImages[i].transform.localPosition.x
                    + RivalBridgeScrollContent.transform.localPosition.x))
                {
                    centerIndex = i;
                    centerPos = Mathf.Abs(RivalBridgeImages[i].transform.localPosition.x
                    + RivalBridgeScrollContent.transform.localPosition.x);
                }
            }
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            for (int i = 0; i < TechMgr.Datastore.GameDb.ExtraRivalCount; i++)
            {
                if (centerPos > Mathf.Abs(RivalBridgeImages[i].transform.localPosition.x
                    + RivalBridgeScrollContent.transform.localPosition.x))
                {
                    centerIndex = i;
                    centerPos = Mathf.Abs(RivalBridgeImages[i].transform.localPosition.x
                      + RivalBridgeScrollContent.transform.localPosition.x);
                }
            }
        }

        ScrolAnimId = LeanTween.moveLocalX(RivalBridgeScrollContent.gameObject, -RivalBridgeImages[centerIndex].transform.localPosition.x
            , 0.2f).setEase(LeanTweenType.easeOutBack).id;

    }
    /// <summary>
    /// Pausing stops the scrolling loops and starts PauseAnim by name; resuming stops all three,
    /// hides the pause text and runs BridgeHide.
    /// </summary>
    public void Pause(bool pause)
    {
        if (pause)
        {
            StopCoroutine("ScrollingEffect");
            StopCoroutine("ScrollingEffect_Tournament");
            StartCoroutine("PauseAnim");
        }
        else
        {
            StopCoroutine("ScrollingEffect");
            StopCoroutine("ScrollingEffect_Tournament");
            StopCoroutine("PauseAnim");
            PauseText.enabled = false;
            BridgeHide();
        }
    }
    /// <summary>
    /// Any movement of the strip ends the finger hint and hides the finger.
    /// </summary>
    public void OnScrollRectValueChange()
    {
        StopCoroutine("ScrollFingerAnim");
        FingerImage.gameObject.SetActive(false);
    }
    /// <summary>
    /// Builds the pause overlay in steps. It centres the strip on the current stage with
    /// transparent slots and fills the labels, then staggers the fade-ins of pause text, number,
    /// slots and markers, then name. The scrolling loop starts after that, then the home and resume
    /// buttons pop in, and resume becomes clickable after 0.5 s.
    /// </summary>
    IEnumerator PauseAnim()
    {
        // Drops the resume button's looping pulse from an earlier pause before it is scaled again.
        LeanTween.cancel(ResumeBtnImage.gameObject);

        yield return new WaitForEndOfFrame();

        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
        centerIndex = TechMgr.Datastore.GameDb.OutterStageOrder;
        BridgeGroup.SetActive(true);
        RivalBridgeScrollRectGroup.SetActive(true);
        ResumeBtnImage.gameObject.SetActive(true);
        BridgeRetryBtnImage.gameObject.SetActive(false);

        HomeBtnGroup.gameObject.SetActive(true);

        // Keeps the background's colour but sets its alpha to 0.95.
        BridgeBgImage.color = new Color(BridgeBgImage.color.r, BridgeBgImage.color.g, BridgeBgImage.color.b, 0.95f);
        FingerImage.enabled = false;


        MiddleEnemyLaughDialogImage.enabled = false;
        MiddleEnemyLaughDialogTailImage.enabled = false;
        MiddleEnemyLaughDialogText.enabled = false;

        HomeBtnShadowImage.color = new Color(0, 0, 0, 0.25f);
        HomeBtnBgImage.color = OGGameUtil.HexToColor("161616FF");
        HomeImage.color = Color.white;
        HomeBtnGroup.transform.localScale = Vector3.zero;
        ResumeBtnImage.rectTransform.localScale = Vector3.zero;

        EnemyNameText.color = OGGameUtil.HexToColor("16161600");
        PauseText.color = OGGameUtil.HexToColor("16161600");

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            // Same countdown as the scrolling loop: stage 0 shows "10", stage 4 shows "06".
            if (TechMgr.Datastore.GameDb.OutterStageOrder == 0)
            {
                EnemyNumberText.text = "10";
            }
            else
            {
                EnemyNumberText.text = "0" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder);
            }
            EnemyNumberText.rectTransform.localPosition = RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).NumberPos * Singleton<GameMgr>.Instance.UIScaleFactor;
            EnemyNameText.text = RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;

            EnemyNumberText.fontSize = RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).BackTextFontSize;
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            EnemyNumberText.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).BackTextInMenu;
            EnemyNumberText.rectTransform.localPosition = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).NumberPos * Singleton<GameMgr>.Instance.UIScaleFactor;
            EnemyNameText.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).EnemyName;
            EnemyNumberText.fontSize = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).BackTextFontSize;
        }
        EnemyNumberText.color = OGGameUtil.HexToColor("FFFFFF00");

        ResumeBtnImage.color = new Color(1, 1, 1, 1);
        PauseText.enabled = true;

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            RivalBridgeScrollContent.transform.localPosition = new Vector3(-RivalBridgeImages[TechMgr.Datastore.GameDb.OutterStageOrder].transform.localPosition.x, RivalBridgeScrollContent.localPosition.y, 0);
            for (int i = 0; i < RivalBridgeImages.Length; i++)
            {
                // As on the lose screen, only the current slot and its neighbours are drawn at
                // first; the others are enabled again when the slots fade in.
                if (i != TechMgr.Datastore.GameDb.OutterStageOrder && i != TechMgr.Datastore.GameDb.OutterStageOrder + 1 && i != TechMgr.Datastore.GameDb.OutterStageOrder - 1)
                {
                    RivalBridgeImages[i].enabled = false;
                    DefeatedImages[i].gameObject.SetActive(false);
                }
                RivalBridgeImages[i].color = new Color(1, 1, 1, 0);
                if (i > TechMgr.Datastore.GameDb.OutterStageOrder)
                {
                    RivalBridgeImages[i].sprite = BridgeEnemyUnknowSprites[RivalModeModel.GetRivalData(i).SpriteIndex];
                }
                else
                {
                    RivalBridgeImages[i].sprite = BridgeEnemySprites[RivalModeModel.GetRivalData(i).SpriteIndex];
                }
            }
            // RivalMode slot 5 is pinned at 901 × 1206, the smaller end of the lose-screen
            // breathing size.
            RivalBridgeImages[5].SetNativeSize();
            RivalBridgeImages[5].rectTransform.sizeDelta = new Vector2(901, 1206);
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            RivalBridgeScrollContent.transform.localPosition = new Vector3(-RivalBridgeImages[TechMgr.Datastore.GameDb.OGTournamentStageOrder].transform.localPosition.x, RivalBridgeScrollContent.localPosition.y, 0);
            for (int i = 0; i < TechMgr.Datastore.GameDb.ExtraRivalCount; i++)
            {
                RivalBridgeImages[i].color = new Color(1, 1, 1, 0);
                if (i > TechMgr.Datastore.GameDb.OGTournamentStageOrder)
                {
                    RivalBridgeImages[i].sprite = BridgeEnemyUnknowSprites[RivalModeModel.GetRivalData(10 + i).SpriteIndex];
                }
                else
                {
                    RivalBridgeImages[i].sprite = BridgeEnemySprites[RivalModeModel.GetRivalData(10 + i).SpriteIndex];
                }
            }
            RivalBridgeImages[5].SetNativeSize();
            // 1080 × 986 at 85% gives 918 × 838.1, the size the looping tween below starts from.
            RivalBridgeImages[5].rectTransform.sizeDelta = new Vector2(1080, 986) * 0.85f;

            if (TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
            {
                // When slot 5 is the current stage its height breathes from 838.1 to 788.8 every
                // 0.7 s; the tween is attached to slot 5's own object so BridgeHide can cancel it
                // there.
                LeanTween.value(RivalBridgeImages[5].gameObject, (obj =>
                {
                    RivalBridgeImages[5].rectTransform.sizeDelta = obj;
                }), new Vector2(918, 838.1f), new Vector2(918, 788.8f), 0.7f).setLoopPingPong(-1);
            }
        }

        yield return new WaitForEndOfFrame();

        LeanTween.textAlpha(PauseText.rectTransform, 1, 0.35f);

        yield return new WaitForSeconds(0.08f);

        LeanTween.textAlpha(EnemyNumberText.rectTransform, 0.65f, 0.35f);
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            for (int i = 0; i < RivalBridgeImages.Length; i++)
            {
                // These are the values the scrolling loop gives at distance 0 (full scale, y -214)
                // and beyond 500 (0.4, y -161), so nothing jumps when that loop takes over.
                if (i != TechMgr.Datastore.GameDb.OutterStageOrder)
                {
                    RivalBridgeImages[i].transform.localScale = Vector3.one * 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor;
                    RivalBridgeImages[i].transform.localPosition = new Vector3(RivalBridgeImages[i].transform.localPosition.x, -161, 0);
                }
                else
                {
                    RivalBridgeImages[i].transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
                    RivalBridgeImages[i].transform.localPosition = new Vector3(RivalBridgeImages[i].transform.localPosition.x, -214, 0);
                }

                RivalBridgeImages[i].enabled = true;
                LeanTween.alpha(RivalBridgeImages[i].rectTransform, 1, 0.35f);
                
                if (i < TechMgr.Datastore.GameDb.OutterStageOrder)
                {
                   
                    DefeatedImages[i].color = new Color(1, 1, 1, 1);
                    DefeatedImages[i].gameObject.SetActive(true);
                }
                else
                {
                    DefeatedImages[i].gameObject.SetActive(false);
                }
            }
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            for (int i = 0; i < TechMgr.Datastore.GameDb.ExtraRivalCount; i++)
            {
                if (i != TechMgr.Datastore.GameDb.OGTournamentStageOrder)
                {
                    RivalBridgeImages[i].transform.localScale = Vector3.one * 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor;
                    RivalBridgeImages[i].transform.localPosition = new Vector3(RivalBridgeImages[i].transform.localPosition.x, -161, 0);
                }
                else
                {
                    RivalBridgeImages[i].transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
                    RivalBridgeImages[i].transform.localPosition = new Vector3(RivalBridgeImages[i].transform.localPosition.x, -214, 0);
                }

                RivalBridgeImages[i].enabled = true;
                LeanTween.alpha(RivalBridgeImages[i].rectTransform, 1, 0.35f);
              

                if (i < TechMgr.Datastore.GameDb.OGTournamentStageOrder)
                {
                    DefeatedImages[i].color = new Color(1, 1, 1, 1);
                    DefeatedImages[i].gameObject.SetActive(true);
                }
                else
                {
                    DefeatedImages[i].gameObject.SetActive(false);
                }

            }
        }

        yield return new WaitForSeconds(0.08f);

        // The scrolling loop writes the name colour every frame, so it is started only after this
        // fade completes to avoid overriding the fade.
        LeanTween.textAlpha(EnemyNameText.rectTransform, 1, 0.35f).setOnComplete(() =>
        {
            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
            {
                StartCoroutine("ScrollingEffect");
            }
            else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
            {
                StartCoroutine("ScrollingEffect_Tournament");
            }
        });

        yield return new WaitForSeconds(0.1f);

        // The home button pops in after 0.1 s, and the resume button 0.05 s later; once full size
        // it pulses to 1.05 × UIScaleFactor every second until cancelled.
        LeanTween.scale(HomeBtnGroup, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);

        yield return new WaitForSeconds(0.05f);

        LeanTween.scale(ResumeBtnImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic)
             .setOnComplete(() =>
             {
                 LeanTween.scale(ResumeBtnImage.gameObject, Vector3.one * 1.05f * Singleton<GameMgr>.Instance.UIScaleFactor, 1).setEase(LeanTweenType.easeInSine).setLoopPingPong(-1);
             });

        // Resume becomes clickable only after its 0.5 s pop has had time to finish.
        yield return new WaitForSeconds(0.5f);
        ResumeBtnImage.raycastTarget = true;
        BridgeRetryBtnImage.enabled = true;
        BridgeRetryBtnImage.color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Scales the number text to 1.27 × UIScaleFactor; a factor of 0.8 gives 1.016.
    /// </summary>
    public void ResolutionAdjust()
    {
        EnemyNumberText.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor * 1.27f;
    }

}
