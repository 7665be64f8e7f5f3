/*
 * Keeps the screen awake, plays the alpha tween once on the first frame, and two seconds later
 * loads the Login scene asynchronously.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Logo : MonoBehaviour
{
	public TweenAlpha ta;
	bool isfirst = true;
	void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

	}

	void Update()
	{
		// Runs on the first Update rather than in Start, and only once because isfirst is cleared.
		if (isfirst)
		{
			isfirst = false;
			ta.ResetToBeginning();
			ta.PlayForward();

			StartCoroutine("TimeCount");
		}
	}

	IEnumerator TimeCount()
	{
		while (true)
		{
			yield return new WaitForSeconds(2f);
			StartCoroutine("LoadYourAsyncScene");
			break;

		}
	}

	IEnumerator LoadYourAsyncScene()
	{
		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Login");
		while (!asyncLoad.isDone)
		{
			yield return null;

		}
	}
}
