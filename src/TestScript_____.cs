using UnityEngine;

public class TestScript_____ : MonoBehaviour
{
    public BoxCollider col;

	// Use this for initialization
	void Start ()
    {
        // Replaces any collider set in the Inspector with this object's own BoxCollider.
        col = this.GetComponent<BoxCollider>();
    }
	
	// Update is called once per frame
	void Update ()
    {

	}
}
