/*
 * Runs a timed survival mode: the player keeps returning balls served by an opponent, and the
 * score is how many seconds they last before losing. On enable it attaches five ball callbacks to
 * BTCore, and Reset_EnterGame runs a tween-timed intro that starts BTCore and the
 * ConcentrateTimeCount timer. As BTCore reports serves, returns and table bounces, SetFromBall,
 * SetToBall, Touch_ManA_Table and Touch_ManB_Table set the ball's sprite sequence and frame
 * interval from RoundCount, the model's round data and the timing of the return. Lose runs
 * LoseAnim, which freezes the timer, grades and stores the time and opens the result page;
 * OnRetryBtnCLick or OnTouchPanelClick then restart. OnViewDisable undoes the handlers, coroutines
 * and tweens so the scene can be entered again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConcentrateModeScene : BaseScene
{
    ////1. Reference.
    public Core BTCore;
    /// <summary>
    /// Source of round data and base intervals: SetFromBall fetches the round for RoundCount,
    /// SetToBall peeks the next one, and the reset paths reload it through Init, LoadLevelProb or
    /// RemakeLevelGroupSequence.
    /// </summary>
    public RivalModeModel RivalModeModel;
    /// <summary>
    /// Opened and filled by LoseAnim, closed by Reset_Retry and reset by OnViewDisable.
    /// </summary>
    public ResultPageBase ResultPage;
    ////2. Constant.
    public int RoundCount = 1;
    /// <summary>
    /// Frame intervals are seconds per sprite frame of the ball animation, so a smaller value plays
    /// the ball faster. SetFromBall recomputes all three on every serve, so these defaults only
    /// matter before the first serve.
    /// </summary>
    public float MiddleFrameInterval = 0.023f;
    public float PlayerSideFrameInterval = 0.023f;
    public float EnemySideFrameInterval = 0.023f;
    public float BiasPercentagePivot;
    public string[] BgColors = new string[] { "FFCB39", "7FE0EA", "FF9376", "88D0ED", "FF8F9F" };
    public Sprite[] HitBtnSprites = new Sprite[5];
    ////3. Variable.
    public GameObject ManAGroup;
    public Image BgImage;
    public Text ScoreText;
    public Text ModeText;
    [Header("Button")]
    public Image HitLeftBtnImage;
    public Image HitLeftBtnShadowImage;
    public Text HitLeftBtnText;
    [Header("Touch Panel")]
    public Image TouchPanel;
    public Image TouchBlockPanel;
    public Image GoLeftPanel;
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
    /// Set by SetToBall from how early the return was hit, and read by Touch_ManB_Table once that
    /// return lands on the far side.
    /// </summary>
    private bool isHitSweetSpot;
    /// <summary>
    /// Becomes true partway through LoseAnim and is cleared by a retry. OnTouchPanelClick and
    /// OnRetryBtnCLick do nothing while it is false, so taps during the first 0.7 s of the lose
    /// sequence are ignored.
    /// </summary>
    private bool isLose;
    private bool isHitTooLate;
    /// <summary>
    /// Only ever set to 0 in this class. It is folded into the stage indexes as OutterStageOrder *
    /// 5 + PlayerScore.
    /// </summary>
    public int PlayerScore;
    /// <summary>
    /// Seconds survived in the current run. ConcentrateTimeCount accumulates it, LoseAnim grades
    /// and stores it, and Reset_Retry and Reset_EnterGame set it back to 0.
    /// </summary>
    public float ConcentrateTime;
    /// <summary>
    /// Written only by Pause. The timer loop waits while it is true, and LoseAnim yields one extra
    /// frame at each checkpoint where it is set.
    /// </summary>
    private bool isGamePause;
    private bool isRateUsDone;
    private int loseBGMId;
    /// <summary>
    /// The yield instructions are cached, so the per-frame timer loop and LoseAnim reuse one
    /// instance instead of allocating a new one each frame.
    /// </summary>
    private WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();
    private WaitForSeconds WaitFor1SecondDelay = new WaitForSeconds(1);
    //Distinguish between user flow type.
    private float EnemySide_FrameIntervalUpperBound = 0.067f;
    private float EnemySide_FrameIntervalLowerBound = 0.028f;
    private float Middle_FrameIntervalUpperBound = 0.040f;
    private float Middle_FrameIntervalLowerBound = 0.020f;
    private float PlayerSide_FrameIntervalUpperBound = 0.067f;
    private float PlayerSide_FrameIntervalLowerBound = 0.027f;
    ////4. Data.
    private int leantweenLeftBtnClickID;
    private int leantweenRightBtnClickID;
    ////5. Current Round Data.
    public RoundData CurRoundData;
    public RoundData NextRoundData;
    ////6. Score list.
    private List<ScoreClassInterval> scoreClassIntervalList = new List<ScoreClassInterval>() 
    {
        new ScoreClassInterval(){ className = "D" , lowerbound = 00.0f, upperbound = 03.0f, badgeColor = "bad83aFF", talkWord = "You need to focus!" }, //mint green
        new ScoreClassInterval(){ className = "C" , lowerbound = 03.0f, upperbound = 08.0f, badgeColor = "ffcb39FF", talkWord = "You need to focus!"},      //yellow
        new ScoreClassInterval(){ className = "B" , lowerbound = 08.0f, upperbound = 15.0f, badgeColor = "ffa750FF", talkWord = "You nailed it, man!"},     //orange
        new ScoreClassInterval(){ className = "A" , lowerbound = 15.0f, upperbound = 28.0f, badgeColor = "ff9376FF", talkWord = "You nailed it, man!"},      //light orange
        new ScoreClassInterval(){ className = "S" , lowerbound = 28.0f, upperbound = 100000.0f, badgeColor = "ff6c9aFF", talkWord = "That's top 1.5%!" },  //pink
    };

    protected override void OnViewEnable()
    {
        // Fades the background music volume from 1.0 down to 0.15 over 4.5 s as the mode starts.
        LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (x) => { Singleton<GameMgr>.Instance.Audios.SetBGMVolume(x); }, 1.0f, 0.15f, 4.5f);
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.ConcentrateModeScene);

        // BTCore is initialised before the handlers are attached. Each += here is matched by a -=
        // in OnViewDisable, because a C# delegate gains a duplicate entry on every +=. Without the
        // matching removals, re-entering the scene would run each callback twice.
        BTCore.Init();
        //Ball patient's delegate.
        BTCore.Set_FromBall_Delegate += SetFromBall;
        BTCore.Set_ToBall_Delegate += SetToBall;
        BTCore.Lose_Delegate += Lose;
        BTCore.Touch_ManA_Table_Delegate += Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate += Touch_ManB_Table;
        //UI.
        Singleton<GameMgr>.Instance.canBack = false;
        // Back navigation stays off until the intro re-enables it about 1.9 s later. The settings
        // button is hidden over 0.1 s, and its sprite is switched to the pause icon once that hide
        // has had time to run.
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);        
        LeanTween.delayedCall(0.1f, () =>
        {
            Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToPauseSprite();
        });

        //ResetGame.
        Reset_ControlPanelToFitResolution();
        // The hit button is sized before the intro, which fades it in at the end.
        Reset_EnterGame();        
    }

    /// <summary>
    /// Returns the scene to its initial state so OnViewEnable can run again. It detaches the BTCore
    /// and rate-us handlers, zeroes the counters, and restores the starting colours and raycast
    /// settings of the hit button, texts and pause page. It then stops every coroutine and every
    /// LeanTween. Cancelling all tweens also drops pending delayedCall chains from Reset_EnterGame
    /// or a retry, so leaving mid-intro cannot start the rally afterwards.
    /// </summary>
    protected override void OnViewDisable()
    {
        //Ball patient's delegate.
        BTCore.Set_FromBall_Delegate -= SetFromBall;
        BTCore.Set_ToBall_Delegate -= SetToBall;
        BTCore.Lose_Delegate -= Lose;
        BTCore.Touch_ManA_Table_Delegate -= Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate -= Touch_ManB_Table;
        //RateUs' delegate.
        TechMgr.RateUs.onRateUsAlertClosedDelegate -= onRateUsAlertClosedDelegate;

        //Flags.
        PlayerScore = 0;
        // RoundCount goes to 0 here, not back to the field's default of 1.
        RoundCount = 0;
        isGamePause = false;

        //UIGroup1
        TouchPanel.raycastTarget = false;
        HitLeftBtnImage.color = OGGameUtil.HexToColor("FFFFFF00");
        HitLeftBtnImage.gameObject.SetActive(true);
        HitLeftBtnShadowImage.gameObject.SetActive(true);
        HitLeftBtnShadowImage.color = OGGameUtil.HexToColor("FFFFFF00");
        HitLeftBtnText.color = OGGameUtil.HexToColor("16161600");
        ScoreText.color = OGGameUtil.HexToColor("161616FF");
        ScoreText.text = "0'00";
        ModeText.color = OGGameUtil.HexToColor("161616FF");

        //Result Page.
        ResultPage.ResetOnLeaveScene();

        //UIGroup2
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
        //Stop all coroutines.
        StopAllCoroutines();
        LeanTween.cancelAll();
        //Reset Component.
        Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
        BTCore.ResetOnLeaveScene();
    }

    /// <summary>
    /// Called by BTCore when a serve starts. It moves the opponent to the spot chosen by the
    /// previous SetToBall and takes this round's data from the model. It then derives the three
    /// frame intervals from the bounds and RoundCount and looks up where the player must hit.
    /// Finally it chooses a slow or fast ball and sets the matching sprite sequence and serve
    /// interval.
    /// </summary>
    public void SetFromBall()
    {
        BTCore.ManBCurPos = BTCore.ManBNextPos;
        BTCore.SequenceState = Core.SequenceStates.From;    //This time is From sequence.
        //Get From from the model.
        CurRoundData = RivalModeModel.Level_GetRoundDataAndDelete(RoundCount);
        // The middle and player-side intervals read from the model here are recomputed below from
        // the bounds and RoundCount, so those values decide the serve.
        MiddleFrameInterval = RivalModeModel.middleFrameInterval;

        //Change player/middle frame interval by level.
        PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;
        EnemySide_FrameIntervalUpperBound = 0.067f;
        EnemySide_FrameIntervalLowerBound = 0.024f;
        Middle_FrameIntervalUpperBound = 0.040f;
        Middle_FrameIntervalLowerBound = 0.017f;
        PlayerSide_FrameIntervalUpperBound = 0.067f;
        PlayerSide_FrameIntervalLowerBound = 0.022f;

        // Capping at 15 keeps RoundCount / 15 at or below 1 in every Lerp below.
        if (RoundCount > 15)
            RoundCount = 15;

        // Random.Range with int arguments excludes the upper bound, so faster is 0..3. One serve
        // in four therefore knocks RoundCount back by 2, never below 0. The change persists, so
        // later rounds also continue from the lowered value.
        int faster = UnityEngine.Random.Range(0, 4);
        if(faster == 0)
        {
            RoundCount -= 2;
            if (RoundCount < 0)
                RoundCount = 0;
        }
            
        // Takes a fixed 9% point between each pair of bounds. Enemy side: 0.024 + 0.043 * 0.09 ≈
        // 0.0279 s. Middle: 0.017 + 0.023 * 0.09 ≈ 0.0191 s. Player side: 0.022 + 0.045 * 0.09 ≈
        // 0.0261 s.
        EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * 0.09f;
        MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * 0.09f;
        PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * 0.09f;
        // Speed ramp by RoundCount. At round 0 the factors are 0.85, 0.85 and 1; at round 15 they
        // are 0.72, 0.62 and 0.48. At round 15 this gives middle 0.0191 * 0.72 ≈ 0.0137 s, player
        // side 0.0261 * 0.62 ≈ 0.0162 s and enemy side 0.0279 * 0.48 ≈ 0.0134 s per frame.
        MiddleFrameInterval = MiddleFrameInterval * Mathf.Lerp(0.85f, 0.72f, (float)RoundCount / 15.0f);
        PlayerSideFrameInterval = PlayerSideFrameInterval * Mathf.Lerp(0.85f, 0.62f, (float)RoundCount / 15.0f);
        EnemySideFrameInterval = EnemySideFrameInterval * Mathf.Lerp(1f, 0.48f, (float)RoundCount / 15.0f);

        //First round can and only can from left.
        CurRoundData.IsFromLeft = true;
        // The player's target spot is the ToLeft value of the table row whose From matches the
        // opponent's current spot. It also names the sequence below, giving for example
        // "From-B1-A1 Image".
        BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToLeft;

        //Set SpeedType and MovementType.
        if (UnityEngine.Random.Range(0, 11) == 1)
        {
            //Slow ball -> Image sequence + No sfx + frame interval * N.
            CurRoundData.MovementType = MovementType.Slow;
        }
        else
        {
            //Fast ball -> Video + Sfx + frame interval * N.
            CurRoundData.MovementType = MovementType.Fast;
            // Only fast balls are given a SpeedType here. A slow ball keeps whatever SpeedType its
            // round data carried, and the slow branch below does not read it.
            CurRoundData.SpeedType = SpeedType.ImpulseEaseOut;
        }

        //Setup the ball's movement.
        if (CurRoundData.MovementType == MovementType.Slow)
        {
            // Slow sequences use the "-Slow Image" suffix and fast ones " Image". The trail and
            // the sprite sequence are switched to the same name.
            BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
            BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");

            // Slow serve curve: the interval eases from 0.4x middle up to middle over middle * 6
            // seconds, then on to 0.024 over middle * 5 seconds. With middle ≈ 0.0162 at round 0,
            // that is 0.0065 to 0.0162 in about 0.097 s, then to 0.024 in about 0.081 s.
            LeanTween.value(this.gameObject, (x) => { BTCore.SetFromBallFrameInterval(x); }, MiddleFrameInterval * 0.4f, MiddleFrameInterval, MiddleFrameInterval * 6f).setOnComplete(() =>
            {
                LeanTween.value(this.gameObject, (x) => { BTCore.SetFromBallFrameInterval(x); }, MiddleFrameInterval, 0.024f, MiddleFrameInterval * 5f);
            });
        }
        else
        {
            BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
            BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");

            //Ball with transform attribute.
            if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
            {                
                //No need animation curve to set movement speed.                               
                BTCore.SetFromBallFrameInterval(Mathf.Lerp(MiddleFrameInterval * 0.4f, MiddleFrameInterval * 0.22f, (float)RoundCount / 15.0f));
                // Fast serves leave at 0.4x the middle interval at round 0 and 0.22x at round 15,
                // for example about 0.0065 s at round 0. The player-side interval is also cut here
                // to 0.7x..0.62x. Touch_ManA_Table then scales it again, so a fast ball speeds up
                // twice on the player's side.
                PlayerSideFrameInterval = Mathf.Lerp(PlayerSideFrameInterval * 0.7f, PlayerSideFrameInterval * 0.62f, (float)RoundCount / 15.0f);
            }
        }
    }

    /// <summary>
    /// Called by BTCore when the player returns the ball. It counts the return, peeks the next
    /// round and picks the opponent's next spot from the lookup table. It switches to the return
    /// sequence, for example "To-A1-B2 Image". It then grades the timing: an early return flies at
    /// 0.4x the model's middle interval with a force sound, and a late one at 0.7x.
    /// </summary>
    public void SetToBall()
    {
        // Incremented before the next serve reads it, so each successful return makes the
        // following SetFromBall faster, up to the cap of 15.
        RoundCount += 1;

        NextRoundData = RivalModeModel.Level_GetNextRoundData();

        BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToRight;
        // The opponent swings hard unless the next round is slow and the next spot is not B3. Only
        // that combination clears IsSwingHard.
        if (NextRoundData.MovementType != MovementType.Slow ||
            BTCore.ManBNextPos == "B3")
            BTCore.IsSwingHard = true;
        else
            BTCore.IsSwingHard = false;

        //Switch the ball image.
        BTCore.ChangeTrailImage("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
        BTCore.ChangeSequence("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");

        //Distinguish if hit too late or not.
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
    /// Started by name so that OnTouchPanelClick can stop the same coroutine with
    /// StopCoroutine("LoseAnim").
    /// </summary>
    public void Lose()
    {
        StartCoroutine("LoseAnim");
    }

    /// <summary>
    /// Called when the ball lands on the player's side; it sets the rest of the serve's flight from
    /// PlayerSideFrameInterval. Slow balls run at 1.5x to 1.1x of it and fast ones at 0.7x to 0.5x,
    /// interpolated by RoundCount / 15. For example, a fast ball at round 0 with a player side of
    /// about 0.0155 s plays at about 0.0109 s per frame.
    /// </summary>
    public void Touch_ManA_Table()
    {
        //reduce frame interval
        if (CurRoundData.MovementType == MovementType.Slow)
        {
            BTCore.SetFromBallFrameInterval(Mathf.Lerp(PlayerSideFrameInterval * 1.5f, PlayerSideFrameInterval * 1.1f, (float)RoundCount / 15.0f));
        }
        else
        {
            BTCore.SetFromBallFrameInterval(Mathf.Lerp(PlayerSideFrameInterval * 0.7f, PlayerSideFrameInterval * 0.5f, (float)RoundCount / 15.0f));
        }
    }

    /// <summary>
    /// Called when the return lands on the opponent's side. The return then continues at 1.1x the
    /// model's middle interval, slower than either hit speed set in SetToBall.
    /// </summary>
    public void Touch_ManB_Table()
    {
        if (isHitSweetSpot)
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
        }
        else
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval *1.1f);
        }
    }

    public void Revive_VideoReward()
    {
        StartCoroutine("ReviveAnim");
    }

    /// <summary>
    /// Leaves this mode for the rival mode scene, with back navigation disabled.
    /// </summary>
    public void Revive_NoThanksClick()
    {
        //Return to the RivalModeScene.
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
    }

    /// <summary>
    /// Only records that the rate-us alert has closed; both arguments are ignored.
    /// </summary>
    public void onRateUsAlertClosedDelegate(bool isYes, bool isIncent)
    {
        isRateUsDone = true;
    }

    /// <summary>
    /// Swings at once, without the cooldown check or the position move that GoLeft and GoRight
    /// perform.
    /// </summary>
    public void OnBtnClick()
    {
        BTCore.ManASwing();
    }

    /// <summary>
    /// Lose sequence, about 1.7 s plus any pause frames. It records the attempt, stops the timer
    /// and blacks out the table and players. After 0.7 s it swaps in the win/lose poses and sets
    /// isLose; after another 0.5 s it asks for an interstitial ad. After a further 0.5 s it grades
    /// the time, stores the best score, opens the result page and saves. At each pause checkpoint
    /// it yields only a single end-of-frame.
    /// </summary>
    private IEnumerator LoseAnim()
    {
        if (isGamePause)
            yield return WaitForEndOfFrameDelay;
        //Update data.
        TechMgr.Datastore.GameDb.ConcentrateData.RetryCount += 1;
        Singleton<GameMgr>.Instance.numOfAttempt_endless += 1;

        HideHitBtnImmidiatly();
        // ConcentrateTimeCount is always started by name, which lets this string-based
        // StopCoroutine halt it and freeze ConcentrateTime as the run's result.
        StopCoroutine("ConcentrateTimeCount");

        Singleton<GameMgr>.Instance.canBack = false;

        //Hide UI        
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);

        //Black out.
        BTCore.TableImage.sprite = BTCore.BlackTableSprite;
        BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];
        BTCore.SetLoseBallFrameInterval(0.07f);
        // A player caught mid-swing keeps the current sprite, but the swing sequence is switched
        // to black either way.
        if(!BTCore.IsInSwingColddown)
            BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
        BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
        BTCore.BallTrailImageTmp.color = Color.white;
        ScoreText.color = Color.white;
        BgImage.color = OGGameUtil.HexToColor("161616FF");
        ModeText.color = Color.white;
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);

        BTCore.ManASurpriseImage.enabled = true;
        // The surprise mark pops in with a bouncing scale to (3, 2.4) over 0.3 s, and is hidden
        // again once the poses appear.
        LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3, 2.4f, 0), 0.3f).setEase(LeanTweenType.easeOutBounce);

        //Wait for 0.7s.
        yield return new WaitForSeconds(0.7f);
        if (isGamePause)
            yield return WaitForEndOfFrameDelay;

        //Reveal the lose and win man PNG.
        TouchBlockEnable(true);

        //ManA lose png position set.
        switch (BTCore.ManACurPos)
        {
            // Pose positions are in design units multiplied by UIScaleFactor. A2 and A3 share one
            // spot, as do B2 and B3, which matches the single right-hand spot that GoRight uses
            // for both A2 and A3.
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331 * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0 * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0 * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }

        //ManB win png position set.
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

        //Hide Man png.
        BTCore.ManAImage.enabled = false;
        BTCore.ManAA3Image.enabled = false;
        BTCore.ManBImage.enabled = false;

        //Show Lose/Win PNG.
        BTCore.ManAWinLoseImage.sprite = BTCore.BlackManLoseSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.BlackManWinSprite;
        BTCore.ManAWinLoseImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBWinLoseImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBWinLoseImage.SetNativeSize();
        BTCore.ManAWinLoseImage.SetNativeSize();

        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;
        BTCore.ManASurpriseImage.enabled = false;

        //Lose animation on ManB.
        if (isGamePause)
            yield return WaitForEndOfFrameDelay;
        // The opponent's win pose hops 50 units up and back, ping-pong looped twice, at 0.07 s per
        // leg.
        LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50, 0.07f).setLoopPingPong(2);

        // From this point OnTouchPanelClick and OnRetryBtnCLick respond to input.
        isLose = true;
        // Per-stage retry tally, indexed by OutterStageOrder * 5 + PlayerScore; stage 3 with score
        // 0, for example, bumps slot 15. SetUserLevel reads slot 0 of this array.
        TechMgr.Datastore.GameDb.StageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore] += 1;

        //Wait for animation.
        yield return new WaitForSeconds(0.5f);

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;
        Singleton<GameMgr>.Instance.ShowInterStitialWithCondition_Endless();

        yield return new WaitForSeconds(0.5f);

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;
        //Show lose page.
        ResultPage.gameObject.SetActive(true);

        //Set the data and refresh result.
        if (TechMgr.Datastore.GameDb.ConcentrateData.HasPlay)
        {
            //Store the highest stage and treasure.
            if (ConcentrateTime > TechMgr.Datastore.GameDb.ConcentrateData.BestScore)
            {
                // The stored best, class and badge only change when this run is strictly longer,
                // so a tie keeps the old record.
                TechMgr.Datastore.GameDb.ConcentrateData.BestScore = ConcentrateTime;
                TechMgr.Datastore.GameDb.ConcentrateData.ScoreClass = GetScoreClass(ConcentrateTime).className;
                TechMgr.Datastore.GameDb.ConcentrateData.BadgeColor = GetScoreClass(ConcentrateTime).badgeColor;
            }
        }
        else
        {
            //First store the data.
            TechMgr.Datastore.GameDb.ConcentrateData.BestScore = ConcentrateTime;
            // The first run becomes the best score whatever its length, and HasPlay is set so that
            // later runs are compared against it.
            TechMgr.Datastore.GameDb.ConcentrateData.HasPlay = true;
            TechMgr.Datastore.GameDb.ConcentrateData.ScoreClass = GetScoreClass(ConcentrateTime).className;
            TechMgr.Datastore.GameDb.ConcentrateData.BadgeColor = GetScoreClass(ConcentrateTime).badgeColor;
        }
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.ConcentrateModeScene_Retry);

        //Result page.
        var classInfo = GetScoreClass(ConcentrateTime);
        LeanTween.textColor(ModeText.rectTransform, OGGameUtil.HexToColor("161616FF"), 0.2f);
        // Times are shown with one decimal and a tick as the separator, so 12.34 s becomes "12.3"
        // and then "12'3". The best score is read back after the update above, so a new record
        // shows the same value for current and best.
        ResultPage.ShowResultPage(string.Format("{0:F1}", ConcentrateTime).Replace(".", "'"),
            string.Format("{0:F1}", TechMgr.Datastore.GameDb.ConcentrateData.BestScore).Replace(".", "'"),
            classInfo.className, classInfo.badgeColor, classInfo.talkWord);

        // Saving last writes out both the retry counters and any new best score set above.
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
    /// Toggles both the GameObject and the Image. True blocks taps during the intro and the lose
    /// sequence.
    /// </summary>
    public void TouchBlockEnable(bool block)
    {
        TouchBlockPanel.gameObject.SetActive(block);
        TouchBlockPanel.enabled = block;
    }

    /// <summary>
    /// Sets the three frame intervals from the stored UserBiasPercentage, then scales them by
    /// UserLevelType and outer stage. A higher bias picks a point nearer the upper bounds, which
    /// means longer frame intervals and a slower ball; bias 0.45 gives middle 0.017 + 0.023 * 0.45
    /// ≈ 0.0274 s. Level types outside 1..4 and outer stages above 9 keep the base values unscaled.
    /// </summary>
    public void SetUserSpeedByBiasPercentage()
    {
        //Reset bounds.
        EnemySide_FrameIntervalUpperBound = 0.067f;
        EnemySide_FrameIntervalLowerBound = 0.024f;
        Middle_FrameIntervalUpperBound = 0.040f;
        Middle_FrameIntervalLowerBound = 0.017f;
        PlayerSide_FrameIntervalUpperBound = 0.067f;
        PlayerSide_FrameIntervalLowerBound = 0.022f;

        //Get preset speed by user's bias percentage.
        EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
        MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
        PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;

        //Different level of user incurs different biasSpeed

        //Individual user speed.
        switch (TechMgr.Datastore.GameDb.UserLevelType)
        {
            //Hard
            ///Target range: 5:24.
            case 1:
                {
                    // Stages 0..2 ramp over 15 steps of OutterStageOrder * 5 + PlayerScore. Stage
                    // 1 with score 0 gives 5 / 15, so the middle factor is Lerp(1.0, 0.88, 0.33) =
                    // 0.96. Mathf.Lerp clamps its fraction to 0..1, so steps beyond the range hold
                    // the end value.
                    if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                    {
                        MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1.0f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                        PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                        EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                    }
                    else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
                    {
                        // Stages 3..4 subtract 15 and spread over 30 steps. Stage 4 with score 0
                        // gives (20 - 15) / 30 ≈ 0.17, so the player-side factor is Lerp(1.2, 0.9,
                        // 0.17) ≈ 1.15.
                        MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.88f, 0.80f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
                        PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
                        EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
                    }
                    else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
                    {
                        // Stages 5..6 in this case subtract 25 over 40 steps. Stage 5 with score 0
                        // gives 0 / 40, so every factor starts at its start value.
                        MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.80f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40);
                        PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40);
                        EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40);
                    }
                    else if(TechMgr.Datastore.GameDb.OutterStageOrder == 7)
                    {
                        // Stages 7 to 9 use fixed factors instead of a ramp.
                        MiddleFrameInterval = MiddleFrameInterval * 0.69f;
                        PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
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
                }
                break;
            //Normal hard.
            ///Target range: 8~28.
            case 2:
                {
                    // Uses the same stage bands as case 1, with gentler end values in the early
                    // bands.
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
                        // This band subtracts 45 over 40 steps. Stage 5 with score 0 gives (25 -
                        // 45) / 40 = -0.5, which Lerp clamps to 0, yielding the start values 0.88
                        // and 0.95.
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
                }
                break;
            //Normal.
            ///Target range: 18~66.
            case 3:
                {
                    // Uses the same bands and offsets as case 2. Only the stage 5..6 end values
                    // (0.78 rather than 0.74) and the fixed factors for stages 7 and 8 differ.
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
                }
                break;
            //Soft.
            case 4:
                {
                    // Matches case 3, except for the enemy-side end factor in stages 5..6, which
                    // is 0.76 instead of 0.78.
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
                }
                break;
        }        
    }

    /// <summary>
    /// Classifies the player from early retries, counted as Tutorial_RetryCount plus
    /// StageRetryCount[0]. Up to 1 gives type 1 with bias 0.3, exactly 2 gives type 2 with 0.45,
    /// exactly 3 gives type 3 with 0.45, and 4 or more gives type 4 with 0.7. The result is saved
    /// at once. Fewer retries give a lower bias, which SetUserSpeedByBiasPercentage turns into
    /// shorter frame intervals and a faster ball.
    /// </summary>
    public void SetUserLevel()
    {
        int levelTryCount = TechMgr.Datastore.GameDb.Tutorial_RetryCount + TechMgr.Datastore.GameDb.StageRetryCount[0];

        if (levelTryCount <= 1)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 1;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.3f;
        }
        else if (levelTryCount > 1 && levelTryCount <= 2)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 2;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
        }
        else if (levelTryCount > 2 && levelTryCount <= 3)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 3;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
        }
        else if (levelTryCount > 3)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 4;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.7f;
        }
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }

    /// <summary>
    /// Recomputes UserBiasPercentage as a per-type base value minus an amount that grows with
    /// BiasPercentagePivot, then applies a floor. For type 1 with a Fast_BiasPercentage of 0.3 and
    /// a pivot of 10, the result is 0.3 - (10 / 5) * 0.025 = 0.25. A type-0 player above stage 2 is
    /// first promoted to type 2; a type-0 player at stage 0..2 gets no formula, only the floor.
    /// </summary>
    public void ChangeUserBiasPercentage()
    {
        if (TechMgr.Datastore.GameDb.OutterStageOrder > 2 && TechMgr.Datastore.GameDb.UserLevelType == 0)
            TechMgr.Datastore.GameDb.UserLevelType = 2;

        //Un touch limit.
        if (TechMgr.Datastore.GameDb.OutterStageOrder == 7 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 15)
            TechMgr.Datastore.GameDb.BiasPercentagePivot = 15;
        else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 13)
            TechMgr.Datastore.GameDb.BiasPercentagePivot = 13;
        else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 11)
            TechMgr.Datastore.GameDb.BiasPercentagePivot = 11;

        // The pivot was capped just above at 15, 13 or 11 for stages 7, 8 and 9, and the capped
        // value is written back to the stored data. This limits how far the bias can drop at those
        // stages.
        if (TechMgr.Datastore.GameDb.UserLevelType == 1)
        {
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Fast_BiasPercentage -
                (TechMgr.Datastore.GameDb.BiasPercentagePivot / 5f) * 0.025f;
        }
        else if (TechMgr.Datastore.GameDb.UserLevelType == 2)
        {
            // Types 2 and 3 subtract 0.03 per 4 pivot points, so a pivot of 8 removes 0.06; type 4
            // subtracts 0.027 per 4 points.
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Middle_BiasPercentage -
                (TechMgr.Datastore.GameDb.BiasPercentagePivot / 4f) * 0.03f;
        }
        else if (TechMgr.Datastore.GameDb.UserLevelType == 3)
        {
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.MiddleHigh_BiasPercentage -
                (TechMgr.Datastore.GameDb.BiasPercentagePivot / 4f) * 0.03f;
        }
        else if (TechMgr.Datastore.GameDb.UserLevelType == 4)
        {
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Slow_BiasPercentage -
                (TechMgr.Datastore.GameDb.BiasPercentagePivot / 4f) * 0.027f;
        }

        // The floors stop the bias from falling below 0.095 for type 4, and below 0.09 for the
        // other types, except at outer stages 10..15, where the floor is 0.091.
        if (TechMgr.Datastore.GameDb.UserLevelType == 4)
        {
            if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.095f)
                TechMgr.Datastore.GameDb.UserBiasPercentage = 0.095f;
        }
        else
        {
            if(TechMgr.Datastore.GameDb.OutterStageOrder <= 9)
            {
                if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.09f)
                    TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
            }
            else if(TechMgr.Datastore.GameDb.OutterStageOrder > 9 && TechMgr.Datastore.GameDb.OutterStageOrder < 16)
            {
                if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.091f)
                    TechMgr.Datastore.GameDb.UserBiasPercentage = 0.091f;
            }
            else
            {
                if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.09f)
                    TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
            }                                
        }            
    }

    /// <summary>
    /// Linear blend from startValue to endvalue at curstep / totalstep. Mathf.Lerp clamps that
    /// fraction to 0..1, so steps below 0 give startValue and steps past totalstep give endvalue.
    /// Callers in this class pass 15, 30 or 40 as totalstep.
    /// </summary>
    public float BiasFormula(float startValue, float endvalue, float curstep, float totalstep)
    {
        return Mathf.Lerp(startValue, endvalue, curstep / totalstep);
    }

    //=========================================================
    //UIGroup1
    //=========================================================
    public IEnumerator PausePageShow()
    {
        // Runs as a coroutine started by Pause(true). The group is activated and given a frame
        // before its starting state is set. The text then fades in over 0.35 s, and the home group
        // and the resume button pop in 0.08 s and 0.13 s later with an elastic scale. The resume
        // button then pulses between 1x and 1.05x without end. The pause buttons only accept
        // touches after the final 0.5 s wait, roughly 0.63 s plus two frames in.
        PauseGroup.SetActive(true);
        yield return new WaitForEndOfFrame();

        //Green group init state.            
        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
        Pause_BgImage.color = OGGameUtil.HexToColor("FFCB39ED");
        Pause_HomeBtnShadowImage.color = new Color(0, 0, 0, 0.25f);
        Pause_HomeBtnImage.color = OGGameUtil.HexToColor("161616FF");
        Pause_HomeImage.color = Color.white;
        Pause_HomeBtnGroup.transform.localScale = Vector3.zero;
        Pause_ResumeBtnImage.rectTransform.localScale = Vector3.zero;
        Pause_PauseText.color = OGGameUtil.HexToColor("16161600");
        Pause_HomeBtnImage.color = OGGameUtil.HexToColor("161616FF");
        Pause_HomeImage.color = Color.white;
        Pause_ResumeBtnImage.color = new Color(1, 1, 1, 1.0f);
        Pause_PauseText.enabled = true;

        //LeanTween the green group.
        yield return new WaitForEndOfFrame();
        LeanTween.textAlpha(Pause_PauseText.rectTransform, 1f, 0.35f);
        yield return new WaitForSeconds(0.08f);
        LeanTween.scale(Pause_HomeBtnGroup, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(0.05f);
        // The resume button scales to UIScaleFactor, whereas the home group scales to 1, so the
        // resume button's pulse is relative to its scaled size.
        LeanTween.scale(Pause_ResumeBtnImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
        {
            LeanTween.scale(Pause_ResumeBtnImage.gameObject, Vector3.one * 1.05f * Singleton<GameMgr>.Instance.UIScaleFactor, 1).setEase(LeanTweenType.easeInSine).setLoopPingPong(-1);
        });
        yield return new WaitForSeconds(0.5f);
        Pause_ResumeBtnImage.raycastTarget = true;
        Pause_HomeTouchPanel.raycastTarget = true;
    }

    public IEnumerator PausePageHide()
    {
        // Started by Pause(false) after PausePageShow is stopped. Raycasts are turned off first,
        // so no pause button fires during the 0.25 s fade. After 0.3 s, just past the fades, the
        // settings touch panel is re-enabled and the group is deactivated.
        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
        Pause_HomeTouchPanel.raycastTarget = false;
        Pause_ResumeBtnImage.raycastTarget = false;
        LeanTween.alpha(Pause_BgImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(Pause_HomeBtnImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(Pause_HomeBtnShadowImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(Pause_HomeImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(Pause_ResumeBtnImage.rectTransform, 0f, 0.25f);
        LeanTween.textAlpha(Pause_PauseText.rectTransform, 0f, 0.25f);
        // The background music eases from its current volume to 0.15 over 2.5 s, and the tween id
        // is kept in loseBGMId.
        loseBGMId = LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (x) => { Singleton<GameMgr>.Instance.Audios.SetBGMVolume(x); }, Singleton<GameMgr>.Instance.Audios.BGMVolume(), 0.15f, 2.5f).id;
        //Wait for disapearing.
        yield return new WaitForSeconds(0.3f);
        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = true;
        PauseGroup.SetActive(false);
    }

    public IEnumerator ConcentrateTimeCount()
    {
        // Survival timer. Each pass adds that frame's Time.deltaTime, then waits while the game is
        // paused, so no time builds up behind the pause page. It shows the time with the culture's
        // default F precision and a tick separator, for example "3'46" under usual settings. It
        // loops until it is stopped by name in LoseAnim or by StopAllCoroutines.
        while (true)
        {
            ConcentrateTime += Time.deltaTime;

            while (isGamePause)
                yield return WaitForEndOfFrameDelay;

            ScoreText.text = string.Format("{0:F}", ConcentrateTime).Replace(".", "'");
            yield return WaitForEndOfFrameDelay;
        }
    }    

    //=========================================================
    //Callback from other script
    //=========================================================
    //Click at TouchPanel.
    public void OnTouchPanelClick()
    {
        // After a lose, a tap on the touch panel restarts in place. It stops LoseAnim and the info
        // text tweens, restores the normal sprites and the starting spots A1/B1, and rebuilds the
        // model's round sequence from round 0. It then restarts BTCore with StartRun(false) and
        // brings the hit button back 0.25 s later. Unlike OnRetryBtnCLick, it leaves
        // ConcentrateTime as it is and does not start ConcentrateTimeCount.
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
            BTCore.ManAImage.rectTransform.transform.localPosition = new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
            BTCore.ManBImage.rectTransform.transform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
            BTCore.BallTrailImageTmp.color = Color.black;
            BTCore.ManACurPos = "A1";
            BTCore.ManBCurPos = "B1";
            BTCore.ManAHitPos = "A1";
            BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
            BTCore.TapToRestartText.color = new Color(1, 1, 1, 0);

            //Reset through endless lesson list.
            RoundCount = 0;
            RivalModeModel.RemakeLevelGroupSequence();
            BTCore.StopRun();
            BTCore.StartRun(false);
            LeanTween.delayedCall(0.25f, delegate ()
            {
                ShowHitBtn(1.0f);
            });
            TouchPanel.raycastTarget = false;
        }
    }

    /// <summary>
    /// Clearing isLose first turns any further click into a no-op. The restart timeline, counted
    /// from the click: Reset_Retry and StopRun run now. At 1.0 s the settings button shows and
    /// StartRun(true) runs. At 1.2 s the scene is marked ConcentrateModeScene and back navigation
    /// is allowed. At 3.35 s the timer starts, the hit button shows, touches unblock, and the
    /// opponent's first-look image hops before the serving sprite replaces it.
    /// </summary>
    public void OnRetryBtnCLick()
    {
        if (isLose)
        {
            isLose = false;
            Singleton<GameMgr>.Instance.canBack = false;
            Reset_Retry();

            BTCore.StopRun();
            LeanTween.delayedCall(1.0f, delegate ()
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
                LeanTween.delayedCall(0.2f, delegate ()
                {
                    Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.ConcentrateModeScene);
                    Singleton<GameMgr>.Instance.canBack = true;
                });
                BTCore.StartRun(true);
                TouchPanel.raycastTarget = false;
                GoLeftPanel.enabled = true;
                LeanTween.delayedCall(2.35f, delegate ()
                {
                    StartCoroutine("ConcentrateTimeCount");
                    ShowHitBtn(1.0f);
                    TouchBlockEnable(false);
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30, 0.05f).setLoopPingPong(1).setOnComplete(() =>
                    {
                        BTCore.ManBFirstLookImage.enabled = false;
                        BTCore.ManBImage.enabled = true;
                    });
                });
            });
        }
    }

    //=========================================================
    //UIGroup2
    //=========================================================
    public void OnResumeBtnClick()
    {
        // The raycast is turned off first so a double tap cannot fire twice; the press is then
        // forwarded to the settings button's down handler.
        Pause_ResumeBtnImage.raycastTarget = false;
        Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
    }

    public void OnGoHomeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
    }

    public void OnModeChangeBtnClick()
    {
        // The list group is activated before its EndlessController is asked to show the list.
        Singleton<GameMgr>.Instance.EndlessModeListGroup.SetActive(true);
        Singleton<GameMgr>.Instance.EndlessModeListGroup.GetComponent<EndlessController>().ShowEndlessModeList();
    }

    public void Result_OnModeBtnClick()
    {
    }

    //=========================================================
    //Control callback
    //=========================================================
    public void GoLeft()
    {
        //ManA Position.
        if (!BTCore.IsInSwingColddown)
        {
            // The cooldown flag gates all movement input. Once it is set here, further GoLeft and
            // GoRight presses are ignored until it is cleared again. In the lose state the black
            // swing sequence is installed, so the swing matches the blacked-out scene.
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
                // From A1 the player swings in place. From A2 or A3 the sprite first slides to the
                // A1 spot (-387.6, -240 design units) over 0.05 s and swings on arrival.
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

    public void GoRight()
    {
        //ManA Position.
        if (!BTCore.IsInSwingColddown)
        {
            // From A1 the sprite slides to the shared right-hand spot (0, -240). It becomes A3 if
            // the target ManAHitPos is A3, and A2 otherwise. From A2 or A3 nothing moves, since
            // both use the same screen spot; the logical position switches only when the target is
            // the other one of the two, and then the player swings.
            BTCore.IsInSwingColddown = true;
            switch (BTCore.ManACurPos)
            {
                case "A1":
                    if (BTCore.ManAHitPos == "A3")
                    {
                        BTCore.ManACurPos = "A3";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                        {
                            BTCore.ManASwing();
                        });
                    }
                    else
                    {
                        BTCore.ManACurPos = "A2";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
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


    //=========================================================
    //Game flow
    //=========================================================
    public void Reset_WinGame()
    {
        // Puts both players back at the serving spots A1 and B1 with normal, opaque sprites, and
        // sets PlayerScore to 0. ManB is both tweened and snapped to the same spot, so it ends
        // there at once.
        PlayerScore = 0;
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManAImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBImage.color = new Color(1, 1, 1, 1);
        BTCore.ManAImage.enabled = true;
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocal(BTCore.ManBImage.gameObject, new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
    }

    public void Reset_WinBall()
    {
        // Between-ball reset: it works like Reset_WinGame, but keeps PlayerScore, hides the ball
        // trail and snaps ManB into place without a tween.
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
    /// Returns BTCore and the UI to a fresh run for OnRetryBtnCLick. It sets the sequence state
    /// back to From, restores the normal sprites and table, places the players at A1 and B1, and
    /// turns the first-look image back on. It also closes the result page, zeroes the counters and
    /// timer, and restores the background and text colours. PlayerScore is zeroed before
    /// LoadLevelProb reads it, so the model loads level OutterStageOrder * 5 + 1, for example 11 at
    /// stage 2.
    /// </summary>
    public void Reset_Retry()
    {
        //So the ball play timing order reset to beginning.        
        BTCore.SequenceState = Core.SequenceStates.From;

        //Terminate anims of man and ball and winlose.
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
        BTCore.gameObject.transform.localScale = Vector3.one;

        //Re-enable first look png.
        BTCore.ManBFirstLookImage.enabled = true;

        //The result page should hide.        
        ResultPage.CloseAndReset();

        //Declaration data.
        PlayerScore = 0;
        RoundCount = 0;
        ScoreText.text = "0'00";
        BgImage.color = OGGameUtil.HexToColor("FFCB39");
        ScoreText.color = OGGameUtil.HexToColor("161616FF");
        ConcentrateTime = 0.0f;
        ModeText.color = OGGameUtil.HexToColor("161616FF");

        //Reset through endless lesson list.
        RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore + 1);
    }

    /// <summary>
    /// Intro started from OnViewEnable. Touches are blocked first. The table, the opponent's first
    /// look, the player and the name texts start transparent and fade in over 0.4 s, while the
    /// model is initialised and loaded at level OutterStageOrder * 5 + 1. At 1.8 s the settings
    /// button shows and BTCore.StartRun(true) runs; at 1.9 s back navigation is allowed. At 4.15 s
    /// the timer starts, touches unblock and the hit button fades in. Every wait is a LeanTween
    /// delayed call, which OnViewDisable cancels.
    /// </summary>
    public void Reset_EnterGame()
    {
        //Always show touch blocker.
        TouchBlockEnable(true);

        /////Step 1: Reset all state.
        //Bg color.
        BgImage.color = OGGameUtil.HexToColor("FFCB39");

        //ManB prepare for serving.
        BTCore.ManBImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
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

        //UI
        ModeText.color = OGGameUtil.HexToColor("161616FF");


        //Declaration data.
        PlayerScore = 0;
        ConcentrateTime = 0.0f;
        //Generate lesson list.        
        RivalModeModel.Init();
        RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore + 1);

        /////Step 2: Fade in some main element.
        //Table fade.
        LeanTween.alpha(BTCore.TableImage.rectTransform, 1.0f, 0.4f);

        //ManB show up.
        LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1.0f, 0.4f);
        //ManA show up.
        LeanTween.alpha(BTCore.ManAImage.rectTransform, 1.0f, 0.4f);
        //Name text.
        LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1.0f, 0.4f);
        LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1.0f, 0.4f);

        /////Step 3: Reset timing.
        //Man prepare for game Setting button show.
        LeanTween.delayedCall(0.8f, () =>
        {
            LeanTween.delayedCall(1.0f, () =>
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
                LeanTween.delayedCall(0.1f, () =>
                {
                    Singleton<GameMgr>.Instance.canBack = true;
                });
                BTCore.StartRun(true);

                LeanTween.delayedCall(2.35f, () =>
                {
                    StartCoroutine("ConcentrateTimeCount");
                    // The first-look image hops 30 units up and back in 0.05 s legs, then is
                    // hidden in favour of the regular opponent sprite.
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30, 0.05f).setLoopPingPong(1).setOnComplete(() =>
                    {
                        BTCore.ManBFirstLookImage.enabled = false;
                        BTCore.ManBImage.enabled = true;
                    });
                    TouchBlockEnable(false);
                    ShowHitBtn(1.0f);
                });
            });
        });
    }

    /// <summary>
    /// When UIScaleFactor is 1 or below, the hit button is scaled uniformly by it. Above 1 the
    /// button is instead widened to half the screen width, expressed in a reference space 2272
    /// units high, minus 57. For example, 1080 x 1920 gives 540 / (1920 / 2272) - 57 ≈ 582. The
    /// shadow gets the same width only in the widening case.
    /// </summary>
    public void Reset_ControlPanelToFitResolution()
    {
        if (Singleton<GameMgr>.Instance.UIScaleFactor <= 1.0f)
        {
            HitLeftBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        }            
        else
        {
            HitLeftBtnImage.rectTransform.sizeDelta = new Vector2((Screen.width / 2.0f) / (Screen.height / 2272.0f) - 57, HitLeftBtnImage.rectTransform.sizeDelta.y);
            HitLeftBtnShadowImage.rectTransform.sizeDelta = new Vector2((Screen.width / 2.0f) / (Screen.height / 2272.0f) - 57, HitLeftBtnShadowImage.rectTransform.sizeDelta.y);
        }            
    }

    /// <summary>
    /// Fades the hit button image and text to alpha, and the shadow to a fifth of it, over 0.5 s;
    /// alpha 1 gives a 0.2 shadow. In rival and tournament modes the sprite is set to
    /// HitBtnSprites[0], and otherwise it is left as it is. GoLeftPanel is enabled together with
    /// the button.
    /// </summary>
    public void ShowHitBtn(float alpha)
    {
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            HitLeftBtnImage.sprite = HitBtnSprites[0];
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            HitLeftBtnImage.sprite = HitBtnSprites[0];
        }            

        HitLeftBtnImage.enabled = true;        
        HitLeftBtnText.enabled = true;
        GoLeftPanel.enabled = true;

        LeanTween.alpha(HitLeftBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
    }

    /// <summary>
    /// Fades the image, shadow and text out over 0.5 s but leaves them enabled, unlike
    /// HideHitBtnImmidiatly.
    /// </summary>
    public void HideHitBtnManually()
    {
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0.0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0.0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0.0f, 0.5f).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// Disables the image and text at once and uses zero-length tweens to set the alphas to 0, so a
    /// later ShowHitBtn fades up from transparent. The shadow stays enabled at alpha 0.
    /// </summary>
    public void HideHitBtnImmidiatly()
    {
        HitLeftBtnImage.enabled = false;
        HitLeftBtnText.enabled = false;
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0.0f, 0.0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0.0f, 0.0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0.0f, 0.0f).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// Moves the button 30 units down over 0.05 s and hides the shadow while the button is held.
    /// </summary>
    public void LeftBtnDownAnim()
    {
        leantweenLeftBtnClickID = LeanTween.moveLocalY(HitLeftBtnImage.gameObject, HitLeftBtnImage.transform.localPosition.y - 30, 0.05f).id;
        HitLeftBtnShadowImage.enabled = false;
    }

    /// <summary>
    /// Cancels the press tween so it cannot complete after release, then snaps the button to (0,
    /// -742) and shows the shadow again.
    /// </summary>
    public void LeftBtnUpAnim()
    {
        LeanTween.cancel(leantweenLeftBtnClickID);
        HitLeftBtnShadowImage.enabled = true;
        HitLeftBtnImage.rectTransform.localPosition = new Vector3(0, -742, 0);
    }

    /// <summary>
    /// Entry point for pausing: it sets the flag read by the timer and LoseAnim, and shows or hides
    /// the pause page. On resume, PausePageShow is stopped first, so a half-played show cannot
    /// re-enable the pause buttons after the hide. The hit button and its shadow are deactivated
    /// while the game is paused.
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
        HitLeftBtnShadowImage.gameObject.SetActive(!pause);
    }

    /// <summary>
    /// Returns the first row whose [lowerbound, upperbound) contains the score, so 15.0 and 27.9
    /// are A and 28.0 is S. A score outside every row, such as a negative one or 100000 and above,
    /// falls back to the S row.
    /// </summary>
    public ScoreClassInterval GetScoreClass(float score)
    {
        foreach (var score_class in scoreClassIntervalList)
        {
            if (score >= score_class.lowerbound && score < score_class.upperbound)
                return score_class;
        }
        return scoreClassIntervalList.Find(x => x.className == "S");
    }
}
