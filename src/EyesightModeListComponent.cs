/*
 * Shows the Eyesight mode's entry in the endless list. LoadData fills the badge and best score
 * from saved data. PlayAnimation starts a looping coroutine that pulses the man image and bounces
 * the eight E images in a wave. CloseAndReset stops that coroutine and its tweens and puts every
 * image back at its layout position.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EyesightModeListComponent : ModeListComponentBase {
    /// <summary>
    /// Read by fixed indexes 0 to 7 as two rows of four, so the array needs at least eight entries.
    /// </summary>
    public Image[] EImages;
    public Image ManImage;
    public override void LoadData() {
        // Before the first play the badge, score and unit stay hidden; class text and badge colour
        // are only updated once the mode has been played.
        if (!TechMgr.Datastore.GameDb.EyesightData.HasPlay) {
            BadgeGroup.SetActive(false);
            ScoreText.enabled = false;
            UnitText.enabled = false;
        }
        else {
            BadgeGroup.SetActive(true);
            ScoreText.enabled = true;
            // The int cast drops any fractional part, so a best score of 87.9 shows as "87".
            ScoreText.text = (int)TechMgr.Datastore.GameDb.EyesightData.BestScore + string.Empty;
            ClassText.text = TechMgr.Datastore.GameDb.EyesightData.ScoreClass;
            BadgeBgImage.color = OGGameUtil.HexToColor(TechMgr.Datastore.GameDb.EyesightData.BadgeColor);
            UnitText.enabled = true;
        }
    }

    public override void PlayAnimation() {    
        // Started by name so CloseAndReset can stop it with StopCoroutine under the same name.
        StartCoroutine("ModeAnim");
    }

    public override void CloseAndReset() {
        StopCoroutine("ModeAnim");
        // Positions are restored by hand because ModeAnim moves each E relative to its current y.
        // If the bounce were interrupted, the next run would start from a raised position and
        // drift upward.
        for (int i = 0; i < EImages.Length; i++) {
            LeanTween.cancel(EImages[i].gameObject);
        }
        LeanTween.cancel(ManImage.gameObject);
        ManImage.gameObject.transform.localScale = Vector3.one;
        EImages[0].gameObject.transform.localPosition = new Vector3(-459.6f, -25, 0);
        EImages[1].gameObject.transform.localPosition = new Vector3(-358.5f, -27.6f, 0);
        EImages[2].gameObject.transform.localPosition = new Vector3(-253.7f, -27.6f, 0);
        EImages[3].gameObject.transform.localPosition = new Vector3(-164.6f, -27.2f, 0);
        EImages[4].gameObject.transform.localPosition = new Vector3(-459.5f, -110.6f, 0);
        EImages[5].gameObject.transform.localPosition = new Vector3(-358.46f, -111.2f, 0);
        EImages[6].gameObject.transform.localPosition = new Vector3(-254.66f, -110.3f, 0);
        EImages[7].gameObject.transform.localPosition = new Vector3(-164.7f, -110.38f, 0);
    }

    IEnumerator ModeAnim() {
        LeanTween.scaleY(ManImage.gameObject, 1.05f, 1).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        while (true) {
            // Each pair (0,4), (1,5), (2,6), (3,7) is one column, and the pairs start 0.05 s apart
            // from left to right. Each E rises 20 units over 0.3 s and comes back. The last pair
            // starts at 0.15 s and lands at 0.75 s, well before the loop restarts at 2.65 s.
            LeanTween.moveLocalY(EImages[0].gameObject, EImages[0].gameObject.transform.localPosition.y + 20f, 0.3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            LeanTween.moveLocalY(EImages[4].gameObject, EImages[4].gameObject.transform.localPosition.y + 20f, 0.3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            yield return new WaitForSeconds(.05f);
            LeanTween.moveLocalY(EImages[1].gameObject, EImages[1].gameObject.transform.localPosition.y + 20f, 0.3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            LeanTween.moveLocalY(EImages[5].gameObject, EImages[5].gameObject.transform.localPosition.y + 20f, 0.3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            yield return new WaitForSeconds(.05f);
            LeanTween.moveLocalY(EImages[2].gameObject, EImages[2].gameObject.transform.localPosition.y + 20f, 0.3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            LeanTween.moveLocalY(EImages[6].gameObject, EImages[6].gameObject.transform.localPosition.y + 20f, 0.3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            yield return new WaitForSeconds(.05f);
            LeanTween.moveLocalY(EImages[3].gameObject, EImages[3].gameObject.transform.localPosition.y + 20f, 0.3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            LeanTween.moveLocalY(EImages[7].gameObject, EImages[7].gameObject.transform.localPosition.y + 20f, 0.3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
            yield return new WaitForSeconds(2.5f);
        }
    }
}
