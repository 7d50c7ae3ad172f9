/*
 * Clicking the title flips the active state of each GameObject in m_objs.
 */
using UnityEngine;
using System.Collections.Generic;
public class OGBackdoorTitleScript : MonoBehaviour {
	public List<GameObject> m_objs;
	public void OnTitleClick(){
		if (m_objs != null && m_objs.Count > 0) {
			foreach (var o in m_objs) {
				o.SetActive (!o.activeSelf);
			}
		}
	}
		
}
