/*
 * Empty behaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class ObjectScroll : MonoBehaviour
{
    void Start ()
    {
		
	}

    void Update ()
    {
	    		
	}
}
