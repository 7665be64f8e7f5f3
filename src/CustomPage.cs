/*
 * Lists other users' stages one page at a time, sorted by recommendation or by update date. Pages
 * are cached per sort in two GlobalManager dictionaries keyed by 1-based page number.
 * GetUserStageData asks WebApi only for a page that is missing, then PageUpdate rebuilds the grid
 * from that cache. Init must run before OnCustomPage, because it caches the sort-button sprites.
 * The making button calls Web_Get_UserField and, on success, enters Custom mode and loads
 * InGameRoom.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomPage : MonoBehaviour
{
    /// <summary>
    /// These numeric values are sent as the sort argument of Web_Get_Stage_GetList.
    /// </summary>
    private enum PageType
    {
        RECOMMEND = 1,  //추천순
        UPDATEDATE = 2, //최신순
    }

    private PageType pageType = PageType.RECOMMEND;
    private UISprite spUpdateDate;
    private UISprite spRecommend;
    public UIButton btnUpdateDate;
    public UIButton btnRecommend;
    public UIButton btnCustomMaking;
    public UIButton btnLeft;
    public UIButton btnRight;
    public UILabel labelPage;
    public UIGrid grid;

    public GameObject prefabUserStage;
    private int pageIndex = 1;
    private List<GameObject> objUserStageList = new List<GameObject>();

    private LobbyManager lobbyM;

    public void Init(LobbyManager lobbym)
    {
        lobbyM = lobbym;

        EventDelegate.Add(btnUpdateDate.onClick, Click_UpdateDate);
        EventDelegate.Add(btnRecommend.onClick, Click_Recommend);
        EventDelegate.Add(btnCustomMaking.onClick, Click_CustomMaking);
        EventDelegate.Add(btnLeft.onClick, Click_Left);
        EventDelegate.Add(btnRight.onClick, Click_Right);

        spUpdateDate = btnUpdateDate.GetComponent<UISprite>();
        spRecommend = btnRecommend.GetComponent<UISprite>();
    }

    public void OnCustomPage()
    {
        // Reopening an already open page keeps its sort and page number. Only a closed page is
        // reset to page 1 of the recommended list.
        if (this.gameObject.activeSelf)
        {
            //오픈상태
            return;
        }
        //닫힌상태
        this.gameObject.SetActive(true);
        ButtonGroupReset();
        spRecommend.color = Color.white;
        pageType = PageType.RECOMMEND;
        // The selected sort button is disabled so it can't be re-clicked. ButtonGroupReset
        // re-enables both.
        btnRecommend.enabled = false;
        pageIndex = 1;
        GetUserStageData();
    }

    private void Click_UpdateDate()
    {
        if(pageType == PageType.UPDATEDATE)
        {
            return;
        }
        ButtonGroupReset();
        spUpdateDate.color = Color.white;
        pageType = PageType.UPDATEDATE;
        btnUpdateDate.enabled = false;
        pageIndex = 1;
        GetUserStageData();
    }

    private void Click_Recommend()
    {
        if(pageType == PageType.RECOMMEND)
        {
            return;
        }
        ButtonGroupReset();
        spRecommend.color = Color.white;
        pageType = PageType.RECOMMEND;
        btnRecommend.enabled = false;
        pageIndex = 1;
        GetUserStageData();
    }

    private void ButtonGroupReset()
    {
        spUpdateDate.color = Color.gray;
        spRecommend.color = Color.gray;
        btnUpdateDate.enabled = true;
        btnRecommend.enabled = true;
    }

    /// <summary>
    /// Sets the page label first. It then shows the page from the cache, or requests it with
    /// PageUpdate as the callback. If the cache still lacks this page when PageUpdate runs, the
    /// grid is simply emptied.
    /// </summary>
    private void GetUserStageData()
    {
        labelPage.text = pageIndex.ToString();
        if (pageType == PageType.RECOMMEND)
        {
            if(!GlobalManager.UserCustomMapRecommendDict.ContainsKey(pageIndex))
                MonoSingleton<WebApi>.Instance.Web_Get_Stage_GetList((int)pageType, pageIndex, PageUpdate);
            else
                PageUpdate();
        }
        else if(pageType == PageType.UPDATEDATE)
        {
            if (!GlobalManager.UserCustomMapUpdateDateDict.ContainsKey(pageIndex))
                MonoSingleton<WebApi>.Instance.Web_Get_Stage_GetList((int)pageType, pageIndex, PageUpdate);
            else
                PageUpdate();
        }
    }
   
    private void PageUpdate()
    {
        for (int i = 0; i < objUserStageList.Count; i++)
        {
            // DestroyImmediate removes old rows at once, so grid.Reposition below lays out only
            // the new ones. Destroy would keep them until the end of the frame.
            DestroyImmediate(objUserStageList[i]);
        }
        objUserStageList.Clear();

        List<OtherUserStage> lst = null;
        if (pageType == PageType.UPDATEDATE)
        {
            if(GlobalManager.UserCustomMapUpdateDateDict.ContainsKey(pageIndex))
                lst = GlobalManager.UserCustomMapUpdateDateDict[pageIndex];
        }
        else if(pageType == PageType.RECOMMEND)
        {
            if (GlobalManager.UserCustomMapRecommendDict.ContainsKey(pageIndex))
                lst = GlobalManager.UserCustomMapRecommendDict[pageIndex];
        }
        if(lst != null)
        {
            for (int i = 0; i < lst.Count; i++)
            {
                CreateUserStage(lst[i]);
            }
            grid.Reposition();
        }
    }

    private void Click_CustomMaking()
    {
        // On success the loading image is left up because the scene changes. The failure callback
        // hides it.
        lobbyM.ImageLoading(true);
        MonoSingleton<WebApi>.Instance.Web_Get_UserField(
            ()=> {
                GlobalManager.CustomRoomGameMod = eMod.Custom;
                GlobalManager.IsCustom = true;
                UnityEngine.SceneManagement.SceneManager.LoadScene("InGameRoom");
            },
            ()=> {
                lobbyM.ImageLoading(false);
            }
            );
    }

    /// <summary>
    /// Clamped at 1: pressing Left on page 1 stays on page 1 and redisplays it.
    /// </summary>
    private void Click_Left()
    {
        pageIndex--;
        if(pageIndex < 1)
        {
            pageIndex = 1;
        }
        GetUserStageData();
    }

    private void Click_Right()
    {
        // There is no upper limit, so the page index can grow past any page that has data.
        pageIndex++;
        GetUserStageData();
    }

    private void CreateUserStage(OtherUserStage otheruserstage)
    {
        if(prefabUserStage != null && grid != null)
        {
            // Each row is parented to the grid and recorded in objUserStageList so PageUpdate can
            // destroy it later.
            GameObject go = Instantiate(prefabUserStage, grid.transform);
            if(go != null)
            {
                UserCustomStage ucs = go.GetComponent<UserCustomStage>();
                ucs.Init(otheruserstage);
                objUserStageList.Add(go);
            }
        }
    }
}
