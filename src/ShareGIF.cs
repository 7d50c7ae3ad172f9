/*
 * Runs a share or like popup showing an animated clip: SetShareGIF fills in the text, the button
 * sprite and the link, then either instantiates one of four prefab animations or, for index 4,
 * cycles ShareImage through a sprite sequence in a coroutine. ShowShareScene then slides the popup
 * in and starts the prefab's animation once the slide ends, so SetShareGIF has to be called before
 * it. Share, cancel and ResetOnLeaveScene each stop the thumb tween, destroy the prefab and hide
 * the sprite image, and share and cancel both end by invoking CancelShare_Delegate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;
using Debug = UnityEngine.Debug;

public class ShareGIF : MonoBehaviour
{
	public GameObject ShareGroup;
	public GameObject RotateGroup;
	private GameObject GIFPrefabTmp;
	public GameObject GIFPrefab001_BoxStep;
	public GameObject GIFPrefab002_TwistingBum;
	public GameObject GIFPrefab003_HandUpDown;
	public GameObject GIFPrefab004_A3Cut;
	public enum ActionType
	{
		Share = 0,
		Like = 1
	};

	public delegate void ShareComplete_Event();
	public delegate void CancelShare_Event();
	
	public Image BgImage;
	public Image ShareImage;
	public Image ShareBtnShadowImage;
	public Image ShareBtnImage;

	public Sprite[] GIFSpriteSequence;
	public Text TitleText;
	public Text BeggingText;

	public Image ThumbImage;
	public Sprite LikeSprite;
	public Sprite ShareSprite;
	
	
	public ShareComplete_Event ShareComplete_Delegate;
	public CancelShare_Event CancelShare_Delegate;

	/// <summary>
	/// Picks the content in SetShareGIF and is also the slot marked in RivalMode_GifShare when the
	/// player shares.
	/// </summary>
	private int GIFIndex;
	/// <summary>
	/// Cached so the coroutine yields the same object each frame instead of allocating a new one.
	/// </summary>
	private WaitForSeconds GIFFrameInterval = new WaitForSeconds(0.1f);
	private bool isInit;
	private string fbPostLink = "https://studio.example/";

	/// <summary>
	/// ResolutionAdjust runs only on the first call, so the scale is not applied twice.
	/// </summary>
	public void Init()
	{
		if (!isInit)
		{
			ResolutionAdjust();
		}

		isInit = true;
	}

	public void ShowShareScene()
	{
		// Counted on every show, before the slide-in starts.
		TechMgr.Datastore.GameDb.NumOfShareShow++;
		// Plays the prefab animation only after the slide-in ends. Indexes 4 to 7 have no prefab.
		LeanTween.moveLocalX(this.gameObject, 0f, 0.35f).setEase(LeanTweenType.easeOutQuint)
			.setOnComplete(() =>
			{
				if (GIFPrefabTmp != null)
				{
					GIFPrefabTmp.GetComponent<GIFComponent>().PlayGIF();
				}

				Singleton<GameMgr>.Instance.canBack = true;
				Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene_GIFShareShow);
				// The shadow pulses with no end; only the cancel and reset paths stop it.
				LeanTween.scale(ShareBtnShadowImage.gameObject, Vector3.one * 1.02f, 0.5f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
			});
	}

	public void ShowThumbAnim()
	{
		ThumbImage.enabled = true;
		// Bobs the thumb to y 148 and back with no end until a share, cancel or reset returns it
		// to its rest position.
		LeanTween.moveLocalY(ThumbImage.gameObject, 148f, 0.5f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
	}

	public void SetShareGIF(string title, string beggingText, Sprite[] sequence, float interval, int gifIndex, string link, ActionType type)
	{
		TitleText.text = title;
		BeggingText.text = beggingText;
		GIFSpriteSequence = sequence;
		// The interval sets how long each frame of the sprite sequence is shown; it has no effect
		// on the prefab animations.
		GIFFrameInterval = new WaitForSeconds(interval);
		GIFIndex = gifIndex;
		fbPostLink = link;

		if (type == ActionType.Like)
		{
			ShareBtnImage.sprite = LikeSprite;
		}
		else if (type == ActionType.Share)
		{
			ShareBtnImage.sprite = ShareSprite;
		}
		
		switch (GIFIndex)
		{
			case 0:
				GIFPrefabTmp = Instantiate(GIFPrefab001_BoxStep, gameObject.transform);
				// Taking the title's sibling index puts the prefab just before the title, so the
				// title draws on top of it.
				GIFPrefabTmp.transform.SetSiblingIndex(TitleText.transform.GetSiblingIndex());
				GIFPrefabTmp.GetComponent<GIFComponent>().Init();
				break;
			case 1:
				GIFPrefabTmp = Instantiate(GIFPrefab002_TwistingBum, gameObject.transform);
				GIFPrefabTmp.transform.SetSiblingIndex(TitleText.transform.GetSiblingIndex());
				GIFPrefabTmp.GetComponent<GIFComponent>().Init();
				break;
			case 2:
				GIFPrefabTmp = Instantiate(GIFPrefab003_HandUpDown, gameObject.transform);
				GIFPrefabTmp.transform.SetSiblingIndex(TitleText.transform.GetSiblingIndex());
				GIFPrefabTmp.GetComponent<GIFComponent>().Init();
				break;
			case 3:
				GIFPrefabTmp = Instantiate(GIFPrefab004_A3Cut, gameObject.transform);
				GIFPrefabTmp.transform.SetSiblingIndex(TitleText.transform.GetSiblingIndex());
				GIFPrefabTmp.GetComponent<GIFComponent>().Init();
				break;
			// Only this index uses the sprite sequence; other values above 3 instantiate nothing
			// and start nothing.
			case 4:
				ShareImage.gameObject.SetActive(true);
				StartCoroutine(PlayGIF());
				break;
		}
	}

	/// <summary>
	/// Repeats the sequence forever: for example, 10 sprites at 0.1s make a 1s loop. Only
	/// StopAllCoroutines in ResetOnLeaveScene ends it.
	/// </summary>
	private IEnumerator PlayGIF()
	{
		while (true)
		{
			int index = 0;
			while (index < GIFSpriteSequence.Length)
			{
				ShareImage.sprite = GIFSpriteSequence[index];
				yield return GIFFrameInterval;
				index++;
			}
		}
	}

	public void OnShareBtnClick()
	{
		Application.OpenURL(fbPostLink);
		// The flag and counter are changed in memory only; nothing here saves them to disk.
		TechMgr.Datastore.GameDb.RivalMode_GifShare[GIFIndex] = true;
		TechMgr.Datastore.GameDb.NumOfShareShare++;

		LeanTween.cancel(ThumbImage.gameObject);
		// The thumb's rest position, shared by the cancel and reset paths.
		ThumbImage.rectTransform.localPosition = new Vector3(128.5f, 117.2f,0f);
		ThumbImage.enabled = false;

		if (GIFPrefabTmp != null)
		{
			Destroy(GIFPrefabTmp);
			GIFPrefabTmp = null;
		}

		ShareImage.gameObject.SetActive(false);
		
		CancelShare_Delegate.Invoke();
	}

	public void OnCancelBtnClick()
	{
		TechMgr.Datastore.GameDb.NumOfShareClose++;
		LeanTween.cancel(ThumbImage.gameObject);
		LeanTween.cancel(ShareBtnShadowImage.gameObject);
		ThumbImage.rectTransform.localPosition = new Vector3(128.5f, 117.2f, 0f);
		ThumbImage.enabled = false;
		
		if (GIFPrefabTmp != null)
		{
			Destroy(GIFPrefabTmp);
			GIFPrefabTmp = null;
		}

		ShareImage.gameObject.SetActive(false);

		CancelShare_Delegate.Invoke();
	}

	public void ResetOnLeaveScene()
	{
		StopAllCoroutines();
		LeanTween.cancel(ThumbImage.gameObject);
		LeanTween.cancel(ShareBtnShadowImage.gameObject);
		ThumbImage.rectTransform.localPosition = new Vector3(128.5f, 117.2f, 0f);
		ThumbImage.enabled = false;

		if (GIFPrefabTmp != null)
		{
			Destroy(GIFPrefabTmp);
			GIFPrefabTmp = null;
		}
		
		ShareImage.gameObject.SetActive(false);
		// Unlike share and cancel, reset also stops the coroutine and deactivates the whole popup.
		gameObject.SetActive(false);
	}

	public void ResolutionAdjust()
	{
		// Doubles the base size and then applies the UI factor; for example 0.9 gives a 1.8 scale.
		ShareImage.rectTransform.localScale = Vector3.one * 2f * Singleton<GameMgr>.Instance.UIScaleFactor;
	}
}
