/*
 * Back-button handler that hides this panel by deactivating its GameObject.
 */
using UnityEngine;

public class EndlessModeList : MonoBehaviour {
	public void OnBackBtnClick()
	{
		this.gameObject.SetActive (false);
	}
}
