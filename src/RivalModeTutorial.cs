/*
 * Runs the rival-mode tutorial as one long scripted coroutine, then hands over to the normal game.
 * Init stores the core, bridge, model and scene, scales the UI and starts TutorialStart.
 * TutorialStart steps the ball trail sprites through BTCore frame by frame. It waits on flags that
 * the left and right button handlers set (IsHitBack and the pass flags), loops the three-ball
 * little mission until every ball is returned, and plays the crowd and dialog intro. It then waits
 * for IsKnowTheRuleClick, resets scene state, saves the pass flag and destroys itself. Opening the
 * skip alert sets IsSkipAlertShow, which pauses TutorialStart at its checkpoints; confirming stops
 * TutorialStart by name and runs SkipAnim, which plays the same ending.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RivalModeTutorial : MonoBehaviour
{

    public GameObject TutorialGroup;
    public GameObject Tutorial_BottomBarGroup;
    public GameObject Tutorial_TopBarGroup;
    public GameObject People10Line1Group;
    public GameObject People10Line2Group;
    public GameObject People10Line3Group;
    public GameObject People10Line4Group;

    public Image Tutorial_LeftFingerImage;
    public Image Tutorial_RightFingerImage;
    public Image Tutorial_FingerImageTmp;
    public Text Tutorial_GreatText;
    public Text Tutorial_LittleMissionText;
    public Text Tutorial_TryAgainText;

    public Sprite FingerUpSprite;
    public Sprite FingerDownSprite;
    public Sprite Tutorial_HitRightInstructionSprite;
    public Image Tutorial_InstructionImage;
    public Image Tutorial_RightBtnImage;
    public Image Tutorial_LeftBtnImage;
    public Shadow Tutorial_LeftBtnShadow;
    public Shadow Tutorial_RightBtnShadow;
    public Image Tutorial_GoLeftPanel;
    public Image Tutorial_GoRightPanel;

    public Image People25HiDialogImage;
    public Image People25PingPongKingImage;
    public Image People25GoalDialogImage;
    public Image People25ReadyDialogImage;

    public Image ImReadyImage;
    public Image ImReadyShadowImage;

    private Core BTCore;
    private RivalModeBridge Bridge;
    private RivalModeModel RivalModeModel;
    private RivalModeScene Scene;
    private bool isInit = false;

    public bool Tutorial_IsManASwing = false;
    public bool Tutorial_IsPlayerAtLeft = true; // if true, Player is at Left, vice versa
    public bool Tutorial_IsBallFromLeft = true; // if true, Ball comes from Left side, vice versa
    public bool Tutorial_IsDidntSwing = true;
    /// <summary>
    /// Set by a delayed call 0.1 s after the first instruction slides in; a left press before then
    /// does not set Tutorial_FirstTutorialPass.
    /// </summary>
    public bool Tutorial_FirstTutorialStart = false; // To Check if First Tutorial part is started
    /// <summary>
    /// Polled once per frame by TutorialStart; set only by Tutorial_HitLeft while
    /// Tutorial_FirstTutorialStart is true.
    /// </summary>
    public bool Tutorial_FirstTutorialPass = false;
    /// <summary>
    /// Right-button counterpart of Tutorial_FirstTutorialStart, raised 0.1 s after the right-hit
    /// instruction appears.
    /// </summary>
    public bool Tutorial_SecondTutorialStart = false;
    public bool Tutorial_SecondTutorialPass = false;
    public bool Tutorial_LittleMissionStart = false;
    public bool Tutorial_LittleMissionPass = false;
    public bool Tutorial_LittleMission1Pass = false;
    public bool Tutorial_LittleMission2Pass = false;
    public bool Tutorial_LittleMission3Pass = false;
    public bool Tutorial_LittleMission4Pass = false;
    public bool Tutorial_LittleMission5Pass = false;
    public bool Tutorial_IsHitBack = false;
    public bool Tutorial_IsEnableHit = false;
    public bool Tutorial_IsTooLateToHitRange = false;
    public bool Tutorial_IsTooEarlyToHitRange = false;
    public bool Tutorial_IsTooEarlyToHit = false;
    public bool Tutorial_IsTooLateToHit = false;
    public bool Tutorial_IsHitWrongSide = false;
    public bool IsBringItOnClick;
    /// <summary>
    /// Set by a hit handler when a press lands while BTCore.IsAbleToHitBack is true and
    /// BTCore.ManAHitPos matches the pressed side; the mission loop clears it before each incoming
    /// ball so an earlier press can't count.
    /// </summary>
    public bool IsHitBack;
    /// <summary>
    /// Raised on the last frame of a lose sequence in the mission loop; it makes the remaining
    /// rallies of that attempt get skipped, and it is cleared again before the next attempt.
    /// </summary>
    public bool IsLittleMissionLose = false;
    /// <summary>
    /// Set only at the end of TutorialEndAnim, so the coroutines waiting on it resume after the
    /// whole exit animation has played.
    /// </summary>
    public bool IsKnowTheRuleClick = false;
    /// <summary>
    /// While true, TutorialStart and its checkpoints spin one frame at a time; a stage that is
    /// already animating still finishes before the pause takes hold.
    /// </summary>
    public bool IsSkipAlertShow = false;
    /// <summary>
    /// Set once the skip is confirmed; after that Tutorial_OnSkipBtnClick returns at once and the
    /// alert can't be reopened.
    /// </summary>
    public bool IsTutorialSkip = false;

    public int Tutorial_RemainGoal = 1;
    /// <summary>
    /// Indexes 0, 1 and 2 are used directly by the mission loop and the reset loop, so this needs
    /// at least three entries.
    /// </summary>
    public Image[] Tutorial_RemainBallImage;
    public Image[] Tutorial_RemainBallCoverImage;

    [Header("Skip Group")]

    public GameObject SkipGroup;
    public GameObject SkipTutorialAlertGroup;
    public Text SkipText;
    public Image SkipArrowImage1;
    public Image SkipArrowImage2;
    public Image SkipAlertBGImage;
    public Text SkipAlert1Text;
    public Text SkipAlert2_1Text;
    public Text SkipAlert2_2Text;
    public Text SkipAlert2_3Text;
    public Image SkipAlertYesBtn;
    public Image SkipAlertNoBtn;
    public Image SkipAlertOKBtn;
    public Text SkipAlertYesText;
    public Text SkipAlertNoText;
    public Text SkipAlertOKText;
    public Image SkipMenuImage;
    public Image SkipHowToPlayImage;
    public Image SkipAlertArrow1Image;
    public Image SkipAlertArrow2Image;

    [Header("Goal Group")]

    public Text Goal1Text;
    public Text Goal2Text;
    public Text Goal3Text;
    public Text Goal4Text;

    public Image BringItOnBtnImage;

    WaitForSeconds TutorialBallTrailFrameInterval = new WaitForSeconds(0.06f);
    WaitForSeconds TutorialBallTrailFrameIntervalSlow = new WaitForSeconds(0.072f);
    /// <summary>
    /// A single instance serves every poll loop, so waiting one frame allocates nothing new.
    /// </summary>
    WaitForEndOfFrame TutotrialWaitEndOfFrameDelay = new WaitForEndOfFrame();
    /// <summary>
    /// Must run before anything else here touches BTCore, Bridge, RivalModeModel or Scene.
    /// StartCoroutine runs TutorialStart up to its first yield immediately, so the bars start
    /// moving before isInit is set.
    /// </summary>
    public void Init(Core core, RivalModeBridge bridge, RivalModeModel model, RivalModeScene scene)
    {
        this.BTCore = core;
        this.Bridge = bridge;
        this.RivalModeModel = model;
        this.Scene = scene;

        // Scales positions in place, so it has to run before the tweens below read or animate
        // those objects.
        ResolutionAdjust();
        // The coroutine is started by name because Tutorial_OnSkipAlert2_OKBtnClick stops it with
        // StopCoroutine("TutorialStart"), and Unity only stops string-started coroutines that way.
        StartCoroutine("TutorialStart");

        isInit = true;
    }

    public IEnumerator TutorialStart()
    {
        LeanTween.moveLocalY(Tutorial_BottomBarGroup.gameObject, -1155, 0.8f).setEase(LeanTweenType.easeOutBack);
        // The buttons follow the bars 0.1 s later, so they land on the bottom bar rather than with
        // it.
        LeanTween.delayedCall(0.1f, () =>
        {
            LeanTween.moveLocalY(Tutorial_RightBtnImage.gameObject, -732, 0.8f).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocalY(Tutorial_LeftBtnImage.gameObject, -732, 0.8f).setEase(LeanTweenType.easeOutBack);
        });
        LeanTween.moveLocalY(Tutorial_TopBarGroup.gameObject, 1155, 0.8f).setEase(LeanTweenType.easeOutBack);
        // Waits for the 0.8 s bar tweens to finish before the skip prompt fades in.
        yield return new WaitForSeconds(0.8f);
        LeanTween.alpha(SkipArrowImage1.rectTransform, 1, 0.2f);
        LeanTween.alpha(SkipArrowImage2.rectTransform, 1, 0.2f);
        LeanTween.textAlpha(SkipText.rectTransform, 1, 0.2f);
        yield return new WaitForSeconds(0.8f);
        // First pause checkpoint for the skip alert. Each later checkpoint of the same form sits
        // between animation stages, never inside a frame loop.
        while (IsSkipAlertShow)
        {
            yield return TutotrialWaitEndOfFrameDelay;
        }
        Tutorial_RemainGoal = 3;
        TechMgr.Datastore.GameDb.isTutorialStart = true;

        // Man B's toss animation runs as its own coroutine; the 0.2 s wait lets it start before
        // the toss trail is drawn.
        StartCoroutine(BTCore.ManBTossBallAnim());
        yield return new WaitForSeconds(0.2f);

        while (IsSkipAlertShow)
        {
            yield return TutotrialWaitEndOfFrameDelay;
        }

        // BallTrailImageTmp and BallTrailSequenceTmp are the shared "current trail" slots in
        // BTCore. Pointing them at the toss image and frames makes the loop below play the toss;
        // with N frames it lasts N × 0.04 s.
        BTCore.BallTrailImageTmp = BTCore.TossBallTrailImage;
        BTCore.BallTrailImageTmp.color = Color.black;
        BTCore.BallTrailSequenceTmp = BTCore.TossBallTrialSequence;
        BTCore.BallTrailImageTmp.enabled = true;
        for (int i = 0; i < BTCore.BallTrailSequenceTmp.Length; i++)
        {
            BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[i];
            yield return new WaitForSeconds(0.04f);
        }

        while (IsSkipAlertShow)
        {
            yield return TutotrialWaitEndOfFrameDelay;
        }

        // ChangeTrailImage and ChangeSequence are always called as a pair with the same name, so
        // the visible image and the frames stepped through stay matched.
        StartCoroutine(BTCore.ManBSwing());
        BTCore.ChangeTrailImage("FirstBallTrail Image");
        BTCore.ChangeSequence("FirstBallTrail Image");
        // Places the table-hit marker at negative x, over the side that the left button (A1)
        // covers.
        BTCore.HitOnTableNotificationImage.rectTransform.localPosition = new Vector3(-103.6f, -37.2f, 0);
        for (int i = 0; i < BTCore.BallTrailSequenceTmp.Length; i++)
        {
            BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[i];

            // Opening the hit window enables BTCore.IsAbleToHitBack, which Tutorial_HitLeft and
            // Tutorial_HitRight check before counting a press as a hit.
            if (i == BTCore.hitBackStartFrame)
            {
                BTCore.IsAbleToHitBack = true;
                BTCore.HitOnTableNotificationImage.enabled = true;
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongEnemy);
            }
            // Stops three frames before the hit window would close, leaving the ball frozen with
            // IsAbleToHitBack still true so the learner has unlimited time; with hitBackEndFrame
            // 20 the ball stays on frame 17.
            if (i == BTCore.hitBackEndFrame - 3)
            {
                break;
            }
            if (i == BTCore.hitBackEndFrame)
            {
                BTCore.IsAbleToHitBack = false;
            }
            yield return new WaitForSeconds(0.023f);
        }

        while (IsSkipAlertShow)
        {
            yield return TutotrialWaitEndOfFrameDelay;
        }

        // Shows the left-hit instruction; the target x is scaled by UIScaleFactor to match the
        // scaling set in ResolutionAdjust.
        LeanTween.alpha(Tutorial_InstructionImage.rectTransform, 1, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalX(Tutorial_InstructionImage.gameObject, 129.9f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic);

        LeanTween.delayedCall(0.1f, () =>
        {
            Tutorial_FirstTutorialStart = true;
        });
        // Started by name like TutorialStart; Tutorial_ShowTutorialFinger only yields one frame
        // and ends.
        StartCoroutine("Tutorial_ShowTutorialFinger");

        // Only Tutorial_HitLeft ends this wait, by setting Tutorial_FirstTutorialPass.
        while (!Tutorial_FirstTutorialPass)
        {
            yield return TutotrialWaitEndOfFrameDelay;
        }
        // Cancels the elastic slide-in first, so the slide-out is not overridden by a tween still
        // in progress.
        LeanTween.cancel(Tutorial_InstructionImage.gameObject);
        LeanTween.moveLocalX(Tutorial_InstructionImage.gameObject, -1238, 0.4f).setEase(LeanTweenType.easeInBack);

        // The returned ball travels to Man B; his swing starts when the trail reaches
        // touchManBTableFrame, so it lines up with the ball arriving.
        BTCore.ChangeTrailImage("To-A1-B1 Image");
        BTCore.ChangeSequence("To-A1-B1 Image");
        BTCore.HitOnTableNotificationImage.enabled = false;
        for (int i = 0; i < BTCore.BallTrailSequenceTmp.Length; i++)
        {
            BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[i];
            if (i == BTCore.touchManBTableFrame)
            {
                StartCoroutine(BTCore.ManBSwing());
            }
            yield return new WaitForSeconds(0.023f);
        }

        while (IsSkipAlertShow)
        {
            yield return TutotrialWaitEndOfFrameDelay;
        }

        BTCore.ChangeTrailImage("From-B1-A2 Image");
        BTCore.ChangeSequence("From-B1-A2 Image");
        // From here only a right press counts as a hit, because the hit handlers compare
        // BTCore.ManAHitPos with the side pressed.
        BTCore.ManAHitPos = "A2";
        BTCore.HitOnTableNotificationImage.rectTransform.localPosition = new Vector3(102.8f, -37.2f, 0);
        for (int i = 0; i < BTCore.BallTrailSequenceTmp.Length; i++)
        {
            BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[i];

            if (i == BTCore.hitBackStartFrame)
            {
                BTCore.IsAbleToHitBack = true;
                BTCore.HitOnTableNotificationImage.enabled = true;
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongEnemy);
            }
            // Frozen seven frames before the window closes, for the same unlimited-time reason as
            // the first lesson.
            if (i == BTCore.hitBackEndFrame - 7)
            {
                break;
            }
            yield return new WaitForSeconds(0.023f);
        }

        while (IsSkipAlertShow)
        {
            yield return TutotrialWaitEndOfFrameDelay;
        }
        // The skip button is hidden from this point on; its group is deactivated once the fade
        // ends, so skipping is no longer offered.
        SkipBtnHide();
        // The same instruction image is reused with the right-hit sprite and slid back in from its
        // off-screen position.
        Tutorial_InstructionImage.sprite = Tutorial_HitRightInstructionSprite;
        LeanTween.cancel(Tutorial_InstructionImage.gameObject);
        LeanTween.moveLocalX(Tutorial_InstructionImage.gameObject, 129.9f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.4f).setEase(LeanTweenType.easeOutElastic);
        LeanTween.delayedCall(0.1f, () =>
        {
            Tutorial_SecondTutorialStart = true;
        });

        // Only Tutorial_HitRight ends this wait, by setting Tutorial_SecondTutorialPass.
        while (!Tutorial_SecondTutorialPass)
        {
            yield return TutotrialWaitEndOfFrameDelay;
        }

        LeanTween.cancel(Tutorial_InstructionImage.gameObject);
        LeanTween.moveLocalX(Tutorial_InstructionImage.gameObject, -1238, 0.5f).setEase(LeanTweenType.easeInBack);
        BTCore.ChangeTrailImage("To-A2-B1 Image");
        BTCore.ChangeSequence("To-A2-B1 Image");
        BTCore.HitOnTableNotificationImage.enabled = false;
        for (int i = 0; i < BTCore.BallTrailSequenceTmp.Length; i++)
        {
            BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[i];
            if (i == BTCore.touchManBTableFrame)
            {
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongEnemy);
            }
            // Breaking on the last frame skips the trailing wait, so the next sequence starts with
            // no gap.
            if (i == BTCore.BallTrailSequenceTmp.Length - 1)
            {
                break;
            }
            yield return new WaitForSeconds(0.023f);
        }

        // Man B misses the return, which ends the guided part of the tutorial.
        BTCore.ChangeTrailImage("Lose-A2-B1 Image");
        BTCore.ChangeSequence("Lose-A2-B1 Image");
        for (int i = 0; i < BTCore.BallTrailSequenceTmp.Length; i++)
        {
            BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[i];
            if (i == BTCore.BallTrailSequenceTmp.Length - 1)
            {
                break;
            }
            yield return new WaitForSeconds(0.023f);
        }
        TechMgr.Datastore.GameDb.Tutorial_IsFirstPartPass = true;
        yield return new WaitForSeconds(0.8f);

        // Man B slides off to the right and fades while the mission text is prepared.
        LeanTween.moveLocalX(BTCore.ManBImage.gameObject, 1800, 0.5f).setEase(LeanTweenType.easeInBack);
        LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.5f);
        yield return new WaitForSeconds(0.4f);

        while (IsSkipAlertShow)
        {
            yield return TutotrialWaitEndOfFrameDelay;
        }

        yield return new WaitForSeconds(0.4f);
        // The mission text slides in and fades out on its own 3.5 s after it starts.
        LeanTween.moveLocalX(Tutorial_LittleMissionText.gameObject, 146, 0.5f).setEase(LeanTweenType.easeOutElastic);
        LeanTween.textAlpha(Tutorial_LittleMissionText.rectTransform, 1, 0.5f);
        LeanTween.delayedCall(3.5f, () => { LeanTween.textAlpha(Tutorial_LittleMissionText.rectTransform, 0, 0.5f); });
        yield return new WaitForSeconds(1f);

        for (int cnt = 0; cnt < Tutorial_RemainBallImage.Length; cnt++)
        {
            Tutorial_RemainBallImage[cnt].enabled = true;
            // Each ball icon pops to 1.5× and back once; the 0.1 s wait staggers the pops across
            // the row.
            LeanTween.scale(Tutorial_RemainBallImage[cnt].gameObject, Vector3.one * 1.5f, 0.25f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            yield return new WaitForSeconds(0.1f);
        }

        // Man B comes back 0.8 s later, and the stale trail image is hidden at the same moment.
        LeanTween.delayedCall(0.8f, () =>
        {
            LeanTween.moveLocalX(BTCore.ManBImage.gameObject, 543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutSine);
            LeanTween.alpha(BTCore.ManBImage.rectTransform, 1f, 0.5f).setEase(LeanTweenType.easeOutSine);
            BTCore.BallTrailImageTmp.enabled = false;
        });

        yield return new WaitForSeconds(2f);

        // Each pass of this loop is one attempt at three returns in a row. A miss ends the attempt
        // and resets the icons, after which the loop runs again; it is left through the break in
        // the else branch once all three returns succeed.
        while (!Tutorial_LittleMissionPass)
        {
            //Man B Ball Toss Anim
            StartCoroutine(BTCore.ManBTossBallAnim());
            yield return new WaitForSeconds(0.2f);
            BTCore.BallTrailImageTmp = BTCore.TossBallTrailImage;
            BTCore.BallTrailImageTmp.color = Color.black;
            BTCore.BallTrailSequenceTmp = BTCore.TossBallTrialSequence;
            BTCore.BallTrailImageTmp.enabled = true;

            for (int i = 0; i < BTCore.BallTrailSequenceTmp.Length; i++)
            {
                BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[i];
                yield return new WaitForSeconds(0.04f);
            }

            StartCoroutine(BTCore.ManBSwing());
            BTCore.ChangeTrailImage("FirstBallTrail Image");
            BTCore.ChangeSequence("FirstBallTrail Image");
            // Clears any earlier press so that only a hit inside this rally's window counts.
            IsHitBack = false;
            Debug.Log(BTCore.hitBackStartFrame);
            Debug.Log(BTCore.hitBackEndFrame);
            BTCore.ManAHitPos = "A1";
            BTCore.HitOnTableNotificationImage.rectTransform.localPosition = new Vector3(-103.6f, -37.2f, 0);
            // Unlike the guided lessons, the ball is not frozen here. At 0.038 s per frame, a
            // window from frame 10 to frame 20 gives the player about 0.38 s to press left.
            for (int i = 0; i < BTCore.BallTrailSequenceTmp.Length; i++)
            {
                BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[i];

                if (i == BTCore.hitBackStartFrame)
                {
                    Debug.Log("Start");
                    BTCore.IsAbleToHitBack = true;
                    BTCore.HitOnTableNotificationImage.enabled = true;
                }
                // Only the image is switched to the lose trail two frames early; the lose frames
                // start at hitBackEndFrame, if no hit came in.
                if (i == BTCore.hitBackEndFrame - 2)
                {
                    BTCore.ChangeTrailImage("Lose-B1-A1 Image");
                }
                // A registered hit ends this rally at once and moves on to the next return below.
                if (IsHitBack)
                {
                    break;
                }
                // Window closed without a hit: the lose sequence plays through, and
                // IsLittleMissionLose is raised on its final frame.
                if (i == BTCore.hitBackEndFrame)
                {
                    BTCore.IsAbleToHitBack = false;
                    if (!IsHitBack)
                    {
                        BTCore.ChangeSequence("Lose-B1-A1 Image");
                        TechMgr.Datastore.GameDb.Tutorial_RetryCount++;
                        for (int j = 0; j < BTCore.BallTrailSequenceTmp.Length; j++)
                        {
                            BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[j];
                            if (j == BTCore.BallTrailSequenceTmp.Length - 1)
                            {
                                IsLittleMissionLose = true;
                                break;
                            }
                            yield return new WaitForSeconds(0.03f);
                        }
                    }
                }
                if (IsLittleMissionLose)
                {
                    break;
                }
                yield return new WaitForSeconds(0.038f);
            }
            // First return made: ball icon 0 turns white and pulses to mark it, and the ball goes
            // back to Man B.
            if (!IsLittleMissionLose)
            {
                LeanTween.scale(Tutorial_RemainBallImage[0].gameObject, Vector3.one * 2f, 0.2f).setLoopPingPong(1).setEase(LeanTweenType.easeOutSine);
                Tutorial_RemainBallImage[0].color = Color.white;
                BTCore.ChangeTrailImage("To-A1-B1 Image");
                BTCore.ChangeSequence("To-A1-B1 Image");
                for (int i = 0; i < BTCore.BallTrailSequenceTmp.Length; i++)
                {
                    BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[i];
                    // Man B's swing is started three frames after the table-touch frame, so it
                    // matches this slower 0.029 s frame rate.
                    if (i == BTCore.touchManBTableFrame + 3)
                    {
                        StartCoroutine(BTCore.ManBSwing());
                    }
                    yield return new WaitForSeconds(0.029f);
                }
                BTCore.ChangeTrailImage("From-B1-A2 Image");
                BTCore.ChangeSequence("From-B1-A2 Image");
                IsHitBack = false;
                // The second ball comes to A2, so only a right press counts for this rally.
                BTCore.ManAHitPos = "A2";
                BTCore.HitOnTableNotificationImage.rectTransform.localPosition = new Vector3(102.8f, -37.2f, 0);
                for (int i = 0; i < BTCore.BallTrailSequenceTmp.Length; i++)
                {
                    BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[i];

                    if (i == BTCore.hitBackStartFrame)
                    {
                        BTCore.IsAbleToHitBack = true;
                        BTCore.HitOnTableNotificationImage.enabled = true;
                    }
                    if (i == BTCore.hitBackEndFrame - 2)
                    {
                        BTCore.ChangeTrailImage("Lose-B1-A2 Image");
                    }
                    if (IsHitBack)
                    {
                        break;
                    }
                    if (i == BTCore.hitBackEndFrame)
                    {
                        BTCore.IsAbleToHitBack = false;
                        BTCore.ChangeSequence("Lose-B1-A2 Image");
                        TechMgr.Datastore.GameDb.Tutorial_RetryCount++;
                        for (int j = 0; j < BTCore.BallTrailSequenceTmp.Length; j++)
                        {
                            BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[j];
                            if (j == BTCore.BallTrailSequenceTmp.Length - 1)
                            {
                                IsLittleMissionLose = true;
                                break;
                            }
                            yield return new WaitForSeconds(0.026f);
                        }
                    }
                    if (IsLittleMissionLose)
                    {
                        break;
                    }
                    yield return new WaitForSeconds(0.04f);
                }
            }
            // Second return made: icon 1 is marked and the third ball comes to A1.
            if (!IsLittleMissionLose)
            {
                LeanTween.scale(Tutorial_RemainBallImage[1].gameObject, Vector3.one * 2f, 0.2f).setLoopPingPong(1).setEase(LeanTweenType.easeOutSine);
                Tutorial_RemainBallImage[1].color = Color.white;
                BTCore.ChangeTrailImage("To-A2-B1 Image");
                BTCore.ChangeSequence("To-A2-B1 Image");
                for (int i = 0; i < BTCore.BallTrailSequenceTmp.Length; i++)
                {
                    BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[i];
                    if (i == BTCore.touchManBTableFrame + 2)
                    {
                        StartCoroutine(BTCore.ManBSwing());
                    }
                    yield return new WaitForSeconds(0.029f);
                }
                BTCore.ChangeTrailImage("From-B1-A1 Image");
                BTCore.ChangeSequence("From-B1-A1 Image");
                IsHitBack = false;
                BTCore.ManAHitPos = "A1";
                BTCore.HitOnTableNotificationImage.rectTransform.localPosition = new Vector3(-103.6f, -37.2f, 0);
                for (int i = 0; i < BTCore.BallTrailSequenceTmp.Length; i++)
                {
                    BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[i];

                    if (i == BTCore.hitBackStartFrame)
                    {
                        BTCore.IsAbleToHitBack = true;
                        BTCore.HitOnTableNotificationImage.enabled = true;
                    }
                    if (i == BTCore.hitBackEndFrame - 2)
                    {
                        BTCore.ChangeTrailImage("Lose-B1-A1 Image");
                    }
                    if (IsHitBack)
                    {
                        break;
                    }
                    if (i == BTCore.hitBackEndFrame)
                    {
                        BTCore.IsAbleToHitBack = false;
                        BTCore.ChangeSequence("Lose-B1-A1 Image");
                        TechMgr.Datastore.GameDb.Tutorial_RetryCount++;
                        for (int j = 0; j < BTCore.BallTrailSequenceTmp.Length; j++)
                        {
                            BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[j];
                            if (j == BTCore.BallTrailSequenceTmp.Length - 1)
                            {
                                IsLittleMissionLose = true;
                                break;
                            }
                            yield return new WaitForSeconds(0.026f);
                        }
                    }
                    if (IsLittleMissionLose)
                    {
                        break;
                    }
                    yield return new WaitForSeconds(0.04f);
                }
            }
            // Third return made: icon 2 is marked, and after reaching Man B the ball plays the
            // Lose-A1-B1 trail, so the player wins the rally.
            if (!IsLittleMissionLose)
            {
                LeanTween.scale(Tutorial_RemainBallImage[2].gameObject, Vector3.one * 2f, 0.2f).setLoopPingPong(1).setEase(LeanTweenType.easeOutSine);
                Tutorial_RemainBallImage[2].color = Color.white;
                BTCore.ChangeTrailImage("To-A1-B1 Image");
                BTCore.ChangeSequence("To-A1-B1 Image");
                for (int i = 0; i < BTCore.BallTrailSequenceTmp.Length; i++)
                {
                    BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[i];
                    if (i == BTCore.touchManBTableFrame + 1)
                    {
                        StartCoroutine(BTCore.ManBSwing());
                    }
                    yield return new WaitForSeconds(0.027f);
                }
                BTCore.ChangeTrailImage("Lose-A1-B1 Image");
                BTCore.ChangeSequence("Lose-A1-B1 Image");
                for (int i = 0; i < BTCore.BallTrailSequenceTmp.Length; i++)
                {
                    BTCore.BallTrailImageTmp.sprite = BTCore.BallTrailSequenceTmp[i];
                    if (i == BTCore.BallTrailSequenceTmp.Length - 1)
                    {
                        break;
                    }
                    yield return new WaitForSeconds(0.026f);
                }
            }

            // Failed attempt. Together with the increment when the window closed, each lost
            // attempt adds two to Tutorial_RetryCount, and the count is saved here.
            if (IsLittleMissionLose)
            {
                // The try-again text is placed at y 690 and then raised to 725 as it fades in, so
                // it rises into view.
                Tutorial_TryAgainText.rectTransform.localPosition = new Vector3(0, 690, 0);
                TechMgr.Datastore.GameDb.Tutorial_RetryCount++;
                TechMgr.Datastore.SaveGameDbToDiskIfOk();

                yield return new WaitForSeconds(0.05f);
                LeanTween.moveLocalY(Tutorial_TryAgainText.gameObject, 725, 0.15f);
                LeanTween.textAlpha(Tutorial_TryAgainText.rectTransform, 1, 0.15f);
                yield return new WaitForSeconds(0.8f);

                LeanTween.textAlpha(Tutorial_TryAgainText.rectTransform, 0, 0.1f);
                // Resets the icons from the last to the first, each dipping 30 units, then clears
                // the lose flags so the next loop pass starts a fresh attempt.
                for (int cnt = 2; cnt >= 0; cnt--)
                {
                    Tutorial_RemainBallImage[cnt].color = OGGameUtil.HexToColor("000000FF");
                    LeanTween.moveLocalY(Tutorial_RemainBallImage[cnt].gameObject, Tutorial_RemainBallImage[cnt].rectTransform.localPosition.y - 30, 0.075f).setLoopPingPong(1).setEase(LeanTweenType.easeOutSine);
                    yield return new WaitForSeconds(0.05f);
                }
                BTCore.HitOnTableNotificationImage.enabled = false;
                IsLittleMissionLose = false;
                BTCore.BallTrailImageTmp.enabled = false;
            }
            else
            {
                // All three balls were returned, so the mission is complete.
                break;
            }
        }
        yield return new WaitForSeconds(0.8f);

        // Man B leaves, the trail is hidden and the success text is shown.
        LeanTween.moveLocalX(BTCore.ManBImage.gameObject, 1800, 0.5f).setEase(LeanTweenType.easeInBack);
        LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.5f);
        BTCore.BallTrailImageTmp.enabled = false;

        yield return new WaitForSeconds(1f);
        LeanTween.moveLocalX(Tutorial_GreatText.gameObject, 0, 0.4f).setEase(LeanTweenType.easeOutElastic);
        LeanTween.textAlpha(Tutorial_GreatText.rectTransform, 1, 0.4f);
        yield return new WaitForSeconds(2f);

        LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.5f);
        LeanTween.textAlpha(Tutorial_GreatText.rectTransform, 0f, 0.5f);
        // Clears the tutorial controls: the bars slide off, the buttons are deactivated and the
        // full-screen go panels stop taking input.
        LeanTween.moveLocalY(Tutorial_TopBarGroup, 2000, 0.3f);
        LeanTween.moveLocalY(Tutorial_BottomBarGroup, -2000, 0.3f);
        Tutorial_LeftBtnImage.gameObject.SetActive(false);
        Tutorial_RightBtnImage.gameObject.SetActive(false);
        Tutorial_GoLeftPanel.enabled = false;
        Tutorial_GoRightPanel.enabled = false;
        yield return new WaitForSeconds(1f);

        // Man A shrinks from 410 to 307.9 and the table from 483×554 to 366.3×415.5, about three
        // quarters each, while both move left. The sizes are not scaled by UIScaleFactor, but the
        // positions are.
        LeanTween.value(BTCore.ManAImage.gameObject,
            (Vector2 obj) =>
            {
                BTCore.ManAImage.rectTransform.sizeDelta = obj;
            },
            new Vector2(410, 410),
            new Vector2(307.9f, 307.9f), 0.3f);
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-492.3f, -187.9f, 0) * Singleton<GameMgr>.Instance.UIScaleFactor, 0.3f).setEase(LeanTweenType.easeOutSine);

        LeanTween.value(BTCore.TableImage.gameObject,
            (Vector2 obj) =>
            {
                BTCore.TableImage.rectTransform.sizeDelta = obj;
            },
            new Vector2(483, 554),
            new Vector2(366.3f, 415.5f), 0.3f);
        LeanTween.moveLocal(BTCore.TableImage.gameObject, new Vector3(-197f, 85, 0) * Singleton<GameMgr>.Instance.UIScaleFactor, 0.3f).setEase(LeanTweenType.easeOutSine);

        yield return new WaitForSeconds(0.8f);
        // The four crowd rows slide to x 201, each 0.08 s after the previous one.
        LeanTween.moveLocalX(People10Line1Group, 201, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(0.08f);
        LeanTween.moveLocalX(People10Line2Group, 201, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(0.08f);
        LeanTween.moveLocalX(People10Line3Group, 201, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(0.08f);
        LeanTween.moveLocalX(People10Line4Group, 201, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1f);

        // Dialogs pop in at UIScaleFactor scale; the greeting shrinks away before the next one
        // appears.
        LeanTween.scale(People25HiDialogImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1.2f);
        LeanTween.scale(People25HiDialogImage.gameObject, Vector3.zero, 0.2f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.35f);
        LeanTween.scale(People25PingPongKingImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1.75f);
        LeanTween.scale(People25GoalDialogImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1.75f);
        LeanTween.scale(People25ReadyDialogImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic);

        yield return new WaitForSeconds(1.5f);
        LeanTween.alpha(ImReadyImage.rectTransform, 1, 0.5f);
        LeanTween.alpha(ImReadyShadowImage.rectTransform, 1, 0.5f);
        yield return new WaitForSeconds(0.2f);
        // The ready button pulses with no end (loop count -1) until TutorialEndAnim fades it.
        LeanTween.scale(ImReadyImage.gameObject, Vector3.one * 1.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);

        yield return new WaitForSeconds(0.55f);
        // Taps are enabled only after the button has faded in, so Tutorial_KnowRuleBtnClickDown
        // can't run mid-appearance.
        ImReadyImage.raycastTarget = true;
        while (!IsKnowTheRuleClick)
        {
            yield return TutotrialWaitEndOfFrameDelay;
        }
        // The bridge is shown with the first two rival data entries, and the wait lets it cover
        // the screen before the scene is reset underneath.
        StartCoroutine(Bridge.BridgeShowWhenEnterGame(OGGameUtil.HexToColor("FFCB39"), this.RivalModeModel.GetRivalData(0), this.RivalModeModel.GetRivalData(1)));
        yield return new WaitForSeconds(2f);
        // Puts back the sizes and positions changed by the shrink above and prepares the score
        // display before the scene enters the game.
        Reset_AllDataAfterTutorialPass();
        Scene.Reset_EnterGame();
        yield return new WaitForSeconds(0.6f);
        Bridge.BridgeHide();
        // Marks the tutorial passed, saves and posts analytics, then destroys this object, which
        // also ends the coroutine.
        TechMgr.Datastore.GameDb.isTutorialPass = true;
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
        TechMgr.Analytics.PostDataToServerIfOk();
        yield return new WaitForSeconds(1);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Skip ending, started by name after TutorialStart is stopped. It first fades whatever
    /// TutorialStart may have left on screen: fingers, instruction, table-hit marker, trail and Man
    /// B. From the bars sliding out onward it plays the same ending as TutorialStart, including the
    /// wait on IsKnowTheRuleClick.
    /// </summary>
    public IEnumerator SkipAnim()
    {
        // Gives the skip alert's 0.15 s shrink time to finish before the tutorial elements start
        // fading.
        yield return new WaitForSeconds(0.6f);
        SkipBtnHide();
        LeanTween.alpha(Tutorial_LeftFingerImage.rectTransform, 0, 0.5f);
        LeanTween.alpha(Tutorial_RightFingerImage.rectTransform, 0, 0.5f);
        LeanTween.alpha(Tutorial_InstructionImage.rectTransform, 0, 0.5f);
        LeanTween.alpha(BTCore.HitOnTableNotificationImage.rectTransform, 0, 0.5f);
        // BallTrailImageTmp is whichever trail image TutorialStart last set, so the ball is hidden
        // wherever it was stopped.
        BTCore.BallTrailImageTmp.enabled = false;
        LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.5f);
        LeanTween.textAlpha(Tutorial_GreatText.rectTransform, 0, 0.5f);
        LeanTween.moveLocalY(Tutorial_TopBarGroup, 2000, 0.3f);
        LeanTween.moveLocalY(Tutorial_BottomBarGroup, -2000, 0.3f);
        Tutorial_LeftBtnImage.gameObject.SetActive(false);
        Tutorial_RightBtnImage.gameObject.SetActive(false);
        Tutorial_GoLeftPanel.enabled = false;
        Tutorial_GoRightPanel.enabled = false;
        yield return new WaitForSeconds(1f);

        LeanTween.value(BTCore.ManAImage.gameObject,
            (Vector2 obj) =>
            {
                BTCore.ManAImage.rectTransform.sizeDelta = obj;
            },
            new Vector2(410, 410),
            new Vector2(307.9f, 307.9f), 0.3f);
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-492.3f, -187.9f, 0) * Singleton<GameMgr>.Instance.UIScaleFactor, 0.3f).setEase(LeanTweenType.easeOutSine);

        LeanTween.value(BTCore.TableImage.gameObject,
            (Vector2 obj) =>
            {
                BTCore.TableImage.rectTransform.sizeDelta = obj;
            },
            new Vector2(483, 554),
            new Vector2(366.3f, 415.5f), 0.3f);
        LeanTween.moveLocal(BTCore.TableImage.gameObject, new Vector3(-197f, 85, 0) * Singleton<GameMgr>.Instance.UIScaleFactor, 0.3f).setEase(LeanTweenType.easeOutSine);

        yield return new WaitForSeconds(0.8f);
        LeanTween.moveLocalX(People10Line1Group, 201, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(0.08f);
        LeanTween.moveLocalX(People10Line2Group, 201, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(0.08f);
        LeanTween.moveLocalX(People10Line3Group, 201, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(0.08f);
        LeanTween.moveLocalX(People10Line4Group, 201, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1f);

        LeanTween.scale(People25HiDialogImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1.2f);
        LeanTween.scale(People25HiDialogImage.gameObject, Vector3.zero, 0.2f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.35f);
        LeanTween.scale(People25PingPongKingImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1.75f);
        LeanTween.scale(People25GoalDialogImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1.75f);
        LeanTween.scale(People25ReadyDialogImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic);

        yield return new WaitForSeconds(1.5f);
        LeanTween.alpha(ImReadyImage.rectTransform, 1, 0.5f);
        LeanTween.alpha(ImReadyShadowImage.rectTransform, 1, 0.5f);
        yield return new WaitForSeconds(0.2f);
        LeanTween.scale(ImReadyImage.gameObject, Vector3.one * 1.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);

        yield return new WaitForSeconds(0.55f);
        ImReadyImage.raycastTarget = true;
        while (!IsKnowTheRuleClick)
        {
            yield return TutotrialWaitEndOfFrameDelay;
        }
        StartCoroutine(Bridge.BridgeShowWhenEnterGame(OGGameUtil.HexToColor("FFCB39"), this.RivalModeModel.GetRivalData(0), this.RivalModeModel.GetRivalData(1)));
        yield return new WaitForSeconds(2f);
        Reset_AllDataAfterTutorialPass();
        Scene.Reset_EnterGame();
        yield return new WaitForSeconds(0.6f);
        Bridge.BridgeHide();
        TechMgr.Datastore.GameDb.isTutorialPass = true;
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
        TechMgr.Analytics.PostDataToServerIfOk();
        yield return new WaitForSeconds(1);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Puts Man A and the table back to the sizes and scaled positions used in normal play, resets
    /// both players to A1 and B1 and clears the hit flags. It then prepares the score display to
    /// fade in.
    /// </summary>
    public void Reset_AllDataAfterTutorialPass()
    {
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.IsAbleToHitBack = false;
        BTCore.IsHitBack = false;
        BTCore.ManAImage.rectTransform.localPosition = new Vector3(-387.6f, -240, 0) * Singleton<GameMgr>.Instance.UIScaleFactor;
        BTCore.TableImage.rectTransform.localPosition = new Vector3(0, 105, 0) * Singleton<GameMgr>.Instance.UIScaleFactor;
        BTCore.TableImage.rectTransform.sizeDelta = new Vector2(483, 554);
        BTCore.ManAImage.rectTransform.sizeDelta = new Vector2(410, 410);

        // Each score element is set to the same start color and enabled, and a delayed call fades
        // it to full alpha. The bridge is hidden 0.6 s after this method runs, so the fade starts
        // 0.2 s after that.
        Scene.EnemyScorePadImage.color = OGGameUtil.HexToColor("16161600");
        Scene.EnemyScorePadImage.enabled = true;
        Scene.PlayerScorePadImage.color = OGGameUtil.HexToColor("16161600");
        Scene.PlayerScorePadImage.enabled = true;
        Scene.EnemyScoreText.color = OGGameUtil.HexToColor("16161600");
        Scene.EnemyScoreText.enabled = true;
        Scene.PlayerScoreText.color = OGGameUtil.HexToColor("16161600");
        Scene.PlayerScoreText.enabled = true;
        Scene.DotText.color = OGGameUtil.HexToColor("16161600");
        Scene.DotText.enabled = true;

        LeanTween.delayedCall(0.8f, () =>
        {
            LeanTween.alpha(Scene.EnemyScorePadImage.rectTransform, 1, 0.4f);
            LeanTween.alpha(Scene.PlayerScorePadImage.rectTransform, 1, 0.4f);
            LeanTween.textAlpha(Scene.EnemyScoreText.rectTransform, 1, 0.4f);
            LeanTween.textAlpha(Scene.PlayerScoreText.rectTransform, 1, 0.4f);
            LeanTween.textAlpha(Scene.DotText.rectTransform, 1, 0.4f);
        });
    }

    /// <summary>
    /// Adapts the tutorial layout to the screen. It must run only once per instance, because
    /// positions are multiplied in place and each further call would scale them again.
    /// </summary>
    public void ResolutionAdjust()
    {
        Tutorial_LeftBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        Tutorial_RightBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        Tutorial_LittleMissionText.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        Tutorial_InstructionImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        // Half the screen width in a layout 2272 units tall: the expression reduces to width ×
        // 2272 / height / 2. For example, 1080×1920 gives 1080 × 2272 / 1920 / 2 = 639, so the two
        // panels together span the screen.
        Tutorial_GoLeftPanel.rectTransform.sizeDelta = new Vector2(1280f * ((float)Screen.width / ((float)Screen.height / 2272f)) / 1280f / 2f, 2272);
        Tutorial_GoRightPanel.rectTransform.sizeDelta = new Vector2(1280f * ((float)Screen.width / ((float)Screen.height / 2272f)) / 1280f / 2f, 2272);

        People10Line1Group.transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        People10Line2Group.transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        People10Line3Group.transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        People10Line4Group.transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        People10Line1Group.transform.localPosition = People10Line4Group.transform.localPosition * Singleton<GameMgr>.Instance.UIScaleFactor;
        People10Line2Group.transform.localPosition = People10Line4Group.transform.localPosition * Singleton<GameMgr>.Instance.UIScaleFactor;
        People10Line3Group.transform.localPosition = People10Line4Group.transform.localPosition * Singleton<GameMgr>.Instance.UIScaleFactor;
        People10Line4Group.transform.localPosition = People10Line4Group.transform.localPosition * Singleton<GameMgr>.Instance.UIScaleFactor;

        // The dialogs keep their own positions, multiplied by the scale factor.
        People25HiDialogImage.rectTransform.localPosition = People25HiDialogImage.rectTransform.localPosition * Singleton<GameMgr>.Instance.UIScaleFactor;
        People25PingPongKingImage.rectTransform.localPosition = People25PingPongKingImage.rectTransform.localPosition * Singleton<GameMgr>.Instance.UIScaleFactor;
        People25GoalDialogImage.rectTransform.localPosition = People25GoalDialogImage.rectTransform.localPosition * Singleton<GameMgr>.Instance.UIScaleFactor;
        People25ReadyDialogImage.rectTransform.localPosition = People25ReadyDialogImage.rectTransform.localPosition * Singleton<GameMgr>.Instance.UIScaleFactor;
    }
    /// <summary>
    /// The skip group is deactivated only when the text fade completes, so the fade-out stays
    /// visible.
    /// </summary>
    public void SkipBtnHide()
    {
        LeanTween.alpha(SkipArrowImage1.rectTransform, 0, 0.2f);
        LeanTween.alpha(SkipArrowImage2.rectTransform, 0, 0.2f);
        LeanTween.textAlpha(SkipText.rectTransform, 0, 0.2f).setOnComplete(() =>
        {
            SkipGroup.SetActive(false);
        });
    }

    IEnumerator Tutorial_ShowTutorialFinger()
    {

        yield return null;
    }

    /// <summary>
    /// Exit animation for the ready screen: dialogs shrink one after another, then the crowd rows,
    /// the table and Man A slide off. Setting IsKnowTheRuleClick only at the end (after 0.15 × 6 +
    /// 0.7 = 1.6 s) holds the waiting coroutine until everything has left.
    /// </summary>
    IEnumerator TutorialEndAnim()
    {
        LeanTween.alpha(ImReadyImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(ImReadyShadowImage.rectTransform, 0, 0.25f);
        LeanTween.scale(People25HiDialogImage.gameObject, Vector3.zero * Singleton<GameMgr>.Instance.UIScaleFactor, 0.25f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.15f);
        LeanTween.scale(People25PingPongKingImage.gameObject, Vector3.zero * Singleton<GameMgr>.Instance.UIScaleFactor, 0.25f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.15f);
        LeanTween.scale(People25GoalDialogImage.gameObject, Vector3.zero * Singleton<GameMgr>.Instance.UIScaleFactor, 0.25f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.15f);
        LeanTween.scale(People25ReadyDialogImage.gameObject, Vector3.zero * Singleton<GameMgr>.Instance.UIScaleFactor, 0.25f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.15f);
        LeanTween.moveLocalX(People10Line1Group, 2000, 0.3f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalX(People10Line2Group, 2000, 0.3f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalX(People10Line3Group, 2000, 0.3f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalX(People10Line4Group, 2000, 0.3f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.15f);
        LeanTween.moveLocalX(BTCore.TableImage.gameObject, -2000, 0.3f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.15f);
        LeanTween.moveLocalX(BTCore.ManAImage.gameObject, -2000, 0.3f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.7f);
        IsKnowTheRuleClick = true;
    }

    /// <summary>
    /// Pressing the left button moves it down 14.8 units and drops its shadow.
    /// Tutorial_OnHitLeftBtnUp undoes this, and the visual change happens even during swing
    /// cooldown.
    /// </summary>
    public void Tutorial_HitLeft()
    {
        LeanTween.moveLocalY(Tutorial_LeftBtnImage.gameObject, -746.8f, 0.03f);
        Tutorial_LeftBtnShadow.enabled = false;

        // During BTCore's swing cooldown the press changes nothing else: no move, no hit and no
        // lesson progress.
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.ManACurPos = "A1";
            // A hit counts only while the window is open and the incoming ball is headed to A1;
            // the marker is hidden as confirmation.
            if (BTCore.IsAbleToHitBack && BTCore.ManAHitPos == "A1")
            {
                BTCore.HitOnTableNotificationImage.enabled = false;
                IsHitBack = true;
            }
            if (Tutorial_FirstTutorialStart)
            {
                Tutorial_FirstTutorialPass = true;
            }
            // Man A moves to the left spot, then swings when the move completes.
            LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f, -240f, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
                BTCore.ManASwing();
            });
        }
    }

    /// <summary>
    /// Cancelling first keeps a press tween that is still running from pulling the button back down
    /// after its position is restored to its resting spot.
    /// </summary>
    public void Tutorial_OnHitLeftBtnUp()
    {
        LeanTween.cancel(Tutorial_LeftBtnImage.gameObject);
        Tutorial_LeftBtnShadow.enabled = true;
        Tutorial_LeftBtnImage.rectTransform.localPosition = new Vector3(-78, -732, 0);
    }

    /// <summary>
    /// Mirror of Tutorial_HitLeft for the A2 side; Man A moves to x 0 instead.
    /// </summary>
    public void Tutorial_HitRight()
    {
        LeanTween.moveLocalY(Tutorial_RightBtnImage.gameObject, -746.8f, 0.03f);
        Tutorial_RightBtnShadow.enabled = false;

        if (!BTCore.IsInSwingColddown)
        {
            BTCore.ManACurPos = "A2";
            if (BTCore.IsAbleToHitBack && BTCore.ManAHitPos == "A2")
            {
                BTCore.HitOnTableNotificationImage.enabled = false;
                IsHitBack = true;
            }
            if (Tutorial_SecondTutorialStart)
            {
                Tutorial_SecondTutorialPass = true;
            }
            LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0f, -240f, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
                BTCore.ManASwing();
            });
        }
    }

    public void Tutorial_OnHitRightBtnUp()
    {
        LeanTween.cancel(Tutorial_RightBtnImage.gameObject);
        Tutorial_RightBtnShadow.enabled = true;
        Tutorial_RightBtnImage.rectTransform.localPosition = new Vector3(78, -732, 0);
    }

    /// <summary>
    /// Turning off raycasts right away stops a second tap from starting TutorialEndAnim again.
    /// </summary>
    public void Tutorial_KnowRuleBtnClickDown()
    {
        StartCoroutine("TutorialEndAnim");
        ImReadyImage.raycastTarget = false;
        TechMgr.Datastore.GameDb.isImReadyClick = true;
    }

    /// <summary>
    /// IsSkipAlertShow is raised at once so TutorialStart pauses at its next checkpoint. The alert
    /// buttons only accept taps after the pop-in finishes, with only Yes and No active on this
    /// first page.
    /// </summary>
    public void Tutorial_OnSkipBtnClick()
    {
        if (IsTutorialSkip)
        {
            return;
        }
        IsSkipAlertShow = true;
        SkipTutorialAlertGroup.SetActive(true);
        LeanTween.scale(SkipAlertBGImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.25f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
        {
            Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.Tutorial_SkipAlert1);
            Singleton<GameMgr>.Instance.canBack = true;
            SkipAlertYesBtn.raycastTarget = true;
            SkipAlertNoBtn.raycastTarget = true;
            SkipAlertOKBtn.raycastTarget = false;
        });
    }

    /// <summary>
    /// Disables all alert buttons and back handling during the cross-fade to the second page; only
    /// the OK button is enabled once that page has faded in.
    /// </summary>
    public void Tutorail_OnSkipAlert1_YesBtnClick()
    {
        SkipAlertYesBtn.raycastTarget = false;
        SkipAlertNoBtn.raycastTarget = false;
        SkipAlertOKBtn.raycastTarget = false;
        Singleton<GameMgr>.Instance.canBack = false;
        LeanTween.alpha(SkipAlertNoBtn.rectTransform, 0, 0.2f);
        LeanTween.alpha(SkipAlertYesBtn.rectTransform, 0, 0.2f);
        LeanTween.textAlpha(SkipAlertYesText.rectTransform, 0, 0.2f);
        LeanTween.textAlpha(SkipAlertNoText.rectTransform, 0, 0.2f);
        LeanTween.textAlpha(SkipAlert1Text.rectTransform, 0, 0.2f);
        LeanTween.delayedCall(0.1f, () =>
        {
            LeanTween.textAlpha(SkipAlert2_1Text.rectTransform, 0.8f, 0.3f);
            LeanTween.textAlpha(SkipAlert2_2Text.rectTransform, 0.8f, 0.3f);
            LeanTween.textAlpha(SkipAlert2_3Text.rectTransform, 1, 0.3f);
            LeanTween.textAlpha(SkipAlertOKText.rectTransform, 1, 0.3f);
            LeanTween.alpha(SkipAlertArrow1Image.rectTransform, 1f, 0.3f);
            LeanTween.alpha(SkipAlertArrow2Image.rectTransform, 1f, 0.3f);
            LeanTween.alpha(SkipMenuImage.rectTransform, 1f, 0.3f);
            LeanTween.alpha(SkipHowToPlayImage.rectTransform, 1f, 0.3f);
            LeanTween.alpha(SkipAlertOKBtn.rectTransform, 1, 0.3f).setOnComplete(() =>
            {
                Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.Tutorial_SkipAlert2);
                Singleton<GameMgr>.Instance.canBack = true;
                SkipAlertOKBtn.raycastTarget = true;
            });
        });
    }

    /// <summary>
    /// Back to the tutorial. IsSkipAlertShow is cleared only after the alert has shrunk away, so
    /// TutorialStart resumes once the alert is gone.
    /// </summary>
    public void Tutorail_OnSkipAlert1_NoBtnClick()
    {
        SkipAlertYesBtn.raycastTarget = false;
        SkipAlertNoBtn.raycastTarget = false;
        SkipAlertOKBtn.raycastTarget = false;
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
        LeanTween.scale(SkipAlertBGImage.gameObject, Vector3.zero, 0.15f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            IsSkipAlertShow = false;
            SkipTutorialAlertGroup.SetActive(false);
        });
    }

    /// <summary>
    /// Confirms the skip. IsSkipAlertShow stays true, and the stop only ends TutorialStart itself.
    /// Coroutines it started on its own, such as Man B's swing, and pending LeanTween calls are not
    /// stopped, so they may still run.
    /// </summary>
    public void Tutorial_OnSkipAlert2_OKBtnClick()
    {
        SkipAlertYesBtn.raycastTarget = false;
        SkipAlertNoBtn.raycastTarget = false;
        SkipAlertOKBtn.raycastTarget = false;
        IsTutorialSkip = true;
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
        LeanTween.scale(SkipAlertBGImage.gameObject, Vector3.zero, 0.15f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            SkipTutorialAlertGroup.SetActive(false);
        });
        StopCoroutine("TutorialStart");
        StartCoroutine("SkipAnim");
    }
}
