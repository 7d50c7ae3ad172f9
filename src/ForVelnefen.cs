/*
 * Component with empty Start and Update; it has no behaviour of its own.
 */
using UnityEngine;

public class ForVelnefen : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
