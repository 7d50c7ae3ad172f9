/*
 * Runs one eyesight-mode match on top of a Core rally engine and a RivalModeModel that supplies
 * rounds. Enabling the view subscribes five Core callbacks, resets the UI and starts the intro;
 * disabling it unsubscribes them and restores the widgets to their hidden state. During a point,
 * Core calls SetFromBall and SetToBall on each shot to choose positions, sprite sequences and
 * frame intervals, and it calls Touch_ManA_Table and Touch_ManB_Table at each bounce to retune
 * those intervals. When RoundCount reaches the model's goal, WinAnim raises PlayerScore, reloads
 * level probabilities and serves again. When Core reports Lose, LoseAnim records retries and the
 * best score and shows the result page, and retry or tap handlers reset the shared fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class EyesightModeScene : BaseScene
{

    #region Public Variables
    /// <summary>
    /// Rally engine whose delegates this scene fills. This class and Core both read and write its
    /// position strings (ManACurPos, ManAHitPos, ManBCurPos, ManBNextPos).
    /// </summary>
    public Core BTCore;
    /// <summary>
    /// Source of round data, the goal round count and base frame intervals. LoadLevelProb is called
    /// on it again after every won point and in each reset path.
    /// </summary>
    public RivalModeModel RivalModeModel;

    public ResultPageBase ResultPage;

    [Header("Result Group")]
    [Header("Pause Group")]
    public GameObject PauseGroup;
    public GameObject Pause_HomeBtnGroup;
    public Image Pause_BgImage;
    public Image Pause_HomeTouchPanel;
    public Text Pause_PauseText;
    public Image Pause_ResumeBtnImage;
    public Image Pause_HomeBtnImage;
    public Image Pause_HomeBtnShadowImage;
    public Image Pause_HomeImage;

    /// <summary>
    /// CurRoundData is taken out of the model at each SetFromBall. NextRoundData is read at
    /// SetToBall so that the swing style of the coming round is known before that round starts.
    /// </summary>
    public RoundData CurRoundData;
    public RoundData NextRoundData;

    /// <summary>
    /// Count of returns in the current point. SetToBall raises it and compares it with Level_Goal,
    /// and it goes back to 0 after a won point, a retry or a tap-restart.
    /// </summary>
    public int RoundCount = 1;
    /// <summary>
    /// Values handed to Core's SetFromBallFrameInterval and SetToBallFrameInterval. SetFromBall
    /// overwrites the middle and player-side values each round, first from the model and then from
    /// SetUserSpeedByBiasPercentage.
    /// </summary>
    public float MiddleFrameInterval = 0.023f;
    public float PlayerSideFrameInterval = 0.023f;
    public float EnemySideFrameInterval = 0.023f;
    public float BiasPercentagePivot = 0;

    /// <summary>
    /// Starts at 1 and rises by one for each won point in SetFromBall. It picks the speed
    /// multipliers, the level probability passed to LoadLevelProb, the table shrink in WinAnim and
    /// the score class on the result page.
    /// </summary>
    public int PlayerScore = 1;
    private float eyesight = 1;

    public GameObject ManAGroup;
    public Image BgImage;
    public Text ScoreText;
    public Text ModeText;

    [Header("Button")]
    public Image HitLeftBtnImage;
    public Image HitRightBtnImage;
    public Image HitLeftBtnShadowImage;
    public Image HitRightBtnShadowImage;
    public Text HitLeftBtnText;
    public Text HitRightBtnText;
    [Header("Touch Panel")]
    public Image TouchPanel;
    public Image TouchBlockPanel;

    public Image GoLeftPanel;
    public Image GoRightPanel;

    /// <summary>
    /// Set by SetToBall when the player's return counts as early, and read by Touch_ManB_Table.
    /// </summary>
    private bool isHitSweetSpot = false;

    /// <summary>
    /// Set once LoseAnim has shown the loss. OnTouchPanelClick and OnRetryBtnCLick do nothing
    /// unless it is true, and the retry click clears it.
    /// </summary>
    private bool isLose = false;
    private bool isHitTooLate = false;
    /// <summary>
    /// Set by the rate-us close callback.
    /// </summary>
    private bool isRateUsDone = false;

    /// <summary>
    /// Id of the volume tween that PausePageHide starts.
    /// </summary>
    private int loseBGMId;
    #endregion

    #region Private Variables

    public string[] BgColors = new string[5] {
        "FFCB39", "7FE0EA", "FF9376", "88D0ED", "FF8F9F"
    };

    /// <summary>
    /// ShowHitBtn reads only index 0 of this array.
    /// </summary>
    public Sprite[] HitBtnSprites = new Sprite[5];

    /// <summary>
    /// Mirrors the last Pause call. The coroutines check it between their steps and wait one extra
    /// frame while it is set.
    /// </summary>
    private bool isGamePause = false;

    /// <summary>
    /// Cached yield instruction that the coroutines reuse instead of creating a new one at each
    /// wait.
    /// </summary>
    private WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();
    private WaitForSeconds WaitFor1SecondDelay = new WaitForSeconds(1);

    /// <summary>
    /// Starting bounds only. SetUserSpeedByBiasPercentage assigns all six bounds again before it
    /// reads them, so changing the values here has no effect on play.
    /// </summary>
    private float EnemySide_FrameIntervalUpperBound = 0.067f;
    private float EnemySide_FrameIntervalLowerBound = 0.028f;

    private float Middle_FrameIntervalUpperBound = 0.04f;
    private float Middle_FrameIntervalLowerBound = 0.02f;

    private float PlayerSide_FrameIntervalUpperBound = 0.067f;
    private float PlayerSide_FrameIntervalLowerBound = 0.027f;

    /// <summary>
    /// LeanTween ids of the press tweens. The matching button-up handler cancels the tween by this
    /// id before it snaps the button back.
    /// </summary>
    private int leantweenLeftBtnClickID;
    private int leantweenRightBtnClickID;

    /// <summary>
    /// Score classes checked in list order by GetScoreClass. Each interval includes its lowerbound
    /// and excludes its upperbound, so a score of 7 is class A, not B, and a score of 13 is class
    /// S.
    /// </summary>
    private List<ScoreClassInterval> scoreClassIntervalList = new List<ScoreClassInterval>() {
        new ScoreClassInterval{
            className = "D",
            lowerbound = 1,
            upperbound = 3,
            badgeColor = "bad83aFF",
            talkWord = "You gotta see a doctor!"
        },
        new ScoreClassInterval{
            className = "C",
            lowerbound = 3,
            upperbound = 5,
            badgeColor = "ffcb39FF",
            talkWord = "You gotta see a doctor!"
        },
        new ScoreClassInterval{
            className = "B",
            lowerbound = 5,
            upperbound = 7,
            badgeColor = "ffa750FF",
            talkWord = "Perfect Eyesight!"
        },
        new ScoreClassInterval{
            className = "A",
            lowerbound = 7,
            upperbound = 13,
            badgeColor = "ff9376FF",
            talkWord = "Perfect Eyesight!"
        },
        new ScoreClassInterval{
            className = "S",
            lowerbound = 13,
            upperbound = 100,
            badgeColor = "ff6c9aFF",
            talkWord = "You are top 1%!"
        }
    };
    #endregion


    #region Public Methods
    /// <summary>
    /// Entry point when the scene view is shown. It fades the BGM volume from 1 to 0.15 over 4.5 s
    /// and marks this scene as current. It then initialises Core and subscribes the five handlers,
    /// and then runs the layout and intro resets. OnViewDisable removes the same handlers. Without
    /// that removal, each later enable would add a second subscription and every callback would run
    /// twice.
    /// </summary>
    protected override void OnViewEnable()
    {
        LeanTween.value(GameMgr.Instance.Audios.gameObject, (float obj) => {
            GameMgr.Instance.Audios.SetBGMVolume(obj);
        }, 1f, 0.15f, 4.5f);

        GameMgr.Instance.SetCurScene(GameMgr.SceneEnum.EyesightModeScene);
        BTCore.Init();
        BTCore.Set_FromBall_Delegate += SetFromBall;
        BTCore.Set_ToBall_Delegate += SetToBall;
        BTCore.Lose_Delegate += Lose;
        BTCore.Touch_ManA_Table_Delegate += Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate += Touch_ManB_Table;
        // Back navigation stays off here. The delayed calls in Reset_EnterGame turn it back on
        // once the intro has played.
        GameMgr.Instance.canBack = false;

        // The settings button hides over 0.1 s, and the swap to the pause sprite is scheduled
        // after that same 0.1 s.
        GameMgr.Instance.Settings.SettingBtnHide(0.1f);
        LeanTween.delayedCall(0.1f, () => {
            GameMgr.Instance.Settings.ChangeSettingSpriteToPauseSprite();
        });

        // The touch panels and hit buttons are sized before Reset_EnterGame starts the intro
        // tweens and schedules the rally.
        Reset_ControlPanelToFitResolution();
        Reset_EnterGame();
    }

    /// <summary>
    /// Undoes OnViewEnable. It unsubscribes the Core handlers and resets the score, round and pause
    /// state. It then puts the hit buttons, score text and pause page back to their starting
    /// colors, and it stops pending animations.
    /// </summary>
    protected override void OnViewDisable()
    {
        BTCore.Set_FromBall_Delegate -= SetFromBall;
        BTCore.Set_ToBall_Delegate -= SetToBall;
        BTCore.Lose_Delegate -= Lose;
        BTCore.Touch_ManA_Table_Delegate -= Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate -= Touch_ManB_Table;
        TechMgr.RateUs.onRateUsAlertClosedDelegate -= onRateUsAlertClosedDelegate;
        //Clear Infos
        PlayerScore = 1;
        // RoundCount is 0 here but starts at 1 in the field initializer. Reset_EnterGame does not
        // set it, so the next visit begins from 0.
        RoundCount = 0;
        isGamePause = false;
        //Clear UI
        TouchPanel.raycastTarget = false;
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

        ScoreText.text = "1";
        ScoreText.color = OGGameUtil.HexToColor("161616FF");
        ResultPage.ResetOnLeaveScene();
        ModeText.color = OGGameUtil.HexToColor("161616FF");

        GameMgr.Instance.Settings.SettingBtnTouchPanel.enabled = false;

        Pause_HomeTouchPanel.raycastTarget = false;
        Pause_ResumeBtnImage.raycastTarget = false;
        Pause_BgImage.color = OGGameUtil.HexToColor("FFCB3900");
        Pause_HomeBtnImage.color = OGGameUtil.HexToColor("16161600");
        Pause_HomeBtnShadowImage.color = OGGameUtil.HexToColor("16161600");
        Pause_HomeImage.color = OGGameUtil.HexToColor("FFFFFF00");
        Pause_ResumeBtnImage.color = OGGameUtil.HexToColor("FFFFFF00");
        Pause_PauseText.color = OGGameUtil.HexToColor("16161600");
        PauseGroup.SetActive(false);

        // WinAnim shrinks Core's object after each win, so its scale is restored here.
        BTCore.gameObject.transform.localScale = Vector3.one;

        // StopAllCoroutines ends any running LoseAnim, WinAnim or pause coroutine.
        // LeanTween.cancelAll cancels every active tween, including pending delayedCall callbacks,
        // so no scheduled StartRun or ShowHitBtn fires after the scene is left. It also cancels
        // tweens that other objects started.
        StopAllCoroutines();
        LeanTween.cancelAll();
        GameMgr.Instance.Settings.ResetOnLeaveScene();
        BTCore.ResetOnLeaveScene();
    }

    #region BTCore Delegates
    /// <summary>
    /// Core calls this when the opponent strikes. It first commits the ManBNextPos that SetToBall
    /// chose. Next it either ends the point as a win or loads the next round's data. It then picks
    /// the player's hit position from the standing table and sets the ball's sequence and frame
    /// interval.
    /// </summary>
    public void SetFromBall()
    {
        BTCore.ManBCurPos = BTCore.ManBNextPos;

        // The point is won once the returns counted in SetToBall equal the goal. For example, with
        // a goal of 5, RoundCount reaches 5 at the fifth SetToBall, so the next SetFromBall plays
        // a losing ball for the opponent instead of serving a sixth shot.
        if (RivalModeModel.Level_Goal() - RoundCount == 0)
        {
            BTCore.SequenceState = Core.SequenceStates.ManBLose;

            BTCore.ChangeTrailImage("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
            BTCore.ChangeSequence("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
            BTCore.SetLoseBallFrameInterval(0.04f);

            // The score rises before WinAnim starts, so WinAnim already sees the new value when it
            // updates the score text and the level probabilities.
            PlayerScore++;

            StartCoroutine("WinAnim");
            return;
        }

        BTCore.SequenceState = Core.SequenceStates.From;

        // RoundCount selects which round is taken, and the model deletes that entry as it returns
        // it.
        CurRoundData = RivalModeModel.Level_GetRoundDataAndDelete(RoundCount);
        MiddleFrameInterval = RivalModeModel.middleFrameInterval;
        PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;

        // ChangeUserBiasPercentage writes 0.091 into the stored bias each round, so the intervals
        // from SetUserSpeedByBiasPercentage replace the model values read just above. At score 1:
        // middle = (0.017 + 0.023 × 0.091) × 1.3 ≈ 0.0248, and player side = (0.022 + 0.045 ×
        // 0.091) × 1.2 ≈ 0.0313.
        ChangeUserBiasPercentage();
        SetUserSpeedByBiasPercentage();

        // Galaxy
        if (TechMgr.Datastore.GameDb.OutterStageOrder > 1)
        {
            // For stages after the first, the Galaxy standing table is used. Find returns the
            // first entry whose From matches the opponent's current position, and IsFromLeft
            // chooses between its ToLeft and ToRight targets.
            if (CurRoundData.IsFromLeft)
            {
                BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToLeft;
            }
            else
            {
                BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToRight;
            }
        }
        // General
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

        // From B2 the table choice is replaced by a random one. Random.Range(1, 4) on ints returns
        // 1, 2 or 3, so A1 is chosen two times in three and A3 one time in three.
        if (BTCore.ManBCurPos == "B2")
        {
            int r = Random.Range(1, 4);
            if (r >= 2)
            {
                BTCore.ManAHitPos = "A1";
            }
            else
            {
                BTCore.ManAHitPos = "A3";
            }
        }


        // B2 and B3 force a Fast round with no speed type. Because of that, the Slow branch below
        // is skipped, and the non-impulse branch sets the interval again at 0.9 times the middle
        // value.
        if (BTCore.ManBCurPos == "B2" || BTCore.ManBCurPos == "B3")
        {
            CurRoundData.MovementType = MovementType.Fast;
            CurRoundData.SpeedType = SpeedType.Nothing;
            BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.85f);
        }

        // A slow ball runs two chained tweens on the interval. The first goes from 0.4× to 1× the
        // middle value over 6× the middle value in seconds, and the second goes from there to
        // 0.024 over 5×. With a middle value of 0.0248, the interval goes from 0.0099 to 0.0248 in
        // 0.149 s and then to 0.024 in 0.124 s.
        if (CurRoundData.MovementType == MovementType.Slow)
        {
            BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
            BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");

            LeanTween.value(gameObject, (float obj) => { BTCore.SetFromBallFrameInterval(obj); }, MiddleFrameInterval * 0.4f, MiddleFrameInterval, MiddleFrameInterval * 6).
                setOnComplete(() => {
                    LeanTween.value(gameObject, (float obj) => { BTCore.SetFromBallFrameInterval(obj); }, MiddleFrameInterval, 0.024f, MiddleFrameInterval * 5);
                });
        }
        else
        {
            // Trail and sequence names are built from the two position strings, for example
            // "From-B1-A3 Image", so Core must hold an entry under each name that can be produced.
            BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
            BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");

            // An impulse ball starts at a fraction of the middle interval that gets smaller as the
            // stage goes up. Stages up to 3 use 0.4, stages 4–5 use 0.3, stages 6–7 use 0.27, and
            // stages 8 and above use 0.24. The player-side interval that Touch_ManA_Table applies
            // later is scaled at the same time.
            if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
            {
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
                // Every other ball uses 0.9 of both the middle and the player-side intervals.
                BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.9f);
                PlayerSideFrameInterval = PlayerSideFrameInterval * 0.9f;
            }
        }
    }

    /// <summary>
    /// Core calls this when the player returns the ball. It counts the return, reads the next
    /// round's data, picks where the opponent will stand, and sets the return's sequence and frame
    /// interval based on how early the player swung.
    /// </summary>
    public void SetToBall()
    {
        // The count goes up before the goal test, so the return that reaches the goal is the one
        // that marks the opponent to lose.
        RoundCount++;
        NextRoundData = RivalModeModel.Level_GetNextRoundData();
        if (RivalModeModel.Level_Goal() - RoundCount == 0)
        {
            // Tells Core that the opponent misses this return. SetFromBall then sees the same
            // count and starts WinAnim.
            BTCore.IsManBLoseAtThisRound = true;
        }
        // Random.Range(0, 2) on ints returns 0 or 1, so the table's left and right targets are
        // equally likely before the A2 override below.
        int r = Random.Range(0, 2);

        // Galaxy
        if (TechMgr.Datastore.GameDb.OutterStageOrder > 1)
        {
            if (r == 0)
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
            }
            else
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToRight;
            }
        }
        // General
        else
        {
            if (r == 0)
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
            }
            else
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToRight;
            }
        }

        // 特殊的from - to配对
        if (BTCore.ManAHitPos == "A2")
        {
            // This replaces the random choice, so a return from A2 always goes to B1.
            BTCore.ManBNextPos = "B1";
        }


        // 当出现慢速 - 特殊to时，让ManXSwing函数站着不动
        if (NextRoundData.MovementType != MovementType.Slow || BTCore.ManBNextPos == "B3")
        {
            // IsSwingHard is false only when the next round is Slow and the target is not B3.
            BTCore.IsSwingHard = true;
        }
        else
        {
            BTCore.IsSwingHard = false;
        }

        // ボールの速度調整
        BTCore.ChangeTrailImage("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
        BTCore.ChangeSequence("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
        // A swing counts as early when Core's current sprite index is below hitBackStartFrame + 6.
        // For example, with a start frame of 10, index 15 gets the fast 0.4× interval and the
        // effort sound, and index 16 gets 0.7×. Both intervals use the model's middle value, not
        // the scene's recomputed field.
        if (BTCore.curSpriteIndex_Getter < (BTCore.hitBackStartFrame + 6))
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.4f);
            isHitSweetSpot = true;
            GameMgr.Instance.Audios.PlaySfx(GameMgr.Instance.Audios.ManAUseForce);
        }
        else
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.7f);
            isHitSweetSpot = false;
        }
    }

    /// <summary>
    /// Core calls this on a miss. LoseAnim is started by name so that OnTouchPanelClick can stop it
    /// with StopCoroutine("LoseAnim").
    /// </summary>
    public void Lose()
    {
        StartCoroutine("LoseAnim");
    }

    /// <summary>
    /// Called when the ball bounces on the player's side. Balls to A3 get a longer interval
    /// depending on where they came from: 1.0× or 1.3× for B3 and B2 before stage 8, and 1.1× or
    /// 1.45× from stage 8 on. For example, a player-side interval of 0.02 from B2 at stage 8
    /// becomes 0.029. An A3 ball from any other position keeps its current interval.
    /// </summary>
    public void Touch_ManA_Table()
    {
        if (BTCore.ManAHitPos == "A3")
        {
            if (TechMgr.Datastore.GameDb.OutterStageOrder < 8)
            {
                if (BTCore.ManBCurPos == "B3")
                {
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.0f);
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
            // Balls to A1 or A2 take the player-side interval as it is, including the 0.7×, 0.64×
            // or 0.9× scaling applied in SetFromBall.
            BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval);
        }

    }

    /// <summary>
    /// Called when the return bounces on the opponent's side. It sets the return's interval to 1.1
    /// times the model's middle value, replacing the 0.4× or 0.7× value that SetToBall set.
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
    #endregion

    #region Revive
    /// <summary>
    /// ReviveAnim only yields one frame, so this call has no visible effect.
    /// </summary>
    public void Revive_VideoReward()
    {
        StartCoroutine("ReviveAnim");
    }

    /// <summary>
    /// Declining the revive leaves through a scene switch to the rival mode.
    /// </summary>
    public void Revive_NoThanksClick()
    {
        GameMgr.Instance.canBack = false;

        GameMgr.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
    }
    #endregion

    #region RateUs
    /// <summary>
    /// Both flags from the alert are ignored; only the done state is recorded.
    /// </summary>
    public void onRateUsAlertClosedDelegate(bool isYes, bool isIncent)
    {
        isRateUsDone = true;
    }
    #endregion

    /// <summary>
    /// Swings from the current position without moving, unlike GoLeft and GoRight.
    /// </summary>
    public void OnBtnClick()
    {
        BTCore.ManASwing();
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Plays the loss. It updates the retry counters, blacks out the table and players, and bounces
    /// a surprise image. After 0.7 s it blocks touches and shows the win and lose poses. After
    /// another second it shows an interstitial and the result page. Last, it stores the best score
    /// and class and saves. Each pause check waits one frame and then carries on whether or not the
    /// game is still paused.
    /// </summary>
    private IEnumerator LoseAnim()
    {
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        TechMgr.Datastore.GameDb.EyesightData.RetryCount++;
        GameMgr.Instance.numOfAttempt_endless++;
        GameMgr.Instance.canBack = false;
        GameMgr.Instance.Settings.SettingBtnHide(0.2f);
        // Disabling the hit buttons here stops further swings from starting during the loss
        // animation.
        HideHitBtnImmidiatly();

        BTCore.TableImage.sprite = BTCore.BlackTableSprite;
        BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];
        BTCore.SetLoseBallFrameInterval(0.07f);
        // While a swing is running, ManAImage keeps its current frame. In both cases
        // ManASwingSequenceTmp is switched to the black sequence.
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
        }
        BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
        BTCore.BallTrailImageTmp.color = Color.white;

        ScoreText.color = Color.white;
        BgImage.color = OGGameUtil.HexToColor("161616FF");
        ModeText.color = Color.white;

        GameMgr.Instance.Audios.PlaySfx(GameMgr.Instance.Audios.Lose);

        BTCore.ManASurpriseImage.enabled = true;
        // The surprise image scales to 3 × 2.4 with a bounce over 0.3 s, and the pose swap below
        // waits for it.
        LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3f, 2.4f, 0), 0.3f).setEase(LeanTweenType.easeOutBounce);

        yield return new WaitForSeconds(0.7f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        TouchBlockEnable(true);

        // Poses are placed in UI units scaled by UIScaleFactor. A2 and A3 share the centre
        // position, and B2 and B3 share another. Any position string outside these cases leaves
        // the image where it was.
        switch (BTCore.ManACurPos)
        {
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * GameMgr.Instance.UIScaleFactor, -424.5f * GameMgr.Instance.UIScaleFactor, 0f);
                break;

            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0, -424.5f * GameMgr.Instance.UIScaleFactor, 0f);
                break;
            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0, -424.5f * GameMgr.Instance.UIScaleFactor, 0f);
                break;
        }

        switch (BTCore.ManBCurPos)
        {
            case "B1":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * GameMgr.Instance.UIScaleFactor, 253.5f * GameMgr.Instance.UIScaleFactor, 0f);
                break;
            case "B2":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * GameMgr.Instance.UIScaleFactor, 253.5f * GameMgr.Instance.UIScaleFactor, 0f);
                break;
            case "B3":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * GameMgr.Instance.UIScaleFactor, 253.5f * GameMgr.Instance.UIScaleFactor, 0f);
                break;
        }

        BTCore.ManAImage.enabled = false;
        BTCore.ManAA3Image.enabled = false;
        BTCore.ManBImage.enabled = false;
        BTCore.ManAWinLoseImage.sprite = BTCore.BlackManLoseSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.BlackManWinSprite;
        BTCore.ManAWinLoseImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBWinLoseImage.color = new Color(1, 1, 1, 1);
        // SetNativeSize resizes each pose image to its newly assigned sprite.
        BTCore.ManBWinLoseImage.SetNativeSize();
        BTCore.ManAWinLoseImage.SetNativeSize();
        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;
        BTCore.ManASurpriseImage.enabled = false;

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50, 0.07f).setLoopPingPong(2);

        // From here on, a tap on the touch panel or the retry button is accepted.
        isLose = true;

        // Index is stage order times 5 plus score, so stage 2 with score 3 hits slot 13. A slot past
        // the array's end is not counted.
        if (TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore < TechMgr.Datastore.GameDb.StageRetryCount.Length)
            TechMgr.Datastore.GameDb.StageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore]++;

        yield return new WaitForSeconds(0.5f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // The interstitial is requested 0.5 s before the result page opens.
        GameMgr.Instance.ShowInterStitialWithCondition_Endless();

        yield return new WaitForSeconds(0.5f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        ResultPage.gameObject.SetActive(true);

        // On the first play the score is always stored and HasPlay is set. On later plays only a
        // strictly higher score replaces the best, together with its class and badge color. For
        // example, a best of 4 stays when the new score is 4.
        if (TechMgr.Datastore.GameDb.EyesightData.HasPlay)
        {
            if (PlayerScore > TechMgr.Datastore.GameDb.EyesightData.BestScore)
            {
                TechMgr.Datastore.GameDb.EyesightData.BestScore = PlayerScore;
                TechMgr.Datastore.GameDb.EyesightData.ScoreClass = GetScoreClass(PlayerScore).className;
                TechMgr.Datastore.GameDb.EyesightData.BadgeColor = GetScoreClass(PlayerScore).badgeColor;
            }
        }
        else
        {
            TechMgr.Datastore.GameDb.EyesightData.BestScore = PlayerScore;
            TechMgr.Datastore.GameDb.EyesightData.HasPlay = true;
            TechMgr.Datastore.GameDb.EyesightData.ScoreClass = GetScoreClass(PlayerScore).className;
            TechMgr.Datastore.GameDb.EyesightData.BadgeColor = GetScoreClass(PlayerScore).badgeColor;
        }

        // The scene state changes to the retry variant before the result page is filled in.
        GameMgr.Instance.SetCurScene(GameMgr.SceneEnum.EyesightModeScene_Retry);

        ScoreClassInterval classInfo = GetScoreClass(PlayerScore);
        LeanTween.textColor(ModeText.rectTransform, OGGameUtil.HexToColor("161616FF"), 0.2f);
        ResultPage.ShowResultPage(PlayerScore + string.Empty, TechMgr.Datastore.GameDb.EyesightData.BestScore + string.Empty,
            classInfo.className, classInfo.badgeColor, classInfo.talkWord);

        // Saving comes last, so the retry counters, the stage slot and the best score written
        // above go to disk in one save.
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }

    /// <summary>
    /// Plays a won point, started from SetFromBall after the score increment. It swaps to the win
    /// and lose poses after 1.1 s and shrinks the table at low scores. It then shows the new score,
    /// loads harder probabilities, resets the ball and positions, and restarts the rally with
    /// buttons about 4 s after the start.
    /// </summary>
    private IEnumerator WinAnim()
    {
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        BTCore.ManBSurpriseImage.enabled = true;

        switch (BTCore.ManACurPos)
        {
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * GameMgr.Instance.UIScaleFactor, -424.5f * GameMgr.Instance.UIScaleFactor, 0f);
                break;

            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0, -424.5f * GameMgr.Instance.UIScaleFactor, 0f);
                break;
            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0, -424.5f * GameMgr.Instance.UIScaleFactor, 0f);
                break;
        }

        switch (BTCore.ManBCurPos)
        {
            case "B1":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * GameMgr.Instance.UIScaleFactor, 253.5f * GameMgr.Instance.UIScaleFactor, 0f);
                break;
            case "B2":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * GameMgr.Instance.UIScaleFactor, 253.5f * GameMgr.Instance.UIScaleFactor, 0f);
                break;
            case "B3":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * GameMgr.Instance.UIScaleFactor, 253.5f * GameMgr.Instance.UIScaleFactor, 0f);
                break;
        }

        // Touches stay blocked from here until the buttons come back at the end of this coroutine.
        TouchBlockEnable(true);

        yield return new WaitForSeconds(1.1f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        BTCore.ManBSurpriseImage.enabled = false;
        BTCore.ManAImage.enabled = false;
        BTCore.ManBImage.enabled = false;
        BTCore.ManBWinLoseImage.color = new Color(1, 1, 1, 1);
        BTCore.ManAWinLoseImage.color = new Color(1, 1, 1, 1);
        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;
        BTCore.ManAWinLoseImage.sprite = BTCore.NormalWinSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.NormalLoseSprite;

        LeanTween.moveLocalY(BTCore.ManAWinLoseImage.gameObject, BTCore.ManAWinLoseImage.gameObject.transform.localPosition.y + 50, 0.07f).setLoopPingPong(2);

        BTCore.ManAWinLoseImage.SetNativeSize();
        BTCore.ManBWinLoseImage.SetNativeSize();

        yield return new WaitForSeconds(0.15f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        yield return new WaitForSeconds(0.35f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // Each win below score 11 multiplies Core's current scale by 0.85, and the scale only
        // returns to one on retry or leave. Wins that reach scores 2 through 10 shrink it nine
        // times, to 0.85^9 ≈ 0.23.
        if (PlayerScore < 11)
        {
            LeanTween.scale(BTCore.gameObject, BTCore.gameObject.transform.localScale * 0.85f, 1f).setEase(LeanTweenType.easeInOutElastic);
        }

        yield return new WaitForSeconds(0.8f);

        ScoreText.text = PlayerScore + string.Empty;

        LeanTween.scale(ScoreText.gameObject, Vector3.one * 1.1f, 0.12f).setLoopPingPong(1);

        yield return new WaitForSeconds(0.5f);

        // The level probability grows with the score: 3 + 2 × score while that doubled score is at
        // most 50, so score 4 loads 11 and score 25 loads 53. From score 26 on, it is fixed at 70.
        if (PlayerScore * 2 <= 50)
        {
            RivalModeModel.LoadLevelProb(3 + PlayerScore * 2);
        }
        else
        {
            RivalModeModel.LoadLevelProb(70);
        }

        // The count resets before Reset_WinBall puts both players back at A1 and B1, so the next
        // point again needs the full goal of returns.
        RoundCount = 0;

        Reset_WinBall();

        yield return new WaitForSeconds(0.35f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // Core's run restarts with false here, while the entry and retry paths pass true.
        BTCore.StartRun(false);

        yield return new WaitForSeconds(0.25f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        TouchBlockEnable(false);
        ShowHitBtn(1);
    }

    /// <summary>
    /// Yields a single frame and ends.
    /// </summary>
    private IEnumerator ReviveAnim()
    {
        yield return null;
    }

    private IEnumerator ShareSceneCloseAnim()
    {
        yield return null;
    }

    /// <summary>
    /// Both the GameObject and the Image component are toggled, so the block panel catches raycasts
    /// only when both are on.
    /// </summary>
    public void TouchBlockEnable(bool block)
    {
        TouchBlockPanel.gameObject.SetActive(block);
        TouchBlockPanel.enabled = block;
    }

    /// <summary>
    /// Sets each interval by linear interpolation between its lower and upper bound, using the
    /// stored UserBiasPercentage as the fraction, and then applies a score multiplier. With a bias
    /// of 0.091, the enemy side is 0.024 + 0.043 × 0.091 ≈ 0.0279 before the multiplier. A bias of
    /// 0 gives the lower bounds and 1 gives the upper ones.
    /// </summary>
    public void SetUserSpeedByBiasPercentage()
    {
        EnemySide_FrameIntervalUpperBound = 0.067f;
        EnemySide_FrameIntervalLowerBound = 0.024f;

        Middle_FrameIntervalUpperBound = 0.04f;
        Middle_FrameIntervalLowerBound = 0.017f;

        PlayerSide_FrameIntervalUpperBound = 0.067f;
        PlayerSide_FrameIntervalLowerBound = 0.022f;

        EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;

        MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;

        PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;

        // Scores 1 to 3 lengthen the middle interval (1.3×, 1.2×, 1.1×). From score 4 on, every
        // score uses 1.0× for the middle and 0.98× for both sides. A score below 1 gets no
        // multiplier.
        if (PlayerScore == 1)
        {
            MiddleFrameInterval = MiddleFrameInterval * 1.3f;
            PlayerSideFrameInterval = PlayerSideFrameInterval * 1.2f;
            EnemySideFrameInterval = EnemySideFrameInterval * 1.2f;
        }
        else if (PlayerScore == 2)
        {
            MiddleFrameInterval = MiddleFrameInterval * 1.2f;
            PlayerSideFrameInterval = PlayerSideFrameInterval * 1.1f;
            EnemySideFrameInterval = EnemySideFrameInterval * 1.1f;
        }
        else if (PlayerScore == 3)
        {
            MiddleFrameInterval = MiddleFrameInterval * 1.1f;
            PlayerSideFrameInterval = PlayerSideFrameInterval * 1.0f;
            EnemySideFrameInterval = EnemySideFrameInterval * 1.0f;
        }
        else if (PlayerScore == 4)
        {
            MiddleFrameInterval = MiddleFrameInterval * 1.00f;
            PlayerSideFrameInterval = PlayerSideFrameInterval * 0.98f;
            EnemySideFrameInterval = EnemySideFrameInterval * 0.98f;
        }
        else if (PlayerScore == 5)
        {
            MiddleFrameInterval = MiddleFrameInterval * 1.00f;
            PlayerSideFrameInterval = PlayerSideFrameInterval * 0.98f;
            EnemySideFrameInterval = EnemySideFrameInterval * 0.98f;
        }
        else if (PlayerScore > 5)
        {
            MiddleFrameInterval = MiddleFrameInterval * 1.00f;
            PlayerSideFrameInterval = PlayerSideFrameInterval * 0.98f;
            EnemySideFrameInterval = EnemySideFrameInterval * 0.98f;
        }
    }

    /// <summary>
    /// Maps the combined tutorial and stage-0 retry counts to a level type and bias. One retry or
    /// none gives type 1 at 0.3, two gives type 2 at 0.45, three gives type 3 at 0.45, and four or
    /// more give type 4 at 0.7. The bias written here is replaced by 0.091 at each SetFromBall.
    /// </summary>
    public void SetUserLevel()
    {
        int numOfStageRetry = TechMgr.Datastore.GameDb.Tutorial_RetryCount + TechMgr.Datastore.GameDb.StageRetryCount[0];

        if (numOfStageRetry <= 1)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 1;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.3f;
        }
        else if (numOfStageRetry > 1 && numOfStageRetry <= 2)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 2;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
        }
        else if (numOfStageRetry > 2 && numOfStageRetry <= 3)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 3;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
        }
        else if (numOfStageRetry > 3)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 4;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.7f;
        }
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }

    /// <summary>
    /// SetFromBall calls this every round, so the speed formula always runs with a bias of 0.091.
    /// </summary>
    public void ChangeUserBiasPercentage()
    {
        TechMgr.Datastore.GameDb.UserBiasPercentage = 0.091f;
    }

    /// <summary>
    /// Interpolates by the fraction curstep / totalstep. For example, (0, 10, 3, 4) gives 7.5.
    /// Mathf.Lerp clamps the fraction to 0..1, so a curstep past totalstep returns endvalue.
    /// </summary>
    public float BiasFormula(float startValue, float endvalue, float curstep, float totalstep)
    {
        return Mathf.Lerp(startValue, endvalue, (float)curstep / (float)totalstep);
    }

    /// <summary>
    /// Builds the pause page. It activates the group, waits a frame, then sets the colors and zero
    /// scales. Next it fades in the title and pops in the home group and resume button with elastic
    /// scales a few hundredths of a second apart. The buttons start accepting raycasts only about
    /// 0.6 s later, once the pop-in has mostly finished.
    /// </summary>
    public IEnumerator PausePageShow()
    {
        PauseGroup.SetActive(true);
        yield return new WaitForEndOfFrame();

        GameMgr.Instance.Settings.SettingBtnTouchPanel.enabled = false;
        Pause_BgImage.color = OGGameUtil.HexToColor("FFCB39ED");
        Pause_HomeBtnShadowImage.color = new Color(0, 0, 0, 0.25f);
        Pause_HomeBtnImage.color = OGGameUtil.HexToColor("161616FF");
        Pause_HomeImage.color = Color.white;
        Pause_HomeBtnGroup.transform.localScale = Vector3.zero;
        Pause_ResumeBtnImage.rectTransform.localScale = Vector3.zero;

        Pause_PauseText.color = OGGameUtil.HexToColor("16161600");
        Pause_HomeBtnImage.color = OGGameUtil.HexToColor("161616FF");
        Pause_HomeImage.color = Color.white;
        Pause_ResumeBtnImage.color = new Color(1, 1, 1, 1);

        Pause_PauseText.enabled = true;

        yield return new WaitForEndOfFrame();

        LeanTween.textAlpha(Pause_PauseText.rectTransform, 1f, 0.35f);

        yield return new WaitForSeconds(0.08f);
        LeanTween.scale(Pause_HomeBtnGroup, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);

        yield return new WaitForSeconds(0.05f);
        LeanTween.scale(Pause_ResumeBtnImage.gameObject, Vector3.one * GameMgr.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic).
            setOnComplete(() => {
                // The ping-pong with -1 pulses the resume button without end until its tweens are
                // cancelled.
                LeanTween.scale(Pause_ResumeBtnImage.gameObject, Vector3.one * 1.05f * GameMgr.Instance.UIScaleFactor, 1f).setEase(LeanTweenType.easeInSine).setLoopPingPong(-1);
            });

        yield return new WaitForSeconds(0.5f);
        Pause_ResumeBtnImage.raycastTarget = true;
        Pause_HomeTouchPanel.raycastTarget = true;
    }

    /// <summary>
    /// Hides the pause page. Raycasts are turned off first so the page cannot be tapped while it
    /// fades. It then fades every element over 0.25 s and tweens the BGM from its current volume to
    /// 0.15 over 2.5 s. After 0.3 s it turns the settings button back on and deactivates the group.
    /// </summary>
    public IEnumerator PausePageHide()
    {
        GameMgr.Instance.Settings.SettingBtnTouchPanel.enabled = false;
        Pause_HomeTouchPanel.raycastTarget = false;
        Pause_ResumeBtnImage.raycastTarget = false;

        LeanTween.alpha(Pause_BgImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(Pause_HomeBtnImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(Pause_HomeBtnShadowImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(Pause_HomeImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(Pause_ResumeBtnImage.rectTransform, 0, 0.25f);
        LeanTween.textAlpha(Pause_PauseText.rectTransform, 0, 0.25f);

        loseBGMId = LeanTween.value(GameMgr.Instance.Audios.gameObject, (float obj) => {
            GameMgr.Instance.Audios.SetBGMVolume(obj);
        }, GameMgr.Instance.Audios.BGMVolume(), 0.15f, 2.5f).id;

        yield return new WaitForSeconds(0.3f);

        GameMgr.Instance.Settings.SettingBtnTouchPanel.enabled = true;
        PauseGroup.SetActive(false);
    }

    /// <summary>
    /// Tap-to-restart after a loss. It stops LoseAnim and its text tweens, puts back the normal
    /// sprites, positions and table, resets the logical positions to A1 and B1, and rebuilds the
    /// model's level sequence. It then restarts Core's run and shows the buttons 0.25 s later.
    /// Unlike a retry, the score and the table scale are not reset here.
    /// </summary>
    public void OnTouchPanelClick()
    {
        if (isLose)
        {
            StopCoroutine("LoseAnim");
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
            BTCore.ManAImage.rectTransform.transform.localPosition = new Vector3(-387.6f * GameMgr.Instance.UIScaleFactor, -240f * GameMgr.Instance.UIScaleFactor, 0);
            BTCore.ManBImage.rectTransform.transform.localPosition = new Vector3(543.93f * GameMgr.Instance.UIScaleFactor, 489.1f * GameMgr.Instance.UIScaleFactor, 0);

            BTCore.BallTrailImageTmp.color = Color.black;
            BTCore.ManACurPos = "A1";
            BTCore.ManBCurPos = "B1";
            BTCore.ManAHitPos = "A1";

            BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
            BTCore.TapToRestartText.color = new Color(1f, 1f, 1f, 0f);

            RoundCount = 0;
            RivalModeModel.RemakeLevelGroupSequence();
            BTCore.StopRun();
            BTCore.StartRun(false);

            LeanTween.delayedCall(0.25f, () => {
                ShowHitBtn(1);
            });

            TouchPanel.raycastTarget = false;
        }
    }

    /// <summary>
    /// Retry from the result page. Clearing isLose first means a second click does nothing. The
    /// scene is reset at once. After 1 s the settings button appears and the run restarts, and the
    /// scene state and back navigation return 0.2 s after that. The buttons come back 2.35 s after
    /// the restart, about 3.35 s after the click.
    /// </summary>
    public void OnRetryBtnCLick()
    {
        if (isLose)
        {
            isLose = false;
            GameMgr.Instance.canBack = false;

            Reset_Retry();
            BTCore.StopRun();

            LeanTween.delayedCall(1, () => {
                GameMgr.Instance.Settings.SettingBtnShow(0.2f);
                LeanTween.delayedCall(0.2f, () => {
                    GameMgr.Instance.SetCurScene(GameMgr.SceneEnum.EyesightModeScene);
                    GameMgr.Instance.canBack = true;
                });

                BTCore.StartRun(true);
                TouchPanel.raycastTarget = false;
                GoLeftPanel.enabled = true;
                GoRightPanel.enabled = true;

                LeanTween.delayedCall(2.35f, () => {
                    ShowHitBtn(1);
                    TouchBlockEnable(false);

                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30, 0.05f).setLoopPingPong(1).
                    setOnComplete(() => {
                        BTCore.ManBFirstLookImage.enabled = false;
                        BTCore.ManBImage.enabled = true;
                    });
                });
            });
        }
    }

    /// <summary>
    /// Turning off the resume button's raycast stops a second tap before the settings handler takes
    /// over the unpause.
    /// </summary>
    public void OnResumeBtnClick()
    {
        Pause_ResumeBtnImage.raycastTarget = false;
        GameMgr.Instance.Settings.OnSettingBtnDown();
    }

    public void OnGoHomeBtnClick()
    {
        GameMgr.Instance.Settings.OnHomeBtnDown();
    }

    /// <summary>
    /// Opens the endless mode list through the EndlessController on the shared group.
    /// </summary>
    public void OnModeChangeBtnClick()
    {
        GameMgr.Instance.EndlessModeListGroup.SetActive(true);
        GameMgr.Instance.EndlessModeListGroup.GetComponent<EndlessController>().ShowEndlessModeList();
    }

    public void Result_OnModeBtnClick()
    {

    }

    /// <summary>
    /// Moves the player to A1 and swings. Input is ignored while IsInSwingColddown is set, and the
    /// flag is raised here before any tween. From A2 or A3, the swing runs when the 0.05 s move
    /// tween completes. At A1 it swings at once. During a Lose sequence the swing uses the black
    /// frames.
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
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * GameMgr.Instance.UIScaleFactor, -240f * GameMgr.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).
                    setOnComplete(() => {
                        BTCore.ManASwing();
                    });
                    break;
                case "A3":
                    BTCore.ManACurPos = "A1";
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * GameMgr.Instance.UIScaleFactor, -240f * GameMgr.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).
                    setOnComplete(() => {
                        BTCore.ManASwing();
                    });
                    break;
            }
        }
    }

    /// <summary>
    /// Moves the player right and swings, choosing A3 or A2 by where the ball is aimed. From A1,
    /// both targets use the same x = 0 screen position and differ only in the logical ManACurPos.
    /// From A2 or A3 there is no movement; only the logical position changes before the swing.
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
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0 * GameMgr.Instance.UIScaleFactor, -240f * GameMgr.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).
                        setOnComplete(() => {
                            BTCore.ManASwing();
                        });
                    }
                    else
                    {
                        BTCore.ManACurPos = "A2";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0 * GameMgr.Instance.UIScaleFactor, -240f * GameMgr.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).
                        setOnComplete(() => {
                            BTCore.ManASwing();
                        });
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
    /// Resets for a new game. The score goes back to 1, the pose images are hidden, both players
    /// get normal sprites at full opacity, and the tweens return them to their starting spots. The
    /// opponent is also placed directly, so its position is correct on the same frame.
    /// </summary>
    public void Reset_WinGame()
    {
        PlayerScore = 1;

        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;

        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManAImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManBImage.color = new Color(1f, 1f, 1f, 1f);

        BTCore.ManAImage.enabled = true;
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * GameMgr.Instance.UIScaleFactor, -240f * GameMgr.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack); ;
        LeanTween.moveLocal(BTCore.ManBImage.gameObject, new Vector3(543.93f * GameMgr.Instance.UIScaleFactor, 489.1f * GameMgr.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack); ;
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * GameMgr.Instance.UIScaleFactor, 489.1f * GameMgr.Instance.UIScaleFactor, 0);

        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";

        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
    }

    /// <summary>
    /// Resets between won points without touching PlayerScore. It hides the trail and pose images,
    /// restores the normal sprites and returns the logical positions to A1, B1 and A1.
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
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * GameMgr.Instance.UIScaleFactor, -240f * GameMgr.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * GameMgr.Instance.UIScaleFactor, 489.1f * GameMgr.Instance.UIScaleFactor, 0);

        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";

        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
    }

    /// <summary>
    /// Full reset for a retry. It restores the normal sequence, sprites, table, colors, the table
    /// scale of one and the first-look image, and it closes the result page. Because PlayerScore is
    /// set to 1 just before the check, LoadLevelProb always receives 3 + 2 = 5 here.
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
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * GameMgr.Instance.UIScaleFactor, -240f * GameMgr.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * GameMgr.Instance.UIScaleFactor, 489.1f * GameMgr.Instance.UIScaleFactor, 0);
        BTCore.BallTrailImageTmp.color = Color.black;
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";

        ScoreText.text = "1";

        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");

        BTCore.gameObject.transform.localScale = Vector3.one;
        BTCore.ManBFirstLookImage.enabled = true;

        ResultPage.CloseAndReset();

        PlayerScore = 1;
        RoundCount = 0;

        BgImage.color = OGGameUtil.HexToColor("FFCB39");
        ScoreText.color = OGGameUtil.HexToColor("161616FF");
        ModeText.color = OGGameUtil.HexToColor("161616FF");

        if (PlayerScore * 2 < 50)
        {
            RivalModeModel.LoadLevelProb(3 + PlayerScore * 2);
        }
        else
        {
            RivalModeModel.LoadLevelProb(70);
        }
    }

    /// <summary>
    /// Intro run on each view enable. Touches are blocked and the table, first-look image, player
    /// and name texts start transparent and fade in over 0.4 s. The model is initialised with
    /// probability 5. The nested delays bring the settings button and StartRun(true) at 1.8 s, back
    /// navigation at 1.9 s, and the opponent swap, unblock and hit buttons at 4.15 s.
    /// </summary>
    public void Reset_EnterGame()
    {
        TouchBlockEnable(true);

        BgImage.color = OGGameUtil.HexToColor("FFCB39");

        BTCore.ManBImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * GameMgr.Instance.UIScaleFactor, 489.1f * GameMgr.Instance.UIScaleFactor, 0);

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

        PlayerScore = 1;
        RivalModeModel.Init();

        if (PlayerScore * 2 < 50)
        {
            RivalModeModel.LoadLevelProb(3 + PlayerScore * 2);
        }
        else
        {
            RivalModeModel.LoadLevelProb(70);
        }

        //Animation
        LeanTween.alpha(BTCore.TableImage.rectTransform, 1, 0.4f);
        LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1, 0.4f);
        LeanTween.alpha(BTCore.ManAImage.rectTransform, 1, 0.4f);
        LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1, 0.4f);
        LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1, 0.4f);


        LeanTween.delayedCall(0.8f, () => {
            LeanTween.delayedCall(1f, () => {
                GameMgr.Instance.Settings.SettingBtnShow(0.1f);
                LeanTween.delayedCall(0.1f, () => {
                    GameMgr.Instance.canBack = true;
                });

                BTCore.StartRun(true);

                LeanTween.delayedCall(2.35f, () => {
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30, 0.05f).setLoopPingPong(1).
                        setOnComplete(() => {
                            BTCore.ManBFirstLookImage.enabled = false;
                            BTCore.ManBImage.enabled = true;
                        });

                    TouchBlockEnable(false);

                    ShowHitBtn(1);
                });
            });
        });
    }

    public void Reset_ControlPanelToFitResolution()
    {
        // Sizes each go panel to half the screen width in a 2272-unit-tall reference space,
        // because the 1280 factors cancel out. For a 1080 × 1920 screen: 1080 / (1920 / 2272) ≈
        // 1278, so each panel is about 639 wide and 2272 tall.
        GoLeftPanel.rectTransform.sizeDelta = new Vector2((1280 * (Screen.width / (float)(Screen.height / 2272f))) / 1280 / 2, 2272);
        GoRightPanel.rectTransform.sizeDelta = new Vector2((1280 * (Screen.width / (float)(Screen.height / 2272f))) / 1280 / 2, 2272);

        // On screens where UIScaleFactor is at most 1, the hit buttons are scaled uniformly.
        // Otherwise their widths are set to half the reference width minus 57, for example 639 −
        // 57 = 582, and their heights are kept.
        if (GameMgr.Instance.UIScaleFactor <= 1)
        {
            HitLeftBtnImage.rectTransform.localScale = Vector3.one * GameMgr.Instance.UIScaleFactor;
            HitRightBtnImage.rectTransform.localScale = Vector3.one * GameMgr.Instance.UIScaleFactor;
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
    /// Enables the hit buttons, their labels and both go panels, then fades them in over 0.5 s.
    /// Shadows are kept at a fifth of the target alpha. In rival and tournament modes the sprite is
    /// set to the first entry; other modes keep the current sprite.
    /// </summary>
    public void ShowHitBtn(float alpha)
    {
        if (GameMgr.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            HitRightBtnImage.sprite = HitBtnSprites[0];
            HitLeftBtnImage.sprite = HitBtnSprites[0];
        }
        else if (GameMgr.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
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
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
    }

    /// <summary>
    /// Fades the buttons out over 0.5 s but leaves their components enabled, so they still receive
    /// input.
    /// </summary>
    public void HideHitBtnManually()
    {
        LeanTween.alpha(HitRightBtnImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// Disables the buttons and their labels and sets every alpha to 0 with zero-length tweens. A
    /// later ShowHitBtn therefore fades in from transparent.
    /// </summary>
    public void HideHitBtnImmidiatly()
    {
        HitRightBtnImage.enabled = false;
        HitRightBtnText.enabled = false;
        HitLeftBtnImage.enabled = false;
        HitLeftBtnText.enabled = false;

        LeanTween.alpha(HitRightBtnImage.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// The press pushes the button down 30 units in 0.05 s and hides its shadow. The id is stored
    /// for LeftBtnUpAnim.
    /// </summary>
    public void LeftBtnDownAnim()
    {
        leantweenLeftBtnClickID = LeanTween.moveLocalY(HitLeftBtnImage.gameObject, HitLeftBtnImage.transform.localPosition.y - 30, 0.05f).id;
        HitLeftBtnShadowImage.enabled = false;
    }

    public void RightBtnDownAnim()
    {
        leantweenRightBtnClickID = LeanTween.moveLocalY(HitRightBtnImage.gameObject, HitRightBtnImage.transform.localPosition.y - 30, 0.05f).id;
        HitRightBtnShadowImage.enabled = false;
    }

    public void LeftBtnUpAnim()
    {
        // The release cancels the press tween and snaps the button to a fixed position that is not
        // scaled by UIScaleFactor.
        LeanTween.cancel(leantweenLeftBtnClickID);
        HitLeftBtnShadowImage.enabled = true;
        HitLeftBtnImage.rectTransform.localPosition = new Vector3(-17.5f, -742f, 0);
    }

    public void RightBtnUpAnim()
    {
        LeanTween.cancel(leantweenRightBtnClickID);
        HitRightBtnShadowImage.enabled = true;
        HitRightBtnImage.rectTransform.localPosition = new Vector3(17.5f, -742f, 0);
    }

    /// <summary>
    /// Records the pause flag for the coroutines and shows or hides the pause page. On resume,
    /// PausePageShow is stopped before the hide starts so the two do not animate at the same time.
    /// The hit buttons and shadows are deactivated while paused.
    /// </summary>
    public void Pause(bool pause)
    {
        isGamePause = pause;

        if (pause)
        {
            StartCoroutine("PausePageShow");
        }
        else
        {
            StopCoroutine("PausePageShow");
            StartCoroutine("PausePageHide");
        }

        HitLeftBtnImage.gameObject.SetActive(!pause);
        HitRightBtnImage.gameObject.SetActive(!pause);
        HitLeftBtnShadowImage.gameObject.SetActive(!pause);
        HitRightBtnShadowImage.gameObject.SetActive(!pause);
    }

    public ScoreClassInterval GetScoreClass(float score)
    {
        foreach (ScoreClassInterval item in scoreClassIntervalList)
        {
            // Returns the first class whose half-open interval contains the score, so 12 gives A
            // and 13 gives S.
            if (score >= item.lowerbound && score < item.upperbound)
            {
                return item;
            }
        }

        // A score below 1 or at least 100 matches no interval and gets class S.
        return scoreClassIntervalList.Find(x => x.className == "S");
    }
    #endregion
}
