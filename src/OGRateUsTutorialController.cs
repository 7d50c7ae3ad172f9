/*
 * Plays a scripted rating walkthrough on a UI canvas, then offers a replay or a timed hand-off to
 * the app store. Each show method first calls Init to park the background, phone and finger away
 * from their resting spots and hide the later review frames. It then picks the platform sprites
 * and starts the matching animation coroutine. That coroutine chains LeanTween moves with
 * WaitForSeconds pauses so that each step starts about when the tween before it ends, and at its
 * end it starts ShowActionPanel by name. ShowActionPanel counts down and opens the store itself
 * unless a button handler stops it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OGRateUsTutorialController : MonoBehaviour {

	public GameObject Canvas;
	public GameObject BgImage;
	public GameObject PhoneGroup;
	public GameObject PhoneShadow;
	public GameObject Phone;
	public GameObject FingerGroup;

	public GameObject Finger;

	public GameObject ActionPanel;
	public GameObject ActionPanelText;


	public GameObject ActionReplayBtn;
	public GameObject ActionGoAppStoreBtn;

	[Header("Android")]
	public Sprite AndroidPhoneSprite;
	public Sprite AndroidPhoneShadowSprite;
	public GameObject AndroidReviewGroup;

	public GameObject AndroidReviewImage1;
	public GameObject AndroidReviewImage2;
	public GameObject AndroidReviewImage3;
	public GameObject AndroidReviewImage4;
	public GameObject AndroidReviewImage5;
	public GameObject AndroidReviewImage6;

	[Header("IOS")]
	public Sprite IOSPhoneSprite;
	public Sprite IOSPhoneShadowSprite;
	public Sprite IOSReviewSprite2;
	public Sprite IOSReviewSprite3;
	public GameObject IOSReviewGroup;

	public GameObject IOSReviewImage1;
	public GameObject IOSReviewImage2;

	/// <summary>
	/// Runs Init before any show call so the tutorial objects start parked and the later review
	/// frames start hidden.
	/// </summary>
	void Awake() {
		Init();
	}

	/// <summary>
	/// Resets the start state every animation relies on. The background sits 3000 units below and
	/// the phone group 3000 above, so the slide-in tweens to y 0 bring them in from opposite sides.
	/// The finger sits at (1100, -475), the point the first travel-time calculation measures from.
	/// Only the first Android frame stays active, and the groups are re-enabled by whichever show
	/// method runs.
	/// </summary>
	void Init() {
		BgImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -3000);
		PhoneGroup.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 3000);
		FingerGroup.GetComponent<RectTransform>().anchoredPosition = new Vector2(1100, -475);

		IOSReviewGroup.SetActive(false);
		IOSReviewImage2.SetActive(false);

		AndroidReviewGroup.SetActive (false);
		AndroidReviewImage2.SetActive (false);
		AndroidReviewImage3.SetActive (false);
		AndroidReviewImage4.SetActive (false);
		AndroidReviewImage5.SetActive (false);
		AndroidReviewImage6.SetActive (false);
	}

	/// <summary>
	/// Always plays the Android sequence, and the replay button comes back here.
	/// </summary>
	public void ShowAnimation()
    {
        ShowAndroidAnimation();
        Canvas.SetActive(true);
	}

	/// <summary>
	/// Init and the panel reset run before the coroutine starts, so a replay begins from the parked
	/// positions with no panel showing.
	/// </summary>
	public void ShowAndroidAnimation() {
		Init();

		// Reset ActionPanel
		ActionPanel.SetActive(false);
		ActionPanelText.SetActive(false);

		// Hide items
		foreach (Transform child in AndroidReviewGroup.transform) {
			// Only direct children are checked, and those tagged "Hide" are switched off on every
			// show so frames enabled in an earlier run do not linger.
			if (child.tag == "Hide") {
				child.gameObject.SetActive(false);
			}
		}

		// Setup components
		Phone.GetComponent<Image>().sprite = AndroidPhoneSprite;
		PhoneShadow.GetComponent<Image>().sprite = AndroidPhoneShadowSprite;

		// The first frame starts at y -628.5 and the coroutine raises it to +628.5, a rise of 1257
		// units over 0.8 s.
		AndroidReviewImage1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -628.5f);

		AndroidReviewGroup.SetActive (true);

		StartCoroutine(AnimateAndroidTutorial());
		Canvas.SetActive(true);
	}

	/// <summary>
	/// Same setup as the Android path, except that the second iOS frame is reset to its first
	/// sprite and parked at y -1200, so the coroutine can raise it and later swap its sprite.
	/// </summary>
	public void ShowIOSAnimation() {
		Init();

		// Reset ActionPanel
		ActionPanel.SetActive(false);
		ActionPanelText.SetActive(false);

		// Hide items
		foreach (Transform child in IOSReviewGroup.transform) {
			if (child.tag == "Hide") {
				child.gameObject.SetActive(false);
			}
		}

		// Setup components
		Phone.GetComponent<Image>().sprite = IOSPhoneSprite;
		PhoneShadow.GetComponent<Image>().sprite = IOSPhoneShadowSprite;

		IOSReviewImage1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -827);

		IOSReviewImage2.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -1200.0f);
		IOSReviewImage2.GetComponent<Image>().sprite = IOSReviewSprite2;

		IOSReviewGroup.SetActive(true);
		IOSReviewImage2.SetActive(true);

		StartCoroutine(AnimateiOSTutorial());
		Canvas.SetActive(true);	
	}

	/// <summary>
	/// Durations are fixed seconds except for finger travel, which is distance divided by a speed
	/// so that longer moves take longer. Each wait either lets the tween before it finish or
	/// overlaps it where a frame should appear mid-press.
	/// </summary>
	IEnumerator AnimateAndroidTutorial() {
		float time = 0.5f;

		// Slide in
		LeanTween
			.moveLocalY(BgImage, 0, time)
			.setEase(LeanTweenType.easeInOutSine);

		LeanTween
			.moveLocalY(PhoneGroup, 0, time)
			.setEase(LeanTweenType.easeInOutSine)
			.setEase(LeanTweenType.easeInOutSine);

		// The slide-ins take 0.5 s, so this leaves about one second of stillness before the first
		// frame rises.
		yield return new WaitForSeconds (1.5f);

		time = 0.8f;

		// Rate Us
		LeanTween
			.moveLocalY(AndroidReviewImage1, 628.5f, time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time + 0.3f);
	
		// Click 1
		time = ((new Vector2(532, -464)) - FingerGroup.GetComponent<RectTransform>().anchoredPosition).magnitude / 900.0f;
		// Travel time is distance over 900 units per second. From the Init spot (1100, -475) to
		// (532, -464) the distance is about 568.1, so the move takes about 0.63 s.
		LeanTween
			.moveLocal(FingerGroup, new Vector2(532, -464), time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time);

		time = 0.35f;
		// The finger dips to local y 0 and returns to -68 inside FingerGroup, a press that is
		// separate from the group's travel.
		LeanTween
			.moveLocalY(Finger, 0, time)
			.setEase(LeanTweenType.easeInOutSine);
		// Waiting only 0.2 s of the 0.35 s dip makes the second frame appear before the press
		// finishes.
		yield return new WaitForSeconds (0.2f);

		AndroidReviewImage2.SetActive(true);

		LeanTween
			.moveLocalY(Finger, -68, time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time);

		// Click 2
		time = ((new Vector2(707, -628)) - FingerGroup.GetComponent<RectTransform>().anchoredPosition).magnitude / 600.0f;
		// Uses a slower 600 units per second: from (532, -464) to (707, -628) is about 239.8
		// units, so about 0.40 s.
		LeanTween
			.moveLocal(FingerGroup, new Vector2(707, -628), time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time);

		time = 0.35f;
		LeanTween
			.moveLocalY(Finger, 0, time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time);

		AndroidReviewImage3.SetActive(true);
		yield return new WaitForSeconds (0.2f);

		AndroidReviewImage4.SetActive(true);

		LeanTween
			.moveLocalY(Finger, -68, time)
			.setEase(LeanTweenType.easeInOutSine);
		// The double wait holds the finger up an extra 0.35 s before the third press, which lands
		// on the same spot because FingerGroup is not moved between clicks 2 and 3.
		yield return new WaitForSeconds (time * 2);

		// Click 3
		LeanTween
			.moveLocalY(Finger, 0, time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time);

		AndroidReviewImage5.SetActive(true);
		yield return new WaitForSeconds (0.2f);

		AndroidReviewImage6.SetActive(true);

		LeanTween
			.moveLocalY(Finger, -68, time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time);

		// Moves the finger out to the side; the next Init puts it back at (1100, -475) wherever
		// this tween ends.
		LeanTween
			.moveLocal(FingerGroup, new Vector2(1100, -450), time)
			.setEase(LeanTweenType.easeInOutSine);

		time = 0.4f;
		yield return new WaitForSeconds (time);

		// Started by name so the button handlers can stop it with
		// StopCoroutine("ShowActionPanel"), since the string overload only stops coroutines that
		// were started with a string.
		StartCoroutine("ShowActionPanel");
	}

	IEnumerator AnimateiOSTutorial() {
		float time = 0.5f;
		LeanTween
			.moveLocalY(BgImage, 0, time)
			.setEase(LeanTweenType.easeInOutSine);

		LeanTween
			.moveLocalY(PhoneGroup, 0, time)
			.setEase(LeanTweenType.easeInOutSine)
			.setEase(LeanTweenType.easeInOutSine);

		yield return new WaitForSeconds (1.2f);

		// Rate Us
		time = 0.4f;
		LeanTween
			.moveLocalY(IOSReviewImage2, 30, time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time + 0.3f);

		// Click 1
		time = ((new Vector2(530, 255)) - FingerGroup.GetComponent<RectTransform>().anchoredPosition).magnitude / 900.0f;
		// From (1100, -475) to (530, 255) is about 926.2 units, so at 900 units per second this
		// move takes about 1.03 s.
		LeanTween
			.moveLocal(FingerGroup, new Vector2(530, 255), time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time);

		time = 0.35f;
		LeanTween
			.moveLocalY(Finger, 0, time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time);

		// The frame changes by swapping its sprite once the dip completes, rather than by enabling
		// another object as the Android path does.
		IOSReviewImage2.GetComponent<Image>().sprite = IOSReviewSprite3;

		LeanTween
			.moveLocalY(Finger, -68, time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time + 0.5f);

		// Click 2
		time = ((new Vector2(720, 340)) - FingerGroup.GetComponent<RectTransform>().anchoredPosition).magnitude / 500.0f;
		// At 500 units per second, the move from (530, 255) to (720, 340) covers about 208.1 units
		// and takes about 0.42 s.
		LeanTween
			.moveLocal(FingerGroup, new Vector2(720, 340), time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time);

		time = 0.35f;
		LeanTween
			.moveLocalY(Finger, 0, time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time);

		LeanTween
			.moveLocalY(Finger, -68, time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time + 0.2f);

		LeanTween
			.moveLocal(FingerGroup, new Vector2(720, 0), time)
			.setEase(LeanTweenType.easeInOutSine);

		time = 0.4f;
		yield return new WaitForSeconds (time);

		StartCoroutine("ShowActionPanel");
	}



	/// <summary>
	/// Reveals the panel, the replay button and the store button 0.3 s apart, then counts down on
	/// the store button in four 1 s steps and five 0.2 s steps. About 5.9 s after it starts, the
	/// store opens and the canvas hides, unless OnGoAppStoreBtnClicked or OnReplayBtnClicked stops
	/// it first.
	/// </summary>
	IEnumerator ShowActionPanel() {
		ActionGoAppStoreBtn.SetActive (false);
		ActionReplayBtn.SetActive (false);

		yield return new WaitForSeconds (0.3f);

		ActionPanel.SetActive (true);

		yield return new WaitForSeconds (0.3f);

		ActionReplayBtn.SetActive (true);

		yield return new WaitForSeconds (0.3f);

		ActionGoAppStoreBtn.SetActive (true);
		ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store";

		yield return new WaitForSeconds (1.0f);

		ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store (3)";

		yield return new WaitForSeconds (1.0f);

		ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store (2)";

		yield return new WaitForSeconds (1.0f);

		ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store (1)";

		yield return new WaitForSeconds (1.0f);

		ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store now .";

		var timing = 0.2f;
		yield return new WaitForSeconds (timing);

		ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store now ..";

		yield return new WaitForSeconds (timing);

		ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store now ...";

		yield return new WaitForSeconds (timing);

		ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store now .";

		yield return new WaitForSeconds (timing);

		ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store now ..";

		yield return new WaitForSeconds (timing);

		ActionGoAppStoreBtn.GetComponentInChildren<Text>().text = "Go to Store now ...";

		TechMgr.RateUs.__OpenAppStore();
		Canvas.SetActive(false);
		yield return null;
	}

	/// <summary>
	/// Stopping the countdown first keeps it from opening the store a second time alongside
	/// ShowRedirectText.
	/// </summary>
	public void OnGoAppStoreBtnClicked() {
		StopCoroutine("ShowActionPanel");
		StartCoroutine(ShowRedirectText());
	}

	/// <summary>
	/// Stops the pending countdown, and ShowAnimation then resets everything through Init and plays
	/// the Android sequence again.
	/// </summary>
	public void OnReplayBtnClicked() {
		StopCoroutine("ShowActionPanel");
		ShowAnimation();
	}

	/// <summary>
	/// Hides both buttons and shows an animated opening message, then opens the store about 1.2 s
	/// after the click, after six 0.2 s waits.
	/// </summary>
	IEnumerator ShowRedirectText() {
		ActionGoAppStoreBtn.SetActive (false);
		ActionReplayBtn.SetActive (false);

		var timing = 0.2f;
		yield return new WaitForSeconds (timing);

		var storeName = "Google Play";
		ActionPanelText.GetComponent<Text>().text = string.Empty;
		ActionPanelText.SetActive (true);

		timing = 0.2f;
		ActionPanelText.GetComponent<Text>().text = string.Format("Opening {0} now .", storeName);

		yield return new WaitForSeconds (timing);

		ActionPanelText.GetComponent<Text>().text = string.Format("Opening {0} now ..", storeName);

		yield return new WaitForSeconds (timing);

		ActionPanelText.GetComponent<Text>().text = string.Format("Opening {0} now ...", storeName);

		yield return new WaitForSeconds (timing);

		ActionPanelText.GetComponent<Text>().text = string.Format("Opening {0} now .", storeName);

		yield return new WaitForSeconds (timing);

		ActionPanelText.GetComponent<Text>().text = string.Format("Opening {0} now ..", storeName);

		yield return new WaitForSeconds (timing);

		ActionPanelText.GetComponent<Text>().text = string.Format("Opening {0} now ...", storeName);

		TechMgr.RateUs.__OpenAppStore();
		Canvas.SetActive(false);
	}

	IEnumerator FingerClickAnimation(Vector2 clickPosition) {
		// Click 1
		var time = ((clickPosition) - FingerGroup.GetComponent<RectTransform>().anchoredPosition).magnitude / 400.0f;
		// Moves the group to clickPosition at 400 units per second, so going from (1100, -475) to
		// (700, -475) takes 1.0 s. It then dips the finger to y 0 over 0.5 s, with no return
		// stroke.
		LeanTween
			.moveLocal(FingerGroup, clickPosition, time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time);

		time = 0.5f;
		LeanTween
			.moveLocalY(Finger, 0, time)
			.setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds (time);


	}
}
