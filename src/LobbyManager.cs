/*
 * Drives the lobby screen. On Awake it clears the stage and custom-map globals, asks the web API
 * for stage scores and ad state, and initializes the shop, mail, attendance, gift and custom
 * pages. It then wires the setting, ad and currency buttons. The bead and diamond labels read
 * GlobalManager counts: WidgetUpdate refreshes both once, and the CoBeadTime coroutine rewrites
 * the bead label every second. Other pages call back through ImageLoading, WidgetUpdate and
 * SetStageRankingView, and Escape opens a single quit confirmation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LobbyManager : MonoBehaviour
{
    public TutorialPanel turorial;

    public UILabel lbBead;
    public UILabel lbDia;

    public UIButton btnBead;
    public UIButton btnDia;

    public BottomPan bottomPan;
    public UIButton btnSetting;
    public UIButton btnGifticon;

    public GiftPopup gifticon;

    public StageManager stageManager;
    public ShopManager shopManager;
    public MailManager mailManager;
    public CustomPage customPage;
    public Attendance attendance;

    public GameObject objImageLoading;
    public MyInfoPage myInfoPage;

    /// <summary>
    /// Holds the quit popup while it exists. Unity compares a destroyed object equal to null, so
    /// once that popup is closed, Escape can open a new one.
    /// </summary>
    GameObject objApplicationClosed = null;

    void Awake()
    {
        GlobalManager.StageNum = 0;

        // Awake never hides the overlay again; it stays up until ImageLoading(false) is called.
        ImageLoading(true); //이미지 로딩 중

        //커스텀 맵 정보 초기화
        GlobalManager.UserCustomMapRecommendDict.Clear();
        GlobalManager.UserCustomMapUpdateDateDict.Clear();
        GlobalManager.IsCustom = false;
        GlobalManager.CurrentCustomMapInfo = null;

        GlobalManager.IsOtherCustomMap = false;

        MonoSingleton<WebApi>.Instance.Web_Get_StageScore();

        shopManager.Init();
        mailManager.Init();
        attendance.Init();
        gifticon.Init();

        // Unlike the other pages, the custom page is given this manager so it can call back into
        // the lobby.
        customPage.Init(this);

        EventDelegate.Add(btnSetting.onClick, () =>
        {
            PopupCreate.SettingPopup();
        });

        EventDelegate.Add(btnGifticon.onClick, () =>
        {
            UnityAdsShow();
        });

        WidgetUpdate();

        StartCoroutine(CoBeadTime());

        // These shortcuts replay the first shop button on the bottom panel, then the shop's bead
        // or diamond tab. The second call depends on ShopManager.Init, run earlier in Awake,
        // having registered Click_Bead and Click_Dia on those buttons.
        EventDelegate.Add(btnBead.onClick, () =>
        {
            EventDelegate.Execute(bottomPan.Shop[0].onClick);
            EventDelegate.Execute(shopManager.btnBead.onClick);
        });

        EventDelegate.Add(btnDia.onClick, () =>
        {
            EventDelegate.Execute(bottomPan.Shop[0].onClick);
            EventDelegate.Execute(shopManager.btnDia.onClick);
        });

        //광고 수신여부 검사
        MonoSingleton<WebApi>.Instance.Web_Get_Ads(null);
        

        //튜토리얼
        int val = PlayerPrefs.GetInt("Tutorial ");

        // PlayerPrefs.GetInt yields 0 for a missing key, so a first launch always shows the
        // tutorial; only a stored 1 hides it.
        if (val != 1)
        {
            turorial.gameObject.SetActive(true);
            turorial.Init();
        }
        else
        {
            turorial.gameObject.SetActive(false);
        }


    }

    void UnityAdsShow()
    {
        // Hands the current ad count and the ad cooldown from GameTimeData to the ad popup.
        PopupCreate.UnityAdsPopup(GlobalManager.AdsCount, MonoSingleton<GameTimeData>.Instance.GetAdsCoolTime());
    }

    

    public void SetStageRankingView()
    {
        stageManager.SetStageRankingView(this);
    }

    public void WidgetUpdate()
    {
        lbDia.text = GlobalManager.DiaCount.ToString();

        // With no beads, the label shows the refill countdown as minutes and zero-padded seconds;
        // for example, 3 min 5 s becomes "3:05".
        if (GlobalManager.BeadCount == 0)
        {
            TimeSpan time = MonoSingleton<GameTimeData>.Instance.GetBeadTimer();
            lbBead.text = string.Format("{0}:{1:00}", time.Minutes, time.Seconds);
        }
        else
        {
            lbBead.text = GlobalManager.BeadCount.ToString();
        }
    }

    /// <summary>
    /// Runs once per real second, unaffected by Time.timeScale, for as long as the lobby runs.
    /// Below 20 beads the counter goes 2, 1, 0, so the label flips on every second tick. It starts
    /// in count view, so the first flip, two seconds in, shows the timer and the next shows the
    /// count. At 20 or more beads the count is written on every tick.
    /// </summary>
    IEnumerator CoBeadTime()
    {
        int viewChangeCount = 2;
        bool isBeadCountView = true;

        while (true)
        {
            if (GlobalManager.BeadCount < 20)
            {
                if (viewChangeCount > 0)
                {
                    --viewChangeCount;
                    if (viewChangeCount <= 0)
                    {
                        viewChangeCount = 2;
                        if (isBeadCountView)
                        {
                            isBeadCountView = false;
                            TimeSpan time = MonoSingleton<GameTimeData>.Instance.GetBeadTimer();
                            lbBead.text = string.Format("{0}:{1:00}", time.Minutes, time.Seconds);
                        }
                        else
                        {
                            isBeadCountView = true;
                            lbBead.text = GlobalManager.BeadCount.ToString();
                        }
                    }
                }
            }
            else
            {
                lbBead.text = GlobalManager.BeadCount.ToString();
            }

            
            yield return new WaitForSecondsRealtime(1);
        }
        
    }

    /// <summary>
    /// Does nothing when no overlay object is assigned.
    /// </summary>
    public void ImageLoading(bool active)
    {
        if (objImageLoading != null)
        {
            objImageLoading.SetActive(active);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (objApplicationClosed == null)
            {
                string msg = "Are you sure you want to quit the game?";
                objApplicationClosed = PopupCreate.Common(Popup.BtnType.Two, "Exit", msg, () =>
                {
                    Application.Quit();
                });
            }
        }
    }
}
