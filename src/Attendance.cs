/*
 * Shows a daily attendance board once per calendar day. Init hides the board and fetches
 * attendance from the server. Its callback wires the attend button and calls ToDayCheck, which
 * reads GlobalManager's attendance list, day index and last attendance time. ToDayCheck fills each
 * row and shows the board only when the last attendance falls before today. Clicking attend posts
 * to the server and animates the row for the day being claimed; once the server answers, the board
 * hides and the lobby's mail manager checks for new mail.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Attendance : MonoBehaviour
{
    [Serializable]
    public class AtdDay
    {
        public UISprite itemicon;
        public UILabel itemcount;
        public TweenScale ts;
        public GameObject objCheck;
        public GameObject objCheckbox;
    }

    /// <summary>
    /// Rows in day order; row i shows entry i of GlobalManager.atdList.
    /// </summary>
    public AtdDay[] atdDayAry;
    public UIButton btnAttend;

    /// <summary>
    /// Set after the first click so the claim animation plays only once.
    /// </summary>
    bool isClick = false;
    public void Init()
    {
        gameObject.SetActive(false);

        MonoSingleton<WebApi>.Instance.Web_Get_Attend(() =>
        {
            EventDelegate.Add(btnAttend.onClick, Click_Attend);

            ToDayCheck();
        });
    }

    void ToDayCheck()
    {
        List<AttendData> gAtdList = GlobalManager.atdList;
        int atdDayIdx = GlobalManager.atdDay;
        DateTime atd = GlobalManager.atdTime;
        // Packs each date as year*10000 + month*100 + day, so comparing the integers compares
        // calendar days and ignores the time of day.
        int atdday = (atd.Year * 10000) + (atd.Month * 100) + atd.Day;
        int today = (DateTime.Now.Year * 10000) + (DateTime.Now.Month * 100) + DateTime.Now.Day;

        if ( atdday < today )
        {
            // Every row is reset before claimed days are marked, so rows past the list length keep
            // their old icon and count but lose any check.
            for(int i=0; i<this.atdDayAry.Length; ++i)
            {
                if (gAtdList.Count > i)
                {
                    if ((GlobalManager.ShopItemInfoList != null))
                    {
                        ShopItemInfo itemInfo = GlobalManager.ShopItemInfoList.Find(x => x.ItemType == gAtdList[i].ItemType);

                        if (itemInfo != null)
                        {
                            atdDayAry[i].itemicon.spriteName = itemInfo.IconSpriteName;
                            atdDayAry[i].itemicon.MakePixelPerfect();
                            atdDayAry[i].itemicon.transform.localScale = Vector3.one * 0.7f;
                        }
                    }

                    atdDayAry[i].itemcount.text = "x" + gAtdList[i].ItemCnt.ToString();
                }

                this.atdDayAry[i].ts.enabled = false;
                this.atdDayAry[i].objCheck.SetActive(false);
                this.atdDayAry[i].objCheckbox.SetActive(false);
            }

            int count = 0;

            // Rows 0 to atdDayIdx-1 count as claimed, and an index beyond the array is skipped;
            // for example, atdDay 3 checks the first three rows.
            for (int i = 0; i < atdDayIdx; ++i)
            {
                if (this.atdDayAry.Length > i)
                {
                    this.atdDayAry[i].ts.enabled = false;
                    this.atdDayAry[i].objCheck.SetActive(true);
                    this.atdDayAry[i].objCheckbox.SetActive(true);

                    count++;
                }
            }

            gameObject.SetActive(true);
        }
    }

    void Click_Attend()
    {
        MonoSingleton<WebApi>.Instance.Web_Post_Attend(() =>
        {
            gameObject.SetActive(false);

            GameObject manager = GameObject.Find("Manager");

            if (manager != null)
            {
                LobbyManager lobbyManager = manager.GetComponent<LobbyManager>();

                if (lobbyManager != null)
                {
                    lobbyManager.mailManager.NewMailCheck();
                }
            }
        });

        // Runs right after the request is sent, without waiting for its answer, and the request
        // above is sent on every click. Row atdDayIdx is the first day not yet claimed.
        if (isClick == false)
        {
            int atdDayIdx = GlobalManager.atdDay;

            if ( this.atdDayAry.Length > atdDayIdx )
            {
                this.atdDayAry[atdDayIdx].ts.enabled = true;
                this.atdDayAry[atdDayIdx].ts.PlayForward();
                this.atdDayAry[atdDayIdx].objCheck.gameObject.SetActive(true);
                this.atdDayAry[atdDayIdx].objCheckbox.gameObject.SetActive(true);
            }

            isClick = true;
        }
    }
}
