/*
 * Runs the result screen. ShowResultPage fills the score, best score, class and dialog texts,
 * disables the three buttons, and starts a staged coroutine. That coroutine fades and scales the
 * elements in, then re-enables the buttons and GameMgr.canBack about 1.33 s later. CloseAndReset
 * fades everything out over 0.2 s, then ResetAllObj returns each element to its hidden start state
 * and the object is deactivated half a second later. ResetOnLeaveScene does the same reset without
 * animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ResultPageBase : MonoBehaviour {

	/*************** Result Page ***************/
	public Image BgImage;
	public Text ScoreText;
	public Text BestScoreText;
	public Image RetryBtnImage;
	public Image ModeBtnImage;
	public Image HomeBtnImage;
	public Image ManImage;
	public Image ScoreClassBGImage;
	public Text ScoreClassText;
	public Image DialogBarImage;
	public Image DialogImage;
	public Text DialogText;
	public Image HomeBtnShadowImage;
	public Image ModeBtnShadowImage;
	public Image RetryBtnShadowImage;
	public Text UnitText;
	/*************** Result Page ***************/

	public GameObject ResolutionAdjustGroup;

	/// <summary>
	/// Guards the one-time layout scaling in ShowResultPage.
	/// </summary>
	bool isInit = false;

	public void ShowResultPage (string curScore, string bestScore, string scoreClass, string scoreClassBgColor,string talkword) {

		if (!isInit) {
			ResolutionAdjustGroup.transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
			isInit = true;
		}

		// The buttons stay unclickable until ResultPageAnim ends, so a tap cannot act on a
		// half-shown page.
		RetryBtnImage.raycastTarget = false;
		ModeBtnImage.raycastTarget = false;
		HomeBtnImage.raycastTarget = false;
		ScoreText.text = curScore;
		BestScoreText.text = "BEST " + bestScore;
		ScoreClassText.text = scoreClass;
		// The class text takes the RGB of scoreClassBgColor with alpha 0, so it stays invisible
		// until ResultPageAnim fades it to 1.
		ScoreClassText.color = new Color (OGGameUtil.HexToColor(scoreClassBgColor).r, OGGameUtil.HexToColor(scoreClassBgColor).g, OGGameUtil.HexToColor(scoreClassBgColor).b, 0);
		ScoreClassBGImage.color = OGGameUtil.HexToColor ("FFFFFF00");

		UnitText.color = OGGameUtil.HexToColor ("161616FF");
		DialogText.text = talkword;

		StartCoroutine ("ResultPageAnim");
	}

	/// <summary>
	/// The buttons are disabled first, so no further tap arrives during the 0.2 s fade.
	/// </summary>
	public void CloseAndReset() {
		HomeBtnImage.raycastTarget = false;
		ModeBtnImage.raycastTarget = false;
		RetryBtnImage.raycastTarget = false;

		LeanTween.alpha (RetryBtnImage.rectTransform, 0f, 0.2f);
		LeanTween.alpha (ModeBtnImage.rectTransform, 0f, 0.2f);
		LeanTween.alpha (HomeBtnImage.rectTransform, 0f, 0.2f);
		LeanTween.alpha (ManImage.rectTransform, 0f, 0.2f);
		LeanTween.alpha (ScoreClassBGImage.rectTransform, 0f, 0.2f);
		LeanTween.alpha (DialogBarImage.rectTransform, 0f, 0.2f);
		LeanTween.alpha (DialogImage.rectTransform, 0f, 0.2f);
		LeanTween.alpha (RetryBtnShadowImage.rectTransform, 0f, 0.2f);
		LeanTween.alpha (HomeBtnShadowImage.rectTransform, 0f, 0.2f);
		LeanTween.alpha (ModeBtnShadowImage.rectTransform, 0f, 0.2f);
		LeanTween.textAlpha (UnitText.rectTransform, 0f, 0.2f);
		LeanTween.textAlpha (ScoreText.rectTransform, 0f, 0.2f);
		LeanTween.textAlpha (BestScoreText.rectTransform, 0f, 0.2f);
		LeanTween.textAlpha (ScoreClassText.rectTransform, 0f, 0.2f);
		LeanTween.alpha (BgImage.rectTransform, 0f, 0.2f);
		// Only this last tween carries the callback. All the fades share the 0.2 s duration, so
		// they end together before the reset runs, and deactivation follows 0.5 s later.
		LeanTween.textAlpha (DialogText.rectTransform, 0f, 0.2f).setOnComplete(() => {
			ResetAllObj();
            LeanTween.delayedCall(0.5f, () => {
                gameObject.SetActive(false);
            });
		});
	}

    public void ResetOnLeaveScene()
    {
        ResetAllObj();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores the start state that ResultPageAnim animates from: the man at x -1050, the dialog
    /// bar at x -180, the score texts and unit at zero scale, and the images and dialog text
    /// transparent.
    /// </summary>
    void ResetAllObj()
    {
        // Stops the endless ping-pong pulse started in ResultPageAnim, which would otherwise keep
        // rescaling the score after the reset.
        LeanTween.cancel(ScoreText.gameObject);
        ManImage.rectTransform.localPosition = new Vector3(-1050, 154, 0);
        ScoreClassText.color = new Color(1f, 1f, 1f, 0);
        ScoreClassBGImage.color = new Color(1f, 1f, 1f, 0);
        ScoreText.rectTransform.localScale = Vector3.zero;
        BestScoreText.rectTransform.localScale = Vector3.zero;
        RetryBtnImage.color = new Color(1f, 1f, 1f, 0);
        ModeBtnImage.color = new Color(1f, 1f, 1f, 0);
        HomeBtnImage.color = new Color(1f, 1f, 1f, 0);
        DialogBarImage.color = new Color(1f, 1f, 1f, 0);
        DialogBarImage.rectTransform.localPosition = new Vector3(-180f, 575.1f, 0);
        DialogImage.color = new Color(1f, 1f, 1f, 0);
        RetryBtnShadowImage.color = new Color(1f, 1f, 1f, 0);
        ModeBtnShadowImage.color = new Color(1f, 1f, 1f, 0);
        HomeBtnShadowImage.color = new Color(1f, 1f, 1f, 0);
        DialogText.color = OGGameUtil.HexToColor("16161600");
        ScoreText.color = OGGameUtil.HexToColor("161616FF");
        BestScoreText.color = OGGameUtil.HexToColor("161616FF");
        UnitText.transform.localScale = Vector3.zero;
    }


	/// <summary>
	/// Each wait starts the next stage while earlier tweens still run, so the stages overlap.
	/// </summary>
	IEnumerator ResultPageAnim () {

        // Fades the Image on this GameObject itself rather than BgImage.
        LeanTween.alpha (GetComponent<Image> ().rectTransform, 1f, 0.3f);
		yield return new WaitForSeconds (0.3f);
		// The score overshoots to 1.1 while the unit and best score settle at 1, starting from the
		// zero scale set by ResetAllObj.
		LeanTween.scale (ScoreText.gameObject, Vector3.one * 1.1f, 0.25f).setEase (LeanTweenType.easeOutBounce);
		LeanTween.scale (UnitText.gameObject, Vector3.one, 0.25f).setEase (LeanTweenType.easeOutBounce);

		yield return new WaitForSeconds (0.1f);
		LeanTween.scale (BestScoreText.gameObject, Vector3.one, 0.25f).setEase (LeanTweenType.easeOutBounce);

		yield return new WaitForSeconds (0.08f);
		LeanTween.moveLocalX (DialogBarImage.gameObject, -116f , 0.3f).setEase (LeanTweenType.easeOutSine);
		LeanTween.alpha (DialogBarImage.rectTransform, 1f, 0.3f);
		LeanTween.alpha (DialogImage.rectTransform, 1f, 0.2f);
		LeanTween.textAlpha (DialogText.rectTransform, 1f, 0.3f);

		yield return new WaitForSeconds (0.1f);
		LeanTween.alpha (RetryBtnImage.rectTransform, 1f, 0.3f);
		LeanTween.alpha (HomeBtnImage.rectTransform, 1f, 0.3f);
		LeanTween.alpha (ModeBtnImage.rectTransform, 1f, 0.3f);
		LeanTween.alpha (RetryBtnShadowImage.rectTransform, 1f, 0.3f);
		LeanTween.alpha (HomeBtnShadowImage.rectTransform, 1f, 0.3f);
		LeanTween.alpha (ModeBtnShadowImage.rectTransform, 1f, 0.3f);

		yield return new WaitForSeconds (0.6f);
		// The man slides in from x -1050 to -692.
		LeanTween.moveLocalX (ManImage.gameObject, -692f , 0.35f).setEase (LeanTweenType.easeOutBack);
		LeanTween.alpha (ManImage.rectTransform, 1f, 0.25f);
		LeanTween.alpha (ScoreClassBGImage.rectTransform, 1f, 0.25f);
		LeanTween.textAlpha (ScoreClassText.rectTransform, 1f, 0.25f);
		// Pulses forever between 1.1 and 1.2 until ResetAllObj cancels it.
		LeanTween.scale (ScoreText.gameObject, Vector3.one * 1.2f, 0.7f).setLoopPingPong(-1).setEase (LeanTweenType.easeOutSine);

		yield return new WaitForSeconds (0.15f);
		RetryBtnImage.raycastTarget = true;
		ModeBtnImage.raycastTarget = true;
		HomeBtnImage.raycastTarget = true;
		// Back navigation is enabled only here, once the buttons are clickable.
		Singleton<GameMgr>.Instance.canBack = true;
    }
}
