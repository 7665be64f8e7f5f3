using UnityEngine;



/// <summary>
/// Has no fields, and its Start and Update have no body.
/// </summary>
public class StageClear : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
