/*
 * Shows the invert mode's stored best result in a mode list entry and loops an animation of two
 * figures. LoadData hides the badge group, score and unit text when the mode has never been
 * played, and otherwise fills them from the stored invert data. PlayAnimation starts the endless
 * ModeAnim coroutine by name. CloseAndReset stops it, cancels the figures' tweens and puts them
 * back at the scale and positions the coroutine's first slide moves them to.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InvertModeListComponent : ModeListComponentBase
{
    public Image LeftManImage;
    public Image RightManImage;
    public Image LeftSurpriseImage;
    public Image RightSurpriseImage;
    public override void LoadData()
    {
        // When the mode has never been played, the method returns before reading any score fields.
        if (!TechMgr.Datastore.GameDb.InvertData.HasPlay)
        {
            BadgeGroup.SetActive(false);
            ScoreText.enabled = false;
            UnitText.enabled = false;
            return;
        }
        BadgeGroup.SetActive(true);
        ScoreText.enabled = true;
        // The int cast drops any fraction before the value becomes text.
        ScoreText.text = (int)TechMgr.Datastore.GameDb.InvertData.BestScore + string.Empty;
        ClassText.text = TechMgr.Datastore.GameDb.InvertData.ScoreClass;
        BadgeBgImage.color = OGGameUtil.HexToColor(TechMgr.Datastore.GameDb.InvertData.BadgeColor);
        UnitText.enabled = true;
    }

    public override void PlayAnimation()
    {
        StartCoroutine("ModeAnim");
    }

    public override void CloseAndReset()
    {
        // Stopping by string only halts coroutines started with the same string, which is why
        // PlayAnimation uses the name form.
        StopCoroutine("ModeAnim");
        LeanTween.cancel(LeftManImage.gameObject);
        LeanTween.cancel(RightManImage.gameObject);
        LeftManImage.gameObject.transform.localScale = Vector3.one;
        LeftManImage.gameObject.transform.localPosition = new Vector3(-309.1f, -184.2f, 0f);
        // The right figure is mirrored by its negative x scale, so resetting it to Vector3.one
        // would flip it.
        RightManImage.gameObject.transform.localScale = new Vector3(-1f, 1f, 1f);
        RightManImage.gameObject.transform.localPosition = new Vector3(-153f, -184.2f, 0f);
    }

    /// <summary>
    /// Each pass waits 4.26 s in total (0.6+0.5+0.8+0.38+0.6+1+0.38). The loop ends only when it is
    /// stopped from outside.
    /// </summary>
    private IEnumerator ModeAnim()
    {
        while (true)
        {
            LeanTween.scale(LeftManImage.gameObject, Vector3.one * 1.05f, 0.15f).setLoopPingPong(1);
            // The target keeps the -1 x scale so that the pulse does not unmirror the figure.
            LeanTween.scale(RightManImage.gameObject, new Vector3(-1f, 1f, 1f) * 1.05f, 0.15f).setLoopPingPong(1);
            yield return new WaitForSeconds(0.6f);
            // This slide undoes the swap made at the end of the previous pass. After a reset, both
            // figures are already at these x values.
            LeanTween.moveLocalX(LeftManImage.gameObject, -309.1f, 0.3f).setEase(LeanTweenType.easeOutSine);
            LeanTween.moveLocalX(RightManImage.gameObject, -153f, 0.3f).setEase(LeanTweenType.easeOutSine);
            yield return new WaitForSeconds(0.5f);
            LeftSurpriseImage.enabled = true;
            RightSurpriseImage.enabled = true;
            LeanTween.scale(LeftSurpriseImage.rectTransform, Vector3.one * 1.1f, 0.1f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(2);
            LeanTween.scale(RightSurpriseImage.rectTransform, Vector3.one * 1.1f, 0.1f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(2);
            yield return new WaitForSeconds(0.8f);
            LeftSurpriseImage.enabled = false;
            RightSurpriseImage.enabled = false;
            LeanTween.scale(LeftManImage.gameObject, Vector3.one * 1.05f, 0.15f).setLoopPingPong(1);
            LeanTween.scale(RightManImage.gameObject, new Vector3(-1f, 1f, 1f) * 1.05f, 0.15f).setLoopPingPong(1);
            yield return new WaitForSeconds(0.38f);
            LeanTween.scale(LeftManImage.gameObject, Vector3.one * 1.05f, 0.15f).setLoopPingPong(1);
            LeanTween.scale(RightManImage.gameObject, new Vector3(-1f, 1f, 1f) * 1.05f, 0.15f).setLoopPingPong(1);
            yield return new WaitForSeconds(0.6f);
            // The figures trade rest positions here, and the next pass trades them back.
            LeanTween.moveLocalX(LeftManImage.gameObject, -153f, 0.3f).setEase(LeanTweenType.easeOutSine);
            LeanTween.moveLocalX(RightManImage.gameObject, -309.1f, 0.3f).setEase(LeanTweenType.easeOutSine);
            yield return new WaitForSeconds(1f);
            LeanTween.scale(LeftManImage.gameObject, Vector3.one * 1.05f, 0.15f).setLoopPingPong(1);
            LeanTween.scale(RightManImage.gameObject, new Vector3(-1f, 1f, 1f) * 1.05f, 0.15f).setLoopPingPong(1);
            yield return new WaitForSeconds(0.38f);
        }
    }
}
