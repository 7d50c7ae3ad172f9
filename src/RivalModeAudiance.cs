/*
 * Animates rows of audience figures in rival mode: three groups (A, B, C), each with three image
 * slots driven by its own sprite sequence. SetUpPattern chooses which slots are shown and tweens
 * them up from y -1805. Show adds three looping coroutines that flip sprites for each group, and
 * Hide sends every slot back to -1805 and deactivates the object. Init applies the UI scale once,
 * and Pause freezes sprite flipping through a flag all three loops read. Banner visibility from
 * GameMgr shifts every target height.
 */
using UnityEngine;
using UnityEngine.UI;

public class RivalModeAudiance : MonoBehaviour
{
    /// <summary>
    /// Selects the layout in SetUpPattern; only Common and Middle place any figures.
    /// </summary>
    public enum Pattern
    {
        Common = 0,
        Middle = 1,
        Galaxy = 2,
        VeryGalaxy = 3
    }

    public GameObject AudianceGroup;

    /// <summary>
    /// Frames cycled across all three A slots in step; the B and C sequences work the same way for
    /// their groups.
    /// </summary>
    public Sprite[] AudianceASeq;
    public Image AudianceA_1Image;
    public Image AudianceA_2Image;
    public Image AudianceA_3Image;

    public Sprite[] AudianceBSeq;
    public Image AudianceB_1Image;
    public Image AudianceB_2Image;
    public Image AudianceB_3Image;

    public Sprite[] AudianceCSeq;
    public Image AudianceC_1Image;
    public Image AudianceC_2Image;
    public Image AudianceC_3Image;

    /// <summary>
    /// Written by Pause and polled by the three sprite loops after each frame wait.
    /// </summary>
    private bool isGamePause;
    /// <summary>
    /// Guards ResolutionAdjust so the scale is applied once per instance.
    /// </summary>
    private bool isInit;

    /// <summary>
    /// One instance is reused for every frame spent waiting out a pause.
    /// </summary>
    private WaitForEndOfFrame oneFrameDelay = new WaitForEndOfFrame();

    public void Init()
    {
        if (isInit == false)
        {
            ResolutionAdjust();
            isInit = true;
        }
    }

