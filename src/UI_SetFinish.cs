/*
 * Fills the clear and fail result panels with the bead count, goal score, player's score and a
 * top-ranking table built from GlobalManager.RankListByStage for the current stage. On a clear,
 * the player's entry is added or updated in that shared list, the list is sorted by descending
 * score in place, and the player's 1-based position picks the background and star sprite. Both
 * paths then set the next and retry buttons of the UI_Finish on the same GameObject, disabling
 * them and switching sprites when no beads are left.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_SetFinish : MonoBehaviour {

    public UILabel Clear_GoalScore;
    public UILabel Clear_MYScore;
    public UILabel[] Clear_TopRank;
    public UILabel[] Clear_TopScore;

    public UILabel Fail_GoalScore;
    public UILabel Fail_MYScore;
    public UILabel[] Fail_TopRank;
    public UILabel[] Fail_TopScore;

    public GameObject objBackNormal;
    public GameObject objBackGreat;
    public GameObject objBackExcellent;

    public UISprite spClearStar;

    public UILabel lbClearBeadCount;
    public UILabel lbFailBeadCount;

    private const string NORMAL_STAR = "star_win";
    private const string GREAT_STAR = "star_win_great";
    private const string EXCELLENT_STAR = "star_win_excellent";
    

    public void ClearInit(bool highscoreupdate) {

        // The count turns red at zero or below; nothing here sets it back to another color.
        if (GlobalManager.BeadCount <= 0) {
            lbClearBeadCount.color = Color.red;
        }
        lbClearBeadCount.text = GlobalManager.BeadCount.ToString();
        Clear_GoalScore.text = GlobalManager.GetStageGoalScore(GlobalManager.StageNum).ToString();
        Clear_MYScore.text = GlobalManager.Score.ToString();

        // Every row is reset to "-" with an empty score first, so rows beyond the list's length
        // keep these placeholders. Clear_TopScore needs at least as many entries as Clear_TopRank.
        for (int i = 0; i < Clear_TopRank.Length; i++)
        {
            Clear_TopRank[i].text = "-";
            Clear_TopScore[i].text = string.Empty;
        }

        if (GlobalManager.RankListByStage.ContainsKey(GlobalManager.StageNum))
        {
            List<RankList> list = GlobalManager.RankListByStage[GlobalManager.StageNum];
            if (list != null)
            {
                // Entries are matched by nickname only. A missing player is appended, while an
                // existing entry's score is replaced only when highscoreupdate is true.
                RankList tempRankList = list.Find(x => x.Nickname == GlobalManager.Nickname);
                // 자기한테 gdata 왔을떄 기록업데이트 안해도됨.
                if (tempRankList == null)
                {
                    RankList myRankList = new RankList
                    {
                        Nickname = GlobalManager.Nickname,
                        Score = GlobalManager.Score
                    };
                    list.Add(myRankList);
                }
                else if(highscoreupdate)
                {
                    // 일단 최고만 저장됨.. 중복으로 쌓이는걸 방지?
                    tempRankList.Score = GlobalManager.Score;
                }

                // Sorts the shared list in place from highest to lowest score, so later reads of
                // RankListByStage see the new order, including the player's entry.
                list.Sort((x, y) =>
                {
                    if (x.Score > y.Score) return -1;
                    else if (x.Score == y. Score) return 0;
                    else return 1;
                });

                // Rank is one more than the index of the last entry with the player's nickname, or
                // 0 if none matches. For example, scores 900, 700 (the player) and 500 give rank
                // 2, which selects the Great background.
                int rank = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].Nickname == GlobalManager.Nickname)
                    {
                        rank = i + 1;
                    }
                }

                OnClearBackgound(rank);

                for (int i = 0; i < Clear_TopRank.Length; i++)
                {
                    if (i < list.Count)
                    {
                        Clear_TopRank[i].text = list[i].Nickname;
                        Clear_TopScore[i].text = list[i].Score.ToString();
                    }
                }
            }
        }
        else
        {
            // When this stage has no list yet, a new one holding only the player is stored under
            // StageNum.
            List<RankList> list = new List<RankList>();
            RankList myRankList = new RankList
            {
                Nickname = GlobalManager.Nickname,
                Score = GlobalManager.Score
            };

            list.Add(myRankList);
            GlobalManager.RankListByStage.Add(GlobalManager.StageNum, list);

            // 혼자 달성했으니 탑3
            int rank = 1;

            OnClearBackgound(rank);

            for (int i = 0; i < Clear_TopRank.Length; i++)
            {
                if (i < list.Count)
                {
                    Clear_TopRank[i].text = list[i].Nickname;
                    Clear_TopScore[i].text = list[i].Score.ToString();
                }
            }
        }

        // Without a UI_Finish on this GameObject, the buttons are left untouched.
        UI_Finish ui = GetComponent<UI_Finish>();
        

        if (ui != null)
        {
            // With no beads, both buttons are disabled and given their plain sprites. The button's
            // normalSprite and its UISprite, when present, get the same name.
            if (GlobalManager.BeadCount <= 0)
            {
                ui.Clear_NextButton.enabled = false;
                ui.Clear_NextButton.normalSprite = "button_nextstage";
                UISprite sp = ui.Clear_NextButton.GetComponent<UISprite>();
                if (sp != null)
                {
                    sp.spriteName = "button_nextstage";
                }
                ui.Clear_Retry.enabled = false;
                ui.Clear_Retry.normalSprite = "button_retry";
                sp = ui.Clear_Retry.GetComponent<UISprite>();
                if (sp != null)
                {
                    sp.spriteName = "button_retry";
                }
            }
            else
            {
                ui.Clear_NextButton.enabled = true;
                ui.Clear_NextButton.normalSprite = "button_nextstage_2";
                UISprite sp = ui.Clear_NextButton.GetComponent<UISprite>();
                if (sp != null)
                {
                    sp.spriteName = "button_nextstage_2";
                }
                ui.Clear_Retry.enabled = true;
                ui.Clear_Retry.normalSprite = "button_retry_1";
                sp = ui.Clear_Retry.GetComponent<UISprite>();
                if (sp != null)
                {
                    sp.spriteName = "button_retry_1";
                }
            }
        }
    }

    /// <summary>
    /// Works like ClearInit for the fail panel, but it only reads the ranking, without adding or
    /// updating the player's entry, and it sets no background.
    /// </summary>
    public void FailInit() {

        if (GlobalManager.BeadCount <= 0) {
            lbFailBeadCount.color = Color.red;
        }
        lbFailBeadCount.text = GlobalManager.BeadCount.ToString();
        Fail_GoalScore.text = GlobalManager.GetStageGoalScore(GlobalManager.StageNum).ToString();
        Fail_MYScore.text = GlobalManager.Score.ToString();

        // The loop bounds come from Clear_TopRank, so Fail_TopRank and Fail_TopScore need at least
        // that many entries.
        for (int i = 0; i < Clear_TopRank.Length; i++)
        {
            Fail_TopRank[i].text = "-";
            Fail_TopScore[i].text = string.Empty;
        }

        if (GlobalManager.RankListByStage.ContainsKey(GlobalManager.StageNum))
        {
            List<RankList> list = GlobalManager.RankListByStage[GlobalManager.StageNum];
            if (list != null)
            {

                // Uses the same in-place descending sort of the shared list.
                list.Sort((x, y) =>
                {
                    if (x.Score > y.Score) return -1;
                    else if (x.Score == y.Score) return 0;
                    else return 1;
                });

                for (int i = 0; i < Clear_TopRank.Length; i++)
                {
                    if (i < list.Count)
                    {
                        Fail_TopRank[i].text = list[i].Nickname;
                        Fail_TopScore[i].text = list[i].Score.ToString();
                    }
                }
            }
        }

        UI_Finish ui = GetComponent<UI_Finish>();

        if (ui != null)
        {
            if (GlobalManager.BeadCount <= 0)
            {
                ui.Fail_NextButton.enabled = false;
                ui.Fail_NextButton.normalSprite = "button_nextstage";
                UISprite sp = ui.Fail_NextButton.GetComponent<UISprite>();
                if (sp != null)
                {
                    sp.spriteName = "button_nextstage";
                }
                ui.Fail_Retry.enabled = false;
                ui.Fail_Retry.normalSprite = "button_retry";
                sp = ui.Fail_Retry.GetComponent<UISprite>();
                if (sp != null)
                {
                    sp.spriteName = "button_retry";
                }
            }
            else
            {
                // Next is enabled only when UserStageScore holds at least StageNum entries. With 3
                // entries, StageNum 3 enables it and StageNum 4 disables it. Retry depends only on
                // having beads.
                int stageCount = GlobalManager.UserStageScore.Count;
                if (stageCount >= GlobalManager.StageNum)
                {
                    ui.Fail_NextButton.enabled = true;
                    ui.Fail_NextButton.normalSprite = "button_nextstage_2";
                    UISprite sp = ui.Fail_NextButton.GetComponent<UISprite>();
                    if (sp != null)
                    {
                        sp.spriteName = "button_nextstage_2";
                    }
                }
                else
                {
                    ui.Fail_NextButton.enabled = false; 
                    ui.Fail_NextButton.normalSprite = "button_nextstage";
                    UISprite sp = ui.Fail_NextButton.GetComponent<UISprite>();
                    if (sp != null)
                    {
                        sp.spriteName = "button_nextstage";
                    }
                }
                ui.Fail_Retry.enabled = true;
                ui.Fail_Retry.normalSprite = "button_retry_1";
                UISprite sp2 = ui.Fail_Retry.GetComponent<UISprite>();
                if (sp2 != null)
                {
                    sp2.spriteName = "button_retry_1";
                }
            }
        }
    }

    /// <summary>
    /// Hides all three backgrounds and resets the star first, then shows exactly one. Rank 1 gets
    /// Excellent, ranks 2 to 5 get Great, and anything else gets Normal, including 0 when the
    /// player was not found.
    /// </summary>
    void OnClearBackgound(int rank)
    {
        objBackNormal.SetActive(false);
        objBackGreat.SetActive(false);
        objBackExcellent.SetActive(false);
        spClearStar.spriteName = NORMAL_STAR;

        switch (rank)
        {
            case 1:
                objBackExcellent.SetActive(true);
                spClearStar.spriteName = EXCELLENT_STAR;
                break;
            case 2: case 3: case 4: case 5:
                objBackGreat.SetActive(true);
                spClearStar.spriteName = GREAT_STAR;
                break;
            default:
                objBackNormal.SetActive(true);
                spClearStar.spriteName = NORMAL_STAR;
                break;
        }
    }
}
