/*
 * Handles the pause panel's resume, restart and lobby buttons. Each restores Time.timeScale to 1,
 * which otherwise carries across scene loads. Restart rebuilds the ball in place for custom maps.
 * Other stages spend a bead and reload through TempScene once the server accepts the game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseButton : MonoBehaviour
{
    public UIButton ResumeButton;
    public UIButton ReStartButton;
    public UIButton HIghScoreButton;
    public UIButton LobbyButton;
    public GameObject PausePan;
    public GameManager gameM;
    void Start()
    {
        EventDelegate.Add(ResumeButton.onClick, Click_ResumButton);
        EventDelegate.Add(ReStartButton.onClick, Click_ReStartButton);
        EventDelegate.Add(LobbyButton.onClick, Click_LobbyButton);
    }

    private void Click_ResumButton()
    {
        Time.timeScale = 1f;
        PausePan.SetActive(false);
    }

    private void Click_ReStartButton()
    {
        Time.timeScale = 1f;
        PausePan.SetActive(false);
        ObjectPoolManager.Instance.AllOff();
        //만일 커스텀게임이라면
        if(GlobalManager.IsCustom || GlobalManager.IsOtherCustomMap)
        {
            ObjectPoolManager.Instance.AllOff();
            GlobalManager.Score = 0;
            UIManager.Instance.SLabel.ExecutionTW();
            if(GameManager.Instance.PlayerBall != null)
            {
                Destroy(GameManager.Instance.PlayerBall);
            }
            GameManager.Instance.PlayerBall = PlayManager.Instance.InitBall();
            GameManager.Instance.isGameEnd = false;
        }
        //스피드모드라면
        else
        {
            // A restart here needs at least one bead. The bead is deducted only in the success
            // callback of Web_Get_Game, so a failed request costs none.
            if (GlobalManager.BeadCount > 0)
            {
                MonoSingleton<WebApi>.Instance.Web_Get_Game(
                    GlobalManager.StageNum,
                    () =>
                    {
                        ObjectPoolManager.Instance.AllOff();
                        GlobalManager.BeadCount--;
                        GlobalManager.Score = 0;
                        GlobalManager.CustomRoomGameMod = eMod.Play;
                        UnityEngine.SceneManagement.SceneManager.LoadScene("TempScene");
                    },
                    null
                    );
            }
            else
            {
                string strContent = "There is not enough beads.";
                PopupCreate.Common(Popup.BtnType.One, "Notice", strContent);
            }
        }
    }

    private void Click_HighScoreButton()
    {

    }

    private void Click_LobbyButton()
    {
        Time.timeScale = 1f;
        ObjectPoolManager.Instance.AllOff();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Lobby");
    }
}