    public void SetUpPattern(Pattern pattern)
    {
        // Every slot is hidden first so each pattern shows only the slots it enables; Galaxy and
        // VeryGalaxy leave all nine hidden.
        AudianceA_1Image.enabled = false;
        AudianceA_2Image.enabled = false;
        AudianceA_3Image.enabled = false;
        AudianceB_1Image.enabled = false;
        AudianceB_2Image.enabled = false;
        AudianceB_3Image.enabled = false;
        AudianceC_1Image.enabled = false;
        AudianceC_2Image.enabled = false;
        AudianceC_3Image.enabled = false;

        switch (pattern)
        {
            case Pattern.Common:
                AudianceA_1Image.enabled = true;
                AudianceB_1Image.enabled = true;
                AudianceC_1Image.enabled = true;

                // Common uses only the first slot of each group, placed at the shared start height
                // -1805 that Hide also returns to. Unlike Middle's, these positions are not
                // multiplied by UIScaleFactor.
                AudianceA_1Image.rectTransform.localPosition = new Vector3(-317f, -1805f, 0f);
                AudianceB_1Image.rectTransform.localPosition = new Vector3(0f, -1805f, 0f);
                AudianceC_1Image.rectTransform.localPosition = new Vector3(312f, -1805f, 0f);

                AudianceA_1Image.color = Color.white;
                AudianceB_1Image.color = Color.white;
                AudianceC_1Image.color = Color.white;

                AudianceA_1Image.rectTransform.sizeDelta = new Vector2(387.8f, 755.2f);
                AudianceB_1Image.rectTransform.sizeDelta = new Vector2(370.5f, 817f);
                AudianceC_1Image.rectTransform.sizeDelta = new Vector2(467.7f, 811.8f);

                // Rotations are zeroed here because Middle tilts A_1.
                AudianceA_1Image.rectTransform.eulerAngles = new Vector3(0, 0, 0);
                AudianceB_1Image.rectTransform.eulerAngles = new Vector3(0, 0, 0);
                AudianceC_1Image.rectTransform.eulerAngles = new Vector3(0, 0, 0);

                // With the banner shown the figures stop higher; without it each target is 205
                // units lower, e.g. A_1 rises to -874 with the banner and to -1079 without.
                if (Singleton<GameMgr>.Instance.IsBannerShow == true)
                {
                    LeanTween.moveLocalY(AudianceA_1Image.gameObject, -874.0f, 0.3f).setEase(LeanTweenType.easeOutBack);
                    LeanTween.moveLocalY(AudianceB_1Image.gameObject, -795f, 0.3f).setEase(LeanTweenType.easeOutSine);
                    LeanTween.moveLocalY(AudianceC_1Image.gameObject, -825f, 0.3f).setEase(LeanTweenType.easeOutBack);
                }
                else
                {
                    LeanTween.moveLocalY(AudianceA_1Image.gameObject, -874f + -205f, 0.3f).setEase(LeanTweenType.easeOutBack);
                    LeanTween.moveLocalY(AudianceB_1Image.gameObject, -795f + -205f, 0.3f).setEase(LeanTweenType.easeOutSine);
                    LeanTween.moveLocalY(AudianceC_1Image.gameObject, -825f + -205f, 0.3f).setEase(LeanTweenType.easeOutBack);
                }
                break;

            // Middle uses the first two slots of each group, six figures in a row.
            case Pattern.Middle:

                AudianceA_1Image.enabled = true;
                AudianceB_1Image.enabled = true;
                AudianceC_1Image.enabled = true;
                AudianceA_2Image.enabled = true;
                AudianceB_2Image.enabled = true;
                AudianceC_2Image.enabled = true;

                AudianceA_1Image.color = Color.white;
                AudianceB_1Image.color = Color.white;
                AudianceC_1Image.color = Color.white;
                AudianceA_2Image.color = Color.white;
                AudianceB_2Image.color = Color.white;
                AudianceC_2Image.color = Color.white;

                // Both x and the start height are multiplied by UIScaleFactor; at a factor of 0.9,
                // A_1 starts at (-531, -1624.5).
                AudianceA_1Image.rectTransform.localPosition = new Vector3(-590f, -1805f, 0f) * Singleton<GameMgr>.Instance.UIScaleFactor;
                AudianceB_1Image.rectTransform.localPosition = new Vector3(-337f, -1805f, 0f) * Singleton<GameMgr>.Instance.UIScaleFactor;
                AudianceC_1Image.rectTransform.localPosition = new Vector3(-66f, -1805f, 0f) * Singleton<GameMgr>.Instance.UIScaleFactor;

                AudianceA_2Image.rectTransform.localPosition = new Vector3(106.8f, -1805f, 0f) * Singleton<GameMgr>.Instance.UIScaleFactor;
                AudianceB_2Image.rectTransform.localPosition = new Vector3(293.0f, -1805f, 0f) * Singleton<GameMgr>.Instance.UIScaleFactor;
                AudianceC_2Image.rectTransform.localPosition = new Vector3(575f, -1805f, 0f) * Singleton<GameMgr>.Instance.UIScaleFactor;

                AudianceA_1Image.rectTransform.sizeDelta = new Vector2(334.93f, 652.2f);
                AudianceB_1Image.rectTransform.sizeDelta = new Vector2(319.5f, 704.5f);
                AudianceC_1Image.rectTransform.sizeDelta = new Vector2(373.6f, 648.4f);

                AudianceA_2Image.rectTransform.sizeDelta = new Vector2(334.93f, 652.2f);
                AudianceB_2Image.rectTransform.sizeDelta = new Vector2(319.5f, 704.5f);
                AudianceC_2Image.rectTransform.sizeDelta = new Vector2(373.6f, 648.4f);

                // Only these two slots are tilted here; the other four keep whatever rotation they
                // already had.
                AudianceA_1Image.transform.eulerAngles = new Vector3(0f, 0f, -15.5f);
                AudianceC_2Image.transform.eulerAngles = new Vector3(0f, 0f, 21f);

                AudianceA_1Image.color = Color.white;
                AudianceB_1Image.color = Color.white;
                AudianceC_1Image.color = Color.white;

                // Three figures rise at once and the other three after a 0.2 s delay, staggering
                // the entrance. The no-banner heights are again 205 lower, so -792 becomes -997.
                if (Singleton<GameMgr>.Instance.IsBannerShow == true)
                {
                    LeanTween.moveLocalY(AudianceA_1Image.gameObject, -792f, 0.5f).setEase(LeanTweenType.easeOutBack);
                    LeanTween.moveLocalY(AudianceC_1Image.gameObject, -874.4f, 0.4f).setEase(LeanTweenType.easeOutBack);
                    LeanTween.moveLocalY(AudianceB_2Image.gameObject, -805, 0.4f).setEase(LeanTweenType.easeOutSine);
                    LeanTween.delayedCall(0.2f, delegate ()
                    {
                        LeanTween.moveLocalY(AudianceB_1Image.gameObject, -805, 0.3f).setEase(LeanTweenType.easeOutSine);
                        LeanTween.moveLocalY(AudianceA_2Image.gameObject, -874.4f, 0.5f).setEase(LeanTweenType.easeOutBack);
                        LeanTween.moveLocalY(AudianceC_2Image.gameObject, -792f, 0.3f).setEase(LeanTweenType.easeOutBack);
                    });
                }
                else
                {
                    LeanTween.moveLocalY(AudianceA_1Image.gameObject, -997, 0.5f).setEase(LeanTweenType.easeOutBack);
                    LeanTween.moveLocalY(AudianceC_1Image.gameObject, -1079.4f, 0.4f).setEase(LeanTweenType.easeOutBack);
                    LeanTween.moveLocalY(AudianceB_2Image.gameObject, -1010f, 0.4f).setEase(LeanTweenType.easeOutSine);
                    LeanTween.delayedCall(0.2f, delegate ()
                    {
                        LeanTween.moveLocalY(AudianceB_1Image.gameObject, -1010f, 0.3f).setEase(LeanTweenType.easeOutSine);
                        LeanTween.moveLocalY(AudianceA_2Image.gameObject, -1079.4f, 0.5f).setEase(LeanTweenType.easeOutBack);
                        LeanTween.moveLocalY(AudianceC_2Image.gameObject, -997, 0.3f).setEase(LeanTweenType.easeOutBack);
                    });
                }
                break;

            case Pattern.Galaxy:
                break;

            case Pattern.VeryGalaxy:
                break;
        }
    }

