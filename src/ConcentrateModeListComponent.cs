/*
 * Fills the concentration-mode entry of the mode list from saved results and animates its two
 * images. LoadData hides the badge, score and unit while no game has been played; otherwise it
 * shows the best score, class and badge colour. PlayAnimation starts endless ping-pong scale
 * tweens that only CloseAndReset stops, so CloseAndReset should run before PlayAnimation is called
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConcentrateModeListComponent : ModeListComponentBase
{
    [SerializeField]
    [Tooltip("模式界面,专注模式的动起来的人.")]
    public Image ManImage;

    [SerializeField]
    [Tooltip("模式界面,专注模式的动起来的effect.")]
    public Image EffectImage;

    public override void LoadData()
    {
        if (!TechMgr.Datastore.GameDb.ConcentrateData.HasPlay)
        {
            BadgeGroup.SetActive(false);
            ScoreText.enabled = false;
            UnitText.enabled = false;
        }
        else
        {
            BadgeGroup.SetActive(true);
            ScoreText.enabled = true;
            // One decimal place, then the point becomes an apostrophe: a best score of 87.46 is
            // shown as "87'5".
            ScoreText.text = string.Format("{0:F1}", TechMgr.Datastore.GameDb.ConcentrateData.BestScore).Replace(".", "\'");
            ClassText.text = TechMgr.Datastore.GameDb.ConcentrateData.ScoreClass;
            BadgeBgImage.color = OGGameUtil.HexToColor(TechMgr.Datastore.GameDb.ConcentrateData.BadgeColor);
            UnitText.enabled = true;
        }
    }

    public override void PlayAnimation()
    {
        LeanTween.scaleY(ManImage.gameObject, 1.1f, 0.7f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        // The effect starts 0.1 s after the man, so the two pulses stay slightly out of step.
        LeanTween.delayedCall(0.1f, () =>
        {
            LeanTween.scaleY(EffectImage.gameObject, 1.1f, 0.7f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        });
    }

    public override void CloseAndReset()
    {
        // Running tweens are cancelled before the scale is reset, otherwise the next tween frame
        // would overwrite Vector3.one.
        LeanTween.cancel(ManImage.gameObject);
        LeanTween.cancel(EffectImage.gameObject);
        ManImage.transform.localScale = Vector3.one;
        EffectImage.transform.localScale = Vector3.one;
    }
}
