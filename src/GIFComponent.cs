/*
 * Shows a looping sprite animation on a UI Image. Init sets the first frame and scales the image
 * by GameMgr's UIScaleFactor. PlayGIF then cycles the frames every 0.1 s until StopGIF is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GIFComponent : MonoBehaviour {


	public Image ShareImage;
	public Sprite[] GIFSpriteSequence;
	private WaitForSeconds GIFFrameInterval = new WaitForSeconds(0.1f);
	
	public void Init()
	{
		ShareImage.sprite = GIFSpriteSequence [0];
		ShareImage.rectTransform.localScale = Vector3.one * GameMgr.Instance.UIScaleFactor;
	}

	public void PlayGIF()
	{
		// Started by name so StopGIF can stop it with the same string.
		StartCoroutine ("PlayGIFCoroutine");
	}

	public void StopGIF()
	{
		StopCoroutine ("PlayGIFCoroutine");
	}
		
	private IEnumerator PlayGIFCoroutine() 
	{
		while (true)
		{
			for (int i = 0; i < GIFSpriteSequence.Length; ++i) {
				ShareImage.sprite = GIFSpriteSequence [i];
				yield return GIFFrameInterval;
			}
		}
	}

	
}
