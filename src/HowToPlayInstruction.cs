/*
 * Plays a looping how-to-play demo that shows a left tap and then a right tap on the tutorial
 * buttons. ShowHowToPlay sizes the panel to the UI scale factor, starts HowToPlayAnim by name,
 * switches the scene state to the how-to-play screen, allows going back and pulses the OK button.
 * The coroutine never ends by itself, and each call to ShowHowToPlay starts another instance.
 * Because it is started by its string name, StopCoroutine("HowToPlayAnim") or disabling this
 * object stops it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HowToPlayInstruction : MonoBehaviour
{
    [Tooltip("道具界面的节点.")]
    [SerializeField]
    public GameObject HowToPlayScalingGroup;

    [Tooltip("游戏指导, 教程图片.")]
    [SerializeField]
    public Image InstructionImage;

    [Tooltip("右击图片.")]
    [SerializeField]
    public Sprite HitRightInstructionSprite;

    [Tooltip("左击图片.")]
    [SerializeField]
    public Sprite HitLeftInstructionSprite;

    [Tooltip("教程左边手指.")]
    [SerializeField]
    public Image LeftFingerImage;

    [Tooltip("教程右边手指.")]
    [SerializeField]
    public Image RightFingerImage;

    [Tooltip("手指向上状态.")]
    [SerializeField]
    public Sprite FingerUpSprite;

    [Tooltip("手指向下状态.")]
    [SerializeField]
    public Sprite FingerDownSprite;

    [Tooltip("教程左边线.")]
    [SerializeField]
    public Image LeftBallLineImage;

    [Tooltip("教程右边线.")]
    [SerializeField]
    public Image RightBallLineImage;

    [Tooltip("教程小男人.")]
    [SerializeField]
    public Image ManAImage;

    [Tooltip("教程左按钮.")]
    [SerializeField]
    public Image HitLeftBtnImage;

    [Tooltip("教程左按钮阴影.")]
    [SerializeField]
    public Image HitLeftBtnShadowImage;

    [Tooltip("教程右按钮.")]
    [SerializeField]
    public Image HitRightBtnImage;

    [Tooltip("教程右按钮阴影.")]
    [SerializeField]
    public Image HitRightBtnShadowImage;

    [Tooltip("游戏指导, 关闭按钮.")]
    [SerializeField]
    public GameObject OKBtn;

    public void ShowHowToPlay()
    {
        // The whole group is scaled uniformly, so a factor of 0.8 shrinks every child image to 80
        // %.
        HowToPlayScalingGroup.transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;

        StartCoroutine("HowToPlayAnim");

        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.HomeScene_HowToPlay);

        Singleton<GameMgr>.Instance.canBack = true;

        // The old tween is cancelled first, so repeated calls do not stack several ping-pong loops
        // on the button.
        LeanTween.cancel(this.OKBtn);

        LeanTween.scale(this.OKBtn, Vector3.one * 1.03f, 1.0f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);       
    }
    public IEnumerator HowToPlayAnim()
    {
        // The right line and right finger start fully transparent, so the first pass shows only
        // the left half. On later passes the end of the loop has already faded them out.
        RightBallLineImage.color = new Color(1, 1, 1, 0);

        InstructionImage.sprite = HitLeftInstructionSprite;

        RightFingerImage.color = new Color(1, 1, 1, 0);

        // One pass takes 6.5 s: 3.5 s of waits for the left half and 3.0 s for the right half.
        while (true)
        {

            LeanTween.alpha(LeftBallLineImage.rectTransform, 1, 0.2f);

            LeanTween.alpha(LeftFingerImage.rectTransform, 1, 0.5f);

            LeanTween.alpha(InstructionImage.rectTransform, 1, 0.5f);

            // The one-second wait outlasts the 0.5 s fades, so the press starts once everything is
            // visible.
            yield return new WaitForSeconds(1.0f);

            LeftFingerImage.sprite = FingerUpSprite;

            yield return new WaitForSeconds(0.3f);

            // The man jumps to the left lane (x = -269) at the first press.
            ManAImage.rectTransform.localPosition = new Vector3(-269, -202, 0);

            LeftFingerImage.sprite = FingerDownSprite;

            // The pressed button sits 13 units lower (-520.82 against -507.82), and its shadow is
            // hidden so it looks pushed in.
            HitLeftBtnImage.rectTransform.localPosition = new Vector3(-264.63f, -520.82f, 0);

            HitLeftBtnShadowImage.enabled = false;

            yield return new WaitForSeconds(0.3f);

            LeftFingerImage.sprite = FingerUpSprite;

            HitLeftBtnImage.rectTransform.localPosition = new Vector3(-264.63f, -507.82f + 0, 0);
            
            HitLeftBtnShadowImage.enabled = true;

            yield return new WaitForSeconds(0.3f);

            LeftFingerImage.sprite = FingerDownSprite;

            HitLeftBtnImage.rectTransform.localPosition = new Vector3(-264.63f, -520.82f, 0);

            HitLeftBtnShadowImage.enabled = false;

            yield return new WaitForSeconds(0.3f);

            LeftFingerImage.sprite = FingerUpSprite;

            HitLeftBtnImage.rectTransform.localPosition = new Vector3(-264.63f, -507.82f, 0);

            HitLeftBtnShadowImage.enabled = true;

            yield return new WaitForSeconds(0.5f);

            LeanTween.alpha(LeftFingerImage.rectTransform, 0, 0.5f);

            LeanTween.alpha(InstructionImage.rectTransform, 0, 0.5f);

            LeanTween.alpha(LeftBallLineImage.rectTransform, 0, 0.5f);

            yield return new WaitForSeconds(0.5f);

            // The sprite is swapped while the instruction image is transparent, so the change is
            // not visible.
            InstructionImage.sprite = HitRightInstructionSprite;

            yield return new WaitForSeconds(0.3f);



            LeanTween.alpha(RightFingerImage.rectTransform, 1, 0.5f);

            LeanTween.alpha(InstructionImage.rectTransform, 1, 0.5f);

            LeanTween.alpha(RightBallLineImage.rectTransform, 1, 0.5f);

            yield return new WaitForSeconds(0.5f);

            RightFingerImage.sprite = FingerUpSprite;

            yield return new WaitForSeconds(0.3f);

            // The man moves to the right lane (x = 5) when the right button is pressed.
            ManAImage.rectTransform.localPosition = new Vector3(5, -202, 0);

            RightFingerImage.sprite = FingerDownSprite;

            // This is the same 13-unit press as on the left, at x = 261.
            HitRightBtnImage.rectTransform.localPosition = new Vector3(261.0f, -520.82f, 0);

            HitRightBtnShadowImage.enabled = false;

            yield return new WaitForSeconds(0.3f);

            RightFingerImage.sprite = FingerUpSprite;

            HitRightBtnImage.rectTransform.localPosition = new Vector3(261.0f, -507.82f, 0);

            HitRightBtnShadowImage.enabled = true;

            yield return new WaitForSeconds(0.3f);

            RightFingerImage.sprite = FingerDownSprite;

            HitRightBtnImage.rectTransform.localPosition = new Vector3(261.0f, -520.82f, 0);

            HitRightBtnShadowImage.enabled = false;

            yield return new WaitForSeconds(0.3f);

            RightFingerImage.sprite = FingerUpSprite;

            HitRightBtnImage.rectTransform.localPosition = new Vector3(261.0f, -507.82f, 0);

            HitRightBtnShadowImage.enabled = true;

            yield return new WaitForSeconds(0.5f);

            LeanTween.alpha(RightFingerImage.rectTransform, 0, 0.5f);

            LeanTween.alpha(InstructionImage.rectTransform, 0, 0.5f);

            LeanTween.alpha(RightBallLineImage.rectTransform, 0, 0.5f);

            yield return new WaitForSeconds(0.5f);

            // The left sprite is restored so the next pass starts in the same state as the first.
            InstructionImage.sprite = HitLeftInstructionSprite;

            yield return new WaitForSeconds(0.3f);
        }
    }
}
