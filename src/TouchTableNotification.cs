/*
 * Plays a short touch feedback effect: PlayAnim shows a mask, and a coroutine grows the mask and
 * then a coloured cover from zero to 100 units square before Reset hides and shrinks both again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TouchTableNotification : MonoBehaviour {
    public RectTransform MaskTrans;
    public RectTransform ClickImage;
    public RectTransform GreenCoverImage;

    public void Reset()
    {
        MaskTrans.gameObject.SetActive(false);
        MaskTrans.sizeDelta = new Vector2(0.0f, 0.0f);
        GreenCoverImage.sizeDelta = new Vector2(0.0f, 0.0f);
    }
    public void PlayAnim()
    {
        MaskTrans.gameObject.SetActive(true);
        StartCoroutine("touchTableNotificationEffect");
    }

    /// <summary>
    /// The mask grows over 0.3 s; the cover starts 0.1 s later and also takes 0.3 s, so the reset
    /// after a further 0.3 s lands at 0.4 s, as the cover finishes.
    /// </summary>
    IEnumerator touchTableNotificationEffect()
    {
        LeanTween.value(MaskTrans.gameObject, (obj) =>
        {
            MaskTrans.sizeDelta = new Vector2(obj, obj);
        }, 0.0f, 100.0f, 0.3f).setEase(LeanTweenType.easeOutSine);

        yield return new WaitForSeconds(0.1f);

        LeanTween.value(GreenCoverImage.gameObject, (obj) =>
        {
            GreenCoverImage.sizeDelta = new Vector2(obj, obj);
        }, 0.0f, 100.0f, 0.3f).setEase(LeanTweenType.easeOutSine);

        yield return new WaitForSeconds(0.3f);

        Reset();
    }

    public void TextFunction()
    {
        PlayAnim();
    }

    public void SetMaskColor(Color color)
    {
        GreenCoverImage.GetComponent<Image>().color = color;
    }
}
