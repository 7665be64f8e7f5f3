/*
 * Shows a floating score: StartScore writes the text, sets a colour and target scale from a tier
 * number, and restarts the scale tween; after one second the parent GameObject is hidden. That
 * parent must be active again before the next StartScore can start its coroutine.
 */
using System.Collections.Generic;

using System.Collections;

using UnityEngine;





public class ObjectScoreCtrl : MonoBehaviour

{

		public TweenScale tws;
		public TweenPosition twp;
		public UILabel scoreLabel;
		public float journeyTime = 1.0f;
		private int num;


		private Transform sunrise;

		private float startTime;

	

		/// <summary>
		/// The num parameter hides the field of the same name and is the value passed to SetColor.
		/// ScoreCtrl runs up to its first yield before SetColor, so text and colour are set in the
		/// same frame.
		/// </summary>
		public void StartScore (string str, int num)
		{

				StartCoroutine (ScoreCtrl (str));
				SetColor (num);
		}

		private void SetColor (int num)
		{

				// Tiers are three wide: 0–2, 3–5, 6–8, 9–11, 12–14, then 15 and up. For example,
				// num 7 fails <3 and <6 and passes <9, giving scale 1.7. Negative values land in
				// the first tier.
				if (num < 3) {

						scoreLabel.color = new Color (255, 255, 255);

						scoreLabel.effectColor = new Color (255, 255, 255);

						tws.to = new Vector3 (1.2f, 1.2f, 1.2f);
                        // Resetting before enabling makes the tween play again from its start,
                        // even after an earlier run finished.
                        tws.ResetToBeginning();

                    tws.enabled = true;

				} else if (num < 6) {

						scoreLabel.color = new Color (23.0f / 255.0f, 237.0f / 255.0f, 246.0f / 255.0f);

						scoreLabel.effectColor = new Color (23.0f / 255.0f, 237.0f / 255.0f, 246.0f / 255.0f);

						tws.to = new Vector3 (1.5f, 1.5f, 1.5f);
                        tws.ResetToBeginning();

                    tws.enabled = true;

				} else if (num < 9) {

						scoreLabel.color = new Color (97.0f / 255.0f, 1.0f, 222.0f / 255.0f);

						scoreLabel.effectColor = new Color (97.0f / 255.0f, 1.0f, 222.0f / 255.0f);

						tws.to = new Vector3 (1.7f, 1.7f, 1.7f);
                        tws.ResetToBeginning();

                    tws.enabled = true;

				} else if (num < 12) {

						scoreLabel.color = new Color (242.0f / 255.0f, 1.0f, 39.0f / 255.0f);

						scoreLabel.effectColor = new Color (242.0f / 255.0f, 1.0f, 39.0f / 255.0f);

						tws.to = new Vector3 (1.9f, 1.9f, 1.9f);
                        tws.ResetToBeginning();

                    tws.enabled = true;

				} else if (num < 15) {

						scoreLabel.color = new Color (1.0f, 56.0f / 255.0f, 140f / 255.0f);

						scoreLabel.effectColor = new Color (1.0f, 56.0f / 255.0f, 140f / 255.0f);

						tws.to = new Vector3 (2.1f, 2.1f, 2.1f);
                        tws.ResetToBeginning();

                    tws.enabled = true;

				} else {

						scoreLabel.color = new Color (1.0f, 0 / 255.0f, 140.0f / 255.0f);

						scoreLabel.effectColor = new Color (1.0f, 0.0f, 140.0f / 255.0f);

						tws.to = new Vector3 (2.3f, 2.3f, 2.3f);
                        tws.ResetToBeginning();

                    tws.enabled = true;

				}
		}
	

		private IEnumerator ScoreCtrl (string str)
		{

				scoreLabel.text = str;

				yield return new WaitForSeconds (1f);

				

				transform.parent.gameObject.SetActive (false);
		}


}
