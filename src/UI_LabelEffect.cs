using System.Collections;
using UnityEngine;

/// <summary>
/// Q starts the "CoMoveUp" coroutine by name and W stops it and resets the local position.
/// </summary>
public class UI_LabelEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
		

	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            // Starting by string needs a coroutine method named "CoMoveUp" on this component.
            StartCoroutine("CoMoveUp");
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            StopCoroutine("CoMoveUp");
            transform.localPosition = Vector2.zero;
        }

    }

    /// <summary>
    /// Moves the label up a little every frame until W stops it.
    /// </summary>
    IEnumerator CoMoveUp()
    {
        while (true)
        {
            transform.localPosition += Vector3.up;
            yield return null;
        }
    }

}
