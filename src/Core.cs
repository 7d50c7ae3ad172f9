/*
 * Runs a rally between ManA and ManB as frame-by-frame sprite animation on UI Images. Init indexes
 * the child BallTrail_From, BallTrail_To and BallTrail_Lose components by GameObject name, and
 * StartRun launches BallTrailAnim, which plays the serve and then loops through the From, To and
 * Lose states, stepping curSpriteIndex through BallTrailSequenceTmp. A swing from ManASwing runs
 * ManASwingAnim, which sets IsHitBack while the IsAbleToHitBack window is open; BallTrailAnim
 * polls that flag on every frame and changes state. ChangeTrailImage and ChangeSequence swap the
 * active trail Image and its frame data, and the delegate fields let other code react to each
 * transition. Most loops hold while IsGamePause is set, and ResetOnLeaveScene stops every
 * coroutine and restores the starting state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Core : MonoBehaviour
{
    /// <summary>
    /// Drives BallTrailAnim's loop. From is the trail ManA can return during the hit-back window,
    /// To is the trail after a return, and Lose and ManBLose are handled the same way: they play
    /// the lose trail and then end the loop.
    /// </summary>
    public enum SequenceStates { From, To, Lose, ManBLose }
    /// <summary>
    /// Written by ManASwingAnim when a swing does not return the ball. BallTrailAnim sets it back
    /// to None at the start of each run.
    /// </summary>
    public enum MissHitState { TooLate, TooEarly, WrongSide, None }
    /// <summary>
    /// Signatures for the callback fields further down. BallTrailAnim null-checks each field before
    /// calling it, so a transition with no subscriber simply moves on.
    /// </summary>
    public delegate void Set_FromBall_Event();
    public delegate void Set_ToBall_Event();
    public delegate void Lose_Event();
    public delegate void Win_Event();
    public delegate void Touch_ManA_Table_Event();
    public delegate void Touch_ManB_Table_Event();

    #region OuterObjVar
    public GameObject ManBGroup;
    public Image TableImage;

    public Image ManAImage;
    public Image ManAA3Image;

    public Image ManBImage;
    public Image ManBB3Image;
    public Image ManBFirstLookImage;

    public Image ReadyImage;
    public Image FightImage;

    public Image ManAWinLoseImage;
    public Image ManBWinLoseImage;
    public Image ManASurpriseImage;
    public Image ManBSurpriseImage;

    public Image HitOnTableNotificationImage;

    public Image TableEffectImage;
    public Text ManBNameTextLine1;
    public Text ManBNameTextLine2;
    public Text ReadyText;
    public Text FightText;
    public Text MissHitInfoText;
    public Text TapToRestartText;

    /// <summary>
    /// These fields hold the active sequences and the active trail Image. BallTrailAnim,
    /// ChangeTrailImage and ChangeSequence reassign them at runtime, so values set in the inspector
    /// are replaced once a round starts. BallTrailImageTmp can be null before the first assignment,
    /// which is why BallTrailAnim checks it before blanking it.
    /// </summary>
    [Header("Tmp")]
    public Sprite[] ManASwingSequenceTmp;
    public Sprite[] ManAA3SwingSequenceTmp;
    public Sprite[] ManBSwingSequenceTmp;
    public Sprite[] ManBB3SwingSequenceTmp;
    public Sprite[] BallTrailSequenceTmp;
    public Image BallTrailImageTmp;
    #endregion

    #region NormalMode
    [Header("Normal Mode")]
    public Sprite NothingSprite;
    public Sprite NormalWinSprite;
    public Sprite NormalLoseSprite;
    public Sprite NormalTableSprite;
    /// <summary>
    /// Drawn on TossBallTrailImage every 0.04 s during the serve, after ManBTossBallAnim has been
    /// started.
    /// </summary>
    public Sprite[] TossBallTrialSequence;
    public Sprite[] ManBTossBallSequence;
    public Sprite[] NormalSwingSequence;
    public Sprite[] NormalA3SwingSequence;
    public Sprite[] NormalB3SwingSequence;

    public Image TossBallTrailImage;
    #endregion

    #region BlackMode
    [Header("Black Mode")]
    public Sprite[] BlackSwingSequence;
    public Sprite[] BlackA3SwingSequence;
    public Sprite[] BlackB3SwingSequence;
    public Sprite BlackTableSprite;
    public Sprite BlackManWinSprite;
    public Sprite BlackManLoseSprite;
    #endregion

    #region TableEffect
    [Header("Table Effect")]
    public Sprite[] TableEffectSpriteSequence;
    #endregion

    #region Flag
    public bool IsBallFromLeft = true;

    public bool IsFromSequence = true;
    /// <summary>
    /// Open from the active trail's hit-back start frame until the window closes or a successful
    /// swing from ManASwingAnim uses it up.
    /// </summary>
    public bool IsAbleToHitBack = false;
    /// <summary>
    /// Set by ManASwingAnim and read by BallTrailAnim on each frame. BallTrailAnim clears it when
    /// it switches to the To state, so each return is counted once.
    /// </summary>
    public bool IsHitBack = false;
    /// <summary>
    /// True for the whole run of ManASwingAnim, whichever branch it takes.
    /// </summary>
    public bool IsInSwingColddown = false;
    /// <summary>
    /// When set, ManBMove uses ManBSwingHard instead of ManBSwing, except at B3. In the To state it
    /// also fires B's table touch at the fourth-from-last frame instead of the last frame.
    /// </summary>
    public bool IsSwingHard = false;
    /// <summary>
    /// Cleared at the start of every BallTrailAnim run. While it is true, B's swings play only the
    /// first six frames at 0.045 s, so those swing sequences need at least six sprites.
    /// </summary>
    public bool IsManBLoseAtThisRound = false;
    public bool IsGamePause = false;
    public bool WillReadyFightShow = false;
    #endregion

    #region SequenceVar
    public SequenceStates SequenceState = SequenceStates.From;
    /// <summary>
    /// Shared frame cursor. BallTrailAnim advances it. ManASwingAnim reads it to decide TooEarly
    /// and to rescale the remaining From frames after an A3 hit.
    /// </summary>
    private int curSpriteIndex = 0;
    /// <summary>
    /// A swing counts only when ManACurPos equals ManAHitPos; otherwise MissHitInfo becomes
    /// WrongSide. ManAHitPos also forms the lose trail key, for example "Lose-B1-A1 Image".
    /// </summary>
    public string ManAHitPos = "A1";
    public string ManACurPos = "A1";
    /// <summary>
    /// ManBMove compares these two. When they differ, B is tweened to the ManBNextPos spot before
    /// swinging; when they match, B swings where it stands.
    /// </summary>
    public string ManBCurPos = "B1";
    public string ManBNextPos = "B1";
    #endregion

    #region Info
    public MissHitState MissHitInfo = MissHitState.None;
    public int curSpriteIndex_Getter { get { return curSpriteIndex; } }
    #endregion

    /// <summary>
    /// Guards the one-time indexing and the ResolutionAdjust call. ResolutionAdjust multiplies
    /// positions in place, so a second run would scale them again.
    /// </summary>
    private bool IsInit = false;
    /// <summary>
    /// Keys are GameObject names, for example "FirstBallTrail Image". When two trails share a name,
    /// the first one GetComponentsInChildren returns is kept and the others cannot be reached.
    /// </summary>
    private Dictionary<string, BallTrail_From> FromBallDict = new Dictionary<string, BallTrail_From>();
    private Dictionary<string, BallTrail_To> ToBallDict = new Dictionary<string, BallTrail_To>();
    private Dictionary<string, BallTrail_Lose> LoseBallDict = new Dictionary<string, BallTrail_Lose>();
    public Set_FromBall_Event Set_FromBall_Delegate;
    public Set_ToBall_Event Set_ToBall_Delegate;
    public Lose_Event Lose_Delegate;
    public Win_Event Win_Delegate;
    public Touch_ManA_Table_Event Touch_ManA_Table_Delegate;
    public Touch_ManB_Table_Event Touch_ManB_Table_Delegate;

    /// <summary>
    /// Frame indices copied from the active From trail by ChangeSequence. BallTrailAnim compares
    /// curSpriteIndex against them on every From frame.
    /// </summary>
    public int hitBackStartFrame = 0;
    public int hitBackEndFrame = 0;
    public int changeToLoseSequenceFrame = 0;
    public int touchManATableFrame = 0;
    public int touchManBTableFrame = 0;

    /// <summary>
    /// Each yield instruction is cached and reused for every frame. The Set...FrameInterval methods
    /// and ManASwingAnim replace them with new instances to change the speed.
    /// </summary>
    private WaitForSeconds BallTrailFrameInterval = new WaitForSeconds(0.023f);
    private WaitForSeconds ManBSwingAnimDelay = new WaitForSeconds(0.04f);
    private WaitForSeconds LoseBallTrailAnimDelay = new WaitForSeconds(0.03f);
    private WaitForSeconds ToBallTrailAnimDelay = new WaitForSeconds(0.023f);
    private WaitForSeconds FromBallTrailAnimDelay = new WaitForSeconds(0.023f);
    private WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();

    /// <summary>
    /// Plain copies of the To and From intervals. ManBSwingHard and ManBB3Swing compute their own
    /// timings from ToBallFrameInterval.
    /// </summary>
    private float ToBallFrameInterval = 0.023f;
    private float FromBallFrameInterval = 0.023f;

    /// <summary>
    /// Each entry maps a From position to the positions reached toward the left and the right. In
    /// this table A1 and A2 both lead to B1, and B1 leads to A1 or A2.
    /// </summary>
    public List<ManStandingInfo> ManStandingInfoList_Normal = new List<ManStandingInfo>()
    {
        new ManStandingInfo
        {
            From = "A1", ToLeft = "B1", ToRight = "B1"
        },
        new ManStandingInfo
        {
            From = "A2", ToLeft = "B1", ToRight = "B1"
        },
        new ManStandingInfo
        {
            From = "B1", ToLeft = "A1", ToRight = "A2"
        }
    };

     /// <summary>
     /// A larger table that adds the A3, B2 and B3 positions. For example, A2 leads to B3 on the
     /// left and B1 on the right, and B2 leads to A1 or A3.
     /// </summary>
     public List<ManStandingInfo> ManStandingInfoList_Galaxy = new List<ManStandingInfo>()
    {
        new ManStandingInfo
        {
            From = "A1", ToLeft = "B2", ToRight = "B1"
        },
        new ManStandingInfo
        {
            From = "A2", ToLeft = "B3", ToRight = "B1"
        },
        new ManStandingInfo
        {
            From = "A3", ToLeft = "B3", ToRight = "B1"
        },
        new ManStandingInfo
        {
            From = "B1", ToLeft = "A1", ToRight = "A2"
        },
        new ManStandingInfo
        {
            From = "B2", ToLeft = "A1", ToRight = "A3"
        },
        new ManStandingInfo
        {
            From = "B3", ToLeft = "A1", ToRight = "A3"
        }
    };

    #region General
    /// <summary>
    /// Indexes the trail components under this object, once only. GetComponentsInChildren without
    /// arguments skips inactive objects, so any trail that must be found by name has to be active
    /// when Init runs. The reset of ManASwingSequenceTmp at the end runs on every call.
    /// </summary>
    public void Init()
    {
        if (!IsInit)
        {
            BallTrail_From[] ballTrail_FromGroup = gameObject.transform.GetComponentsInChildren<BallTrail_From>();
            BallTrail_To[] ballTrail_ToGroup = gameObject.transform.GetComponentsInChildren<BallTrail_To>();
            BallTrail_Lose[] ballTrail_LoseGroup = gameObject.transform.GetComponentsInChildren<BallTrail_Lose>();
            for (int i = 0; i < ballTrail_FromGroup.Length; i++)
            {
                if (!FromBallDict.ContainsKey(ballTrail_FromGroup[i].gameObject.name))
                {
                    FromBallDict.Add(ballTrail_FromGroup[i].gameObject.name, ballTrail_FromGroup[i]);
                }
            }
            for (int i = 0; i < ballTrail_ToGroup.Length; i++)
            {
                if (!ToBallDict.ContainsKey(ballTrail_ToGroup[i].gameObject.name))
                {
                    ToBallDict.Add(ballTrail_ToGroup[i].gameObject.name, ballTrail_ToGroup[i]);
                }
            }
            for (int i = 0; i < ballTrail_LoseGroup.Length; i++)
            {
                if (!LoseBallDict.ContainsKey(ballTrail_LoseGroup[i].gameObject.name))
                {
                    LoseBallDict.Add(ballTrail_LoseGroup[i].gameObject.name, ballTrail_LoseGroup[i]);
                }
            }
            IsInit = true;
            ResolutionAdjust();
        }
        ManASwingSequenceTmp = NormalSwingSequence;
    }

    #region Coroutines
    /// <summary>
    /// Plays B's toss frames every 0.05 s. The pause check comes after each sprite is set, so a
    /// pause freezes B on the current frame.
    /// </summary>
    public IEnumerator ManBTossBallAnim()
    {
        for (int i = 0; i < ManBTossBallSequence.Length; i++)
        {
            ManBImage.sprite = ManBTossBallSequence[i];
            while (IsGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// One whole round. It resets the per-round state and optionally plays the READY/FIGHT intro.
    /// It then plays the serve loop with a fixed 0.028 s step, followed by an endless state loop
    /// that draws one frame of BallTrailSequenceTmp per pass. The round ends only when the Lose or
    /// ManBLose state reaches the last index, or when the coroutine is stopped.
    /// </summary>
    IEnumerator BallTrailAnim()
    {
        IsManBLoseAtThisRound = false;
        ManASwingSequenceTmp = NormalSwingSequence;
        ManAA3SwingSequenceTmp = NormalA3SwingSequence;
        ManBSwingSequenceTmp = NormalSwingSequence;
        ManBB3SwingSequenceTmp = NormalB3SwingSequence;
        if (BallTrailImageTmp != null)
        {
            BallTrailImageTmp.sprite = NothingSprite;
        }
        curSpriteIndex = 0;
        MissHitInfo = MissHitState.None;

        // The tween chain puts FIGHT fully in place at 0.6 + 0.4 + 0.1 + 0.7 + 0.3 = 2.1 s, and
        // the coroutine waits exactly 2.1 s. The cleanup in the innermost callback runs 0.3 s
        // later, while the serve's 0.5 s wait is already under way.
        if (WillReadyFightShow)
        {
            ReadyImage.gameObject.SetActive(true);
            FightImage.gameObject.SetActive(true);
            LeanTween.delayedCall(0.6f, () =>
            {
                LeanTween.textAlpha(ManBNameTextLine1.rectTransform, 0f, 0.25f);
                LeanTween.textAlpha(ManBNameTextLine2.rectTransform, 0f, 0.25f);
            });
            LeanTween.delayedCall(0.6f, () =>
            {
                LeanTween.delayedCall(0.1f, () =>
                {
                    LeanTween.alpha(ReadyImage.rectTransform, 1f, 0.6f).setEase(LeanTweenType.easeOutSine);
                    ReadyText.text = "READY";
                    LeanTween.textAlpha(ReadyText.rectTransform, 1f, 0.6f).setEase(LeanTweenType.easeOutSine);
                });
                LeanTween.moveLocalX(ReadyImage.gameObject, 0f, 0.4f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
                {
                    LeanTween.delayedCall(0.1f, () =>
                    {
                        LeanTween.moveLocalX(ReadyImage.gameObject, -100f, 0.3f).setOnComplete(() =>
                        {
                            LeanTween.moveLocalX(ReadyImage.gameObject, -2000f, 0.8f).setEase(LeanTweenType.easeOutSine);
                            LeanTween.alpha(ReadyImage.rectTransform, 0f, 0.1f);
                            LeanTween.textAlpha(ReadyText.rectTransform, 0f, 0.1f);
                        });
                        LeanTween.delayedCall(0.7f, () =>
                        {
                            LeanTween.alpha(FightImage.rectTransform, 1f, 0.3f).setEase(LeanTweenType.easeOutSine);
                            LeanTween.textAlpha(FightText.rectTransform, 1f, 0.3f).setEase(LeanTweenType.easeOutSine);
                            LeanTween.moveLocalX(FightImage.gameObject, 0f, 0.3f).setEase(LeanTweenType.easeOutQuint).setOnComplete(() =>
                            {
                                LeanTween.delayedCall(0.3f, () =>
                                {
                                    // Sets the colors and positions back to their starting values
                                    // and hides both banners, so the next intro begins from the
                                    // same hidden state.
                                    FightImage.color = OGGameUtil.HexToColor("FFFFFF00");
                                    FightText.color = OGGameUtil.HexToColor("16161600");
                                    ReadyImage.transform.localPosition = new Vector3(384f, 735f, 0f);
                                    FightImage.transform.localPosition = new Vector3(384f, 735f, 0f);
                                    ReadyImage.gameObject.SetActive(false);
                                    FightImage.gameObject.SetActive(false);
                                });
                            });
                        });
                    });
                });
            });
            yield return new WaitForSeconds(2.1f);
        }

        // Serve timing: wait 0.5 s, start B's toss animation alongside, wait 0.2 s more, then draw
        // the toss trail. The toss trail loop does not check IsGamePause.
        yield return new WaitForSeconds(0.5f);
        while (IsGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        StartCoroutine("ManBTossBallAnim");
        while (IsGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        yield return new WaitForSeconds(0.2f);
        // The toss Image becomes the active trail, so the next ChangeTrailImage call blanks and
        // hides it.
        BallTrailImageTmp = TossBallTrailImage;
        BallTrailImageTmp.color = Color.black;
        BallTrailSequenceTmp = TossBallTrialSequence;
        BallTrailImageTmp.enabled = true;
        for (int i = 0; i < BallTrailSequenceTmp.Length; i++)
        {
            BallTrailImageTmp.sprite = BallTrailSequenceTmp[i];
            yield return new WaitForSeconds(0.04f);
        }

        while (IsGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        // ChangeTrailImage must run before ChangeSequence. It hides the toss Image and makes the
        // first trail's Image active. ChangeSequence then loads that trail's frames and hit-back
        // window into the fields the loop below reads.
        StartCoroutine("ManBSwing");
        ChangeTrailImage("FirstBallTrail Image");
        ChangeSequence("FirstBallTrail Image");

        while (IsGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        // The serve frames run with their own fixed 0.028 s step, not FromBallTrailAnimDelay. Both
        // exits set curSpriteIndex to 0 and break, so the state loop starts its trail at frame 0.
        for (int i = 0; i < BallTrailSequenceTmp.Length; i++)
        {
            BallTrailImageTmp.sprite = BallTrailSequenceTmp[i];
            // Opening the window also starts the table flash at the position ChangeTrailImage set
            // for this From trail.
            if (i == hitBackStartFrame)
            {
                IsAbleToHitBack = true;
                StartCoroutine("TouchTableEffectAnim");
            }
            // Two frames before the window closes, the display moves to the lose trail's Image.
            // The serve frames keep being drawn on that Image until the window ends or a return
            // happens.
            if (i == hitBackEndFrame - 2)
            {
                ChangeTrailImage("Lose-B1-A1 Image");
            }
            if (i == hitBackEndFrame)
            {
                // Reaching the window end without a return switches to the black sequences, loads
                // the lose trail and calls Lose_Delegate.
                IsAbleToHitBack = false;
                if (!IsHitBack)
                {
                    SequenceState = SequenceStates.Lose;
                    ManAA3SwingSequenceTmp = BlackA3SwingSequence;
                    ManASwingSequenceTmp = BlackSwingSequence;
                    ManBSwingSequenceTmp = BlackB3SwingSequence;
                    ManBSwingSequenceTmp = BlackSwingSequence;
                    ChangeSequence("Lose-B1-A1 Image");
                    if (Lose_Delegate != null)
                    {
                        Lose_Delegate();
                    }
                    curSpriteIndex = 0;
                    // Leaves the serve loop. The while loop below plays the lose trail from frame 0.
                    break;
                }

            }
            // Checked on every serve frame after the window checks, so a return registered on the
            // window's last frame is still counted.
            if (IsHitBack)
            {
                SequenceState = SequenceStates.To;
                IsHitBack = false;
                if (Set_ToBall_Delegate != null)
                {
                    Set_ToBall_Delegate();
                }
                curSpriteIndex = 0;
                break;
            }
            while (IsGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }
            yield return new WaitForSeconds(0.028f);
        }
        // Each pass draws frame curSpriteIndex and increments it at the bottom. Every branch that
        // resets the index to 0 uses continue, which skips that increment, so the next trail
        // starts at frame 0 and not at 1.
        while (true)
        {
            if (SequenceState == SequenceStates.From)
            {
                BallTrailImageTmp.sprite = BallTrailSequenceTmp[curSpriteIndex];

                // In the From state the window opens here. It closes only at the trail's last
                // frame or through a successful swing in ManASwingAnim.
                if (curSpriteIndex == hitBackStartFrame)
                {
                    IsAbleToHitBack = true;
                    StartCoroutine("TouchTableEffectAnim");
                }
                //hit back
                if (IsHitBack)
                {
                    SequenceState = SequenceStates.To;
                    IsHitBack = false;
                    if (Set_ToBall_Delegate != null)
                    {
                        Set_ToBall_Delegate();
                    }
                    curSpriteIndex = 0;
                    yield return FromBallTrailAnimDelay;
                    continue;
                }
                // The display moves to the lose trail's Image for the current B and A positions
                // while the From frames go on. A missed ball then continues on the same Image that
                // the lose sequence will use.
                if (curSpriteIndex == changeToLoseSequenceFrame)
                {
                    //change to lose trail
                    ChangeTrailImage("Lose-" + ManBCurPos + "-" + ManAHitPos + " Image");
                }
                // The last From frame is the final check for a return. Both outcomes continue
                // before the table-touch check below, so a touch frame equal to the last index
                // never plays its sound.
                if (curSpriteIndex == BallTrailSequenceTmp.Length - 1)
                {
                    //check is hit back
                    IsAbleToHitBack = false;
                    if (IsHitBack)
                    {
                        SequenceState = SequenceStates.To;
                        MissHitInfo = MissHitState.None;
                        IsHitBack = false;
                        if (Set_ToBall_Delegate != null)
                        {
                            Set_ToBall_Delegate();
                        }
                        curSpriteIndex = 0;
                        yield return FromBallTrailAnimDelay;
                        continue;
                    }
                    // A miss switches to the black swing sequences and loads the lose trail named
                    // from the same positions used at changeToLoseSequenceFrame.
                    SequenceState = SequenceStates.Lose;

                    ManAA3SwingSequenceTmp = BlackA3SwingSequence;
                    ManASwingSequenceTmp = BlackSwingSequence;
                    ManBSwingSequenceTmp = BlackB3SwingSequence;
                    ManBSwingSequenceTmp = BlackSwingSequence;

                    ChangeSequence("Lose-" + ManBCurPos + "-" + ManAHitPos + " Image");
                    if (Lose_Delegate != null)
                    {
                        Lose_Delegate();
                    }
                    curSpriteIndex = 0;
                    yield return FromBallTrailAnimDelay;
                    continue;
                }
                // The ManA-side table touch calls its delegate and plays the table sound through
                // GameMgr.
                if (curSpriteIndex == touchManATableFrame)
                {
                    if (Touch_ManA_Table_Delegate != null)
                    {
                        Touch_ManA_Table_Delegate();
                    }
                    Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.TouchTable);
                }
                yield return FromBallTrailAnimDelay;
            }
            else if (SequenceState == SequenceStates.To)
            {
                // B's table touch and swing are timed by distance from the end of the To trail.
                // With a 30-frame trail they fire at index 15 for B3, at 26 for a hard swing and
                // at 29 otherwise.
                BallTrailImageTmp.sprite = BallTrailSequenceTmp[curSpriteIndex];

                if (ManBNextPos == "B3")
                {
                    if (curSpriteIndex == BallTrailSequenceTmp.Length - 15)
                    {
                        if (Touch_ManB_Table_Delegate != null)
                        {
                            Touch_ManB_Table_Delegate();
                        }
                        ManBMove();
                    }
                }
                else
                {
                    if (!IsSwingHard && curSpriteIndex == BallTrailSequenceTmp.Length - 1)
                    {
                        if (Touch_ManB_Table_Delegate != null)
                        {
                            Touch_ManB_Table_Delegate();
                        }
                        ManBMove();
                    }
                    else if (IsSwingHard && curSpriteIndex == BallTrailSequenceTmp.Length - 4)
                    {
                        if (Touch_ManB_Table_Delegate != null)
                        {
                            Touch_ManB_Table_Delegate();
                        }
                        ManBMove();
                    }
                }
                // At the last To frame, Set_FromBall_Delegate runs after any ManBMove on that same
                // frame. The index is then reset for the next From trail.
                if (curSpriteIndex == BallTrailSequenceTmp.Length - 1)
                {
                    if (Set_FromBall_Delegate != null)
                    {
                        Set_FromBall_Delegate();
                    }
                    curSpriteIndex = 0;
                    yield return ToBallTrailAnimDelay;
                    continue;
                }

                yield return ToBallTrailAnimDelay;
            }
            else if (SequenceState == SequenceStates.Lose || SequenceState == SequenceStates.ManBLose)
            {
                if (curSpriteIndex == BallTrailSequenceTmp.Length - 1)
                {
                    break;
                }
                BallTrailImageTmp.sprite = BallTrailSequenceTmp[curSpriteIndex];
                yield return LoseBallTrailAnimDelay;
            }
            // A pause holds between frames, so the index does not advance while IsGamePause is
            // true.
            while (IsGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }
            curSpriteIndex++;
        }
    }

    /// <summary>
    /// Starts B's swing for ManBNextPos. When B has to change spot, the swing starts only after a
    /// 0.05 s easeOutBack tween to that spot's base position multiplied by UIScaleFactor. At B3 the
    /// B3 swing is always used, whatever IsSwingHard says. Any other value of ManBNextPos starts
    /// nothing.
    /// </summary>
    public void ManBMove()
    {
        if (ManBCurPos != ManBNextPos)
        {
            switch (ManBNextPos)
            {
                case "B1":
                    LeanTween.moveLocal(ManBImage.gameObject, new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        if (IsSwingHard)
                        {
                            StartCoroutine("ManBSwingHard");
                        }
                        else
                        {
                            StartCoroutine("ManBSwing");
                        }
                    });
                    break;
                case "B2":
                    LeanTween.moveLocal(ManBImage.gameObject, new Vector3(195f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        if (IsSwingHard)
                        {
                            StartCoroutine("ManBSwingHard");
                        }
                        else
                        {
                            StartCoroutine("ManBSwing");
                        }
                    });
                    break;
                case "B3":
                    LeanTween.moveLocal(ManBImage.gameObject, new Vector3(195f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        StartCoroutine("ManBB3Swing");
                    });
                    break;
            }
        }
        else
        {
            switch (ManBNextPos)
            {
                case "B1":
                    if (IsSwingHard)
                    {
                        StartCoroutine("ManBSwingHard");
                    }
                    else
                    {
                        StartCoroutine("ManBSwing");
                    }
                    break;
                case "B2":
                    if (IsSwingHard)
                    {
                        StartCoroutine("ManBSwingHard");
                    }
                    else
                    {
                        StartCoroutine("ManBSwing");
                    }
                    break;
                case "B3":
                    StartCoroutine("ManBB3Swing");
                    break;
            }
        }
    }

    /// <summary>
    /// Plays B's normal swing on ManBImage and hides the B3 Image. A full swing ends back on frame
    /// 0. A swing in a losing round plays only frames 0 to 5 at 0.045 s and stays on frame 5.
    /// Either way the cached delay goes back to 0.04 s at the end.
    /// </summary>
    public IEnumerator ManBSwing()
    {
        ManBImage.enabled = true;
        ManBB3Image.enabled = false;
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongEnemy);
        if (!IsManBLoseAtThisRound)
        {
            ManBSwingAnimDelay = new WaitForSeconds(0.04f);
            for (int i = 0; i < ManBSwingSequenceTmp.Length; i++)
            {
                ManBImage.sprite = ManBSwingSequenceTmp[i];
                while (IsGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return ManBSwingAnimDelay;
            }
            ManBImage.sprite = ManBSwingSequenceTmp[0];
        }
        else
        {
            ManBSwingAnimDelay = new WaitForSeconds(0.045f);
            for (int i = 0; i < 6; i++)
            {
                ManBImage.sprite = ManBSwingSequenceTmp[i];
                while (IsGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return ManBSwingAnimDelay;
            }
        }
        ManBSwingAnimDelay = new WaitForSeconds(0.04f);
    }

    /// <summary>
    /// The hard swing lunges B by (200, -70) over 1.5 To intervals, holds for 4 intervals, then
    /// tweens back to the saved spot and plays the frames. With an interval of 0.023 s, the lunge
    /// takes 0.0345 s and the hold 0.092 s.
    /// </summary>
    public IEnumerator ManBSwingHard()
    {
        ManBImage.enabled = true;
        ManBB3Image.enabled = false;
        // The position is saved before the lunge, so the return tween goes back to the spot B held
        // when the swing began.
        Vector3 manBPosTmp = ManBImage.gameObject.transform.localPosition;
        LeanTween.moveLocal(ManBImage.gameObject, manBPosTmp + new Vector3(200f, -70f, 0f), ToBallFrameInterval * 1.5f).setEase(LeanTweenType.easeOutBack);

        if (!IsManBLoseAtThisRound)
        {
            ManBSwingAnimDelay = new WaitForSeconds(ToBallFrameInterval);
            yield return new WaitForSeconds(ToBallFrameInterval * 4);
            LeanTween.rotateZ(ManBImage.gameObject, 0f, ToBallFrameInterval).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocal(ManBImage.gameObject, manBPosTmp, ToBallFrameInterval).setEase(LeanTweenType.easeOutBack);
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
            for (int i = 0; i < ManBSwingSequenceTmp.Length; i++)
            {
                ManBImage.sprite = ManBSwingSequenceTmp[i];
                while (IsGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return ManBSwingAnimDelay;
            }
            ManBImage.sprite = ManBSwingSequenceTmp[0];
        }
        else
        {
            ManBSwingAnimDelay = new WaitForSeconds(0.045f);
            yield return new WaitForSeconds(ToBallFrameInterval * 4);
            LeanTween.rotateZ(ManBImage.gameObject, 0f, ToBallFrameInterval).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocal(ManBImage.gameObject, manBPosTmp, ToBallFrameInterval).setEase(LeanTweenType.easeOutBack);
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
            for (int i = 0; i < 6; i++)
            {
                ManBImage.sprite = ManBSwingSequenceTmp[i];
                while (IsGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return ManBSwingAnimDelay;
            }
        }
        ManBSwingAnimDelay = new WaitForSeconds(0.04f);
    }

    /// <summary>
    /// Plays B's B3 swing on the separate B3 Image, with each frame lasting 15/16 of the To
    /// interval. At 0.023 s that is about 0.0216 s. Frame 7 plays the hit sound and holds for three
    /// steps instead of one, so n frames take (n + 2) steps. It ends on the normal Images, showing
    /// frame 0 of the Normal sequences.
    /// </summary>
    public IEnumerator ManBB3Swing()
    {
        ManBImage.enabled = false;
        ManBB3Image.enabled = true;
        float delay = 15f * ToBallFrameInterval / 16f;
        for (int i = 0; i < ManBB3SwingSequenceTmp.Length; i++)
        {
            ManBB3Image.sprite = ManBB3SwingSequenceTmp[i];
            while (IsGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }
            if (i == 7)
            {
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
                yield return new WaitForSeconds(delay * 2);
            }
            yield return new WaitForSeconds(delay);
        }
        ManBImage.enabled = true;
        ManBB3Image.enabled = false;
        ManBB3Image.sprite = NormalB3SwingSequence[0];
        ManBImage.sprite = NormalSwingSequence[0];
    }

    /// <summary>
    /// Handles one ManA swing. From A3 the swing is drawn on the A3 Image. A hit there sets
    /// IsHitBack only at frame 6 and retimes the rest of the From trail. From any other spot, a hit
    /// sets IsHitBack at once and the regular swing frames play. A miss records WrongSide, TooLate
    /// or TooEarly, tested in that order, and MissHitInfo stays unchanged when none of them
    /// applies.
    /// </summary>
    IEnumerator ManASwingAnim()
    {
        if (ManACurPos == "A3")
        {
            IsInSwingColddown = true;
            if (IsAbleToHitBack && ManACurPos == ManAHitPos)
            {
                IsAbleToHitBack = false;
                MissHitInfo = MissHitState.None;

                ManAImage.enabled = false;
                ManAA3Image.enabled = true;
                // This speeds up or slows the rest of the From trail so the remaining window
                // frames last about 0.207 s in total. Example: window end 20 at index 11 gives
                // 0.207 / 9 = 0.023 s. On the window's last frame it counts as one remaining frame.
                float delay = 0.207f / (hitBackEndFrame == curSpriteIndex ? 1 : hitBackEndFrame - curSpriteIndex);
                // The new delay stays in use for later From frames until SetFromBallFrameInterval
                // replaces it.
                FromBallTrailAnimDelay = new WaitForSeconds(delay);
                for (int i = 0; i < ManAA3SwingSequenceTmp.Length; i++)
                {
                    // The return registers about six frames into the A3 animation, roughly 0.138 s
                    // at 0.023 s per frame, plus any pause.
                    if (i == 6)
                    {
                        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
                        IsHitBack = true;
                    }
                    ManAA3Image.sprite = ManAA3SwingSequenceTmp[i];
                    while (IsGamePause)
                    {
                        yield return WaitForEndOfFrameDelay;
                    }
                    yield return new WaitForSeconds(0.023f);
                }
                // IsHitBack stays set for the remaining A3 frames plus one wait. BallTrailAnim has
                // that long to read it and switch to To.
                IsHitBack = false;
                yield return new WaitForSeconds(0.023f);

                ManAImage.enabled = true;
                ManAA3Image.enabled = false;
                ManAImage.sprite = ManASwingSequenceTmp[0];
            }
            else
            {
                if (ManACurPos != ManAHitPos)
                {
                    MissHitInfo = MissHitState.WrongSide;
                }
                else if (SequenceState > SequenceStates.Lose)
                {
                    MissHitInfo = MissHitState.TooLate;
                }
                else if (curSpriteIndex < hitBackStartFrame)
                {
                    MissHitInfo = MissHitState.TooEarly;
                }
                ManAImage.enabled = false;
                ManAA3Image.enabled = true;
                for (int i = 0; i < ManAA3SwingSequenceTmp.Length; i++)
                {
                    ManAA3Image.sprite = ManAA3SwingSequenceTmp[i];
                    while (IsGamePause)
                    {
                        yield return WaitForEndOfFrameDelay;
                    }
                    yield return new WaitForSeconds(0.023f);
                }
                IsHitBack = false;
                yield return new WaitForSeconds(0.023f);
                ManAImage.enabled = true;
                ManAA3Image.enabled = false;
                ManAImage.sprite = ManASwingSequenceTmp[0];
            }
            IsInSwingColddown = false;
        }
        else
        {
            IsInSwingColddown = true;
            // From A1 or A2 the return registers before any frame is drawn. BallTrailAnim sees it
            // on its next frame.
            if (IsAbleToHitBack && ManACurPos == ManAHitPos)
            {
                IsHitBack = true;
                IsAbleToHitBack = false;
                MissHitInfo = MissHitState.None;
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
            }
            else
            {
                if (ManACurPos != ManAHitPos)
                {
                    MissHitInfo = MissHitState.WrongSide;
                }
                else if (SequenceState == SequenceStates.Lose)
                {
                    MissHitInfo = MissHitState.TooLate;
                }
                else if (curSpriteIndex < hitBackStartFrame)
                {
                    MissHitInfo = MissHitState.TooEarly;
                }
            }
            // The swing frames play whether or not the swing hit, and the Image comes back to
            // frame 0 afterwards.
            ManAImage.enabled = true;
            ManAA3Image.enabled = false;
            for (int i = 0; i < ManASwingSequenceTmp.Length; i++)
            {
                ManAImage.sprite = ManASwingSequenceTmp[i];
                while (IsGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return new WaitForSeconds(0.023f);
            }
            ManAImage.sprite = ManASwingSequenceTmp[0];
            IsInSwingColddown = false;
        }
    }

    /// <summary>
    /// Plays the table flash every 0.018 s. It does not wait on IsGamePause and leaves the last
    /// effect sprite shown.
    /// </summary>
    IEnumerator TouchTableEffectAnim()
    {
        for (int cnt = 0; cnt < TableEffectSpriteSequence.Length; cnt++)
        {
            TableEffectImage.sprite = TableEffectSpriteSequence[cnt];
            yield return new WaitForSeconds(0.018f);
        }
    }
    #endregion

    /// <summary>
    /// Started by name, so StopAllCoroutines in ResetOnLeaveScene also ends it.
    /// </summary>
    public void ManASwing()
    {
        StartCoroutine("ManASwingAnim");
    }

    public void StartRun(bool willReadyFightShow)
    {
        WillReadyFightShow = willReadyFightShow;
        StartCoroutine("BallTrailAnim");
    }

    /// <summary>
    /// Stops only the named BallTrailAnim. Swing and toss coroutines that are already running keep
    /// going.
    /// </summary>
    public void StopRun()
    {
        StopCoroutine("BallTrailAnim");
    }

    /// <summary>
    /// Hides and blanks the current trail Image first, then activates the Image for trailName,
    /// looked up in the From, To and Lose tables in that order. An unknown name leaves the old
    /// Image hidden and still active. For a From trail the table flash moves to TouchEffectPos
    /// minus 102 scaled units; at a scale of 1.5 that is 153 units down. BallTrailImageTmp must not
    /// be null when this is called.
    /// </summary>
    public void ChangeTrailImage(string trailName)
    {
        BallTrailImageTmp.sprite = NothingSprite;
        BallTrailImageTmp.enabled = false;
        if (FromBallDict.ContainsKey(trailName))
        {
            BallTrailImageTmp = FromBallDict[trailName].TrailImage;
            BallTrailImageTmp.color = Color.black;
            BallTrailImageTmp.enabled = true;
            TableEffectImage.rectTransform.localPosition = FromBallDict[trailName].TouchEffectPos - (new Vector3(0f, 102f, 0f) * Singleton<GameMgr>.Instance.UIScaleFactor);
        }
        else if (ToBallDict.ContainsKey(trailName))
        {
            BallTrailImageTmp = ToBallDict[trailName].TrailImage;
            BallTrailImageTmp.color = Color.black;
            BallTrailImageTmp.enabled = true;
        }
        else if (LoseBallDict.ContainsKey(trailName))
        {
            BallTrailImageTmp = LoseBallDict[trailName].TrailImage;
            BallTrailImageTmp.color = Color.black;
            BallTrailImageTmp.enabled = true;
        }
    }

    /// <summary>
    /// Loads the frame data for trailName, using the same lookup order as ChangeTrailImage; an
    /// unknown name changes nothing. Only From trails set the hit-back window, lose-switch frame
    /// and ManA touch frame. Only Lose trails change the lose frame interval.
    /// </summary>
    public void ChangeSequence(string trailName)
    {
        if (FromBallDict.ContainsKey(trailName))
        {
            hitBackStartFrame = FromBallDict[trailName].HitBackStartFrame;
            hitBackEndFrame = FromBallDict[trailName].HitBackEndFrame;
            changeToLoseSequenceFrame = FromBallDict[trailName].ChangeToLoseTrailFrame;

            touchManATableFrame = FromBallDict[trailName].TouchTableFrame;

            BallTrailSequenceTmp = FromBallDict[trailName].SpriteSequence;
        }
        else if (ToBallDict.ContainsKey(trailName))
        {
            BallTrailSequenceTmp = ToBallDict[trailName].SpriteSequence;
            touchManBTableFrame = ToBallDict[trailName].TouchTableFrame;
        }
        else if (LoseBallDict.ContainsKey(trailName))
        {
            BallTrailSequenceTmp = LoseBallDict[trailName].SpriteSequence;
            SetLoseBallFrameInterval(LoseBallDict[trailName].FrameInterval);
        }
    }

    /// <summary>
    /// Also replaces the delay that an A3 hit in ManASwingAnim set.
    /// </summary>
    public void SetFromBallFrameInterval(float interval)
    {
        FromBallFrameInterval = interval;
        FromBallTrailAnimDelay = new WaitForSeconds(interval);
    }

    public void SetLoseBallFrameInterval(float interval)
    {
        LoseBallTrailAnimDelay = new WaitForSeconds(interval);
    }

    /// <summary>
    /// Also changes the timing of ManBSwingHard and ManBB3Swing, which read ToBallFrameInterval.
    /// </summary>
    public void SetToBallFrameInterval(float interval)
    {
        ToBallTrailAnimDelay = new WaitForSeconds(interval);
        ToBallFrameInterval = interval;
    }

    public void SetManBNextPos(string nextPos)
    {
        ManBNextPos = nextPos;
    }

    public void Pause(bool pause)
    {
        IsGamePause = pause;
    }

    /// <summary>
    /// Stops every coroutine first, so no animation can overwrite the reset values. Only the tween
    /// on TapToRestartText is cancelled; other running LeanTween tweens keep going. The trail
    /// tables and IsInit stay as they are, so Init does not index or scale again.
    /// </summary>
    public void ResetOnLeaveScene()
    {
        StopAllCoroutines();
        BallTrailImageTmp.sprite = NothingSprite;
        curSpriteIndex = 0;
        LeanTween.cancel(TapToRestartText.gameObject);
        ManAImage.sprite = NormalSwingSequence[0];
        ManAImage.enabled = true;
        ManAA3Image.enabled = false;
        ManBImage.sprite = NormalSwingSequence[0];
        ManBImage.enabled = false;
        ManBB3Image.enabled = false;
        ManBFirstLookImage.enabled = true;
        ReadyImage.gameObject.SetActive(false);
        FightImage.gameObject.SetActive(false);
        ManAWinLoseImage.enabled = false;
        ManBWinLoseImage.enabled = false;
        ManASurpriseImage.enabled = false;
        ManBSurpriseImage.enabled = false;
        HitOnTableNotificationImage.enabled = false;
        ReadyText.color = OGGameUtil.HexToColor("16161600");
        FightText.color = OGGameUtil.HexToColor("16161600");
        MissHitInfoText.text = string.Empty;
        TableImage.sprite = NormalTableSprite;
        TapToRestartText.color = new Color(1, 1, 1, 0);

        IsBallFromLeft = true;

        IsFromSequence = true;
        IsAbleToHitBack = false;
        IsHitBack = false;
        IsInSwingColddown = false;
        IsSwingHard = false;
        IsManBLoseAtThisRound = false;
        IsGamePause = false;

        SequenceState = SequenceStates.From;

        // These are the base positions multiplied by UIScaleFactor, the same values
        // ResolutionAdjust and ManBMove's B1 case produce.
        ManAImage.rectTransform.localPosition = new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        ManAHitPos = "A1";
        ManACurPos = "A1";
        ManBCurPos = "B1";
        ManBNextPos = "B1";
    }

    /// <summary>
    /// Applies UIScaleFactor to the figures, the table and every indexed trail. ManA's Images get a
    /// negative x scale, which mirrors them. Positions and trail scales are multiplied in place, so
    /// this must run only once, which Init guarantees.
    /// </summary>
    public void ResolutionAdjust()
    {
        float tmpScaleFactor = Singleton<GameMgr>.Instance.UIScaleFactor;
        ManAImage.rectTransform.localScale = new Vector3(-tmpScaleFactor, tmpScaleFactor, 1f);
        ManBImage.rectTransform.localScale = new Vector3(tmpScaleFactor, tmpScaleFactor, 1f);
        ManAA3Image.rectTransform.localScale = new Vector3(tmpScaleFactor, tmpScaleFactor, 1f);
        ManBB3Image.rectTransform.localScale = new Vector3(tmpScaleFactor, tmpScaleFactor, 1f);
        TableImage.rectTransform.localScale = new Vector3(tmpScaleFactor, tmpScaleFactor, 1f);
        ManAWinLoseImage.rectTransform.localScale = new Vector3(-tmpScaleFactor, tmpScaleFactor, 1f);
        ManBWinLoseImage.rectTransform.localScale = new Vector3(tmpScaleFactor, tmpScaleFactor, 1f);
        ManBFirstLookImage.rectTransform.localScale = new Vector3(tmpScaleFactor, tmpScaleFactor, 1f);
        ManAImage.rectTransform.localPosition = ManAImage.rectTransform.localPosition * tmpScaleFactor;
        ManBImage.rectTransform.localPosition = ManBImage.rectTransform.localPosition * tmpScaleFactor;
        ManBB3Image.rectTransform.localPosition = ManBB3Image.rectTransform.localPosition * tmpScaleFactor;
        ManAA3Image.rectTransform.localPosition = ManAA3Image.rectTransform.localPosition * tmpScaleFactor;
        ManBFirstLookImage.rectTransform.localPosition = ManBFirstLookImage.rectTransform.localPosition * tmpScaleFactor;
        foreach (KeyValuePair<string, BallTrail_From> tmp in FromBallDict)
        {
            tmp.Value.TrailImage.rectTransform.localScale = new Vector3(tmp.Value.TrailImage.rectTransform.localScale.x * tmpScaleFactor, tmp.Value.TrailImage.rectTransform.localScale.y * tmpScaleFactor, tmp.Value.TrailImage.rectTransform.localScale.z);
            // Subtracting x(1 - s) leaves x multiplied by s while y stays as it is. For example, x
            // = 200 with a scale of 0.8 becomes 160.
            tmp.Value.TrailImage.rectTransform.localPosition = tmp.Value.TrailImage.rectTransform.localPosition - new Vector3((tmp.Value.TrailImage.rectTransform.localPosition.x) * (1 - tmpScaleFactor), 0, 0);
        }
        foreach (KeyValuePair<string, BallTrail_To> tmp in ToBallDict)
        {
            tmp.Value.TrailImage.rectTransform.localScale = new Vector3(tmp.Value.TrailImage.rectTransform.localScale.x * tmpScaleFactor, tmp.Value.TrailImage.rectTransform.localScale.y * tmpScaleFactor, tmp.Value.TrailImage.rectTransform.localScale.z);
            tmp.Value.TrailImage.rectTransform.localPosition = tmp.Value.TrailImage.rectTransform.localPosition - new Vector3((tmp.Value.TrailImage.rectTransform.localPosition.x) * (1 - tmpScaleFactor), 0, 0);
        }
        foreach (KeyValuePair<string, BallTrail_Lose> tmp in LoseBallDict)
        {
            tmp.Value.TrailImage.rectTransform.localScale = new Vector3(tmp.Value.TrailImage.rectTransform.localScale.x * tmpScaleFactor, tmp.Value.TrailImage.rectTransform.localScale.y * tmpScaleFactor, tmp.Value.TrailImage.rectTransform.localScale.z);
            tmp.Value.TrailImage.rectTransform.localPosition = tmp.Value.TrailImage.rectTransform.localPosition - new Vector3((tmp.Value.TrailImage.rectTransform.localPosition.x) * (1 - tmpScaleFactor), 0, 0);
        }
    }
    #endregion

    #region Variable
    /// <summary>
    /// One row of the standing tables: a From position and the positions it leads to on the left
    /// and the right.
    /// </summary>
    public class ManStandingInfo
    {
        public string From;
        public string ToLeft;
        public string ToRight;
    }
    #endregion
}
