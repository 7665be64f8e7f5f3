/*
 * Lays out the lobby's stage list. SetStageRankingView starts a coroutine that first runs Init,
 * which gives each Stage child its 1-based number and the user's saved score. Init then places a
 * decoration ball on the next stage, repositions the grid, scrolls the panel toward the cleared
 * rows and shifts alternate stages sideways. The coroutine then shows each scored stage's rank and
 * retries every frame until more than ten stages exist, then turns the lobby's loading image off.
 * Stage numbers follow the child order returned by GetComponentsInChildren.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class StageManager : MonoBehaviour
{
    public Transform transFirst;
    public Transform transSecond;
    public Transform transThird;

    public Stage stageFirst;

    UIGrid grid;

    public GameObject objPrefabCurrentBallDeco;

    public UIPanel panelStages;

    public LobbyManager lobbyManager;

    List<GameObject> objStageList = new List<GameObject>();

    public GameObject decoBall;

    void Init(LobbyManager lobbyM)
    {        
        lobbyManager = lobbyM;
        grid = GetComponent<UIGrid>();
        Stage[] objArr = GetComponentsInChildren<Stage>();
        for (int i = 0 ; i < objArr.Length; ++i)
        {            
            // Scores are matched by stage number, not list position, so gaps in the score list
            // still find the right entries. A stage with no match gets null.
            StageScore stagescore = GlobalManager.UserStageScore.Find(x => x.Stage == (i + 1));
            if (stagescore != null)
            {
                objArr[i].Init((i + 1), stagescore);
            }
            else
            {
                objArr[i].Init((i + 1), null);
            }

            if (i == 0)
            {
                stageFirst.transform.position = transFirst.position;
            }

            objStageList.Add(objArr[i].gameObject);
        }
        
        // CreateDecoBall must come after the loop, because it indexes objStageList, which the loop
        // fills.
        CreateDecoBall();
        grid.Reposition();
        SetCurrentStageViewPos();

        // 가로 위치 정렬
        Stage[] objForPosArr = GetComponentsInChildren<Stage>();
        for (int i = 0; i < objForPosArr.Length; ++i)
        {
            // Stages 1, 5, 9 and so on snap to the first column's x, and stages 3, 7, 11 and so on
            // snap to the third column's x. Even-numbered stages keep the x the grid gave them.
            if( (i + 1) % 4 == 1)
            {
                Vector3 pos = objForPosArr[i].transform.position;
                pos.x = transFirst.position.x;
                objForPosArr[i].transform.position = pos;
            }
            else if( (i + 1) % 4 == 3)
            {
                Vector3 pos = objForPosArr[i].transform.position;
                pos.x = transThird.position.x;
                objForPosArr[i].transform.position = pos;
            }
        }


        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            float fCellHeight = System.Math.Abs(grid.cellHeight);
            // For example, 12 stages with a cell height of 200 give 12*200 - 100 = 2300.
            widget.height = (int)(objForPosArr.Length * fCellHeight - (fCellHeight / 2.0f));                        
        }
    }

    void SetCurrentStageViewPos()
    {
        float y = panelStages.transform.localPosition.y;
        float clipOffsetY = panelStages.clipOffset.y;
        int rowHeight = 0;
        int clearedCount = GlobalManager.UserStageScore.Count;

        UISprite spr = stageFirst.GetComponent<UISprite>();
        if (spr != null)
        {
            rowHeight = spr.height;
        }
        

        // The panel and its clip offset move by the same amount, so the visible window slides
        // along the list while the clip area stays put. For example, 3 cleared stages with a row
        // height of 150 shift it by 450.
        y -= rowHeight * clearedCount;
        clipOffsetY += rowHeight * clearedCount;

       
        panelStages.transform.localPosition = new Vector3(panelStages.transform.localPosition.x, y, panelStages.transform.localPosition.z);
        panelStages.clipOffset = new Vector2(panelStages.clipOffset.x, clipOffsetY);
               
        StartCoroutine( CoSpringCalc() );
    }

    IEnumerator CoSpringCalc()
    {        
        while (true)
        {   
            // Waiting one frame lets the grid layout settle first. Passing false lets the scroll
            // view spring back inside its bounds rather than jump.
            yield return null;
            UIScrollView scrollview = panelStages.GetComponent<UIScrollView>();
            if( scrollview != null )
            {
                scrollview.RestrictWithinBounds(false);
            }
            break;
        }
        yield return null;
    }

    public void SetStageRankingView(LobbyManager lobbyM)
    {
        StartCoroutine( CoSetStageRankingView(lobbyM) );
    }

    IEnumerator CoSetStageRankingView(LobbyManager lobbyM)
    {                
        Init(lobbyM);

        while (true)
        {
            Stage[] objArr = GetComponentsInChildren<Stage>();
            for( int i=0; i< objArr.Length; ++i )
            {
                StageScore stagescore = GlobalManager.UserStageScore.Find( x => x.Stage == i +1 );
                if( stagescore != null )
                {
                    objArr[i].SetStageRankingView(stagescore.Rank);
                }                
            }
            // Loading counts as done only once more than ten Stage children exist. Until then, the
            // loop runs again on the next frame.
            if (objArr.Length > 10)
            {
                GameObject obj = GameObject.Find("Manager");
                if (obj != null)
                {
                    LobbyManager script = obj.GetComponent<LobbyManager>();
                    if(script != null)
                    {
                        script.ImageLoading(false);
                    }
                }

                Debug.Log("ImageLoading off");

                break;
            }
            else
            {                
                yield return null;
            }
        }
    }

    public void CreateDecoBall()
    {
        // The ball is placed only when some map is still uncleared and a stage object exists at
        // the index equal to the cleared count. For example, 4 scores put it under the fifth
        // stage.
        if (GlobalManager.UserStageScore.Count < CustomManager.Instance.GetMapInfoCount())
        {
            int userStageCount = GlobalManager.UserStageScore.Count;
            if (GlobalManager.UserStageScore.Count < objStageList.Count)
            {
                BeadData.BeadObjectGroup beadData = MonoSingleton<ObjectPoolManager>.Instance.beadData.GetBeadObjectGroup(GlobalManager.BeadType);
                if (beadData.prefabLobbyBeadSkinObject != null)
                {
                    if (decoBall != null)
                    {
                        // DestroyImmediate removes the previous ball at once, so two balls never
                        // exist in the same frame.
                        DestroyImmediate(decoBall);
                        decoBall = null;
                    }

                    decoBall = GameObject.Instantiate(beadData.prefabLobbyBeadSkinObject, objStageList[userStageCount].transform);
                }
            }
        }
    }
}
