/*
 * Drives the settings/pause overlay: a single settings button toggles a menu whose layout and
 * animation depend on the current GameMgr scene state. In the home scene the menu slides in and
 * out as a list; in the four game-mode scenes the same press pauses the scene and its Core and
 * swaps the button for a coach panel. Init must run first because it computes the right-edge
 * anchor used by the slide-out tweens and subscribes the purchase handlers. Tween ids are kept in
 * fields so every new show or hide cancels the tweens still running from the last one.
 */
using System;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
	public GameObject SettingListGroup;
	public GameObject CreditPanel;
	public GameObject RivalModeLeaderBoardGroup;

	public GameObject HowToPlayPanel;

	public Image BgImage;
	public Image SettingBtnImage;
	public Image SettingBtnBgImage;
	public Image SettingBgImage;
	public Image SettingBtnShadowImage;
	public Image SettingBtnTouchPanel;
	public Image HomeBtnImage;
	public Image VolumeBtnImage;
	public Image FacebookBtnImage;
	public Image RateUsBtnImage;
	public Image CreditBtnImage;
	public Image RestoreBtnShadowImage;
	public Image RestoreBtnImage;
	public Image NoAdsImage;
	public Image CoachImage;

	public Sprite CrossSprite;
	public Sprite ListSprite;
	public Sprite MuteSprite;
	public Sprite UnMuteSprite;
	public Sprite MenuSprite;
	public Sprite PauseSprite;

	/// <summary>
	/// Replaced whole by SetBgColor; the colour argument's own alpha is ignored in favour of the
	/// separate alpha parameter.
	/// </summary>
	private Color BgColorTmp = new Color(255f / 255f, 203f / 255f, 57f / 255f, 0.7f);

	/// <summary>
	/// Guards Init so the billing handlers are added only once; a second subscription would make
	/// every purchase alert and ads removal run twice.
	/// </summary>
	private bool IsInit = false;
	/// <summary>
	/// Half the screen width in a layout whose height is 2272 units; only x is used, as the
	/// off-screen target for the restore button and coach panel.
	/// </summary>
	private Vector3 topRightAnchor;

	public bool IsSettingShow = false;
	private bool IsEnableSfx = true;

	/// <summary>
	/// Ids of the last tweens started on the list, coach and restore objects, kept so a later
	/// toggle or hide can cancel them before starting new ones.
	/// </summary>
	private int settingListAnimId;
	private int coachAnimId;
	private int restoreAnimId;


	public void Init()
	{
		if (IsInit == false)
		{
			IsInit = true;

			// Example: a 1080x2160 screen gives 2160/2272 ≈ 0.9507 and x = 540/0.9507 ≈ 568, so
			// the restore button later moves to about 1168 and the coach to about 1493.
			topRightAnchor = new Vector3(Screen.width / 2f / (Screen.height / 2272f), 2272f, 0f);
			ResolutionAdjust();

			TechMgr.Billing.OnPurchaseProductFailedDelegate += OnPurchaseFailed;
			TechMgr.Billing.OnPurchaseProductSucceedDelegate += OnPurchaseSuccessed;
			TechMgr.Billing.OnRestoreCompletedDelegate += OnRestoreCompletedDelegate;
		}
	}
	//====================================================================================================================
	// Setting Btn

	public void OnSettingBtnDown()
	{
		// The flag flips before any branch, so every case below reads the new state: true means
		// the menu is opening.
		IsSettingShow = !IsSettingShow;
		Debug.Log(IsSettingShow);

		// Cancelling here also drops the pending onComplete of a closing tween, so reopening
		// within 0.3s is not undone by the old close callback.
		LeanTween.cancel(settingListAnimId);
		LeanTween.cancel(coachAnimId);
		LeanTween.cancel(restoreAnimId);
		Debug.Log("SettingBtn Down  " + Singleton<GameMgr>.Instance.curSceneState);
		switch (Singleton<GameMgr>.Instance.curSceneState)
		{
			case GameMgr.SceneEnum.HomeScene:
				// The home scene uses the full 58x64 button; the game-mode cases shrink it by 0.75
				// to 43.5x48.
				SettingBtnImage.rectTransform.sizeDelta = new Vector2(58f, 64f);
				if (IsSettingShow)
				{
					SettingBtnImage.sprite = CrossSprite;

					// The list and restore button are activated before the slide so the tween
					// animates visible objects.
					SettingListGroup.SetActive(IsSettingShow);
					RestoreBtnShadowImage.gameObject.SetActive(IsSettingShow);
					settingListAnimId = LeanTween
						.moveLocalX(SettingListGroup, SettingBtnImage.rectTransform.localPosition.x + 40f,
							0.5f).setEase(LeanTweenType.easeOutElastic).id;
				}
				else
				{
					SettingBtnImage.sprite = ListSprite;
					settingListAnimId = LeanTween
						.moveLocalX(SettingListGroup, SettingBtnImage.rectTransform.localPosition.x - 300f,
							0.3f).setEase(LeanTweenType.easeInBack).id;
					// The list and restore button are deactivated only when the restore tween
					// ends, so both stay visible while sliding out.
					restoreAnimId = LeanTween
						.moveLocalX(RestoreBtnShadowImage.gameObject, topRightAnchor.x + 600, 0.3f)
						.setEase(LeanTweenType.easeInBack).setOnComplete(() =>
						{
							RestoreBtnShadowImage.gameObject.SetActive(IsSettingShow);
							SettingListGroup.SetActive(IsSettingShow);
						}).id;
				}
				break;

			case GameMgr.SceneEnum.RivalModeScene:
				Debug.Log("TOOOOODQWD");
				// Each lookup may find nothing; the matching Pause call is skipped if that object
				// is missing.
				Core rivalCore = UnityEngine.Object.FindObjectOfType<Core>();
				RivalModeScene rivalScene = UnityEngine.Object.FindObjectOfType<RivalModeScene>();
				if (rivalCore != null)
				{
					rivalCore.Pause(IsSettingShow);
				}

				if (rivalScene != null)
				{
					rivalScene.Pause(IsSettingShow);
				}

				SettingBtnImage.rectTransform.sizeDelta = new Vector2(58f, 64f) * 0.75f;
				if (IsSettingShow)
				{
					// Back input is blocked while the overlay animates in and re-enabled after
					// 0.5s.
					Singleton<GameMgr>.Instance.canBack = false;

					CoachImage.gameObject.SetActive(IsSettingShow);
					SettingListGroup.SetActive(IsSettingShow);
					// The settings button fades out while the overlay is open; its touch panel is
					// turned off at once so it cannot be pressed again mid-fade.
					FadeOutSettingBtn(0.05F);

					LeanTween.delayedCall(0.5f, () => { Singleton<GameMgr>.Instance.canBack = true; });
				}
				else
				{
					// Closing restores the pause icon and button, then hides the overlay objects
					// after 0.3s and only then re-enables back input.
					Singleton<GameMgr>.Instance.canBack = false;
					SettingBtnImage.sprite = PauseSprite;
					SettingBtnShow(0.05F);

					LeanTween.delayedCall(0.3f, delegate()
					{
						CoachImage.gameObject.SetActive(IsSettingShow);
						SettingListGroup.SetActive(IsSettingShow);
						BgImage.gameObject.SetActive(IsSettingShow);
						RestoreBtnShadowImage.gameObject.SetActive(IsSettingShow);
						Singleton<GameMgr>.Instance.canBack = true;
					});
				}

				break;
			// Same open and close sequence as the rival mode case, with this scene's own object
			// paused.
			case GameMgr.SceneEnum.EyesightModeScene:

				Debug.Log("TOOOOODQWD");
				Core eyesightCore = UnityEngine.Object.FindObjectOfType<Core>();
				EyesightModeScene eyesightScene = UnityEngine.Object.FindObjectOfType<EyesightModeScene>();
				if (eyesightCore != null)
					eyesightCore.Pause(IsSettingShow);
				if (eyesightScene != null)
					eyesightScene.Pause(IsSettingShow);


				SettingBtnImage.rectTransform.sizeDelta = new Vector2(58f, 64f) * 0.75f;
				if (IsSettingShow)
				{
					Singleton<GameMgr>.Instance.canBack = false;

					CoachImage.gameObject.SetActive(IsSettingShow);
					SettingListGroup.SetActive(IsSettingShow);
					FadeOutSettingBtn(0.05F);
					LeanTween.delayedCall(0.5f, () => { Singleton<GameMgr>.Instance.canBack = true; });
				}
				else
				{
					SettingBtnImage.sprite = PauseSprite;
					SettingBtnShow(0.05F);
					Singleton<GameMgr>.Instance.canBack = false;
					LeanTween.delayedCall(0.3f, delegate()
					{
						CoachImage.gameObject.SetActive(IsSettingShow);
						SettingListGroup.SetActive(IsSettingShow);
						BgImage.gameObject.SetActive(IsSettingShow);
						RestoreBtnShadowImage.gameObject.SetActive(IsSettingShow);
						Singleton<GameMgr>.Instance.canBack = true;
					});
				}

				break;


			// Same sequence again, pausing the concentrate mode scene and its Core.
			case GameMgr.SceneEnum.ConcentrateModeScene:

				Debug.Log("TOOOOODQWD");
				Core concentrateCore = UnityEngine.Object.FindObjectOfType<Core>();
				ConcentrateModeScene concentrateScene = UnityEngine.Object.FindObjectOfType<ConcentrateModeScene>();
				if (concentrateCore != null)
					concentrateCore.Pause(IsSettingShow);
				if (concentrateScene != null)
					concentrateScene.Pause(IsSettingShow);


				SettingBtnImage.rectTransform.sizeDelta = new Vector2(58f, 64f) * 0.75f;
				if (IsSettingShow)
				{
					Singleton<GameMgr>.Instance.canBack = false;

					CoachImage.gameObject.SetActive(IsSettingShow);
					SettingListGroup.SetActive(IsSettingShow);
					FadeOutSettingBtn(0.05F);
					LeanTween.delayedCall(0.5f, () => { Singleton<GameMgr>.Instance.canBack = true; });
				}
				else
				{
					SettingBtnImage.sprite = PauseSprite;
					SettingBtnShow(0.05F);
					Singleton<GameMgr>.Instance.canBack = false;
					LeanTween.delayedCall(0.3f, delegate()
					{
						CoachImage.gameObject.SetActive(IsSettingShow);
						SettingListGroup.SetActive(IsSettingShow);
						BgImage.gameObject.SetActive(IsSettingShow);
						RestoreBtnShadowImage.gameObject.SetActive(IsSettingShow);
						Singleton<GameMgr>.Instance.canBack = true;
					});
				}

				break;
			// Same sequence again for invert mode; scene states not listed here only flip the flag
			// and cancel the tweens.
			case GameMgr.SceneEnum.InvertModeScene:

				Debug.Log("TOOOOODQWD");
				Core invertCore = UnityEngine.Object.FindObjectOfType<Core>();
				InvertModeScene invertScene = UnityEngine.Object.FindObjectOfType<InvertModeScene>();
				if (invertCore != null)
					invertCore.Pause(IsSettingShow);
				if (invertScene != null)
					invertScene.Pause(IsSettingShow);


				SettingBtnImage.rectTransform.sizeDelta = new Vector2(58f, 64f) * 0.75f;
				if (IsSettingShow)
				{
					Singleton<GameMgr>.Instance.canBack = false;

					CoachImage.gameObject.SetActive(IsSettingShow);
					SettingListGroup.SetActive(IsSettingShow);
					FadeOutSettingBtn(0.05F);
					LeanTween.delayedCall(0.5f, () => { Singleton<GameMgr>.Instance.canBack = true; });
				}
				else
				{
					SettingBtnImage.sprite = PauseSprite;
					SettingBtnShow(0.05F);
					Singleton<GameMgr>.Instance.canBack = false;
					LeanTween.delayedCall(0.3f, delegate()
					{
						CoachImage.gameObject.SetActive(IsSettingShow);
						SettingListGroup.SetActive(IsSettingShow);
						BgImage.gameObject.SetActive(IsSettingShow);
						RestoreBtnShadowImage.gameObject.SetActive(IsSettingShow);
						Singleton<GameMgr>.Instance.canBack = true;
					});
				}

				break;
		}
	}

	public void SetBgColor(Color color, float alpha)
	{
		BgColorTmp = new Color(color.r, color.g, color.b, alpha);
	}

	/// <summary>
	/// Restores the button's full opacity, with the shadow at 0.25, and re-enables touch input at
	/// once rather than when the fade ends.
	/// </summary>
	public void SettingBtnShow(float time)
	{
		LeanTween.alpha(SettingBtnImage.rectTransform, 1f, time);
		LeanTween.alpha(SettingBtnBgImage.rectTransform, 1f, time);
		LeanTween.alpha(SettingBtnShadowImage.rectTransform, 0.25f, time);
		SettingBtnTouchPanel.enabled = true;
		Debug.Log("Setting Btn Show");
	}

	/// <summary>
	/// Touch is disabled first so the button cannot be pressed while it fades; panels are moved
	/// off-screen and deactivated when the 0.3s coach tween finishes.
	/// </summary>
	public void SettingBtnHide(float time)
	{
		SettingBtnTouchPanel.enabled = false;
		RestoreBtnShadowImage.gameObject.SetActive(false);
		LeanTween.cancel(settingListAnimId);
		LeanTween.cancel(coachAnimId);
		LeanTween.cancel(restoreAnimId);

		BgImage.gameObject.SetActive(false);
		restoreAnimId = LeanTween.moveLocalX(RestoreBtnShadowImage.gameObject, topRightAnchor.x + 600, 0.2f)
			.id;
		coachAnimId = LeanTween.moveLocalX(CoachImage.gameObject, topRightAnchor.x + 925, 0.3f).setOnComplete(
			() =>
			{
				CoachImage.gameObject.SetActive(false);
				SettingListGroup.SetActive(false);
				RestoreBtnShadowImage.gameObject.SetActive(false);
			}).id;

		// The list returns to the same x-300 position used as the hidden spot in OnSettingBtnDown
		// and ResetOnLeaveScene.
		settingListAnimId = LeanTween
			.moveLocalX(SettingListGroup, SettingBtnImage.rectTransform.localPosition.x - 300f, 0.12f)
			.setEase(LeanTweenType.easeOutSine).id;

		LeanTween.alpha(SettingBtnImage.rectTransform, 0f, time);
		LeanTween.alpha(SettingBtnBgImage.rectTransform, 0f, time);
		LeanTween.alpha(SettingBtnShadowImage.rectTransform, 0f, time);

		Debug.Log("HIDDDDDe");
	}

	//====================================================================================================================
	// Other Btn
	public void OnHomeBtnDown()
	{
		// After the home scene is shown, every other open BaseScene view is turned off; the `as`
		// cast yields null for any scene that is not a HomeScene.
		Singleton<GameMgr>.Instance.Scenes.PopupAndShowScene<HomeScene>();

		BaseScene[] openScenes = UnityEngine.Object.FindObjectsOfType<BaseScene>();
		// Stops every running LeanTween, not only this component's, so no animation from the scene
		// being left keeps running.
		LeanTween.cancelAll();
		for (int i = 0; i < openScenes.Length; i++)
		{
			if (openScenes[i] as HomeScene == null)
				openScenes[i].SetViewActive(false);
		}
	}

	public void OnVolumeBtnDown()
	{
		// One flag drives both sound effects and music; it starts true, so the first press mutes
		// both.
		IsEnableSfx = !IsEnableSfx;
		TechMgr.Datastore.GameDb.IsEnableSfx = IsEnableSfx;
		Singleton<GameMgr>.Instance.Audios.EnabledSfx(IsEnableSfx);
		Singleton<GameMgr>.Instance.Audios.EnabledBgm(IsEnableSfx);
		if (IsEnableSfx)
			VolumeBtnImage.sprite = UnMuteSprite;
		else
			VolumeBtnImage.sprite = MuteSprite;
		// Persisted right away so the mute choice survives a restart, subject to the datastore's
		// own check.
		TechMgr.Datastore.SaveGameDbToDiskIfOk();
	}

	public void OnFacebookBtnDown()
	{
		Application.OpenURL("https://studio.example/");
	}

	public void OnRateUsBtnDown()
	{
		// The counter is raised before the prompt is shown; it is not saved to disk here.
		TechMgr.Datastore.GameDb.NumOfRateUsShow++;
		TechMgr.RateUs.ShowRateUs();
	}

	public void OnCreditBtnDown()
	{
		CreditPanel.SetActive(true);
		Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.HomeScene_Credit);
		// Scrolls from the top (1) to the bottom (0) over 20 seconds, looking up the ScrollRect on
		// every tween update.
		LeanTween.value(CreditPanel, (value) => { CreditPanel.GetComponent<ScrollRect>().verticalNormalizedPosition = value; }, 1f, 0F, 20f);
	}

	public void OnNoAdsDown()
	{
		// If ads are already removed the button just pulses twice to 1.05 scale; otherwise a
		// purchase starts and its result arrives through the handlers added in Init.
		if (TechMgr.Datastore.GameDb.IsRemoveAds)
		{
			LeanTween.scale(NoAdsImage.gameObject, Vector3.one * 1.05f, 0.35f).setLoopPingPong(2);
		}
		else
		{
			TechMgr.Billing.PurchaseProduct("tablefull_remove_ads");
		}
	}

	public void OnRestoreBtnDown()
	{
		TechMgr.Billing.RestorePurchases();
	}

	/// <summary>
	/// Resets state instantly without tweens, so the menu is closed and placed off-screen before
	/// the next scene shows it.
	/// </summary>
	public void ResetOnLeaveScene()
	{
		StopAllCoroutines();
		IsSettingShow = false;
		SettingListGroup.transform.localPosition = new Vector3(SettingBtnImage.rectTransform.localPosition.x - 300f, 970.9f, 0f);
		CoachImage.transform.localPosition = new Vector3(1852f, -567f, 0f);
		BgImage.gameObject.SetActive(false);
	}

	public void OnCreditCloseBtnDown()
	{
		Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.HomeScene);
		CreditPanel.gameObject.SetActive(false);
	}

	public void CreditAnim()
	{
	}

	public void OnHowToPlayBtnDown()
	{
		HowToPlayPanel.SetActive(true);
		HowToPlayPanel.GetComponent<HowToPlayInstruction>().ShowHowToPlay();
	}

	public void OnHowToPlayCloseBtnDown()
	{
		HowToPlayPanel.SetActive(false);
		Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.HomeScene);
	}

	public void ResolutionAdjust()
	{
		// Only shrinks the list on screens with a scale factor below 1; for example 0.8 gives a
		// 0.8 scale, while larger factors leave it unchanged.
		if (Singleton<GameMgr>.Instance.UIScaleFactor < 1f)
		{
			//Setting
			SettingListGroup.transform.localScale = new Vector3(Singleton<GameMgr>.Instance.UIScaleFactor, Singleton<GameMgr>.Instance.UIScaleFactor, 1f);
		}
	}

	/// <summary>
	/// Matches the reduced size and pause icon used in the game-mode branches of OnSettingBtnDown.
	/// </summary>
	public void ChangeSettingSpriteToPauseSprite()
	{
		SettingBtnImage.rectTransform.sizeDelta = new Vector2(58f, 64f) * 0.75f;
		SettingBtnImage.sprite = PauseSprite;
		Debug.Log("Change to pause");
	}

	public void ChangeSettingSpriteToMenuSprite()
	{
		SettingBtnImage.rectTransform.sizeDelta = new Vector2(58f, 64f);
		SettingBtnImage.sprite = ListSprite;
	}

	/// <summary>
	/// Same fade as SettingBtnHide but leaves the panels and their tweens alone, since the mode
	/// branches show the overlay while the button fades.
	/// </summary>
	private void FadeOutSettingBtn(float time)
	{
		SettingBtnTouchPanel.enabled = false;
		LeanTween.alpha(SettingBtnImage.rectTransform, 0f, time);
		LeanTween.alpha(SettingBtnBgImage.rectTransform, 0f, time);
		LeanTween.alpha(SettingBtnShadowImage.rectTransform, 0f, time);
	}

	public void OnPurchaseFailed(string errstr)
	{
		TechMgr.NativeHelper.ShowAlert("Remove Ads Purchase Failed", "Purchase failed. Please try again.", "OK", (int buttonIndex) =>
		{
		});
	}

	/// <summary>
	/// Other product ids are ignored. The thank-you alert appears only when the flag is not already
	/// set, but ads are removed on every success for this product.
	/// </summary>
	public void OnPurchaseSuccessed(string productId)
	{
		if (productId == "tablefull_remove_ads")
		{
			if (!TechMgr.Datastore.GameDb.IsRemoveAds)
			{
				TechMgr.NativeHelper.ShowAlert("Remove Ads Purchase Successful",
					"Thank you for supporting our game.\nEnjoy the ads free version of our game!", "Great!",
					(int buttonIndex) =>
					{
					});
			}

			Singleton<GameMgr>.Instance.BannerController.PurchaseRemoveAds();
		}
	}

	/// <summary>
	/// A failed restore shows nothing; a successful one removes ads before showing the alert.
	/// </summary>
	public void OnRestoreCompletedDelegate(bool isSucceed)
	{
		if (isSucceed)
		{
			Singleton<GameMgr>.Instance.BannerController.PurchaseRemoveAds();
			TechMgr.NativeHelper.ShowAlert("Remove Ads Restored Successful",
				"Restore Successful. Thank you for supporting our game.\nEnjoy the ads free version of our game!", "Great!",
				(int buttonIndex) =>
				{
				});
		}
	}
}
