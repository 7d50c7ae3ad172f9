/*
 * Runs a two-page tournament information popup as one coroutine. Show clears the click flags and
 * starts TournamentInfoShow, which scales the panel in, pops and floats the decorations, and fades
 * in the first text page. It then polls each frame until the button handler sets the first flag,
 * swaps the button sprite and shows the second text page, polls for the second flag, slides the
 * panel away and tells the HomeScene found in the scene that the popup closed.
 * OnTounamentInfoBtnClick is the only code that sets the flags true, one per click, in order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentInfo : MonoBehaviour
{

    public Image TournamentInfo_BgImage;
    public Image TournamentInfo_OrangeHeadImage;
    public Image TournamentInfo_CupImage;
    public Image TournamentInfo_CrownImage;
    public Image TournamentInfo_GiftImage;
    public Image TournamentInfo_LineImage;
    public Image TournamentInfo_BadgeImage;
    public Image Blink1Image;
    public Image Blink2Image;
    public Image Blink3Image;
    public Image Blink4Image;
    public Image Blink5Image;
    public Image Blink6Image;
    public Image Blink7Image;
    public Image Blink8Image;

    public Image TournamentInfoBtnImage;

    public Text TournamentInfo_Info1_1Text;
    public Text TournamentInfo_Info1_2Text;
    public Text TournamentInfo_Info2_2Text;
    public Text TournamentBtnText;

    bool tournamentInfo_IsCoolBtnClick;
    bool tournamentInfo_IsOKBtnClick;

    public GameObject TournamentInfoGroup;

    public Sprite TournamentInfo_OKBtnSprite;
    public Sprite TournamentInfo_CoolBtnSprite;

    public void Show()
    {
        // Both click flags are cleared so each showing waits for the button again.
        tournamentInfo_IsCoolBtnClick = false;
        tournamentInfo_IsOKBtnClick = false;
        // The coroutine is started by its name string, so renaming it breaks this call without a
        // compile error.
        StartCoroutine("TournamentInfoShow");
    }

    public IEnumerator TournamentInfoShow()
    {
        TournamentInfoGroup.SetActive(true);
        TournamentInfo_BgImage.gameObject.SetActive(true);
        // The panel scale targets the global UI scale factor rather than 1 and uses an
        // overshooting ease; the 0.35 s wait lets it settle first.
        LeanTween.scale(TournamentInfoGroup, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.3f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.35f);

        // Each element gets the same pop, to 1.15 over 0.15 s and then back to 1 over 0.1 s. The
        // 0.05 s waits stagger them: line at 0.35 s, cup at 0.40, gift at 0.45, head at 0.50,
        // crown and badge together at 0.55, and texts at 0.60 after Show.
        LeanTween.scale(TournamentInfo_LineImage.gameObject, 1.15f * Vector3.one, 0.15f).setOnComplete(() => {
            LeanTween.scale(TournamentInfo_LineImage.gameObject, Vector3.one, 0.1f);
        });
        yield return new WaitForSeconds(0.05f);

        LeanTween.scale(TournamentInfo_CupImage.gameObject, 1.15f * Vector3.one, 0.15f).setOnComplete(() => {
            LeanTween.scale(TournamentInfo_CupImage.gameObject, Vector3.one, 0.1f);
        });
        // After sliding to its first height, the cup bobs between that height and the second one
        // forever, because a loop count of -1 never ends; the gift and head follow the same
        // pattern.
        LeanTween.moveLocalY(TournamentInfo_CupImage.gameObject, 762.2f, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => {
            LeanTween.moveLocalY(TournamentInfo_CupImage.gameObject, 780f, 1.0f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        });
        yield return new WaitForSeconds(0.05f);

        LeanTween.scale(TournamentInfo_GiftImage.gameObject, 1.15f * Vector3.one, 0.15f).setOnComplete(() => {
            LeanTween.scale(TournamentInfo_GiftImage.gameObject, Vector3.one, 0.1f);
        });
        LeanTween.moveLocalY(TournamentInfo_GiftImage.gameObject, 753.0f, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => {
            LeanTween.moveLocalY(TournamentInfo_GiftImage.gameObject, 780f, 1.0f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        });
        yield return new WaitForSeconds(0.05f);

        LeanTween.scale(TournamentInfo_OrangeHeadImage.gameObject, 1.15f * Vector3.one, 0.15f).setOnComplete(() => {
            LeanTween.scale(TournamentInfo_OrangeHeadImage.gameObject, Vector3.one, 0.1f);
        });
        LeanTween.moveLocalY(TournamentInfo_OrangeHeadImage.gameObject, 824.0f, 0.5f).setEase(LeanTweenType.easeOutSine).setEase(LeanTweenType.easeOutSine).setOnComplete(() => {
            LeanTween.moveLocalY(TournamentInfo_OrangeHeadImage.gameObject, 860.0f, 1.1f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        });
        yield return new WaitForSeconds(0.05f);

        LeanTween.scale(TournamentInfo_CrownImage.gameObject, 1.15f * Vector3.one, 0.15f).setOnComplete(() => {
            LeanTween.scale(TournamentInfo_CrownImage.gameObject, Vector3.one, 0.1f);
        });

        LeanTween.scale(TournamentInfo_BadgeImage.gameObject, 1.15f * Vector3.one, 0.15f).setOnComplete(() => {
            LeanTween.scale(TournamentInfo_BadgeImage.gameObject, Vector3.one, 0.1f);
        });
        yield return new WaitForSeconds(0.05f);

        // The two texts are enabled before the alpha tweens can show them; they fade in and slide
        // together over 0.5 s.
        TournamentInfo_Info1_1Text.enabled = true;
        TournamentInfo_Info1_2Text.enabled = true;

        LeanTween.textAlpha(TournamentInfo_Info1_1Text.rectTransform, 1.0f, 0.5f);
        LeanTween.textAlpha(TournamentInfo_Info1_2Text.rectTransform, 1.0f, 0.5f);
        LeanTween.moveLocalY(TournamentInfo_Info1_1Text.gameObject, 111.56f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(TournamentInfo_Info1_2Text.gameObject, 111.57f, 0.5f).setEase(LeanTweenType.easeOutSine);

        // Eight images pulse alpha forever, with periods between 0.4 and 0.6 s, so they drift out
        // of step and blink unevenly.
        LeanTween.alpha(Blink1Image.rectTransform, 1.0f, 0.4f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        LeanTween.alpha(Blink2Image.rectTransform, 1.0f, 0.6f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        LeanTween.alpha(Blink3Image.rectTransform, 1.0f, 0.45f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        LeanTween.alpha(Blink4Image.rectTransform, 1.0f, 0.42f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        LeanTween.alpha(Blink5Image.rectTransform, 1.0f, 0.5f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        LeanTween.alpha(Blink6Image.rectTransform, 1.0f, 0.51f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        LeanTween.alpha(Blink7Image.rectTransform, 1.0f, 0.52f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        LeanTween.alpha(Blink8Image.rectTransform, 1.0f, 0.46f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);

        yield return new WaitForSeconds(0.6f);

        LeanTween.scale(TournamentInfoBtnImage.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);

        // Polls once per frame with no timeout, so the popup stays on the first page until the
        // handler runs.
        while (!tournamentInfo_IsCoolBtnClick)
        {
            yield return new WaitForEndOfFrame();
        }
        // The first click switches to the second page: the button takes the OK sprite while the
        // first texts slide left and fade out over 0.3 s, and then the second text slides in and
        // fades up.
        TournamentInfoBtnImage.sprite = TournamentInfo_OKBtnSprite;

        LeanTween.moveLocalX(TournamentInfo_Info1_1Text.gameObject, -149.7f,0.3f);
        LeanTween.moveLocalX(TournamentInfo_Info1_2Text.gameObject, -149.7f, 0.3f);
        LeanTween.textAlpha(TournamentInfo_Info1_1Text.rectTransform, 0.0f, 0.3f);
        LeanTween.textAlpha(TournamentInfo_Info1_2Text.rectTransform, 0.0f, 0.3f);

        yield return new WaitForSeconds(0.3f);

        LeanTween.moveLocalX(TournamentInfo_Info2_2Text.gameObject, -7.13f, 0.3f);
        LeanTween.textAlpha(TournamentInfo_Info2_2Text.rectTransform, 1.0f, 0.3f);
        // The second poll waits for the OK flag, which the handler only sets once the first flag
        // is already true.
        while (!tournamentInfo_IsOKBtnClick)
        {
            yield return new WaitForEndOfFrame();
        }

        // Closing slides the whole group far to the left while the background fades. Both objects
        // are deactivated only after the 0.5 s tween ends, and then HomeScene is told.
        LeanTween.moveLocalX(TournamentInfoGroup, -2000.0f, 0.5f).setEase(LeanTweenType.easeInBack);
        LeanTween.alpha(TournamentInfo_BgImage.rectTransform, 0.0f, 0.5f);

        yield return new WaitForSeconds(0.5f);
        TournamentInfoGroup.SetActive(false);
        TournamentInfo_BgImage.gameObject.SetActive(false);
        FindObjectOfType<HomeScene>().OnTournamentInfoClose();
    }

    /// <summary>
    /// Each click advances one step: the first sets the first-page flag, the second sets the OK
    /// flag, and later clicks change nothing until Show clears both.
    /// </summary>
    public void OnTounamentInfoBtnClick()
    {
        if (!tournamentInfo_IsCoolBtnClick)
        {
            tournamentInfo_IsCoolBtnClick = true;
        }
        else if (!tournamentInfo_IsOKBtnClick)
        {
            tournamentInfo_IsOKBtnClick = true;
        }
    }
}
