/*
 * Empty behaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class ObjectAction : MonoBehaviour
{
	void Start ()
    {
	}

	void Update ()
    {
		
	}
}
