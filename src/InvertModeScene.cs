/*
 * Runs one endless ball-rally round on a UI canvas and swaps the left and right hit buttons with
 * an animation before play starts. OnViewEnable subscribes five BTCore callbacks and OnViewDisable
 * removes them. SetFromBall picks the opponent's shot and its frame timing, SetToBall scores the
 * player's return and picks the opponent's next spot, the two table-touch callbacks retime the
 * ball in flight, and Lose starts LoseAnim. LoseAnim records retry counts, best score and score
 * class, then shows the result page and saves. Court spots are strings such as A1 or B2 kept on
 * BTCore, and Reset_Retry, Reset_WinGame, Reset_WinBall and the tap-to-restart path put them back
 * to A1, B1 and A1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Every piece of state is a field on this one scene object. BTCore callbacks write round data,
/// positions and intervals. LoseAnim reads the score and results. The reset methods clear the
/// score, digits and round count, and they do not all clear the same set of fields.
/// </summary>
public class InvertModeScene : BaseScene
{
    public Core BTCore;
    public RivalModeModel RivalModeModel;

    public ResultPageBase ResultPage;

    /// <summary>
    /// CurRoundData is fetched and adjusted inside SetFromBall and drives that call's branches.
    /// NextRoundData is fetched in SetToBall and used there only to decide IsSwingHard for the
    /// coming shot.
    /// </summary>
    public RoundData CurRoundData;
    public RoundData NextRoundData;
    /// <summary>
    /// Starts at 1, but OnViewDisable and every reset path set it to 0. SetToBall adds one per
    /// return, and SetFromBall wraps anything above 15 back to 0, so its lerp factors RoundCount /
    /// 15 stay within 0 to 1.
    /// </summary>
    public int RoundCount = 1;
    /// <summary>
    /// These three timings are rebuilt from the bias percentage on every SetFromBall, so the 0.023
    /// starting values only last until the first shot. MiddleFrameInterval times the opponent's
    /// shot, and PlayerSideFrameInterval is applied when the ball touches the player's side of the
    /// table.
    /// </summary>
    public float MiddleFrameInterval = 0.023f;
    public float PlayerSideFrameInterval = 0.023f;
    public float EnemySideFrameInterval = 0.023f;
    public float BiasPercentagePivot;

    /// <summary>
    /// Incremented once per successful return in SetToBall. LoseAnim uses it for the retry-count
    /// slot, best score and score class, and every reset path zeroes it.
    /// </summary>
    public int PlayerScore;

    public GameObject ManAGroup;
    public Image BgImage;
    public string[] BgColors = {"FFCB39", "7FE0EA", "FF9376", "88D0ED", "FF8F9F"};
    public Text ScoreText;
    public Text ModeText;

    [Header("Button")] public Image HitLeftBtnImage;
    public Image HitRightBtnImage;
    public Image HitLeftBtnShadowImage;
    public Image HitRightBtnShadowImage;
    /// <summary>
    /// ShowHitBtn only assigns index 0 of this array.
    /// </summary>
    public Sprite[] HitBtnSprites = new Sprite[5];
    public Text HitLeftBtnText;
    public Text HitRightBtnText;

    [Header("Touch Panel")] public Image TouchPanel;
    public Image TouchBlockPanel;
    public Image GoLeftPanel;
    public Image GoRightPanel;

    [Header("Pause Group")] public GameObject PauseGroup;
    public GameObject Pause_HomeBtnGroup;
    public Image Pause_BgImage;
    public Image Pause_HomeTouchPanel;
    public Text Pause_PauseText;
    public Image Pause_ResumeBtnImage;
    public Image Pause_HomeBtnImage;
    public Image Pause_HomeBtnShadowImage;
    public Image Pause_HomeImage;

    public Sprite InvertHand01;
    public Sprite InvertHand02;
    public Image LeftHandImage;
    public Image RightHandImage;

    /// <summary>
    /// Set by Pause. At several points LoseAnim checks it and, while paused, yields one
    /// end-of-frame before continuing.
    /// </summary>
    private bool isGamePause;

    /// <summary>
    /// Cached yield instruction, reused by each paused check in LoseAnim instead of allocating a
    /// new one per yield.
    /// </summary>
    private WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();
    private WaitForSeconds WaitFor1SecondDelay = new WaitForSeconds(1);

    /// <summary>
    /// Resting spots of the two hit buttons. SwitchLeftRightBtnAnim computes them, and
    /// LeftBtnUpAnim and RightBtnUpAnim snap the buttons back to them after a press. Until the swap
    /// animation has run they hold Vector3.one.
    /// </summary>
    Vector3 LeftBtnPos = Vector3.one;
    Vector3 RightBtnPos = Vector3.one;

    /// <summary>
    /// Bounds for the bias interpolation. SetFromBall and SetUserSpeedByBiasPercentage both
    /// reassign them before use, with lower bounds of 0.024, 0.017 and 0.022, so these initial
    /// values are not read in the shown paths.
    /// </summary>
    float EnemySide_FrameIntervalUpperBound = 0.067f;
    float EnemySide_FrameIntervalLowerBound = 0.028f;
    float Middle_FrameIntervalUpperBound = 0.04f;
    float Middle_FrameIntervalLowerBound = 0.020f;
    float PlayerSide_FrameIntervalUpperBound = 0.067f;
    float PlayerSide_FrameIntervalLowerBound = 0.027f;
    /// <summary>
    /// Ids of the press-down tweens, kept so the matching release can cancel the tween before
    /// snapping the button back into place.
    /// </summary>
    int leantweenLeftBtnClickID;
    int leantweenRightBtnClickID;

    [Header("Top Group")] public ScorePad ScorePad_one;
    public ScorePad ScorePad_ten;
    public ScorePad ScorePad_hundred;

    /// <summary>
    /// The digit currently shown on each score pad. SetToBall compares the new score against these
    /// so it flips only the pads whose digit changed.
    /// </summary>
    private int digit_one;
    private int digit_ten;
    private int digit_hundred;
    /// <summary>
    /// Set in SetToBall from how early the return was hit, and read in Touch_ManB_Table.
    /// </summary>
    private bool isHitSweetSpot;
    /// <summary>
    /// True from partway through LoseAnim until OnRetryBtnCLick clears it. OnTouchPanelClick and
    /// OnRetryBtnCLick do nothing while it is false.
    /// </summary>
    private bool isLose;
    private bool isHitTooLate;
    private bool isRateUsDone;
    /// <summary>
    /// Holds the id of the volume tween started in PausePageHide.
    /// </summary>
    private int loseBGMId;

    /// <summary>
    /// Score bands are half-open ranges from lowerbound up to, but not including, upperbound, and
    /// they run contiguously from 0 to 100000. For example, 7 falls in C, 8 in B and 20 in S. Each
    /// badgeColor is its hex string with "FF" appended, and the same talkWord is shared by D and C,
    /// and by B and A.
    /// </summary>
    private List<ScoreClassInterval> scoreClassIntervalList = new List<ScoreClassInterval>
    {
        new ScoreClassInterval
        {
            className = "D", lowerbound = 0, upperbound = 5, badgeColor = "bad83a" + "FF",
            talkWord = "Try playing upside down?",
        },
        new ScoreClassInterval
        {
            className = "C", lowerbound = 5, upperbound = 8, badgeColor = "ffcb39" + "FF",
            talkWord = "Try playing upside down?",
        },
        new ScoreClassInterval
        {
            className = "B", lowerbound = 8, upperbound = 13, badgeColor = "ffa750" + "FF",
            talkWord = "You have Picasso's brain!",
        },
        new ScoreClassInterval
        {
            className = "A", lowerbound = 13, upperbound = 20, badgeColor = "ff9376" + "FF",
            talkWord = "You have Picasso's brain!",
        },
        new ScoreClassInterval
        {
            className = "S", lowerbound = 20, upperbound = 100000, badgeColor = "ff6c9a" + "FF",
            talkWord = "Only 7 players beat you!",
        },
    };

    /// <summary>
    /// The order matters. BTCore.Init runs before the handlers are attached, and the control panels
    /// are sized before Reset_EnterGame fades the hit buttons in and starts the delayed intro
    /// sequence.
    /// </summary>
    protected override void OnViewEnable()
    {
        // Fades the background music from volume 1 down to 0.15 over 4.5 seconds. The tween lives
        // in LeanTween, so OnViewDisable's cancelAll also stops it.
        LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, obj =>
        {
            Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
        }, 1, 0.15f, 4.5f);
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.InvertModeScene);
        BTCore.Init();
        // Each handler added here is removed one-for-one in OnViewDisable. If a removal were
        // missing, re-entering the scene would attach a second copy and that BTCore event would
        // run twice.
        BTCore.Set_FromBall_Delegate += SetFromBall;
        BTCore.Set_ToBall_Delegate += SetToBall;
        BTCore.Lose_Delegate += Lose;
        BTCore.Touch_ManA_Table_Delegate += Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate += Touch_ManB_Table;

        // Back navigation stays off during the intro. Reset_EnterGame turns it on about 4.1
        // seconds later.
        Singleton<GameMgr>.Instance.canBack = false;

        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);
        // The 0.1 second delay matches the 0.1 second hide of the settings button, so its sprite
        // changes only after it has been hidden.
        LeanTween.delayedCall(0.1f,
            () => { Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToPauseSprite(); });

        Reset_ControlPanelToFitResolution();
        Reset_EnterGame();
    }

    /// <summary>
    /// Undoes the scene. It detaches the BTCore handlers, zeroes the score, digits and round count,
    /// and returns the buttons, hands and pause widgets to their hidden starting colors and
    /// positions. It then stops everything that is still running.
    /// </summary>
    protected override void OnViewDisable()
    {
        BTCore.Set_FromBall_Delegate -= SetFromBall;
        BTCore.Set_ToBall_Delegate -= SetToBall;
        BTCore.Lose_Delegate -= Lose;
        BTCore.Touch_ManA_Table_Delegate -= Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate -= Touch_ManB_Table;

        TechMgr.RateUs.onRateUsAlertClosedDelegate -= onRateUsAlertClosedDelegate;
        PlayerScore = 0;
        // Only the ones and tens pads exist here, so only those two are reset.
        ScorePad_one.Reset(0);
        ScorePad_ten.Reset(0);

        RoundCount = 0;

        isGamePause = false;
        TouchPanel.raycastTarget = false;
        ModeText.color = OGGameUtil.HexToColor("161616FF");

        digit_one = 0;
        digit_ten = 0;
        digit_hundred = 0;

        // The swap animation moves both hit buttons, so they are put back at their pre-swap
        // positions for the next entry.
        HitLeftBtnImage.rectTransform.localPosition = new Vector3(-17, -742);
        HitRightBtnImage.rectTransform.localPosition = new Vector3(17, -742);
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

        // Parks the hands off screen at the same x values that SwitchLeftRightBtnAnim sends them
        // to when it finishes.
        LeftHandImage.rectTransform.localPosition = new Vector3(-3000, -528);
        RightHandImage.rectTransform.localPosition = new Vector3(3000, -528);

        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
        Pause_HomeTouchPanel.raycastTarget = false;
        Pause_ResumeBtnImage.raycastTarget = false;

        Pause_BgImage.color = OGGameUtil.HexToColor("FFCB3900");
        Pause_HomeBtnImage.color = OGGameUtil.HexToColor("16161600");
        Pause_HomeBtnShadowImage.color = OGGameUtil.HexToColor("16161600");
        Pause_HomeImage.color = OGGameUtil.HexToColor("FFFFFF00");
        Pause_ResumeBtnImage.color = OGGameUtil.HexToColor("FFFFFF00");
        Pause_PauseText.color = OGGameUtil.HexToColor("16161600");
        PauseGroup.SetActive(false);

        ResultPage.ResetOnLeaveScene();

        // StopAllCoroutines ends LoseAnim, the pause pages and the swap animation.
        // LeanTween.cancelAll cancels every tween, including the delayed calls scheduled by
        // Reset_EnterGame and OnRetryBtnCLick, so none of them fire after the scene is left.
        StopAllCoroutines();
        LeanTween.cancelAll();
        Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
        BTCore.ResetOnLeaveScene();
    }

    /// <summary>
    /// BTCore calls this when the opponent starts a shot. It commits the opponent's spot and
    /// fetches this round's data. It rebuilds the three frame intervals from the bias and the round
    /// count, then picks where the player must hit. Finally it loads the matching trail and sprite
    /// sequence and sets the ball's frame interval.
    /// </summary>
    public void SetFromBall()
    {
        // Moves the opponent to the spot chosen during the previous SetToBall.
        BTCore.ManBCurPos = BTCore.ManBNextPos;

        BTCore.SequenceState = Core.SequenceStates.From;
        // The round data is looked up by RoundCount. Its IsFromLeft, MovementType and SpeedType
        // decide the branches below.
        CurRoundData = RivalModeModel.Endless_GetRoundDataAndDelete(RoundCount);

        // The calculation below overwrites these model values before this method uses either of
        // them.
        MiddleFrameInterval = RivalModeModel.middleFrameInterval;
        PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;

        // Fixes the bias at 0.09 for this mode. It is written onto GameDb, which replaces any
        // value SetUserLevel or ChangeUserBiasPercentage stored there.
        TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;


        EnemySide_FrameIntervalUpperBound = 0.067f;
        EnemySide_FrameIntervalLowerBound = 0.024f;
        Middle_FrameIntervalUpperBound = 0.04f;
        Middle_FrameIntervalLowerBound = 0.017f;
        PlayerSide_FrameIntervalUpperBound = 0.067f;
        PlayerSide_FrameIntervalLowerBound = 0.022f;

        // Wraps the round counter. A RoundCount of 16 becomes 0, so the speed-up below starts over
        // after 15 rounds.
        if (RoundCount > 15)
        {
            RoundCount = 0;
        }

        // Linear interpolation between the bounds. With a bias of 0.09, the enemy side is 0.024 +
        // 0.043 × 0.09 ≈ 0.0279, the middle is 0.017 + 0.023 × 0.09 ≈ 0.0191 and the player side
        // is 0.022 + 0.045 × 0.09 ≈ 0.0261.
        EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound +
                                 (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) *
                                 TechMgr.Datastore.GameDb.UserBiasPercentage;
        MiddleFrameInterval = Middle_FrameIntervalLowerBound +
                              (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) *
                              TechMgr.Datastore.GameDb.UserBiasPercentage;
        PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound +
                                  (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) *
                                  TechMgr.Datastore.GameDb.UserBiasPercentage;

        // Smaller intervals mean faster frames as rounds go by. At round 0 the factors are 1, 1.6
        // and 1.6, giving about 0.0191, 0.0417 and 0.0446. At round 15 they are 0.4, 0.66 and
        // 0.72, giving about 0.0076, 0.0172 and 0.0201.
        MiddleFrameInterval = MiddleFrameInterval *
                              (Mathf.Lerp(1f, .4f, (float) RoundCount / 15f));
        PlayerSideFrameInterval = PlayerSideFrameInterval *
                                  (Mathf.Lerp(1.6f, .66f, (float) RoundCount / 15f));
        EnemySideFrameInterval = EnemySideFrameInterval *
                                 (Mathf.Lerp(1.6f, .72f, (float) RoundCount / 15f));


        // The standing table must hold an entry whose From equals the opponent's current spot. Its
        // ToLeft or ToRight field becomes the spot the player has to reach.
        if (CurRoundData.IsFromLeft)
        {
            BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToLeft;
        }
        else
        {
            BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToRight;
        }

        // Random.Range with integers excludes the upper limit, so rand is 1, 2 or 3. From B2 the
        // target is A1 two times in three and A3 one time in three.
        if (BTCore.ManBCurPos == "B2")
        {
            int rand = Random.Range(1, 4);
            if (rand >= 2)
            {
                BTCore.ManAHitPos = "A1";
            }
            else
            {
                BTCore.ManAHitPos = "A3";
            }
        }

        // Shots from B2 or B3 are forced to Fast with no speed effect and set to 0.85 of the
        // middle interval. Because Fast is not Slow and Nothing is not ImpulseEaseOut, the else
        // branch below then sets 0.9 of the middle interval, and that value stays in place.
        if (BTCore.ManBCurPos == "B2" || BTCore.ManBCurPos == "B3")
        {
            CurRoundData.MovementType = MovementType.Fast;
            CurRoundData.SpeedType = SpeedType.Nothing;
            BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.85f);
        }


        // Sequence names are built from the two spots. For example, B1 to A3 gives
        // "From-B1-A3-Slow Image", or "From-B1-A3 Image" when the shot is not slow, and BTCore
        // must know a sequence by that exact name.
        if (CurRoundData.MovementType == MovementType.Slow)
        {
            BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
            BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
            // A slow shot runs two chained tweens. The interval first rises from 0.4 of the middle
            // interval to the full middle interval over 6 times its value in seconds, then moves
            // to 0.024. With a middle interval of 0.0191, the first tween lasts about 0.115
            // seconds and the second about 0.095 seconds.
            LeanTween.value(gameObject, (obj) => { BTCore.SetFromBallFrameInterval(obj); }, MiddleFrameInterval * 0.4f,
                    MiddleFrameInterval, MiddleFrameInterval * 6)
                .setOnComplete(() =>
                {
                    LeanTween.value(gameObject, (obj) => { BTCore.SetFromBallFrameInterval(obj); }, MiddleFrameInterval,
                        0.024f, MiddleFrameInterval * 5);
                });
        }
        else
        {
            BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
            BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
            // An impulse shot starts faster and tightens over rounds. At round 5 the ball interval
            // is the middle interval × 0.32 and the player side is × 0.69. Mathf.Lerp clamps its
            // factor, so from round 10 on they stay at × 0.24 and × 0.64.
            if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
            {
                float tmp = MiddleFrameInterval * 0.7f;
                BTCore.SetFromBallFrameInterval(
                    Mathf.Lerp((MiddleFrameInterval) * 0.4f,
                        (MiddleFrameInterval) * 0.24f,
                        (float) RoundCount / 10));
                PlayerSideFrameInterval = Mathf.Lerp(
                    (PlayerSideFrameInterval) * 0.74f,
                    (PlayerSideFrameInterval) * 0.64f,
                    (float) RoundCount / 10);
            }
            else
            {
                BTCore.SetFromBallFrameInterval((MiddleFrameInterval) * 0.9f);
                PlayerSideFrameInterval = (PlayerSideFrameInterval) * 0.9f;
            }
        }
    }

    /// <summary>
    /// BTCore calls this when the player's return is accepted. It advances the round and score and
    /// flips the changed score pads. It picks the opponent's next spot and swing style, loads the
    /// return sequence and times the ball by how early the hit was.
    /// </summary>
    public void SetToBall()
    {
        RoundCount++;
        // Read ahead so that IsSwingHard can depend on the next shot's movement type.
        NextRoundData = RivalModeModel.Endless_GetNextRoundData();
        PlayerScore++;
        // Flips only the pads whose digit changed. Going from 9 to 10, the ones pad flips 9→0 and
        // the tens pad flips 0→1. At 100 the tens digit wraps back to 0, because only two pads are
        // driven here.
        if (PlayerScore % 10 != digit_one)
        {
            int tmp = PlayerScore % 10;
            ScorePad_one.Flip(digit_one, tmp);
            digit_one = PlayerScore % 10;
        }

        if ((PlayerScore % 100) / 10 != digit_ten)
        {
            int tmp = (PlayerScore % 100) / 10;
            ScorePad_ten.Flip(digit_ten, tmp);
            digit_ten = (int) (Math.Floor((double) (PlayerScore % 100) / 10));
        }

        // Each side has an equal chance, because the integer Random.Range excludes its upper limit
        // of 2.
        int choice = Random.Range(0, 2);
        // From stage order 2 upward the next spot comes from the galaxy standing table, and below
        // that from the normal one. Either table needs an entry whose From equals ManAHitPos.
        if (TechMgr.Datastore.GameDb.OutterStageOrder > 1)
        {
            if (choice == 0)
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
            if (choice == 0)
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
            }
            else
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToRight;
            }
        }


        // A return from A2 always sends the opponent to B1, whatever was picked above.
        if (BTCore.ManAHitPos == "A2")
        {
            BTCore.ManBNextPos = "B1";
        }

        // The swing is soft only when the next shot is slow and the opponent is not moving to B3.
        // Every other case swings hard.
        if ((NextRoundData.MovementType == MovementType.Slow) && (BTCore.ManBNextPos != "B3"))
        {
            BTCore.IsSwingHard = false;
        }
        else
        {
            BTCore.IsSwingHard = true;
        }

        BTCore.ChangeTrailImage("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
        BTCore.ChangeSequence("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");


        // A hit within 6 frames after hitBackStartFrame counts as a sweet spot. The ball then
        // travels at 0.4 of the model's middle interval and a force sound plays; a later hit uses
        // 0.7.
        if (BTCore.curSpriteIndex_Getter < BTCore.hitBackStartFrame + 6)
        {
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
    /// The coroutine is started by name so that OnTouchPanelClick can stop it with
    /// StopCoroutine(nameof(LoseAnim)). Unity only stops coroutines by name when they were started
    /// by name.
    /// </summary>
    public void Lose()
    {
        StartCoroutine(nameof(LoseAnim));
    }

    /// <summary>
    /// Retimes the ball when it touches the player's side. A ball heading for A3 is slowed more
    /// from B2 (× 1.3, or × 1.45 from stage 8 on) than from B3 (× 1, or × 1.1). If the opponent is
    /// at B1 and the target is A3, no call is made and the earlier interval stays.
    /// </summary>
    public void Touch_ManA_Table()
    {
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
    /// Sets 1.1 times the model's middle interval in both branches, so the sweet-spot flag does not
    /// change the result here.
    /// </summary>
    public void Touch_ManB_Table()
    {
        if (isHitSweetSpot)
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
        }
        else
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
        }
    }

    public void Revive_VideoReward()
    {
        StartCoroutine(nameof(ReviveAnim));
    }

    /// <summary>
    /// Declining the revive leaves for the rival mode scene, with back navigation still off.
    /// </summary>
    public void Revive_NoThanksClick()
    {
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
    }

    /// <summary>
    /// Records that the rate-us alert closed, whatever its two arguments are.
    /// </summary>
    public void onRateUsAlertClosedDelegate(bool isYes, bool isIncent)
    {
        isRateUsDone = true;
    }

    /// <summary>
    /// Swings at the current spot without moving the player, unlike GoLeft and GoRight.
    /// </summary>
    public void OnBtnClick()
    {
        BTCore.ManASwing();
    }

    /// <summary>
    /// Plays the loss over about 1.7 seconds. At 0 s it turns the scene black and plays the lose
    /// sound. At 0.7 s it shows the win and lose figures, and at 1.2 s it may show an interstitial.
    /// At 1.7 s it stores the best score and class, opens the result page and saves. Each paused
    /// check waits one frame only; it does not hold until resume.
    /// </summary>
    private IEnumerator LoseAnim()
    {
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // The retry counters go up first, so they are recorded even if a tap on the touch panel
        // stops this coroutine early.
        TechMgr.Datastore.GameDb.InvertData.RetryCount++;
        Singleton<GameMgr>.Instance.numOfAttempt_endless++;
        HideHitBtnImmidiatly();

        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);

        BTCore.TableImage.sprite = BTCore.BlackTableSprite;
        BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];
        BTCore.SetLoseBallFrameInterval(0.07f);

        // During a swing cooldown the player's current swing frame stays; otherwise it becomes the
        // first black frame.
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
        }

        // From here on, swings use the black sequence. GoLeft also picks it while the sequence
        // state is Lose.
        BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
        BTCore.BallTrailImageTmp.color = Color.white;
        BgImage.color = OGGameUtil.HexToColor("161616FF");
        ModeText.color = Color.white;

        ScorePad_one.ChangeToBlackMode();
        ScorePad_ten.ChangeToBlackMode();

        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
        BTCore.ManASurpriseImage.enabled = true;
        LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3, 2.4f, 0), 0.3f)
            .setEase(LeanTweenType.easeOutBounce);

        yield return new WaitForSeconds(0.7f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // Blocks touches from this point. OnRetryBtnCLick's delayed call unblocks them.
        TouchBlockEnable(true);

        // Places the figures by spot, scaled by UIScaleFactor. A2 and A3 share one position, as do
        // B2 and B3.
        switch (BTCore.ManACurPos)
        {
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(
                    -331 * Singleton<GameMgr>.Instance.UIScaleFactor,
                    -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition =
                    new Vector3(0, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition =
                    new Vector3(0, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }

        switch (BTCore.ManBCurPos)
        {
            case "B1":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(
                    404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor,
                    0);
                break;
            case "B2":
                BTCore.ManBWinLoseImage.transform.localPosition =
                    new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor,
                        253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "B3":
                BTCore.ManBWinLoseImage.transform.localPosition =
                    new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor,
                        253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }

        // The animated figures are hidden and replaced by the static lose and win sprites.
        // SetNativeSize comes after the sprite assignment because it sizes the image to whichever
        // sprite is current.
        BTCore.ManAImage.enabled = false;
        BTCore.ManAA3Image.enabled = false;
        BTCore.ManBImage.enabled = false;
        BTCore.ManAWinLoseImage.sprite = BTCore.BlackManLoseSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.BlackManWinSprite;


        BTCore.ManAWinLoseImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBWinLoseImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBWinLoseImage.SetNativeSize();
        BTCore.ManAWinLoseImage.SetNativeSize();
        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;
        BTCore.ManASurpriseImage.enabled = false;

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // The winner hops 50 units up and back twice.
        LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50,
            0.07f).setLoopPingPong(2);

        // From here on, a touch-panel tap or the retry button can end the loss screen.
        isLose = true;

        // The retry counter is indexed by stage * 5 + score. For example, stage 2 with score 3
        // uses slot 13. A high score can reach a slot belonging to a later stage; a slot past the end
        // of the array is not counted.
        if (TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore < TechMgr.Datastore.GameDb.StageRetryCount.Length)
            TechMgr.Datastore.GameDb.StageRetryCount[
                TechMgr.Datastore.GameDb.OutterStageOrder * 5 + (int) PlayerScore]++;

        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);

        yield return new WaitForSeconds(0.5f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // Whether an interstitial appears is decided inside GameMgr.
        Singleton<GameMgr>.Instance.ShowInterStitialWithCondition_Endless();

        yield return new WaitForSeconds(0.5f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        ResultPage.gameObject.SetActive(true);

        // The first finished game always stores its score, even 0. After that, the best score,
        // class and badge change only on a strictly higher score. For example, a best of 7 is
        // replaced by 8 but not by another 7.
        if (TechMgr.Datastore.GameDb.InvertData.HasPlay)
        {
            if (PlayerScore > TechMgr.Datastore.GameDb.InvertData.BestScore)
            {
                TechMgr.Datastore.GameDb.InvertData.BestScore = PlayerScore;
                TechMgr.Datastore.GameDb.InvertData.ScoreClass = GetScoreClass(PlayerScore).className;
                TechMgr.Datastore.GameDb.InvertData.BadgeColor = GetScoreClass(PlayerScore).badgeColor;
            }
        }
        else
        {
            TechMgr.Datastore.GameDb.InvertData.BestScore = PlayerScore;
            TechMgr.Datastore.GameDb.InvertData.HasPlay = true;
            TechMgr.Datastore.GameDb.InvertData.ScoreClass = GetScoreClass(PlayerScore).className;
            TechMgr.Datastore.GameDb.InvertData.BadgeColor = GetScoreClass(PlayerScore).badgeColor;
        }
        
        // Switches the current scene state to its retry variant while the result page is showing.
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.InvertModeScene_Retry);
        ScoreClassInterval classInfo = GetScoreClass(PlayerScore);

        LeanTween.textColor(ModeText.rectTransform, OGGameUtil.HexToColor("161616FF"), 0.2f);
        // Scores are passed as strings, with the stored best truncated to an integer.
        ResultPage.ShowResultPage(PlayerScore + string.Empty,
            ((int) TechMgr.Datastore.GameDb.InvertData.BestScore) + string.Empty,
            classInfo.className, classInfo.badgeColor, classInfo.talkWord);

        // A single save at the end writes the retry counts and best-score fields updated above
        // together.
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }

    private IEnumerator WinAnim()
    {
        yield return null;
    }

    private IEnumerator ReviveAnim()
    {
        yield return null;
    }


    private IEnumerator ShareSceneCloseAnim()
    {
        yield return null;
    }


    /// <summary>
    /// Sets both the object and the Image component, so the panel blocks raycasts only when true.
    /// </summary>
    public void TouchBlockEnable(bool block)
    {
        TouchBlockPanel.gameObject.SetActive(block);
        TouchBlockPanel.enabled = block;
    }

    /// <summary>
    /// Computes the three intervals from the stored bias, then scales them by a factor chosen by
    /// user level and stage order. In the staged bands the factor moves from a start to an end
    /// value as stage order × 5 + score grows. Level 0, any level outside 0 to 4, and stage order
    /// 10 or above leave the bias-only values unscaled.
    /// </summary>
    public void SetUserSpeedByBiasPercentage()
    {
        EnemySide_FrameIntervalUpperBound = 0.067f;
        EnemySide_FrameIntervalLowerBound = 0.024f;
        Middle_FrameIntervalUpperBound = 0.04f;
        Middle_FrameIntervalLowerBound = 0.017f;
        PlayerSide_FrameIntervalUpperBound = 0.067f;
        PlayerSide_FrameIntervalLowerBound = 0.022f;
        EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound +
                                 (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) *
                                 TechMgr.Datastore.GameDb.UserBiasPercentage;
        MiddleFrameInterval = Middle_FrameIntervalLowerBound +
                              (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) *
                              TechMgr.Datastore.GameDb.UserBiasPercentage;
        PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound +
                                  (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) *
                                  TechMgr.Datastore.GameDb.UserBiasPercentage;
        // BiasFormula clamps its progress to between 0 and 1. In a band, the factor therefore
        // stays at the start value while the step is negative and at the end value once the step
        // passes the band's length.
        switch (TechMgr.Datastore.GameDb.UserLevelType)
        {
            case 0:
                break;
            case 1:
                // For example, level 1 at stage 1 with score 4 has step 9 of 15 (0.6). The middle
                // factor is 1 − 0.12 × 0.6 = 0.928 and both side factors are 1.6 − 0.4 × 0.6 =
                // 1.36.
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval = MiddleFrameInterval *
                                          (BiasFormula(1f, 0.88f,
                                              TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore,
                                              15f));
                    PlayerSideFrameInterval = PlayerSideFrameInterval *
                                              (BiasFormula(1.6f, 1.2f,
                                                  TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore,
                                                  15f));
                    EnemySideFrameInterval = EnemySideFrameInterval *
                                             (BiasFormula(1.6f, 1.2f,
                                                 TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore,
                                                 15f));
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 &&
                         TechMgr.Datastore.GameDb.OutterStageOrder < 5)
                {
                    // The step is shifted by 15 and spread over 30. Stage 3 with score 0 gives
                    // step 0, so the factors start at 0.88 and 1.2 and reach 0.8 and 0.9 at step
                    // 30.
                    MiddleFrameInterval = MiddleFrameInterval *
                                          (BiasFormula(0.88f, 0.8f,
                                              TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                              15,
                                              30f));
                    PlayerSideFrameInterval = PlayerSideFrameInterval *
                                              (BiasFormula(1.2f, 0.9f,
                                                  TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                  15,
                                                  30f));
                    EnemySideFrameInterval = EnemySideFrameInterval *
                                             (BiasFormula(1.2f, 0.9f,
                                                 TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                 15,
                                                 30f));
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 &&
                         TechMgr.Datastore.GameDb.OutterStageOrder < 7)
                {
                    // Shifted by 25 over 40. Stage 5 with score 0 gives 0 and a factor of 0.8.
                    // Stage 6 with score 10 gives 15 of 40, so the middle factor is 0.8 − 0.09 ×
                    // 0.375 ≈ 0.766.
                    MiddleFrameInterval = MiddleFrameInterval *
                                          (BiasFormula(0.8f, 0.71f,
                                              TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                              25,
                                              40f));
                    PlayerSideFrameInterval = PlayerSideFrameInterval *
                                              (BiasFormula(0.9f, 0.71f,
                                                  TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                  25,
                                                  40f));
                    EnemySideFrameInterval = EnemySideFrameInterval *
                                             (BiasFormula(0.9f, 0.71f,
                                                 TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                 25,
                                                 40f));
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
                {
                    // Stages 7, 8 and 9 use fixed multipliers that do not depend on score.
                    MiddleFrameInterval = MiddleFrameInterval * (0.69f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * (0.7f);
                    EnemySideFrameInterval = EnemySideFrameInterval * (0.72f);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
                {
                    MiddleFrameInterval = MiddleFrameInterval * (0.66f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * (0.68f);
                    EnemySideFrameInterval = EnemySideFrameInterval * (0.72f);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
                {
                    MiddleFrameInterval = MiddleFrameInterval * (0.64f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * (0.64f);
                    EnemySideFrameInterval = EnemySideFrameInterval * (0.72f);
                }

                break;
            case 2:
                // Same shape as level 1, but the middle factor falls less in the early bands (1 to
                // 0.92, then 0.92 to 0.88).
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval = MiddleFrameInterval *
                                          (BiasFormula(1f, 0.92f,
                                              TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore,
                                              15f));
                    PlayerSideFrameInterval = PlayerSideFrameInterval *
                                              (BiasFormula(1.6f, 1.2f,
                                                  TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore,
                                                  15f));
                    EnemySideFrameInterval = EnemySideFrameInterval *
                                             (BiasFormula(1.6f, 1.2f,
                                                 TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore,
                                                 15f));
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 &&
                         TechMgr.Datastore.GameDb.OutterStageOrder < 5)
                {
                    MiddleFrameInterval = MiddleFrameInterval *
                                          (BiasFormula(0.92f, 0.88f,
                                              TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                              15,
                                              30f));
                    PlayerSideFrameInterval = PlayerSideFrameInterval *
                                              (BiasFormula(1.2f, 0.95f,
                                                  TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                  15,
                                                  30f));
                    EnemySideFrameInterval = EnemySideFrameInterval *
                                             (BiasFormula(1.2f, 0.95f,
                                                 TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                 15,
                                                 30f));
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 &&
                         TechMgr.Datastore.GameDb.OutterStageOrder < 7)
                {
                    // This band subtracts 45, not 25, so stage 5 with score 0 gives step −20. That
                    // clamps to the start value, and the factors only move once stage order × 5 +
                    // score exceeds 45, for example stage 6 with score 16.
                    MiddleFrameInterval = MiddleFrameInterval *
                                          (BiasFormula(0.88f, 0.74f,
                                              TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                              45,
                                              40f));
                    PlayerSideFrameInterval = PlayerSideFrameInterval *
                                              (BiasFormula(0.95f, 0.74f,
                                                  TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                  45,
                                                  40f));
                    EnemySideFrameInterval = EnemySideFrameInterval *
                                             (BiasFormula(0.95f, 0.74f,
                                                 TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                 45,
                                                 40f));
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
                {
                    MiddleFrameInterval = MiddleFrameInterval * (0.73f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * (0.7f);
                    EnemySideFrameInterval = EnemySideFrameInterval * (0.72f);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
                {
                    MiddleFrameInterval = MiddleFrameInterval * (0.66f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * (0.68f);
                    EnemySideFrameInterval = EnemySideFrameInterval * (0.72f);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
                {
                    MiddleFrameInterval = MiddleFrameInterval * (0.64f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * (0.64f);
                    EnemySideFrameInterval = EnemySideFrameInterval * (0.72f);
                }

                break;
            case 3:
                // Matches level 2 up to stage 4. From stage 5 on, it ends higher (0.78 in this
                // band, 0.76 and 0.74 at stages 7 and 8).
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval = MiddleFrameInterval *
                                          (BiasFormula(1f, 0.92f,
                                              TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore,
                                              15f));
                    PlayerSideFrameInterval = PlayerSideFrameInterval *
                                              (BiasFormula(1.6f, 1.2f,
                                                  TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore,
                                                  15f));
                    EnemySideFrameInterval = EnemySideFrameInterval *
                                             (BiasFormula(1.6f, 1.2f,
                                                 TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore,
                                                 15f));
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 &&
                         TechMgr.Datastore.GameDb.OutterStageOrder < 5)
                {
                    MiddleFrameInterval = MiddleFrameInterval *
                                          (BiasFormula(0.92f, 0.88f,
                                              TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                              15,
                                              30f));
                    PlayerSideFrameInterval = PlayerSideFrameInterval *
                                              (BiasFormula(1.2f, 0.95f,
                                                  TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                  15,
                                                  30f));
                    EnemySideFrameInterval = EnemySideFrameInterval *
                                             (BiasFormula(1.2f, 0.95f,
                                                 TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                 15,
                                                 30f));
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 &&
                         TechMgr.Datastore.GameDb.OutterStageOrder < 7)
                {
                    MiddleFrameInterval = MiddleFrameInterval *
                                          (BiasFormula(0.88f, 0.78f,
                                              TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                              45,
                                              40f));
                    PlayerSideFrameInterval = PlayerSideFrameInterval *
                                              (BiasFormula(0.95f, 0.78f,
                                                  TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                  45,
                                                  40f));
                    EnemySideFrameInterval = EnemySideFrameInterval *
                                             (BiasFormula(0.95f, 0.78f,
                                                 TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                 45,
                                                 40f));
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
                {
                    MiddleFrameInterval = MiddleFrameInterval * (0.76f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * (0.76f);
                    EnemySideFrameInterval = EnemySideFrameInterval * (0.76f);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
                {
                    MiddleFrameInterval = MiddleFrameInterval * (0.68f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * (0.68f);
                    EnemySideFrameInterval = EnemySideFrameInterval * (0.74f);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
                {
                    MiddleFrameInterval = MiddleFrameInterval * (0.64f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * (0.64f);
                    EnemySideFrameInterval = EnemySideFrameInterval * (0.72f);
                }

                break;
            case 4:
                // Identical to level 3 except that the enemy side ends at 0.76 in the stage 5 to 6
                // band.
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval = MiddleFrameInterval *
                                          (BiasFormula(1f, 0.92f,
                                              TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore,
                                              15f));
                    PlayerSideFrameInterval = PlayerSideFrameInterval *
                                              (BiasFormula(1.6f, 1.2f,
                                                  TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore,
                                                  15f));
                    EnemySideFrameInterval = EnemySideFrameInterval *
                                             (BiasFormula(1.6f, 1.2f,
                                                 TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore,
                                                 15f));
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 &&
                         TechMgr.Datastore.GameDb.OutterStageOrder < 5)
                {
                    MiddleFrameInterval = MiddleFrameInterval *
                                          (BiasFormula(0.92f, 0.88f,
                                              TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                              15,
                                              30f));
                    PlayerSideFrameInterval = PlayerSideFrameInterval *
                                              (BiasFormula(1.2f, 0.95f,
                                                  TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                  15,
                                                  30f));
                    EnemySideFrameInterval = EnemySideFrameInterval *
                                             (BiasFormula(1.2f, 0.95f,
                                                 TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                 15,
                                                 30f));
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 &&
                         TechMgr.Datastore.GameDb.OutterStageOrder < 7)
                {
                    MiddleFrameInterval = MiddleFrameInterval *
                                          (BiasFormula(0.88f, 0.78f,
                                              TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                              45,
                                              40f));
                    PlayerSideFrameInterval = PlayerSideFrameInterval *
                                              (BiasFormula(0.95f, 0.78f,
                                                  TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                  45,
                                                  40f));
                    EnemySideFrameInterval = EnemySideFrameInterval *
                                             (BiasFormula(0.95f, 0.76f,
                                                 TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore -
                                                 45,
                                                 40f));
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
                {
                    MiddleFrameInterval = MiddleFrameInterval * (0.76f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * (0.76f);
                    EnemySideFrameInterval = EnemySideFrameInterval * (0.76f);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
                {
                    MiddleFrameInterval = MiddleFrameInterval * (0.68f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * (0.68f);
                    EnemySideFrameInterval = EnemySideFrameInterval * (0.74f);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
                {
                    MiddleFrameInterval = MiddleFrameInterval * (0.64f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * (0.64f);
                    EnemySideFrameInterval = EnemySideFrameInterval * (0.72f);
                }

                break;
        }
    }

    /// <summary>
    /// Assigns a user level from the tutorial retries plus the retries at slot 0. A total of 0 or 1
    /// gives level 1 with bias 0.3, 2 gives level 2 and 3 gives level 3 (both 0.45), and 4 or more
    /// gives level 4 with 0.7. The result is then saved.
    /// </summary>
    public void SetUserLevel()
    {
        int num = TechMgr.Datastore.GameDb.Tutorial_RetryCount + TechMgr.Datastore.GameDb.StageRetryCount[0];
        if (num <= 1)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 1;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.3f;
        }
        else if (num > 1 && num <= 2)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 2;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
        }
        else if (num > 2 && num <= 3)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 3;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
        }
        else if (num > 3)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 4;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.7f;
        }

        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }

    /// <summary>
    /// Derives the stored bias from the user level's base value minus a pivot-based step. Before
    /// that, it caps the pivot for stages 7 to 9 and promotes level 0 to level 2 once stage order
    /// exceeds 2. Afterwards it clamps the result to a per-level or per-stage floor.
    /// </summary>
    public void ChangeUserBiasPercentage()
    {
        if (TechMgr.Datastore.GameDb.OutterStageOrder > 2 && TechMgr.Datastore.GameDb.UserLevelType == 0)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 2;
        }

        // The pivot cap tightens at later stages: at most 15 at stage 7, 13 at stage 8 and 11 at
        // stage 9.
        if (TechMgr.Datastore.GameDb.OutterStageOrder == 7 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 15)
        {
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

        // For example, level 1 with pivot 10 subtracts 10 / 5 × 0.025 = 0.05 from the fast base,
        // and level 2 with pivot 8 subtracts 8 / 4 × 0.03 = 0.06 from the middle base. Level 0
        // keeps its current bias, which still passes through the floors below.
        if (TechMgr.Datastore.GameDb.UserLevelType == 1)
        {
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Fast_BiasPercentage -
                                                          (float) TechMgr.Datastore.GameDb.BiasPercentagePivot / 5 *
                                                          0.025f;
        }
        else if (TechMgr.Datastore.GameDb.UserLevelType == 2)
        {
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Middle_BiasPercentage -
                                                          (float) TechMgr.Datastore.GameDb.BiasPercentagePivot / 4 *
                                                          0.03f;
        }
        else if (TechMgr.Datastore.GameDb.UserLevelType == 3)
        {
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.MiddleHigh_BiasPercentage -
                                                          (float) TechMgr.Datastore.GameDb.BiasPercentagePivot / 4 *
                                                          0.03f;
        }
        else if (TechMgr.Datastore.GameDb.UserLevelType == 4)
        {
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Slow_BiasPercentage -
                                                          (float) TechMgr.Datastore.GameDb.BiasPercentagePivot / 4 *
                                                          0.027f;
        }

        // The floors are 0.095 for level 4, 0.091 for stage orders 10 to 15, and 0.09 otherwise.
        // For example, 0.07 at stage 12 becomes 0.091.
        if (TechMgr.Datastore.GameDb.UserLevelType == 4)
        {
            if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.095f)
            {
                TechMgr.Datastore.GameDb.UserBiasPercentage = 0.095f;
            }
        }
        else if (TechMgr.Datastore.GameDb.OutterStageOrder <= 9)
        {
            if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.09f)
            {
                TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
            }
        }
        else if (TechMgr.Datastore.GameDb.OutterStageOrder > 9 && TechMgr.Datastore.GameDb.OutterStageOrder < 16)
        {
            if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.091f)
            {
                TechMgr.Datastore.GameDb.UserBiasPercentage = 0.091f;
            }
        }
        else
        {
            if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.09f)
            {
                TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
            }
        }
    }

    /// <summary>
    /// Mathf.Lerp clamps curstep / totalstep to between 0 and 1. For example, (1.6, 1.2, 9, 15)
    /// gives 1.36, and a negative step returns startValue.
    /// </summary>
    public float BiasFormula(float startValue, float endvalue, float curstep, float totalstep)
    {
        return Mathf.Lerp(startValue, endvalue, curstep / totalstep);
    }

    #region Pause Btn

    /// <summary>
    /// Shows the pause overlay in stages. The title fades in, the home group pops in at 0.08 s and
    /// the resume button at about 0.13 s, and taps are accepted only after a further 0.5 s. Pause
    /// stops this coroutine by name, so it must keep being started by name.
    /// </summary>
    public IEnumerator PausePageShow()
    {
        PauseGroup.SetActive(true);
        yield return new WaitForEndOfFrame();

        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
        Pause_BgImage.color = OGGameUtil.HexToColor("FFCB39ED");
        Pause_HomeBtnShadowImage.color = new Color(0, 0, 0, 0.25f);
        Pause_HomeBtnImage.color = OGGameUtil.HexToColor("161616FF");
        Pause_HomeImage.color = Color.white;
        // Scale starts at zero so the elastic tweens below grow the buttons in from nothing.
        Pause_HomeBtnGroup.transform.localScale = Vector3.zero;
        Pause_ResumeBtnImage.rectTransform.localScale = Vector3.zero;
        Pause_PauseText.color = OGGameUtil.HexToColor("16161600");

        Pause_HomeBtnImage.color = OGGameUtil.HexToColor("161616FF");
        Pause_HomeImage.color = Color.white;
        Pause_ResumeBtnImage.color = new Color(1, 1, 1, 1);
        Pause_PauseText.enabled = true;
        yield return new WaitForEndOfFrame();
        LeanTween.textAlpha(Pause_PauseText.rectTransform, 1, 0.35f);

        yield return new WaitForSeconds(0.08f);
        LeanTween.scale(Pause_HomeBtnGroup, Vector3.one, .5f)
            .setEase(LeanTweenType.easeOutElastic);

        yield return new WaitForSeconds(0.05f);
        LeanTween.scale(Pause_ResumeBtnImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor,
                .5f)
            .setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
            {
                // A loop count of −1 repeats the pulse until the tween is cancelled.
                LeanTween.scale(Pause_ResumeBtnImage.gameObject, Vector3.one * 1.05f * Singleton<GameMgr>.Instance.UIScaleFactor,1)
                    .setEase(LeanTweenType.easeInSine).setLoopPingPong(-1);
            });
        yield return new WaitForSeconds(0.5f);

        // Raycasts are enabled last, so taps during the pop-in animation do not reach the buttons.
        Pause_ResumeBtnImage.raycastTarget = true;
        Pause_HomeTouchPanel.raycastTarget = true;
    }

    /// <summary>
    /// Fades every pause widget to transparent over 0.25 s and starts moving the music volume from
    /// its current level to 0.15 over 2.5 s. After 0.3 s, when the fades have ended, it restores
    /// the settings button and deactivates the group.
    /// </summary>
    public IEnumerator PausePageHide()
    {
        // All pause inputs are turned off first, so a second tap during the fade is ignored.
        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
        Pause_HomeTouchPanel.raycastTarget = false;
        Pause_ResumeBtnImage.raycastTarget = false;

        LeanTween.alpha(Pause_BgImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(Pause_HomeBtnImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(Pause_HomeBtnShadowImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(Pause_HomeImage.rectTransform, 0, 0.25f);

        LeanTween.alpha(Pause_ResumeBtnImage.rectTransform, 0, 0.25f);

        LeanTween.textAlpha(Pause_PauseText.rectTransform, 0, 0.25f);

        loseBGMId = LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, obj =>
        {
            Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
        }, Singleton<GameMgr>.Instance.Audios.BGMVolume(), 0.15f, 2.5f).id;

        yield return new WaitForSeconds(0.3f);

        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = true;
        PauseGroup.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Plays the crossed-hands intro. The hands slide in and press down, then are parented to the
    /// buttons so they ride along while the buttons trade sides. They are released, lift, and slide
    /// off screen before being deactivated, which takes about 2.7 seconds overall.
    /// </summary>
    private IEnumerator SwitchLeftRightBtnAnim()
    {
        LeftHandImage.gameObject.SetActive(true);
        RightHandImage.gameObject.SetActive(true);
        RightHandImage.sprite = InvertHand01;
        LeftHandImage.sprite = InvertHand01;
        // The hands' first target x is 1 plus or minus half the shadow width, because both
        // positions are reset to Vector3.one here.
        LeftBtnPos = Vector3.one;
        RightBtnPos = Vector3.one;
        LeanTween.moveLocalX(RightHandImage.gameObject,
            RightBtnPos.x + (HitRightBtnShadowImage.rectTransform.sizeDelta.x / 2), 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalX(LeftHandImage.gameObject,
            LeftBtnPos.x - (HitLeftBtnShadowImage.rectTransform.sizeDelta.x / 2), 0.5f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.6f);
        LeanTween.moveLocalY(LeftHandImage.gameObject,
            LeftHandImage.rectTransform.localPosition.y - 50, 0.1f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(RightHandImage.gameObject,
            RightHandImage.rectTransform.localPosition.y - 50, 0.1f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.1f);
        RightHandImage.sprite = InvertHand02;
        LeftHandImage.sprite = InvertHand02;
        // SetParent keeps world positions by default, so the hands stay where they are and then
        // move with the buttons.
        RightHandImage.rectTransform.SetParent(HitRightBtnImage.gameObject.transform);
        LeftHandImage.rectTransform.SetParent(HitLeftBtnImage.gameObject.transform);
        yield return new WaitForEndOfFrame();
        Vector3 tmp = HitLeftBtnImage.gameObject.transform.localPosition;
        // The left button goes to the right button's x plus one button width, and the right button
        // to the left button's x minus one width. When UIScaleFactor is at most 1, that width is
        // multiplied by the factor, because the buttons were scaled rather than resized.
        if (Singleton<GameMgr>.Instance.UIScaleFactor <= 1f)
        {
            LeftBtnPos = HitRightBtnImage.rectTransform.localPosition +
                         new Vector3(HitRightBtnImage.rectTransform.sizeDelta.x *
                                     Singleton<GameMgr>.Instance.UIScaleFactor, 0, 0);
            RightBtnPos = HitLeftBtnImage.gameObject.transform.localPosition - new Vector3(
                HitLeftBtnImage.rectTransform.sizeDelta.x *
                Singleton<GameMgr>.Instance.UIScaleFactor, 0, 0);
        }
        else
        {
            LeftBtnPos = HitRightBtnImage.rectTransform.localPosition +
                         new Vector3(HitRightBtnImage.rectTransform.sizeDelta.x, 0, 0);
            RightBtnPos = HitLeftBtnImage.gameObject.transform.localPosition -
                          new Vector3(HitLeftBtnImage.rectTransform.sizeDelta.x, 0, 0);
        }

        LeanTween.moveLocal(HitLeftBtnImage.gameObject, LeftBtnPos, 0.8f).setEase(LeanTweenType.easeOutSine);
        // The right button rises 500 units and comes back once while it slides sideways, so it
        // arcs over the left button.
        LeanTween.moveLocalY(HitRightBtnImage.gameObject,
            RightBtnPos.y + 500, 0.4f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
        LeanTween.moveLocalX(HitRightBtnImage.gameObject, RightBtnPos.x, 0.8f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.8f);
        // The hands go back to the buttons' parent before the buttons can be pressed, so the press
        // tweens do not carry them.
        LeftHandImage.rectTransform.SetParent(HitLeftBtnImage.gameObject.transform.parent);
        RightHandImage.rectTransform.SetParent(HitRightBtnImage.gameObject.transform.parent);
        yield return new WaitForEndOfFrame();
        LeanTween.moveLocalY(LeftHandImage.gameObject,
            LeftHandImage.rectTransform.localPosition.y + 50, 0.1f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(RightHandImage.gameObject,
            RightHandImage.rectTransform.localPosition.y + 50, 0.1f).setEase(LeanTweenType.easeOutSine);
        RightHandImage.sprite = InvertHand01;
        LeftHandImage.sprite = InvertHand01;
        yield return new WaitForSeconds(0.2f);
        LeanTween.moveLocalX(RightHandImage.gameObject, 3000, 1).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalX(LeftHandImage.gameObject, -3000, 1).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(1f);
        LeftHandImage.gameObject.SetActive(false);
        RightHandImage.gameObject.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// After a loss, a tap on the touch panel restarts at once. It stops the loss animation and
    /// restores the normal sprites, positions and spots, rebuilds the level sequence and restarts
    /// BTCore. The hit buttons return after 0.25 s.
    /// </summary>
    public void OnTouchPanelClick()
    {
        if (isLose)
        {
            // This works because Lose started the coroutine by name.
            StopCoroutine(nameof(LoseAnim));
            LeanTween.cancel(BTCore.MissHitInfoText.gameObject);
            LeanTween.cancel(BTCore.TapToRestartText.gameObject);
            BTCore.BallTrailImageTmp.enabled = false;
    
            BTCore.SequenceState = Core.SequenceStates.From;
            BTCore.ManAImage.enabled = true;
            BTCore.ManBImage.enabled = true;
            BTCore.ManAWinLoseImage.enabled = false;
            BTCore.ManBWinLoseImage.enabled = false;
    
            BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
            BTCore.TableImage.sprite = BTCore.NormalTableSprite;
            BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
            BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
            // Puts the figures back at the same scaled starting coordinates used by the other
            // reset methods.
            BTCore.ManAImage.transform.localPosition =
                new Vector3(
                    -387.6f * Singleton<GameMgr>.Instance.UIScaleFactor,
                    -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
            BTCore.ManBImage.transform.localPosition =
                new Vector3(
                    543.93f * Singleton<GameMgr>.Instance.UIScaleFactor,
                    489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
            BTCore.BallTrailImageTmp.color = Color.black;
    
            BTCore.ManACurPos = "A1";
            BTCore.ManBCurPos = "B1";
            BTCore.ManAHitPos = "A1";
            BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
            BTCore.TapToRestartText.color = new Color(1, 1, 1, 0);
    
            RoundCount = 0;
            RivalModeModel.RemakeLevelGroupSequence();
            BTCore.StopRun();
            BTCore.StartRun(false);
    
            LeanTween.delayedCall(0.25f, () => { ShowHitBtn(1f); });
            // Turns off the panel's raycasts so later taps do not trigger another restart.
            TouchPanel.raycastTarget = false;
        }
    }

    /// <summary>
    /// Runs the retry timeline. It resets the scene and stops BTCore, then after 1 s shows settings
    /// and restarts BTCore. Scene state and back navigation return 0.2 s after that. At 3.35 s the
    /// hit buttons fade in, touches unblock and the opponent's first-look sprite hops before being
    /// swapped for the playing sprite. Clearing isLose first makes a second tap do nothing.
    /// </summary>
    public void OnRetryBtnCLick()
    {
        if (isLose)
        {
            isLose = false;
            Singleton<GameMgr>.Instance.canBack = false;
            Reset_Retry();
            BTCore.StopRun();
            LeanTween.delayedCall(1.0f, () =>
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
                LeanTween.delayedCall(0.2f, () =>
                {
                    Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.InvertModeScene);
                    Singleton<GameMgr>.Instance.canBack = true;
                });
                BTCore.StartRun(true);
                TouchPanel.raycastTarget = false;
                GoLeftPanel.enabled = true;
                GoRightPanel.enabled = true;

                LeanTween.delayedCall(2.35f, () =>
                {
                    ShowHitBtn(1);
                    TouchBlockEnable(false);
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject,
                            BTCore.ManBFirstLookImage.transform.localPosition.y + 30f,
                            0.05f).setLoopPingPong(1)
                        .setOnComplete(() =>
                        {
                            BTCore.ManBFirstLookImage.enabled = false;
                            BTCore.ManBImage.enabled = true;
                        });
                });
            });
        }
    }

    /// <summary>
    /// Resume goes through the settings button handler. The raycast is switched off first so a
    /// double tap calls it only once.
    /// </summary>
    public void OnResumeBtnClick()
    {
        Pause_ResumeBtnImage.raycastTarget = false;
        Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
    }

    public void OnGoHomeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
    }

    public void OnModeChangeBtnClick()
    {
        // The group is activated before its controller is asked to show the list.
        Singleton<GameMgr>.Instance.EndlessModeListGroup.SetActive(true);
        Singleton<GameMgr>.Instance.EndlessModeListGroup.GetComponent<EndlessController>().ShowEndlessModeList();
    }

    public void Result_OnModeBtnClick()
    {
    }

    /// <summary>
    /// Moves the player to A1 and swings there. Setting the cooldown flag first makes repeated taps
    /// do nothing until it is cleared. From A2 or A3 the swing waits for the 0.05 s move tween to
    /// finish; at A1 it swings at once.
    /// </summary>
    public void GoLeft()
    {
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;

            if (BTCore.SequenceState == Core.SequenceStates.Lose)
            {
                BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
            }
            else
            {
                BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
            }

            switch (BTCore.ManACurPos)
            {
                case "A1":
                    BTCore.ManACurPos = "A1";
                    BTCore.ManASwing();
                    break;
                case "A2":
                    BTCore.ManACurPos = "A1";
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject,
                        new Vector3(
                            -387.6f * Singleton<GameMgr>.Instance.UIScaleFactor,
                            -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack)
                        .setOnComplete(() => { BTCore.ManASwing(); });
                    break;
                case "A3":
                    BTCore.ManACurPos = "A1";
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject,
                        new Vector3(
                            -387.6f * Singleton<GameMgr>.Instance.UIScaleFactor,
                            -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack)
                        .setOnComplete(() => { BTCore.ManASwing(); });
                    break;
            }
        }
    }

    /// <summary>
    /// Moves the player toward the right and swings. The label taken from A1 depends on ManAHitPos,
    /// but A2 and A3 share the same screen x of 0. Between A2 and A3 only the label changes,
    /// following ManAHitPos, and there is no move tween.
    /// </summary>
    public void GoRight()
    {
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;

            switch (BTCore.ManACurPos)
            {
                case "A1":
                    if (BTCore.ManAHitPos == "A3")
                    {
                        BTCore.ManACurPos = "A3";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject,
                            new Vector3(
                                0f,
                                -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack)
                            .setOnComplete(() => { BTCore.ManASwing(); });
                    }
                    else
                    {
                        BTCore.ManACurPos = "A2";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject,
                            new Vector3(
                                0f,
                                -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack)
                            .setOnComplete(() => { BTCore.ManASwing(); });
                    }

                    break;
                case "A2":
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

                    break;
                case "A3":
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

                    break;
            }
        }
    }

    /// <summary>
    /// Zeroes the score and pads and restores the normal sprites, full color and starting spots.
    /// The opponent gets both a tween and a direct set to the same point, so it is in place
    /// immediately.
    /// </summary>
    public void Reset_WinGame()
    {
        PlayerScore = 0;
        ScorePad_one.Reset(0);
        ScorePad_ten.Reset(0);
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManAImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBImage.color = new Color(1, 1, 1, 1);
        BTCore.ManAImage.enabled = true;
        LeanTween.moveLocal(BTCore.ManAImage.gameObject,
            new Vector3(
                -387.6f * Singleton<GameMgr>.Instance.UIScaleFactor,
                -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocal(BTCore.ManBImage.gameObject,
            new Vector3(
                543.93f * Singleton<GameMgr>.Instance.UIScaleFactor,
                489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);

        BTCore.ManBImage.transform.localPosition =
            new Vector3(
                543.93f * Singleton<GameMgr>.Instance.UIScaleFactor,
                489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
    }

    /// <summary>
    /// Clears one point's outcome without touching the score. It hides the trail and win/lose
    /// images, restores normal sprites and puts both figures back at A1 and B1.
    /// </summary>
    public void Reset_WinBall()
    {
        BTCore.BallTrailImageTmp.enabled = false;
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManAImage.enabled = true;
        BTCore.ManBImage.enabled = true;
        LeanTween.moveLocal(BTCore.ManAImage.gameObject,
            new Vector3(
                -387.6f * Singleton<GameMgr>.Instance.UIScaleFactor,
                -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);

        BTCore.ManBImage.transform.localPosition =
            new Vector3(
                543.93f * Singleton<GameMgr>.Instance.UIScaleFactor,
                489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
    }

    /// <summary>
    /// Returns every loss change to the normal state and clears the score, digits and round count.
    /// It closes the result page and rebuilds the ball list, so the next StartRun plays a fresh
    /// sequence. It also re-enables the opponent's first-look sprite, which OnRetryBtnCLick later
    /// swaps out.
    /// </summary>
    public void Reset_Retry()
    {
        BTCore.SequenceState = Core.SequenceStates.From;
        BTCore.ManAImage.enabled = true;
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;

        BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
        BTCore.TableImage.sprite = BTCore.NormalTableSprite;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];

        LeanTween.moveLocal(BTCore.ManAImage.gameObject,
            new Vector3(
                -387.6f * Singleton<GameMgr>.Instance.UIScaleFactor,
                -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);

        BTCore.ManBImage.transform.localPosition =
            new Vector3(
                543.93f * Singleton<GameMgr>.Instance.UIScaleFactor,
                489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.BallTrailImageTmp.color = Color.black;
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");

        BTCore.transform.localScale = Vector3.one;
        BTCore.ManBFirstLookImage.enabled = true;

        digit_one = 0;
        digit_ten = 0;
        digit_hundred = 0;
        ModeText.color = OGGameUtil.HexToColor("161616FF");
        PlayerScore = 0;

        ResultPage.CloseAndReset();
        ScorePad_one.Reset(0);
        ScorePad_ten.Reset(0);
        RoundCount = 0;
        BgImage.color = OGGameUtil.HexToColor("FFCB39");

        RivalModeModel.Endless_MakeBallList();
    }

    /// <summary>
    /// Runs the intro timeline. Touches are blocked, the model is initialised and the ball list
    /// built, and the table and figures fade in over 0.4 s. The swap animation starts at 2 s. At 4
    /// s settings show and BTCore starts, back navigation turns on at 4.1 s, and at 6.35 s the
    /// opponent's first-look sprite hops and touches unblock.
    /// </summary>
    public void Reset_EnterGame()
    {
        TouchBlockEnable(true);
        BgImage.color = OGGameUtil.HexToColor("FFCB39");
        BTCore.ManBImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBImage.transform.localPosition =
            new Vector3(
                543.93f * Singleton<GameMgr>.Instance.UIScaleFactor,
                489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.ManAImage.color = new Color(1, 1, 1, 0);
        BTCore.ManBFirstLookImage.color = new Color(1, 1, 1, 0);
        BTCore.TableImage.color = new Color(1, 1, 1, 0);
        BTCore.ManBNameTextLine1.text = string.Empty;
        BTCore.ManBNameTextLine2.text = string.Empty;
        BTCore.ManBNameTextLine1.color = OGGameUtil.HexToColor("16161600");
        BTCore.ManBNameTextLine2.color = OGGameUtil.HexToColor("16161600");

        BTCore.ManBFirstLookImage.enabled = true;
        BTCore.ManBImage.enabled = false;
        BTCore.ManAImage.enabled = true;
        BTCore.ManBNameTextLine1.enabled = true;
        BTCore.ManBNameTextLine2.enabled = true;

        BTCore.IsAbleToHitBack = false;
        BTCore.IsHitBack = false;

        ModeText.color = OGGameUtil.HexToColor("161616FF");
        digit_one = 0;
        digit_ten = 0;
        digit_hundred = 0;
        PlayerScore = 0;
        ScorePad_one.Reset(0);
        ScorePad_ten.Reset(0);

        RivalModeModel.Init();
        RivalModeModel.Endless_MakeBallList();
        LeanTween.alpha(BTCore.TableImage.rectTransform, 1, 0.4f);
        LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1, 0.4f);
        LeanTween.alpha(BTCore.ManAImage.rectTransform, 1, 0.4f);
        LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1, 0.4f);
        LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1, .4f);

        ShowHitBtn(1);

        LeanTween.delayedCall(2f, () => { StartCoroutine(nameof(SwitchLeftRightBtnAnim)); });

        LeanTween.delayedCall(3f, () =>
        {
            LeanTween.delayedCall(1f, () =>
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);

                LeanTween.delayedCall(0.1f, () => { Singleton<GameMgr>.Instance.canBack = true; });
                BTCore.StartRun(true);
                LeanTween.delayedCall(2.35f, () =>
                {
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject,
                            BTCore.ManBFirstLookImage.transform.localPosition.y + 30f,
                            0.05f).setLoopPingPong(1)
                        .setOnComplete(() =>
                        {
                            BTCore.ManBFirstLookImage.enabled = false;
                            BTCore.ManBImage.enabled = true;
                        });

                    TouchBlockEnable(false);
                });
            });
        });
    }

    /// <summary>
    /// Each go panel is set to half the screen width measured in units of a 2272-high canvas, with
    /// height 2272. A 1080×1920 screen gives 1080 × 2272 / 1920 = 1278, so each panel is 639 wide.
    /// </summary>
    public void Reset_ControlPanelToFitResolution()
    {
        GoLeftPanel.rectTransform.sizeDelta = new Vector2(1280 * (Screen.width / (Screen.height / 2272f)) / 1280 / 2,
            2272);
        GoRightPanel.rectTransform.sizeDelta = new Vector2(1280 * (Screen.width / (Screen.height / 2272f)) / 1280 / 2,
            2272);
        // At a factor of 1 or less the buttons are scaled down. Above 1 they are widened instead,
        // to half the canvas width minus 57, which is 582 on a 1080×1920 screen.
        if (Singleton<GameMgr>.Instance.UIScaleFactor <= 1f)
        {
            HitLeftBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
            HitRightBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        }
        else
        {
            HitLeftBtnImage.rectTransform.sizeDelta = new Vector2(
                Screen.width / 2f / (Screen.height / 2272f) - 57,
                HitLeftBtnImage.rectTransform.sizeDelta.y);
            HitRightBtnImage.rectTransform.sizeDelta = new Vector2(
                Screen.width / 2f / (Screen.height / 2272f) - 57,
                HitRightBtnImage.rectTransform.sizeDelta.y);

            HitLeftBtnShadowImage.rectTransform.sizeDelta = new Vector2(
                Screen.width / 2f / (Screen.height / 2272f) - 57,
                HitLeftBtnShadowImage.rectTransform.sizeDelta.y);
            HitRightBtnShadowImage.rectTransform.sizeDelta = new Vector2(
                Screen.width / 2f / (Screen.height / 2272f) - 57,
                HitRightBtnShadowImage.rectTransform.sizeDelta.y);
        }
    }

    /// <summary>
    /// gradually appears
    /// </summary>
    public void ShowHitBtn(float alpha)
    {
        // The sprite is assigned only in rival and tournament modes; other modes keep the current
        // sprite.
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            HitRightBtnImage.sprite = HitBtnSprites[0];
            HitLeftBtnImage.sprite = HitBtnSprites[0];
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            HitRightBtnImage.sprite = HitBtnSprites[0];
            HitLeftBtnImage.sprite = HitBtnSprites[0];
        }

        HitRightBtnImage.enabled = true;
        HitRightBtnText.enabled = true;
        HitLeftBtnImage.enabled = true;
        HitLeftBtnText.enabled = true;
        GoLeftPanel.enabled = true;
        GoRightPanel.enabled = true;

        LeanTween.alpha(HitRightBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        // Shadows fade to a fifth of the buttons' alpha, so an alpha of 1 gives 0.2.
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
    }

    /// <summary>
    /// fade out for a while
    /// </summary>
    public void HideHitBtnManually()
    {
        // Only alpha is tweened here. The components stay enabled and can be faded back in with
        // ShowHitBtn.
        LeanTween.alpha(HitRightBtnImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// disappears
    /// </summary>
    public void HideHitBtnImmidiatly()
    {
        // The button images and texts are disabled so they stop receiving input. The zero-duration
        // tweens set alpha to 0 at once, including on the shadows, which stay enabled.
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

    public void LeftBtnDownAnim()
    {
        // Pushes the button down 30 units over 0.05 s and hides its shadow. The id is kept so the
        // release can cancel an unfinished push.
        leantweenLeftBtnClickID = LeanTween.moveLocalY(HitLeftBtnImage.gameObject, HitLeftBtnImage.transform.localPosition.y - 30f,
            0.05f).id;
        HitLeftBtnShadowImage.enabled = false;
    }

    public void RightBtnDownAnim()
    {
        leantweenRightBtnClickID = LeanTween.moveLocalY(HitRightBtnImage.gameObject, HitRightBtnImage.transform.localPosition.y - 30f,
            0.05f).id;
        HitRightBtnShadowImage.enabled = false;
    }

    public void LeftBtnUpAnim()
    {
        // The tween is cancelled before the position is snapped to LeftBtnPos; otherwise it would
        // keep moving the button after the snap.
        LeanTween.cancel(leantweenLeftBtnClickID);
        HitLeftBtnShadowImage.enabled = true;
        HitLeftBtnImage.rectTransform.localPosition = LeftBtnPos;
    }

    public void RightBtnUpAnim()
    {
        LeanTween.cancel(leantweenRightBtnClickID);
        HitRightBtnShadowImage.enabled = true;
        HitRightBtnImage.rectTransform.localPosition = RightBtnPos;
    }

    /// <summary>
    /// Starts or stops the pause overlay and hides the hit buttons and shadows while paused. When
    /// unpausing, the show coroutine is stopped by name first, so an unfinished show cannot run
    /// alongside the hide.
    /// </summary>
    public void Pause(bool pause)
    {
        isGamePause = pause;
        if (pause)
        {
            StartCoroutine(nameof(PausePageShow));
        }
        else
        {
            StopCoroutine(nameof(PausePageShow));
            StartCoroutine(nameof(PausePageHide));
        }

        HitLeftBtnImage.gameObject.SetActive(!pause);
        HitRightBtnImage.gameObject.SetActive(!pause);
        HitLeftBtnShadowImage.gameObject.SetActive(!pause);
        HitRightBtnShadowImage.gameObject.SetActive(!pause);
    }

    /// <summary>
    /// Returns the first band whose half-open range holds the score, for example 12.5 gives A.
    /// Scores outside every band, such as 100000 or above and negative ones, fall back to the S
    /// entry.
    /// </summary>
    public ScoreClassInterval GetScoreClass(float score)
    {
        foreach (var intervalInfo in scoreClassIntervalList)
        {
            if (score >= intervalInfo.lowerbound && score < intervalInfo.upperbound)
            {
                return intervalInfo;
            }
        }

        return scoreClassIntervalList.Find(x => x.className == "S");
    }
}
