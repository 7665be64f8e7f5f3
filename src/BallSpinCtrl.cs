/*
 * Unity component with an empty Start, so attaching it does nothing.
 */
using UnityEngine;

public class BallSpinCtrl : MonoBehaviour {

	void Start () {
		
	}
}
