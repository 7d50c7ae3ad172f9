/*
 * Animates a flip-style score counter. Flip stores the old and new numbers and starts a coroutine
 * that shows the two half-card groups, writing the old number on the bottom half and the new one
 * on the top. It then collapses the long card to zero height in 0.12 s, switches its total text to
 * the new number and expands it back. Sibling-order changes between frames decide which half draws
 * over the other. Reset writes one number to all three texts and restores the default colors,
 * while ChangeToBlackMode turns the long card dark with white text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScorePad : MonoBehaviour {

	int numberOnPad;
	int number_from;
	int number_to;

	public GameObject PlayerScorePadTopGroup;
	public GameObject PlayerScorePadBottomGroup;
	public GameObject PlayerScorePadLongGroup;
	public Image PlayerScoreTopGroupBgImage	;
	public Image PlayerScoreBottomGroupBgImage;
	public Image PlayerScoreLongGroupBgImage;
	public Text PlayerScoreTopSideText;
	public Text PlayerScoreDownSideText;
	public Text PlayerScoreTotalText;
	public Image PlayerScoreLongGroupFrameImage;


	public void Flip(int from ,int to){
		number_from = from;
		number_to = to;
		StartCoroutine ("PlayerScorePadFlip");
	}


	public IEnumerator PlayerScorePadFlip(){
		PlayerScorePadTopGroup.SetActive (true);
		PlayerScorePadBottomGroup.SetActive (true);
		// Moving the long card last draws it over both halves while their texts change underneath.
		PlayerScorePadLongGroup.transform.SetAsLastSibling ();
		yield return new WaitForEndOfFrame ();

		PlayerScoreDownSideText.text = number_from +  "";
		PlayerScoreTopSideText.text = number_to + "";
		yield return new WaitForEndOfFrame ();

		PlayerScorePadTopGroup.transform.SetAsFirstSibling ();
		PlayerScorePadBottomGroup.transform.SetAsLastSibling ();

		yield return new WaitForEndOfFrame ();
		LeanTween.scaleY (PlayerScorePadLongGroup.gameObject, 0f, 0.12f).setEase (LeanTweenType.easeInSine);

		yield return new WaitForSeconds (0.12f);
		PlayerScoreTotalText.text = number_to + "";

		PlayerScorePadBottomGroup.transform.SetAsFirstSibling ();
		PlayerScorePadTopGroup.transform.SetAsLastSibling ();

		yield return new WaitForEndOfFrame ();
		LeanTween.scaleY (PlayerScorePadLongGroup.gameObject, 1f, 0.12f).setEase (LeanTweenType.easeOutSine);
		yield return new WaitForSeconds (0.12f);

		yield return new WaitForEndOfFrame ();
		// Forces the scale back to exactly 1 in case the tween ended short of it.
		PlayerScorePadLongGroup.transform.localScale = Vector3.one;
		PlayerScorePadLongGroup.transform.localScale = Vector3.one;

		yield return new WaitForEndOfFrame ();
		// The halves are hidden again, leaving only the long card, which now shows the new total.
		PlayerScorePadTopGroup.SetActive (false);
		PlayerScorePadBottomGroup.SetActive (false);
	}


	public void ChangeToBlackMode(){
		PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor ("161616FF");
		PlayerScoreTotalText.color = Color.white;
		PlayerScoreLongGroupFrameImage.color = Color.white;
	}

	public void Reset (int number) {
		PlayerScoreTopSideText.text = number + "";
		PlayerScoreDownSideText.text = number + "";
		PlayerScoreTotalText.text = number + "";

		PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor ("FFCB39FF");
		PlayerScoreTotalText.color = OGGameUtil.HexToColor ("161616FF");
		PlayerScoreLongGroupFrameImage.color = OGGameUtil.HexToColor ("161616FF");
	}
}
