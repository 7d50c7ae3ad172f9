/*
 * Drives a banner ad panel. Init subscribes to ad events and requests a banner every five seconds
 * until OnBannerLoad sets hasBanner. Show slides the panel up, runs a remove-ads prompt with a
 * countdown, hides the prompt, then waits for hasBanner before showing the ad; ShowRemoveAdsAgain
 * hides the ad and replays that prompt. PurchaseRemoveAds stops the waiting coroutines, saves the
 * flag and slides the panel down, and GameMgr.IsBannerShow follows each slide.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BannerController : MonoBehaviour {

	public Image BgImage;
	public Image YesBtnImage, RemoveAdsImage;
	public Text RemoveAdsWordText, CountDownText, YesWordText;
	/// <summary>
	/// Set only by OnBannerLoad and never cleared here, so once it is true both polling loops end
	/// and later shows go ahead without waiting.
	/// </summary>
	bool hasBanner = false;
	bool isInit = false;

	static System.Action rg;

	public void Init () {
		// The prompt elements are resized only when the scale factor is below 1.
		if (!isInit && Singleton <GameMgr>.Instance.UIScaleFactor < 1) {
			ResolutionAdjust ();
		}

        // Started by name so PurchaseRemoveAds can stop it with the string overload of
        // StopCoroutine.
        StartCoroutine("LoadBannerPer5Sec");

		TechMgr.Ad.OnBannerLoaded += OnBannerLoad;
		TechMgr.Ad.OnBannerOpening += OnBannerOpening;
		TechMgr.Ad.OnBannerFailedToLoad += OnBannerFailedToLoad;
		TechMgr.Ad.OnBannerClosed += OnBannerClosed;
	}

	public void Show () {
		Singleton<GameMgr>.Instance.IsBannerShow = true;
		StartCoroutine ("ShowAnim");
	}

	/// <summary>
	/// Slides the panel to y -1034.3 and keeps the prompt up for 5 s. It then counts down to (0),
	/// one step per second, and fades out and deactivates the prompt. Only after about 9.5 s does
	/// it start waiting for the banner.
	/// </summary>
	IEnumerator ShowAnim () {
		LeanTween.moveLocalY(gameObject, -1034.3f, 0.3f);
		yield return new WaitForSeconds (5f);
		CountDownText.enabled = true;
		LeanTween.moveLocalX (YesWordText.gameObject, 358.86f, 0.3f).setEase(LeanTweenType.easeInOutQuint);
		LeanTween.textAlpha (CountDownText.rectTransform, 1f, 0.3f);
		yield return new WaitForSeconds (1f);
		CountDownText.text = "(2)";
		yield return new WaitForSeconds (1f);
		CountDownText.text = "(1)";
		yield return new WaitForSeconds (1f);
		CountDownText.text = "(0)";
		yield return new WaitForSeconds (1f);
		LeanTween.textAlpha (YesWordText.rectTransform, 0f, 0.2f);
		LeanTween.textAlpha (CountDownText.rectTransform, 0f, 0.2f);
		LeanTween.textAlpha (RemoveAdsWordText.rectTransform, 0f, 0.2f);
		LeanTween.alpha (YesBtnImage.rectTransform, 0f, 0.2f);
		LeanTween.alpha (RemoveAdsImage.rectTransform, 0f, 0.2f);
		yield return new WaitForSeconds (0.2f);
		YesWordText.gameObject.SetActive (false);
		CountDownText.gameObject.SetActive (false);
		RemoveAdsWordText.gameObject.SetActive (false);
		YesBtnImage.gameObject.SetActive (false);
		RemoveAdsImage.gameObject.SetActive (false);
		yield return new WaitForSeconds (0.3f);

		StartCoroutine ("Banner_WaitforShow");
	}

	IEnumerator Banner_WaitforShow () {
		// Checks every 0.1 s; if no banner ever loads, this loop never ends and ShowBanner is not
		// called.
		while (!hasBanner) {
			yield return new WaitForSeconds (0.1f);
		}
		TechMgr.Ad.ShowBanner ();
	}

    IEnumerator LoadBannerPer5Sec() {
        while (!hasBanner) {
            TechMgr.Ad.LoadBanner();
            yield return new WaitForSeconds(5f);
        }
    }

	/// <summary>
	/// Must be run with StartCoroutine. It resets the prompt to its start state (Yes label at x
	/// 409.46, a transparent countdown reading (3)) and replays the countdown. It then calls
	/// ShowBanner without checking hasBanner.
	/// </summary>
	public IEnumerator ShowRemoveAdsAgain () {
		TechMgr.Ad.HideBanner ();
		YesWordText.rectTransform.localPosition = new Vector3 (409.46f, 0f, 0f);
		CountDownText.color = OGGameUtil.HexToColor ("FFFFFF00");
		CountDownText.text = "(3)";

		YesWordText.gameObject.SetActive (true);
		CountDownText.gameObject.SetActive (true);
		RemoveAdsWordText.gameObject.SetActive (true);
		YesBtnImage.gameObject.SetActive (true);
		RemoveAdsImage.gameObject.SetActive (true);

		yield return new WaitForEndOfFrame ();
		LeanTween.textAlpha (YesWordText.rectTransform, 1f, 0.2f);
		LeanTween.textAlpha (RemoveAdsWordText.rectTransform, 1f, 0.2f);
		LeanTween.alpha (YesBtnImage.rectTransform, 1f, 0.2f);
		LeanTween.alpha (RemoveAdsImage.rectTransform, 1f, 0.2f);

		yield return new WaitForSeconds (5f);
		LeanTween.moveLocalX (YesWordText.gameObject, 358.86f, 0.3f).setEase (LeanTweenType.easeInOutQuint);
		LeanTween.textAlpha (CountDownText.rectTransform, 1f, 0.3f);
		yield return new WaitForSeconds (1f);
		CountDownText.text = "(2)";
		yield return new WaitForSeconds (1f);
		CountDownText.text = "(1)";
		yield return new WaitForSeconds (1f);
		CountDownText.text = "(0)";
		yield return new WaitForSeconds (1f);
		LeanTween.textAlpha (YesWordText.rectTransform, 0f, 0.2f);
		LeanTween.textAlpha (CountDownText.rectTransform, 0f, 0.2f);
		LeanTween.textAlpha (RemoveAdsWordText.rectTransform, 0f, 0.2f);
		LeanTween.alpha (YesBtnImage.rectTransform, 0f, 0.2f);
		LeanTween.alpha (RemoveAdsImage.rectTransform, 0f, 0.2f);
		yield return new WaitForSeconds (0.2f);
		YesWordText.gameObject.SetActive (false);
		CountDownText.gameObject.SetActive (false);
		RemoveAdsWordText.gameObject.SetActive (false);
		YesBtnImage.gameObject.SetActive (false);
		RemoveAdsImage.gameObject.SetActive (false);
		yield return new WaitForSeconds (0.3f);

		TechMgr.Ad.ShowBanner ();
	}

	public void ResolutionAdjust() {
		// With a factor of 0.8, the two prompt images and the remove-ads label shrink to 80
		// percent; the Yes and countdown texts keep their scale.
		YesBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
		RemoveAdsImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
		RemoveAdsWordText.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
	}

	public void PurchaseRemoveAds () {
        StopCoroutine("Banner_WaitforShow");
        StopCoroutine("LoadBannerPer5Sec");

        // Cancels any slide still running on the panel, so it cannot override the downward move in
        // HideBanner.
        LeanTween.cancel(gameObject);
        TechMgr.Datastore.GameDb.IsRemoveAds = true;
		TechMgr.Datastore.SaveGameDbToDiskIfOk ();
        HideBanner();
    }

    public void HideBanner()
    {
        TechMgr.Ad.HideBanner();
        // -1553 is the hidden panel Y, below the shown Y of -1034.3.
        LeanTween.moveLocalY(gameObject, -1553, 0.3f);
        Singleton<GameMgr>.Instance.IsBannerShow = false;
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }

    public void PutBannerBack()
	{
		// The ad and IsBannerShow are restored only after the 0.3 s slide completes.
		LeanTween.moveLocalY (gameObject, -1034.3f, 0.3f).setOnComplete (() => {
			TechMgr.Ad.ShowBanner ();
			Singleton <GameMgr>.Instance.IsBannerShow = true;
		});
	}

    public void OnBannerLoad() {
        hasBanner = true;
    }

    public void OnBannerOpening() {
       
    }

    public void OnBannerFailedToLoad(string str) {
		Debug.Log ("LoadFail");

	}

    public void OnBannerClosed() {
       
    }
}
