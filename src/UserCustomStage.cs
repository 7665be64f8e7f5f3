/*
 * Fills one list entry for another user's custom stage and starts that stage when the entry is
 * clicked. Init must run first, because it stores the OtherUserStage record that the click handler
 * reads and registers that handler.
 */
using Pinball.Network;
using UnityEngine;

public class UserCustomStage : MonoBehaviour {

    public UIButton btnUserStage;
    public UILabel lbNickname;
    public UILabel lbRecoCnt;
    public UILabel lbPlayCnt;
    public UILabel lbTime;

    OtherUserStage otheruserstagedata;

    public void Init(OtherUserStage otheruserstage)
    {
        otheruserstagedata = otheruserstage;
        EventDelegate.Add(btnUserStage.onClick, Click_UserStage);
        lbNickname.text = otheruserstagedata.Nickname;
        lbRecoCnt.text = otheruserstagedata.RecoCnt.ToString();
        lbPlayCnt.text = otheruserstagedata.PlayCnt.ToString();
        // Built from plain ToString calls, so month and day are not zero-padded.
        lbTime.text = string.Format("{0}-{1}-{2}",
            otheruserstagedata.Time.Year.ToString(), 
            otheruserstagedata.Time.Month.ToString(), 
            otheruserstagedata.Time.Day.ToString());
    }

    private void Click_UserStage()
    {
        // The stage data request runs only after the popup's confirm callback, and the scene loads
        // only in WebApi's completion callback.
        PopupCreate.CustomPlayPopup(otheruserstagedata.Nickname, () => {
            MonoSingleton<WebApi>.Instance.Web_Get_Stage_GetOther(otheruserstagedata.StageId, () =>
            {
                // These globals are set before LoadScene. UIManager and UI_ScoreLabel read
                // IsOtherCustomMap and StageNum in their Start methods, which hides the skill
                // counter and the goal label for such maps.
                GlobalManager.CurrentCustomMapInfo = otheruserstagedata;
                GlobalManager.StageNum = 0;
                GlobalManager.CustomRoomGameMod = eMod.Play;
                GlobalManager.IsOtherCustomMap = true;
                UnityEngine.SceneManagement.SceneManager.LoadScene("InGameRoom");

            });
        });
    }
}
