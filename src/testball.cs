using UnityEngine;





public class testball : MonoBehaviour

{

		private Rigidbody2D rigi;
	// Use this for initialization
	void Start ()
	{
			rigi = GetComponent<Rigidbody2D> ();
	}

	// Update is called once per frame
	void Update ()
	{
			// Each A key press adds a single upward force of 20 to the body.
			if (Input.GetKeyDown (KeyCode.A)) {
					Debug.Log ("@");
					rigi.AddForce (new Vector2 (0f, 20f));
			}
	}
}