    public void Show(Pattern pattern)
    {
        // Places the figures, then starts the three sprite loops by name. The loops end when the
        // object is deactivated, which Hide does at its end.
        SetUpPattern(pattern);

        StartCoroutine("Audiance1Anim");
        StartCoroutine("Audiance2Anim");
        StartCoroutine("Audiance3Anim");
    }

    public void Hide()
    {
        // All nine slots, shown or not, drop to -1805 over 0.25 s. Only the C_3 tween carries the
        // callback, and since every tween has the same duration it fires as the group finishes,
        // deactivating the object and with it the sprite loops.
        LeanTween.moveLocalY(AudianceA_1Image.gameObject, -1805.0f, 0.25f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalY(AudianceA_2Image.gameObject, -1805.0f, 0.25f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalY(AudianceA_3Image.gameObject, -1805.0f, 0.25f).setEase(LeanTweenType.easeInBack);

        LeanTween.moveLocalY(AudianceB_1Image.gameObject, -1805.0f, 0.25f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalY(AudianceB_2Image.gameObject, -1805.0f, 0.25f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalY(AudianceB_3Image.gameObject, -1805.0f, 0.25f).setEase(LeanTweenType.easeInBack);

        LeanTween.moveLocalY(AudianceC_1Image.gameObject, -1805.0f, 0.25f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalY(AudianceC_2Image.gameObject, -1805.0f, 0.25f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalY(AudianceC_3Image.gameObject, -1805.0f, 0.25f).setEase(LeanTweenType.easeInBack).setOnComplete(delegate ()
        {
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Steps through AudianceASeq at one frame every 0.04 s (25 per second), setting the same
    /// sprite on all three A slots, and restarts from the first frame forever; a 10-frame sequence
    /// loops every 0.4 s.
    /// </summary>
    System.Collections.IEnumerator Audiance1Anim()
    {
        while (true)
        {
            for (int i = 0; i < AudianceASeq.Length; i++)
            {
                AudianceA_1Image.sprite = AudianceASeq[i];
                AudianceA_2Image.sprite = AudianceASeq[i];
                AudianceA_3Image.sprite = AudianceASeq[i];

                yield return new WaitForSeconds(0.04f);
                // The pause is checked only after a frame wait, so at most one more 0.04 s wait
                // passes before the loop holds; it then waits frame by frame until Pause(false).
                if (isGamePause == true)
                {
                    while (isGamePause != false)
                        yield return oneFrameDelay;
                }
            }
        }
    }

    /// <summary>
    /// Same timing and pause handling as Audiance1Anim, applied to the B group.
    /// </summary>
    System.Collections.IEnumerator Audiance2Anim()
    {
        while (true)
        {
            for (int i = 0; i < AudianceBSeq.Length; i++)
            {
                AudianceB_1Image.sprite = AudianceBSeq[i];
                AudianceB_2Image.sprite = AudianceBSeq[i];
                AudianceB_3Image.sprite = AudianceBSeq[i];

                yield return new WaitForSeconds(0.04f);
                if (isGamePause == true)
                {
                    while (isGamePause != false)
                        yield return oneFrameDelay;
                }
            }
        }
    }

    /// <summary>
    /// Same as the other loops, for the C group; the three run independently, so sequences of
    /// different lengths wrap at different times.
    /// </summary>
    System.Collections.IEnumerator Audiance3Anim()
    {
        while (true)
        {
            for (int i = 0; i < AudianceCSeq.Length; i++)
            {
                AudianceC_1Image.sprite = AudianceCSeq[i];
                AudianceC_2Image.sprite = AudianceCSeq[i];
                AudianceC_3Image.sprite = AudianceCSeq[i];

                yield return new WaitForSeconds(0.04f);
                if (isGamePause == true)
                {
                    while (isGamePause != false)
                        yield return oneFrameDelay;
                }
            }
        }
    }

    /// <summary>
    /// Affects only the sprite loops; tweens started by SetUpPattern or Hide are not touched here.
    /// </summary>
    public void Pause(bool isPause)
    {
        isGamePause = isPause;
    }

    /// <summary>
    /// Applies UIScaleFactor as a uniform scale to all nine slots; with a factor of 0.9 each
    /// becomes 0.9 in x, y and z.
    /// </summary>
    public void ResolutionAdjust()
    {
        AudianceA_1Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        AudianceA_2Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        AudianceA_3Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;

        AudianceB_1Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        AudianceB_2Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        AudianceB_3Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;

        AudianceC_1Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        AudianceC_2Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        AudianceC_3Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
    }
}
