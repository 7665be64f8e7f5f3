/*
 * Number keys drive an Animator for testing: keys 1 to 3 play states, 4 and 5 pause and resume
 * game time, and 6 and 7 choose whether animation follows that pause.
 */
using UnityEngine;

public class TestAnimation : MonoBehaviour {
	
	public Animator anim; 

	// Use this for initialization
	void Start () {

		anim = GetComponent<Animator> (); 
	
	}
	
	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown(KeyCode.Alpha1))
		{
			// Playing on layer 0 from normalized time 0 restarts the state even if it is already
			// playing.
			anim.Play ("TestAnimation", 0, 0);
		}

		if(Input.GetKeyDown(KeyCode.Alpha2))
		{
			anim.Play ("TestInit");
		}

		if(Input.GetKeyDown(KeyCode.Alpha3))
		{
			anim.Play ("Init");
		}

		if(Input.GetKeyDown(KeyCode.Alpha4))
		{
			Time.timeScale = 0; 
		}

		if(Input.GetKeyDown (KeyCode.Alpha5))
		{
			Time.timeScale = 1; 
		}

		if(Input.GetKeyDown (KeyCode.Alpha6))
		{
			anim.updateMode = AnimatorUpdateMode.Normal; 
		}

		if(Input.GetKeyDown (KeyCode.Alpha7))
		{
			// The animator keeps moving while key 4 holds the time scale at zero.
			anim.updateMode = AnimatorUpdateMode.UnscaledTime; 
		}
	
	}


}
