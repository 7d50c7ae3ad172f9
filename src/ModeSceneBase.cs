/*
 * Runs one rally scene between the player's figure (ManA) and an opponent (ManB) on top of a Core
 * object. Core reports ball events through delegates. In response, this class picks the next hit
 * positions from standing-info tables and model round data, chooses trail and animation sequences,
 * and sets the frame intervals that pace the ball. Those intervals come from a bias percentage
 * stored in the game database, scaled by user level and stage. Coroutines play the win and lose
 * sequences, keep score and store retry counts. OnViewEnable subscribes to Core, then
 * Reset_EnterGame loads level data and starts the run. OnViewDisable unsubscribes and clears
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene controller driven by the BaseScene hooks OnViewEnable and OnViewDisable; every gameplay
/// callback below runs only while its handlers are attached to BTCore.
/// </summary>
public class ModeSceneBase : BaseScene
{
    /// <summary>
    /// Core instance that raises the ball events handled here. This class writes Core's current,
    /// next and hit positions, its sequence state and its frame intervals, so those fields are
    /// shared state between the two.
    /// </summary>
    public Core BTCore;
    /// <summary>
    /// Model that supplies round data, the round goal, level probabilities, rival data and the base
    /// middle interval used for return shots.
    /// </summary>
    public RivalModeModel RivalModeModel;

    /// <summary>
    /// Round taken out of the model in SetFromBall. Its MovementType and SpeedType pick the trail
    /// variant and the speed. For B2 and B3 they are overwritten before use.
    /// </summary>
    public RoundData CurRoundData;
    /// <summary>
    /// Round only looked at in SetToBall, where its MovementType decides whether the next swing is
    /// hard.
    /// </summary>
    public RoundData NextRoundData;

    public float BiasPercentagePivot = 0;

    /// <summary>
    /// Rounds played in the current rally. SetToBall increments it and SetFromBall compares it with
    /// Level_Goal(). For example, with a goal of 3, the third SetToBall flags ManB to lose, and the
    /// next SetFromBall plays the win.
    /// </summary>
    public int RoundCount = 1;
    /// <summary>
    /// Player points in the current game; added to OutterStageOrder * 5 to index level
    /// probabilities and StageRetryCount. EnemyScore is compared with 3 or 5 in LoseAnim to decide
    /// whether the game is over.
    /// </summary>
    public int PlayerScore;
    public int EnemyScore;

    //#####################################################
    //###################frame interval####################
    //#####################################################
    public float MiddleFrameInterval = 0.023f; //middle
    /// <summary>
    /// These three values are recomputed from the bias percentage on every SetFromBall, so the
    /// inspector values only matter before the first ball.
    /// </summary>
    public float PlayerSideFrameInterval = 0.023f; //player side
    public float EnemySideFrameInterval = 0.023f; //enemy side

    /// <summary>
    /// Cached yield instruction reused by every pause check in the coroutines, so those checks
    /// allocate nothing. Each use delays by a single frame only; it does not wait until the game is
    /// unpaused.
    /// </summary>
    private WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();
    private WaitForSeconds WaitFor1SecondDelay = new WaitForSeconds(1);

    /// <summary>
    /// These bounds are reassigned at the top of SetUserSpeedByBiasPercentage before they are read,
    /// so the initial values here never reach the computed intervals.
    /// </summary>
    private float EnemySide_FrameIntervalUpperBound = 0.067f; //perfect速?/player失誤慢 右上?
    private float EnemySide_FrameIntervalLowerBound = 0.028f;//basic speed//?

    private float Middle_FrameIntervalUpperBound = 0.04f; //player失誤慢 籃球中間中?
    private float Middle_FrameIntervalLowerBound = 0.02f; // 籃球中間快?

    private float PlayerSide_FrameIntervalUpperBound = 0.067f; //player失誤慢速?
    private float PlayerSide_FrameIntervalLowerBound = 0.027f; //player左下方快速?

    //#####################################################
    //###################frame interval####################
    //#####################################################

    public GameObject ManAGroup;
    public Image BgImage;
    /// <summary>
    /// Background colours chosen by stage order modulo 5, so the array needs at least five entries.
    /// </summary>
    public string[] BgColors = { "FFCB39", "7FE0EA", "FF9376", "88D0ED", "FF8F9F" };

    [Header("Button")]
    public Image HitLeftBtnImage;
    public Image HitRightBtnImage;
    public Image HitLeftBtnShadowImage;
    public Image HitRightBtnShadowImage;
    public Text HitLeftBtnText;
    public Text HitRightBtnText;

    /// <summary>
    /// Hit-button sprites chosen by stage order modulo 5 in ShowHitBtn; it must keep at least five
    /// entries.
    /// </summary>
    public Sprite[] HitBtnSprites = new Sprite[5];

    [Header("Touch Panel")]
    public Image TouchPanel;
    public Image TouchBlockPanel;
    public Image GoLeftPanel;
    public Image GoRightPanel;
    /// <summary>
    /// Set in SetToBall when the hit came early enough, and read in Touch_ManB_Table.
    /// </summary>
    bool isHitSweetSpot = false;
    /// <summary>
    /// Becomes true near the end of LoseAnim. It gates both OnTouchPanelClick and OnRetryBtnCLick,
    /// so taps made earlier in the lose animation are ignored.
    /// </summary>
    bool isLose = false;
    bool isHitTooLate = false;
    bool isRateUsDone = false;
    /// <summary>
    /// Written only by Pause. Coroutines check it after each wait and yield one more frame when it
    /// is set.
    /// </summary>
    bool isGamePause = false;

    /// <summary>
    /// Tween ids from the button-press animations, kept so each release cancels exactly its own
    /// press tween.
    /// </summary>
    private int leantweenLeftBtnClickID;
    private int leantweenRightBtnClickID;

    /// <summary>
    /// Marks this scene as current, initialises Core before attaching the five handlers, hides the
    /// settings button, then fits the control panels to the screen before Reset_EnterGame starts
    /// the intro.
    /// </summary>
    protected override void OnViewEnable()
    {
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);

        BTCore.Init();

        BTCore.Set_FromBall_Delegate += SetFromBall;
        BTCore.Set_ToBall_Delegate += SetToBall;
        BTCore.Lose_Delegate += Lose;
        BTCore.Touch_ManA_Table_Delegate += Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate += Touch_ManB_Table;

        // Back navigation stays off until the delayed callbacks in Reset_EnterGame turn it on
        // again.
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);
        // Same 0.1 s as the hide call above, so the sprite switches to the pause sprite once that
        // hide has had its time.
        LeanTween.delayedCall(0.1f, () =>
        {
            Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToPauseSprite();
        });

        Reset_ControlPanelToFitResolution();
        Reset_EnterGame();
    }

    /// <summary>
    /// Detaches the same handlers added in OnViewEnable, so a later enable does not add duplicates.
    /// Removing a delegate that was never added has no effect in C#.
    /// </summary>
    protected override void OnViewDisable()
    {
        BTCore.Set_FromBall_Delegate -= SetFromBall;
        BTCore.Set_ToBall_Delegate -= SetToBall;
        BTCore.Lose_Delegate -= Lose;
        BTCore.Touch_ManA_Table_Delegate -= Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate -= Touch_ManB_Table;

        TechMgr.RateUs.onRateUsAlertClosedDelegate -= onRateUsAlertClosedDelegate;


        // RoundCount goes to 0 here, but the field starts at 1. A fresh enable reaches 0 again
        // through Reset_EnterGame only indirectly, because that method does not reset it.
        PlayerScore = 0;
        EnemyScore = 0;
        RoundCount = 0;
        isGamePause = false;

        // Puts the buttons back to their hidden colours and re-activates their objects, which
        // Pause may have deactivated. ShowHitBtn fades them in again.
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

        // Stops every coroutine of this component, including pending win and lose sequences.
        // LeanTween.cancelAll cancels all active tweens and delayed calls, not only the ones on
        // this object.
        StopAllCoroutines();
        LeanTween.cancelAll();
        Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
        BTCore.ResetOnLeaveScene();
    }

    /// <summary>
    /// Handler for Core's from-ball event. It first moves ManB to the spot chosen in SetToBall. If
    /// the goal is reached, it plays ManB's loss and the win sequence. Otherwise it takes the next
    /// round, recomputes speeds from the bias, picks ManA's hit position and sets the trail and
    /// interval for the incoming ball.
    /// </summary>
    public void SetFromBall() //換A. B2-3/-3-3 比較特別?
    {
        BTCore.ManBCurPos = BTCore.ManBNextPos;

        // Equal only on the ball after SetToBall raised RoundCount to the goal, the same moment it
        // set IsManBLoseAtThisRound.
        if(RivalModeModel.Level_Goal() - RoundCount == 0)
        {
            BTCore.SequenceState = Core.SequenceStates.ManBLose;
            BTCore.ChangeTrailImage($"Lose-{ BTCore.ManAHitPos }-{ BTCore.ManBNextPos } Image");
            BTCore.ChangeSequence($"Lose-{ BTCore.ManAHitPos }-{ BTCore.ManBNextPos } Image");
            BTCore.SetLoseBallFrameInterval(0.04f);
            PlayerScore++;
            // Each won rally raises the stored pivot. ChangeUserBiasPercentage subtracts a
            // pivot-based amount, so later balls have intervals closer to their lower bounds.
            TechMgr.Datastore.GameDb.BiasPercentagePivot++;
            // Started by name so it can be found by string; the coroutine name must stay WinAnim.
            StartCoroutine("WinAnim");
            return;
        }
        else
        {
            BTCore.SequenceState = Core.SequenceStates.From;
        }

        // Takes the round out of the model, so each round is used only once per level sequence.
        CurRoundData = RivalModeModel.Level_GetRoundDataAndDelete(RoundCount);//拿資料
       

        MiddleFrameInterval = RivalModeModel.middleFrameInterval;
        PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;

        // The bias must be updated before the intervals are computed from it, so these two calls
        // must stay in this order.
        ChangeUserBiasPercentage();
        SetUserSpeedByBiasPercentage();


        // From stage 2 on, the Galaxy standing table is used; stages 0 and 1 use the Normal table.
        // The chosen table must contain an entry whose From equals ManBCurPos.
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
       

        if (BTCore.ManBCurPos == "B2")
        {
            // Random.Range with int arguments excludes the upper value, so this yields 1, 2 or 3.
            // Values 2 and 3 send the ball to A1 (two in three), and 1 sends it to A3. This
            // replaces the table's choice.
            int randomManAPath = Random.Range(1, 4);
            if (randomManAPath >= 2)
            {
                BTCore.ManAHitPos = "A1";
            }
            else
            {
                BTCore.ManAHitPos = "A3";
            }
        }

        // Forcing Fast and Nothing for B2 and B3 sends these balls down the normal trail branch
        // below, ignoring the round's own movement and speed types.
        if (BTCore.ManBCurPos == "B2" || BTCore.ManBCurPos == "B3")
        {
            CurRoundData.MovementType = MovementType.Fast;
            CurRoundData.SpeedType = SpeedType.Nothing;
            BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.85f);
        }


        // Slow balls run two chained tweens on the interval: from 0.4 × Middle up to Middle over 6
        // × Middle seconds, then from Middle to 0.024 over 5 × Middle seconds. With Middle = 0.03,
        // that is 0.012 → 0.03 over 0.18 s, then 0.03 → 0.024 over 0.15 s.
        if (CurRoundData.MovementType == MovementType.Slow)
        {
            BTCore.ChangeTrailImage($"From-{ BTCore.ManBCurPos }-{ BTCore.ManAHitPos }-Slow Image");
            BTCore.ChangeSequence($"From-{ BTCore.ManBCurPos }-{ BTCore.ManAHitPos }-Slow Image");
            LeanTween.value(gameObject, obj =>
            {
                BTCore.SetFromBallFrameInterval(obj);
            }, MiddleFrameInterval * 0.4f, MiddleFrameInterval, MiddleFrameInterval * 6).setOnComplete(() =>
            {
                LeanTween.value(gameObject, obj =>
                {
                    BTCore.SetFromBallFrameInterval(obj);
                }, MiddleFrameInterval, 0.024f, MiddleFrameInterval * 5);
            });
        }
        else
        {
            BTCore.ChangeTrailImage($"From-{ BTCore.ManBCurPos }-{ BTCore.ManAHitPos } Image");
            BTCore.ChangeSequence($"From-{ BTCore.ManBCurPos }-{ BTCore.ManAHitPos } Image");

            // Impulse balls use a smaller middle factor as the stage rises: 0.40 up to stage 3,
            // 0.30 for stages 4–5, 0.27 for 6–7 and 0.24 beyond. The player-side interval shrinks
            // to 0.70, or 0.64 past stage 7. Touch_ManA_Table later uses that reduced value.
            if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
            {
                if (TechMgr.Datastore.GameDb.OutterStageOrder <= 3)
                {
                    BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.40f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * 0.70f;
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder > 3 && TechMgr.Datastore.GameDb.OutterStageOrder <= 5)
                {
                    BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.30f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * 0.70f;
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder > 5 && TechMgr.Datastore.GameDb.OutterStageOrder <= 7)
                {
                    BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.27f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * 0.70f;
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder > 7)
                {
                    BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.24f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * 0.64f;
                }
            }
            else
            {
                // Any other fast ball scales both the middle and player-side intervals by 0.9.
                BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.9f);
                PlayerSideFrameInterval = PlayerSideFrameInterval*0.9f;
            }
        }
    }

    public int nextBallSpeedMode;
    /// <summary>
    /// Handler for Core's to-ball event, called after ManA returns the ball. It counts the round,
    /// looks at the next round, picks ManB's next spot and the swing strength, sets the return
    /// trail, and chooses the return interval from how early the hit landed.
    /// </summary>
    public void SetToBall()  // 換B 1->2-4 3->2-5
    {
        RoundCount++;

        // Only a look at the next round; SetFromBall later takes it out of the model with
        // Level_GetRoundDataAndDelete.
        NextRoundData = RivalModeModel.Level_GetNextRoundData();

        if (RivalModeModel.Level_Goal() - RoundCount == 0)
        {
            BTCore.IsManBLoseAtThisRound = true;
        }

        // Random.Range(0, 2) returns 0 or 1, so left and right are equally likely.
        int randomManBPath = Random.Range(0, 2);

        // Same stage split as in SetFromBall. The table must hold an entry whose From equals
        // ManAHitPos, or Find returns no entry to read ToLeft or ToRight from.
        if (TechMgr.Datastore.GameDb.OutterStageOrder > 1)
        {
            if (randomManBPath == 0)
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
            if (randomManBPath == 0)
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
            }
            else
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToRight;
            }
        }   

        // A hit from A2 always goes to B1, whatever the table chose.
        if (BTCore.ManAHitPos == "A2")
        {
            BTCore.ManBNextPos = "B1";
        }

        //設定下一顆球的速度類型
        if (NextRoundData.MovementType == MovementType.Slow && BTCore.ManBNextPos != "B3")
        {
            // The swing is soft only when the next round is Slow and ManB is not heading to B3.
            // Every other case swings hard.
            BTCore.IsSwingHard = false;
        }
        else
        {
            BTCore.IsSwingHard = true;
        }

        BTCore.ChangeTrailImage($"To-{ BTCore.ManAHitPos }-{ BTCore.ManBNextPos } Image");
        BTCore.ChangeSequence($"To-{ BTCore.ManAHitPos }-{ BTCore.ManBNextPos } Image");


        //如果命中part1
        if (BTCore.curSpriteIndex_Getter < BTCore.hitBackStartFrame + 6)
        {
            // Counts as a sweet-spot hit when Core's current sprite index is below
            // hitBackStartFrame + 6. With a start frame of 10, indices up to 15 give the 0.40
            // factor, and 16 or later give 0.70. Both factors use the model's middle interval, not
            // the bias-adjusted field.
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.40f);
            isHitSweetSpot = true;

            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.ManAUseForce);
        }
        else
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.70f);
            isHitSweetSpot = false;
        }
    }

    /// <summary>
    /// Started by name so OnTouchPanelClick can stop it with StopCoroutine("LoseAnim").
    /// </summary>
    public void Lose()
    {
        StartCoroutine("LoseAnim");
    }

    /// <summary>
    /// Called when the ball lands on ManA's side. Toward A3, the player-side interval is stretched
    /// by ManB's spot and the stage. Before stage 8, B3 gives 1.0 and B2 gives 1.3. From stage 8,
    /// B3 gives 1.1 and B2 gives 1.45. For example, 0.03 from B2 at stage 5 becomes 0.039. If the
    /// ball goes to A3 from B1, the interval is left unchanged.
    /// </summary>
    public void Touch_ManA_Table()
    {
        if (BTCore.ManAHitPos == "A3")
        {
            if (TechMgr.Datastore.GameDb.OutterStageOrder < 8)
            {
                if (BTCore.ManBCurPos == "B3")
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.0f);
                else if (BTCore.ManBCurPos == "B2")
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.3f);
            }
            else
            {
                if (BTCore.ManBCurPos == "B3")
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.1f);
                else if (BTCore.ManBCurPos == "B2")
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.45f);
            }
        }
        else
        {
            BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval);
        }
    }

    /// <summary>
    /// Called when the ball lands on ManB's side. Both branches set 1.10 × the model's middle
    /// interval, so the sweet-spot choice matters here only through what SetToBall already set.
    /// </summary>
    public void Touch_ManB_Table()
    {
        if (isHitSweetSpot)
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.10f);
        }
        else
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.10f);
        }
    }

    /// <summary>
    /// ReviveAnim yields one frame and ends, so this call has no visible effect.
    /// </summary>
    public void Revive_VideoReward()
    {
        StartCoroutine("ReviveAnim");
    }

    /// <summary>
    /// Hands control back to this scene with back navigation still blocked.
    /// </summary>
    public void Revive_NoThanksClick()
    {
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
    }

    /// <summary>
    /// Only records that the rate prompt closed; both arguments are ignored.
    /// </summary>
    public void onRateUsAlertClosedDelegate(bool isYes, bool isIncent)
    {
        isRateUsDone = true;
    }

    /// <summary>
    /// Swings in place without changing ManA's position.
    /// </summary>
    public void OnBtnClick()
    {
        BTCore.ManASwing();
    }

    /// <summary>
    /// Lose sequence: blacks out the scene, shows the result figures, records the retry and then
    /// branches. If the game is over, it shows ManB's intro image so the player can retry.
    /// Otherwise it shows the miss reason and turns on the tap-to-restart panel. Each wait is
    /// followed by a one-frame pause check.
    /// </summary>
    private IEnumerator LoseAnim()
    {
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }


        // Buttons are disabled at once so the player cannot swing during the lose animation.
        HideHitBtnImmidiatly();
        BTCore.TableImage.sprite = BTCore.BlackTableSprite;
        BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];
        BTCore.SetLoseBallFrameInterval(0.07f);
        // A swing in progress keeps its current frame, but the swing sequence is still swapped to
        // the black set below.
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
        }
        BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
        BTCore.BallTrailImageTmp.color = Color.white;
        BgImage.color = OGGameUtil.HexToColor("161616FF");

        // Started by name; this coroutine is not defined in this class.
        StartCoroutine("EnemyScorePadFlip");

        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);

        BTCore.ManASurpriseImage.enabled = true;
        // The surprise image bounces out over 0.3 s, and the 0.7 s wait below lets it play before
        // the figures are swapped.
        LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3, 2.4f, 0), 0.3f).setEase(LeanTweenType.easeOutBounce);

        yield return new WaitForSeconds(0.7f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        TouchBlockEnable(true);


        // Places the result figures at the players' spots, scaled by UIScaleFactor. A2 and A3
        // share the same x, and so do B2 and B3. An unmatched position leaves the image where it
        // was.
        switch (BTCore.ManACurPos)
        {
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0 * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0 * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }

        switch (BTCore.ManBCurPos)
        {
            case "B1":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "B2":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "B3":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }

        BTCore.ManAImage.enabled = false;
        BTCore.ManAA3Image.enabled = false;
        BTCore.ManBImage.enabled = false;
        // ManA gets the lose sprite and ManB the win sprite. SetNativeSize runs after the sprites
        // are assigned, so each image takes its new sprite's size.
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

        //動畫
        LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50f, 0.07f).setLoopPingPong(2);

        // Set only after the result figures are shown, so restart and retry input is accepted from
        // this point on.
        isLose = true;
        
        // Retry slot is OutterStageOrder * 5 + PlayerScore. Stage 2 with score 3 increments slot
        // 13, so the array must cover every stage and score combination.
        TechMgr.Datastore.GameDb.StageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore]++;


        // && binds tighter than ||, so this reads as (stage ≤ 4 and EnemyScore is 3) or (stage > 4
        // and EnemyScore is 5). Stage 4 with 5 enemy points does not end the game; stage 6 with 3
        // does not either.
        if (TechMgr.Datastore.GameDb.OutterStageOrder <= 4 && EnemyScore == 3 || TechMgr.Datastore.GameDb.OutterStageOrder > 4 && EnemyScore == 5)
        {
            
            // Game over: posts analytics, counts a stage retry, saves after 1.5 s, hides the side
            // panels and settings button, and shows ManB's intro image for OnRetryBtnCLick.
            // Tournament stage 5 uses a different image size.
            TechMgr.Analytics.PostDataToServerIfOk();
            TechMgr.Datastore.GameDb.OutterStageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder]++;

            yield return new WaitForSeconds(1.5f);
            TechMgr.Datastore.SaveGameDbToDiskIfOk();

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }
            GoLeftPanel.enabled = false;
            GoRightPanel.enabled = false;
            Singleton<GameMgr>.Instance.canBack = false;
            Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);

            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode && TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
            {
                BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(450.36f, 411.579f);
            }
            else
            {
                BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(319, 428);
            }

            Singleton<GameMgr>.Instance.ShowBannerWithCondition();

            BTCore.ManBFirstLookImage.enabled = true;
            BTCore.ManBImage.enabled = false;
            BTCore.BallTrailImageTmp.enabled = false;

            yield return new WaitForSeconds(1.1f);
            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }
        }
        else
        {
            // The rally can continue: the touch panel becomes tappable and the block is lifted, so
            // OnTouchPanelClick can restart while the text sequence below is still running.
            TouchPanel.raycastTarget = true;
            TouchBlockEnable(false);

            yield return new WaitForSeconds(0.5f);
            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            BTCore.MissHitInfoText.color = Color.white;
            BTCore.MissHitInfoText.text = "missed!";
            LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 1f, 0.18f);
            yield return new WaitForSeconds(0.35f);
            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            // The reason text replaces "missed!" only when Core recorded a cause. A state with no
            // matching case keeps "missed!".
            if (BTCore.MissHitInfo != Core.MissHitState.None)
            {
                LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 0f, 0.18f);
                yield return new WaitForSeconds(0.18f);
                if (isGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                switch (BTCore.MissHitInfo)
                {
                    case Core.MissHitState.TooLate:
                        BTCore.MissHitInfoText.text = "Hit too late!";
                        break;
                    case Core.MissHitState.TooEarly:
                        BTCore.MissHitInfoText.text = "Hit too early!";
                        break;
                    case Core.MissHitState.WrongSide:
                        BTCore.MissHitInfoText.text = "Wrong side!";
                        break;
                    default:
                        break;
                }
                LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 1f, 0.18f);
            }
            // The reason stays on screen for 2 s, then fades, and the restart hint fades in over 1
            // s.
            yield return new WaitForSeconds(2f);
            LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 0f, 0.18f);
            yield return new WaitForSeconds(0.2f);
            LeanTween.textAlpha(BTCore.TapToRestartText.rectTransform, 1f, 1f);
        }

        // Runs at the end of both branches. If OnTouchPanelClick stops this coroutine first, this
        // save is skipped; the game-over branch has already saved once.
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }

    /// <summary>
    /// Win sequence started by SetFromBall: shows ManB's surprise, swaps to win and lose figures,
    /// and bounces ManA. Then it loads probabilities for the new score, resets positions and the
    /// round count, restarts Core and shows the buttons again. Touches stay blocked from the first
    /// pause until the end.
    /// </summary>
    private IEnumerator WinAnim()
    {
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        BTCore.ManBSurpriseImage.enabled = true;

        // Same positions as in LoseAnim. ManA's image here carries the win sprite, and ManB's
        // carries the lose sprite.
        switch (BTCore.ManACurPos)
        {
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0 * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0 * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }

        switch (BTCore.ManBCurPos)
        {
            case "B1":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "B2":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "B3":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }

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

        // ManA's image rises 50 units and returns twice, at 0.07 s per leg.
        LeanTween.moveLocalY(BTCore.ManAWinLoseImage.gameObject, BTCore.ManAWinLoseImage.gameObject.transform.localPosition.y + 50, 0.07f).setLoopPingPong(2);


        BTCore.ManAWinLoseImage.SetNativeSize();
        BTCore.ManBWinLoseImage.SetNativeSize();
        yield return new WaitForSeconds(0.15f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        yield return new WaitForSeconds(0.25f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        //載入下一回合
        RivalModeModel.LoadLevelProb((TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore);

        // The load just above uses OutterStageOrder * 5 + PlayerScore after the increment in
        // SetFromBall. At stage 2, entry loads 11, the first win loads 11 and the second loads 12.
        // The first win at stage 0 also sorts the player into a user level with SetUserLevel.
        if (TechMgr.Datastore.GameDb.OutterStageOrder == 0 && PlayerScore == 1)
        {
            SetUserLevel();
        }

        


        // Starts the goal count over for the next rally; SetToBall raises it again from 0.
        RoundCount = 0;



        // Returns both figures to A1 and B1, which SetFromBall and SetToBall assume at the start
        // of a rally.
        Reset_WinBall();

        yield return new WaitForSeconds(0.35f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // Restarts Core with false, as OnTouchPanelClick does; entry and retry pass true.
        BTCore.StartRun(false);

        yield return new WaitForSeconds(0.25f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        TouchBlockEnable(false);

        ShowHitBtn(1f);
    }

    /// <summary>
    /// One-frame placeholder; Revive_VideoReward starts it.
    /// </summary>
    private IEnumerator ReviveAnim()
    {
        yield return null;
    }

    IEnumerator ShareSceneCloseAnim()
    {
        yield return null;
    }

    /// <summary>
    /// Sets both the object's active state and the Image's enabled flag, so the panel's input
    /// blocking follows block in either case.
    /// </summary>
    public void TouchBlockEnable(bool block)
    {
        TouchBlockPanel.gameObject.SetActive(block);
        TouchBlockPanel.enabled = block;
    }

    /// <summary>
    /// Maps UserBiasPercentage linearly between fixed lower and upper bounds, then scales by user
    /// level and stage. At bias 0.3, Middle = 0.017 + 0.023 × 0.3 = 0.0239, PlayerSide = 0.022 +
    /// 0.045 × 0.3 = 0.0355, and EnemySide = 0.024 + 0.043 × 0.3 = 0.0369. A level outside 1–4, or
    /// a stage above 9, leaves these values unscaled.
    /// </summary>
    public void SetUserSpeedByBiasPercentage()
    {
        //#####################################################
        //###################frame interval####################
        //#####################################################
        EnemySide_FrameIntervalUpperBound = 0.067f; //perfect速?/player失誤慢 右上?
        EnemySide_FrameIntervalLowerBound = 0.024f;//基本速度//  左?
        Middle_FrameIntervalUpperBound = 0.04f; //player失誤慢 籃球中間中?
        Middle_FrameIntervalLowerBound = 0.017f; // 籃球中間快?
        PlayerSide_FrameIntervalUpperBound = 0.067f; //player失誤慢速?
        PlayerSide_FrameIntervalLowerBound = 0.022f; //player左下方快速?


        // No clamp is applied here, so a bias above 1 gives values past the upper bound.
        // ChangeUserBiasPercentage enforces only a lower floor.
        EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
        MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
        PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;

        switch (TechMgr.Datastore.GameDb.UserLevelType)
        {
            case 1:
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    // In stages 0–2, progress is (stage × 5 + score) / 15. Stage 1 with score 2
                    // gives 7/15. The middle factor is then Lerp(1.0, 0.88, 0.467) ≈ 0.944, and
                    // the side factor is Lerp(1.6, 1.2, 0.467) ≈ 1.41.
                    MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1.0f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                    EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
                {
                    // In stages 3–4, the step is shifted by 15 and divided by 30. Stage 3 with
                    // score 0 gives 0, so the factor is 0.88. Stage 4 with score 4 gives 0.3, so
                    // the factor is 0.88 − 0.08 × 0.3 = 0.856.
                    MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.88f, 0.80f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
                    EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
                {
                    // Level 1 in stages 5–6 shifts the step by 25 over 40. Stage 5 with score 0
                    // gives 0, so the factor is 0.80. Stage 6 with score 4 gives 9/40, so the
                    // factor is 0.80 − 0.09 × 0.225 ≈ 0.780.
                    MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.80f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40);
                    EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
                {
                    // From stage 7, fixed factors replace interpolation, and each stage has its
                    // own set.
                    MiddleFrameInterval = MiddleFrameInterval * 0.69f;
                    PlayerSideFrameInterval = PlayerSideFrameInterval * 0.70f;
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
                break;

            // Level 2 has a gentler middle curve than level 1 in stages 0–4, and different end
            // values in stages 5–6.
            case 2:
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1.0f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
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
                    // The step here is shifted by 45, and Mathf.Lerp clamps t to 0..1. Stage 6
                    // with score 4 gives 34 − 45 = −11, so t becomes 0 and the start values 0.88
                    // and 0.95 are used. Any step below 45 gives the start values.
                    MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.88f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(0.95f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
                    EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(0.95f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
                {
                    MiddleFrameInterval = MiddleFrameInterval * 0.73f;
                    PlayerSideFrameInterval = PlayerSideFrameInterval * 0.70f;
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
                break;

            // Level 3 matches level 2 in stages 0–4. It differs in its stage 5–6 end values and
            // its stage 7–8 factors.
            case 3:
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1.0f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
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
                break;

            // Level 4 matches level 3 except for the enemy-side end value 0.76 in stages 5–6.
            case 4:
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1.0f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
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
                break;

        }
    }

    /// <summary>
    /// Sorts the player by tutorial retries plus losses in slot 0 of StageRetryCount, which is
    /// stage 0 with score 0. Up to 1 gives level 1 at 0.3, exactly 2 gives level 2 at 0.45, exactly
    /// 3 gives level 3 at 0.45, and more gives level 4 at 0.7. The next SetFromBall recomputes the
    /// bias for levels 1–4.
    /// </summary>
    public void SetUserLevel()
    {
        int retryCount = TechMgr.Datastore.GameDb.Tutorial_RetryCount + TechMgr.Datastore.GameDb.StageRetryCount[0];

        if (retryCount <= 1)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 1;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.3f;
        }
        else if (retryCount > 1 && retryCount <= 2)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 2;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
        }
        else if (retryCount > 2 && retryCount <= 3)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 3;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
        }
        else if (retryCount > 3)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 4;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.7f;
        }

        // Saved at once so the chosen level lasts past this session.
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }

    /// <summary>
    /// Recomputes the stored bias from the level's base value minus a pivot term. Level 2 with
    /// pivot 8 gives Middle_BiasPercentage − 8 / 4 × 0.03, that is 0.06 lower. Level 1 with pivot
    /// 10 gives Fast_BiasPercentage − 0.05. An unset level 0 keeps the previous bias, which still
    /// passes through the floor below.
    /// </summary>
    public void ChangeUserBiasPercentage()
    {
        // Past stage 2, a player never sorted by SetUserLevel is treated as level 2.
        if (TechMgr.Datastore.GameDb.OutterStageOrder > 2)
        {
            if (TechMgr.Datastore.GameDb.UserLevelType == 0)
            {
                TechMgr.Datastore.GameDb.UserLevelType = 2;
            }
        }

        // In stages 7, 8 and 9, the pivot is capped at 15, 13 and 11, which limits how much the
        // pivot term can lower the bias there. The cap is written back to the database.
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

        switch (TechMgr.Datastore.GameDb.UserLevelType)
        {
            case 1:
                TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Fast_BiasPercentage - TechMgr.Datastore.GameDb.BiasPercentagePivot / 5f * 0.025f;
                break;
            case 2:
                TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Middle_BiasPercentage - TechMgr.Datastore.GameDb.BiasPercentagePivot / 4f * 0.03f;
                break;
            case 3:
                TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.MiddleHigh_BiasPercentage - TechMgr.Datastore.GameDb.BiasPercentagePivot / 4f * 0.03f;
                break;
            case 4:
                TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Slow_BiasPercentage - TechMgr.Datastore.GameDb.BiasPercentagePivot / 4f * 0.027f;
                break;
        }

        // Floor only, with no upper bound: 0.095 for level 4, 0.091 for other levels in stages
        // 10–15, and 0.09 otherwise.
        if (TechMgr.Datastore.GameDb.UserLevelType == 4)
        {
            if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.095f)
            {
                TechMgr.Datastore.GameDb.UserBiasPercentage = 0.095f;
            }
        }
        else if(TechMgr.Datastore.GameDb.OutterStageOrder <= 9)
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
    /// Linear step from start toward end. Mathf.Lerp clamps the ratio to 0..1, so steps before or
    /// past the range give the end values. totalstep must not be 0; the callers pass 15, 30 or 40.
    /// </summary>
    public float BiasFormula(float startValue, float endvalue, float curstep, float totalstep)
    {
        return Mathf.Lerp(startValue, endvalue, curstep / totalstep);
    }

    /// <summary>
    /// Restart after a miss that did not end the game. It stops LoseAnim, cancels its text tweens,
    /// restores the normal visuals and A1/B1 positions, rebuilds the round sequence and restarts
    /// Core. PlayerScore is kept, so the game's score carries over. Buttons return after 0.25 s.
    /// </summary>
    public void OnTouchPanelClick()
    {
        if (isLose)
        {
            StopCoroutine("LoseAnim");

            LeanTween.cancel(BTCore.MissHitInfoText.gameObject);
            LeanTween.cancel(BTCore.TapToRestartText.gameObject);

            BTCore.BallTrailImageTmp.enabled = false;

            //重設A B的精靈表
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

            BTCore.ManACurPos = "A1";
            BTCore.ManBCurPos = "B1";
            BTCore.ManAHitPos = "A1";

            //timemiss字清空
            BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
            BTCore.TapToRestartText.color = new Color(1, 1, 1, 0);



            // Resets the rally count so the goal check in SetFromBall starts over.
            RoundCount = 0;

            // Only the round order is rebuilt; the probability table from the last LoadLevelProb
            // stays in use.
            RivalModeModel.RemakeLevelGroupSequence();

            // Stopped before starting so the new run does not overlap the old one.
            BTCore.StopRun();
            BTCore.StartRun(false);
            LeanTween.delayedCall(0.25f, () =>
            {
                ShowHitBtn(1);
            });

            // Turns the tap panel off again, so further taps do not reach this handler.
            TouchPanel.raycastTarget = false;
        }
    }

    /// <summary>
    /// Retry after game over. It clears isLose and resets scores and level data through
    /// Reset_Retry, then stops Core. After 0.5 s it shows settings and restarts Core. After 0.7 s
    /// the scene and back navigation return. After 2.85 s it shows the buttons, lifts the block,
    /// and bounces ManB's intro image before switching to the live figure.
    /// </summary>
    public void OnRetryBtnCLick()
    {
        if (isLose)
        {
            isLose = false;
            Singleton<GameMgr>.Instance.canBack = false;

            Reset_Retry();
            BTCore.StopRun();
            LeanTween.delayedCall(0.5f, () =>
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
                LeanTween.delayedCall(0.2f, () =>
                {
                    Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
                    Singleton<GameMgr>.Instance.canBack = true;
                });
                BTCore.StartRun(true);
                this.TouchPanel.raycastTarget = false;
                this.GoLeftPanel.enabled = true;
                this.GoRightPanel.enabled = true;
                LeanTween.delayedCall(2.35f, () =>
                {
                    ShowHitBtn(1);
                    TouchBlockEnable(false);
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete(() =>
                    {
                        BTCore.ManBFirstLookImage.enabled = false;
                        BTCore.ManBImage.enabled = true;
                    });
                });
            });
        }
    }

    public void OnResumeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
    }
    public void OnGoHomeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
    }

    /// <summary>
    /// Move-left input, ignored during swing cooldown. It picks the black swing set after a loss
    /// and the normal set otherwise. From A2 or A3, ManA slides to the A1 spot in 0.05 s and swings
    /// when the slide finishes; at A1 it swings at once.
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
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        BTCore.ManASwing();
                    });
                    break;
                case "A3":
                    BTCore.ManACurPos = "A1";
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        BTCore.ManASwing();
                    });
                    break;
            }
        }
    }

    /// <summary>
    /// Move-right input, ignored during swing cooldown; unlike GoLeft, it does not change the swing
    /// sequence. A2 and A3 share one screen x, so only the stored position changes. It becomes A3
    /// or A2 to match ManAHitPos, and ManA slides only when coming from A1.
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
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                        {
                            BTCore.ManASwing();
                        });
                    }

                    else
                    {
                        BTCore.ManACurPos = "A2";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                        {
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
    /// Resets scores, figures and positions for a new game. ManB is tweened and also set directly,
    /// so its tween starts at its target and ManB appears there at once.
    /// </summary>
    public void Reset_WinGame()
    {
        //AB球員重設
        PlayerScore = 0;
        EnemyScore = 0;
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManAImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBImage.color = new Color(1, 1, 1, 1);
        BTCore.ManAImage.enabled = true;
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocal(BTCore.ManBImage.gameObject, new Vector3(543.93f* Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f* Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f* Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f* Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
    }

    /// <summary>
    /// Resets figures and positions after a won rally, keeping scores, so SetFromBall and SetToBall
    /// start from A1 and B1.
    /// </summary>
    public void Reset_WinBall()
    {
        //AB球員重設
        BTCore.BallTrailImageTmp.enabled = false;
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManAImage.enabled = true;
        BTCore.ManBImage.enabled = true;
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
    }


    /// <summary>
    /// Full reset for a retry. It restores normal visuals and positions, rival name texts and
    /// background, and clears scores and round count. It then loads probabilities for slot
    /// OutterStageOrder * 5 + 1.
    /// </summary>
    public void Reset_Retry()
    {
        //重設AB
        BTCore.SequenceState = Core.SequenceStates.From;
        BTCore.ManAImage.enabled = true;
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
        BTCore.TableImage.sprite = BTCore.NormalTableSprite;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.BallTrailImageTmp.color = Color.black;
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            // Rival mode shows the rank as 10 minus the stage, so stage 3 reads "#7". Tournament
            // mode reads rival data at 10 + its stage.
            BTCore.ManBNameTextLine1.text = "#" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder).ToString();
            BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            BTCore.ManBNameTextLine1.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).BackTextInMenu;
            BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).EnemyName;
        }
       
        BTCore.ManBNameTextLine1.color = OGGameUtil.HexToColor("161616FF");
        BTCore.ManBNameTextLine2.color = OGGameUtil.HexToColor("161616FF");
        PlayerScore = 0;
        EnemyScore = 0;
        RoundCount = 0;

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            // Any mode other than rival uses the tournament index here. (10 + n) % 5 equals n % 5,
            // so tournament stage 2 uses colour 2.
            this.BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
        }
        else
        {
            this.BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), 0.7f);
        }
        RivalModeModel.LoadLevelProb((TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore + 1);
    }

    /// <summary>
    /// Intro sequence. It blocks input and sets colours and texts, then fades the table in at 0.7 s
    /// and the figures and names at 0.8 s. At 1.8 s it shows settings and starts Core; back
    /// navigation turns on at 1.9 s. At 4.15 s it swaps ManB's intro image for the live figure,
    /// lifts the block and shows the buttons.
    /// </summary>
    public void Reset_EnterGame()
    {
        TouchBlockEnable(true);

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            this.BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            this.BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), 0.7f);
        }
        
        BTCore.ManBImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        // ManA, ManB's intro image, the table and the names start transparent so the delayed alpha
        // tweens below can fade them in.
        BTCore.ManAImage.color = new Color(1, 1, 1, 0);
        BTCore.ManBFirstLookImage.color = new Color(1, 1, 1, 0);
        BTCore.TableImage.color = new Color(1, 1, 1, 0);
        BTCore.ManBNameTextLine1.color = OGGameUtil.HexToColor("16161600");
        BTCore.ManBNameTextLine2.color = OGGameUtil.HexToColor("16161600");

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            BTCore.ManBNameTextLine1.text = "#" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder).ToString();
            BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            BTCore.ManBNameTextLine1.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).BackTextInMenu;
            BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).EnemyName;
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
        BTCore.ManBImage.enabled = false;
        BTCore.ManAImage.enabled = true;
        BTCore.ManBNameTextLine1.enabled = true;
        BTCore.ManBNameTextLine2.enabled = true;
        BTCore.IsAbleToHitBack = false;
        BTCore.IsHitBack = false;

        //某些數值初始化
        PlayerScore = 0;
        EnemyScore = 0;

        // Init runs before LoadLevelProb so the probability table loads into a freshly initialised
        // model.
        RivalModeModel.Init();
        RivalModeModel.LoadLevelProb((TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore + 1);

        LeanTween.delayedCall(0.7f, () =>
        {
            LeanTween.alpha(BTCore.TableImage.rectTransform, 1, 0.2f);
        });

        LeanTween.delayedCall(0.8f, () =>
        {
            LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1, 0.4f);
            LeanTween.alpha(BTCore.ManAImage.rectTransform, 1, 0.4f);
            LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1, 0.4f);
            LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1, 0.4f);

            LeanTween.delayedCall(1f, () =>
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
                LeanTween.delayedCall(0.1f, () =>
                {
                    Singleton<GameMgr>.Instance.canBack = true;
                });
                BTCore.StartRun(true);
                LeanTween.delayedCall(2.35f, () =>
                {
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete(() =>
                    {
                        BTCore.ManBFirstLookImage.enabled = false;
                        BTCore.ManBImage.enabled = true;
                    });
                    TouchBlockEnable(false);
                    ShowHitBtn(1);
                });
            });
        });
    }

    /// <summary>
    /// Only makes both figures opaque; the tutorial flow does the rest.
    /// </summary>
    public void Reset_EnterTutorial()
    {
        BTCore.ManBImage.color = new Color(1, 1, 1, 1);
        BTCore.ManAImage.color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Sizes each side panel to half the screen width in a space 2272 units tall; the 1280 factors
    /// cancel. For 1080 × 1920, 1920 / 2272 ≈ 0.845, so 1080 / 0.845 ≈ 1278 and each panel is about
    /// 639 wide. On larger UI scales the buttons take that half-width minus 57, here about 582.
    /// </summary>
    public void Reset_ControlPanelToFitResolution()
    {
        GoLeftPanel.rectTransform.sizeDelta = new Vector2(1280 * (Screen.width / (Screen.height / 2272f)) / 1280 / 2, 2272);
        GoRightPanel.rectTransform.sizeDelta = new Vector2(1280 * (Screen.width / (Screen.height / 2272f)) / 1280 / 2, 2272);

        if (Singleton<GameMgr>.Instance.UIScaleFactor <= 1)
        {
            HitLeftBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
            HitRightBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        }
        else
        {
            HitLeftBtnImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57, HitLeftBtnImage.rectTransform.sizeDelta.y);
            HitRightBtnImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57, HitRightBtnImage.rectTransform.sizeDelta.y);
            HitLeftBtnShadowImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57, HitLeftBtnShadowImage.rectTransform.sizeDelta.y);
            HitRightBtnShadowImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57, HitRightBtnShadowImage.rectTransform.sizeDelta.y);
        }
    }

    /// <summary>
    /// Picks the button sprite by stage modulo 5, enables buttons and side panels, and fades them
    /// to alpha over 0.5 s. Shadows go to 0.2 × alpha, so ShowHitBtn(1) gives shadows at 0.2.
    /// </summary>
    public void ShowHitBtn(float alpha)
    {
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

        HitRightBtnImage.enabled = true;
        HitRightBtnText.enabled = true;
        HitLeftBtnImage.enabled = true;
        HitLeftBtnText.enabled = true;
        GoLeftPanel.enabled = true;
        GoRightPanel.enabled = true;

        LeanTween.alpha(HitRightBtnImage.rectTransform, alpha,0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, alpha,0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
    }

    /// <summary>
    /// Fades to zero but leaves the components enabled, so the buttons can still receive input
    /// while invisible.
    /// </summary>
    public void HideHitBtnManually()
    {
        LeanTween.alpha(HitRightBtnImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// Disables the buttons at once and sets alpha to zero with zero-length tweens, so a later
    /// ShowHitBtn fades up from zero.
    /// </summary>
    public void HideHitBtnImmidiatly()
    {
        HitRightBtnImage.enabled = false;
        HitRightBtnText.enabled = false;
        HitLeftBtnImage.enabled = false;
        HitLeftBtnText.enabled = false;


        LeanTween.alpha(HitRightBtnImage.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// Moves the button down 30 units in 0.05 s and hides its shadow. The tween id is stored so
    /// LeftBtnUpAnim can cancel it.
    /// </summary>
    public void LeftBtnDownAnim()
    {
        leantweenLeftBtnClickID = LeanTween.moveLocalY(HitLeftBtnImage.gameObject, HitLeftBtnImage.transform.localPosition.y - 30f, 0.05f).id;
        HitLeftBtnShadowImage.enabled = false;
    }

    public void RightBtnDownAnim()
    {
        leantweenRightBtnClickID = LeanTween.moveLocalY(HitRightBtnImage.gameObject, HitRightBtnImage.transform.localPosition.y - 30f, 0.05f).id;
        HitRightBtnShadowImage.enabled = false;
    }

    /// <summary>
    /// Cancels the press tween and snaps the button to a fixed position, so each release ends at
    /// the same spot whatever the press had reached.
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


    /// <summary>
    /// Stores the pause flag that the coroutines check, and hides the buttons and shadows while
    /// paused. OnViewDisable re-activates them when leaving the scene.
    /// </summary>
    public void Pause(bool pause)
    {
        isGamePause = pause;
        HitLeftBtnImage.gameObject.SetActive(!pause);
        HitRightBtnImage.gameObject.SetActive(!pause);
        HitLeftBtnShadowImage.gameObject.SetActive(!pause);
        HitRightBtnShadowImage.gameObject.SetActive(!pause);
    }
}
