/*
 * Opens the stage entry panel with the goal score for GlobalManager.StageNum and starts that stage
 * when the player has beads. Starting asks WebApi for the game data. The first callback spends one
 * bead, sets Play mode and loads InGameRoom, and the second callback turns the lobby loading image
 * off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_Entry : MonoBehaviour {

    public GameObject entry;

    public UIButton StartButton;
    public UIButton LobbyButton;

    public UILabel GoalLabel;
    
    [HideInInspector]
    public int StageNum;

    public LobbyManager lobbymanager;
	// Use this for initialization
	void Start () {
        EventDelegate.Add(StartButton.onClick, Click_StartButton);
        EventDelegate.Add(LobbyButton.onClick, Click_LobbyButton);
	}

    void Click_StartButton()
    {
        // With no beads left, only a notice popup appears and nothing is requested.
        if(GlobalManager.BeadCount > 0)
        {
            if(lobbymanager != null)
            {
                // lobbymanager is optional, and each use checks it for null.
                lobbymanager.ImageLoading(true);
            }
            MonoSingleton<WebApi>.Instance.Web_Get_Game(GlobalManager.StageNum,()=> {
                GlobalManager.BeadCount--;
                GlobalManager.CustomRoomGameMod = eMod.Play;
                SceneManager.LoadScene("InGameRoom");
            }, ()=> {
                if (lobbymanager != null)
                {
                    lobbymanager.ImageLoading(false);
                }
            });
        }
        else
        {
            PopupCreate.Common(Popup.BtnType.One, "Notice", "There is not enough beads.", null);
        }
    }

    void Click_LobbyButton()
    {
        entry.SetActive(false);
        // Closing the panel resets the shared stage number to 0.
        GlobalManager.StageNum = 0;
    }

    public void OpenUI_Entry()
    {
        entry.SetActive(true);
        // Reads the goal for GlobalManager.StageNum rather than this component's StageNum field,
        // so the shared value must be set before opening.
        GoalLabel.text = GlobalManager.GetStageGoalScore(GlobalManager.StageNum).ToString();
    }

}
