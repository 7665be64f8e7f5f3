/*
 * Wires the clear and fail panels' buttons to what happens after a round. Next and retry spend one
 * bead: they check GlobalManager.BeadCount, request the stage through WebApi.Web_Get_Game, and
 * update the globals and load TempScene only in its success callback. The lobby buttons skip the
 * request. Active_ClearPan and Active_FailPan let other code show either panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_Finish : MonoBehaviour
{
	public GameObject ClearPan;
	public GameObject FailPan;

	public UIButton Clear_NextButton;
	public UIButton Clear_Retry;
	public UIButton Clear_Lobby;

	public UIButton Fail_NextButton;
	public UIButton Fail_Retry;
	public UIButton Fail_Lobby;

	public GameManager gameManager;

	// Use this for initialization
	void Start ()
	{
		// Handlers are registered once in Start, so all six button fields must be assigned before
		// this component starts.
		EventDelegate.Add (Clear_NextButton.onClick, Click_ClearNextButton);
		EventDelegate.Add (Clear_Retry.onClick, Click_Clear_Retry);
		EventDelegate.Add (Clear_Lobby.onClick, Click_Clear_Lobby);

		EventDelegate.Add (Fail_NextButton.onClick, Click_Fail_NextButton);
		EventDelegate.Add (Fail_Retry.onClick, Click_Fail_Retry);
		EventDelegate.Add (Fail_Lobby.onClick, Click_Fail_Lobby);
	}

	void Click_ClearNextButton ()
	{	
		// With StageNum 4 the request targets stage 5. When InspectOverLap returns false for it,
		// the popup's callback sends the player to Lobby, and no bead is checked or spent.
		int stagenum = GlobalManager.StageNum + 1; //다음 스테이지

		//중복여부 체크
		if ( CustomManager.Instance.InspectOverLap (stagenum) == false) {
			//Comming soon
			string warning = "Coming soon";
			PopupCreate.Common (Popup.BtnType.One, "Notice", warning, () => {
				SceneManager.LoadScene("Lobby");
			});
			return;
		}

		if (GlobalManager.BeadCount > 0) {
			if (gameManager != null) {
				gameManager.ImageLoading (true);
			}

			// StageNum, BeadCount and Score change only after the request succeeds, so a failed
			// request leaves them as they were. The failure callback only hides the loading image.
			WebApi.Instance.Web_Get_Game (stagenum,
				delegate() {									
					ObjectPoolManager.Instance.AllOff();
					GlobalManager.StageNum = stagenum;					
					GlobalManager.BeadCount--;
					GlobalManager.Score = 0;
					GlobalManager.CustomRoomGameMod = eMod.Play; 					
					SceneManager.LoadScene ("TempScene");
				}, delegate() {
					//API ERROR
					//조작비활성화 해제
					if (gameManager != null) {
						gameManager.ImageLoading (false);
					}
				});
			
		} else {
			//Bead count lower
			string warning = "There is not enough beads.";
			PopupCreate.Common (Popup.BtnType.One, "Notice", warning, null);
		}	

	}

	void Click_Clear_Retry ()
	{
		if (GlobalManager.BeadCount > 0) {
			if (gameManager != null) {
				gameManager.ImageLoading (true);
			}

			WebApi.Instance.Web_Get_Game (GlobalManager.StageNum,
				delegate() {					
					ObjectPoolManager.Instance.AllOff();					
					GlobalManager.BeadCount--;
					GlobalManager.Score = 0;
					GlobalManager.CustomRoomGameMod = eMod.Play; 					
					SceneManager.LoadScene ("TempScene");				
				}, delegate() {
					//조작비활성화 해제
					if (gameManager != null) {
						gameManager.ImageLoading (false);
					}
				});
			
		} else {
			//Bead count lower
			string warning = "There is not enough beads.";
			PopupCreate.Common (Popup.BtnType.One, "Notice", warning, null);
		}			
	}

	void Click_Clear_Lobby ()
	{
		if (gameManager != null) {
			gameManager.ImageLoading (true);
		}
		ObjectPoolManager.Instance.AllOff ();
		SceneManager.LoadScene ("Lobby");
	}

	void Click_Fail_NextButton ()
	{
		// Next on the fail panel follows the same path as on the clear panel.
		Click_ClearNextButton ();
	}

	void Click_Fail_Retry ()
	{
		if (GlobalManager.BeadCount > 0) {
			// Unlike the clear-panel retry, this shows no loading image and passes no failure
			// callback.
			WebApi.Instance.Web_Get_Game (GlobalManager.StageNum,
				delegate() {						
					ObjectPoolManager.Instance.AllOff();					
					GlobalManager.BeadCount--;
					GlobalManager.Score = 0;
					GlobalManager.CustomRoomGameMod = eMod.Play; 					
					SceneManager.LoadScene ("TempScene");				
				}, null);
		} else {
			//Bead count lower
			string warning = "There is not enough beads.";
			PopupCreate.Common (Popup.BtnType.One, "Notice", warning, null);
		}		

	}

	void Click_Fail_Lobby ()
	{
		ObjectPoolManager.Instance.AllOff ();
		SceneManager.LoadScene ("Lobby");
	}

	public void Active_ClearPan (bool active)
	{
		ClearPan.SetActive (active);
	}


	public void Active_FailPan (bool active)
	{
		FailPan.SetActive (active);
	}

}
