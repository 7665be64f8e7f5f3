/*
 * Stage-select button. Init renames the object, sets its number label and clear mark, and
 * SetStageRankingView shows a top-five badge. A click opens the entry UI only when the stage is at
 * most one past the count of completed stage records, storing the stage number in GlobalManager
 * first. Otherwise the click shows a notice popup.
 */
using UnityEngine;

public class Stage : MonoBehaviour
{
    public int StageNum = 0;
    public UIButton stagebutton;

    GameObject Entryobj;
    UI_Entry ui_entry;

    public GameObject objClear;

    void Start()
    {
        EventDelegate.Add(stagebutton.onClick, Click_StageButton);

        // Needs an active object named Entry with a UI_Entry in the scene, because GameObject.Find
        // skips inactive objects.
        Entryobj = GameObject.Find("Entry");
        ui_entry = Entryobj.GetComponent<UI_Entry>();
    }

    private void Click_StageButton()
    {
        // With 3 records in UserStageScore, stages 1 to 4 open and stage 5 shows the notice; this
        // counts records and does not look at their stage numbers.
        if (GlobalManager.UserStageScore.Count + 1 >= StageNum)
        {
            GlobalManager.StageNum = StageNum;
            ui_entry.OpenUI_Entry();
        }
        else
        {
            string message = "Please complete the previous steps.";
            PopupCreate.Common(Popup.BtnType.One, "Notice", message, null);
        }
    }

    /// <summary>
    /// Stage 초기화 
    /// </summary>
    /// <param name="stagenum">스테이지 번호</param>
    /// <param name="stagescore">스테이지 정보 -&gt; 넣을시 클리어 스테이지로 처리됨</param>
    public void Init(int stagenum, StageScore stagescore = null)
    {
        // Stage 7 becomes stage_7.
        name = "stage_" + stagenum.ToString();

        // Passing any StageScore shows the clear mark, whatever its contents.
        if (stagescore == null)
        {
            objClear.SetActive(false);
        }
        else
        {
            objClear.SetActive(true);
        }
        StageNum = stagenum;
        // lbStageNum must be linked in the Inspector before Init runs.
        lbStageNum.text = stagenum.ToString();
    }

    public UISprite spRankingView;
    public UILabel lbStageNum;

    public void SetStageRankingView(int rankvalue)
    {
        // Ranks 1 to 5 show sprites top1 to top5, and any other value, such as 0 or 6, hides the
        // badge.
        switch (rankvalue)
        {
            case 1:
                spRankingView.spriteName = "top1";
                spRankingView.gameObject.SetActive(true);
                break;
            case 2:
                spRankingView.spriteName = "top2";
                spRankingView.gameObject.SetActive(true);
                break;
            case 3:
                spRankingView.spriteName = "top3";
                spRankingView.gameObject.SetActive(true);
                break;
            case 4:
                spRankingView.spriteName = "top4";
                spRankingView.gameObject.SetActive(true);
                break;
            case 5:
                spRankingView.spriteName = "top5";
                spRankingView.gameObject.SetActive(true);
                break;
            default:
                spRankingView.gameObject.SetActive(false);
                break;
        }
    }
}
