/*
 * Builds the player's info page. On its first enable it shows the nickname, clones one marker for
 * each stage where the player's rank has a template, and turns scrolling on or off by the marker
 * count. Every enable also refreshes the ball button sprite from the current bead type. Start
 * wires the button to open the ball-change popup and, when a user image URL is set, downloads that
 * image into the texture with a coroutine. The isInit flag makes the marker build run once per
 * component, so later enables skip it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Pinball.Network;
using DG.Tweening;

public class MyInfoPage : MonoBehaviour
{
    /// <summary>
    /// Each element is the template for one rank: rank 1 uses index 0, rank 2 uses index 1, and so
    /// on.
    /// </summary>
    public GameObject[] objSampleStageTopArr; // 상위 3개 스테이지의 순위를 표시하기위해 샘플을 받아둔게아니라 위치만 잡아둔 오브젝트임, 직접 삭제해야함

    public SpringPanel sp;
    public UIGrid grid;

    public GameObject objDownscrollui;
    public UIScrollView scrollview;

    public UITexture texUserImage;
    public UILabel lbNickname;
    public UIButton btnBallChange;

    bool isInit = false;
    List<GameObject> objStageTopList = new List<GameObject>();

    private void Start()
    {
        EventDelegate.Add(btnBallChange.onClick, Click_BallChange);

        if (GlobalManager.UserUrl != string.Empty)
        {
            StartCoroutine(UserUrlDownload());
        }
    }

    public void BallChange()
    {
        var spr = btnBallChange.GetComponent<UISprite>();
        if (spr != null)
        {
            // Only BeadType_2 gets "button_ball2"; BeadType_1, BeadType_3 and any other value all
            // use "button_ball". normalSprite is set along with spriteName so the button's normal
            // state shows the same sprite.
            switch (GlobalManager.BeadType)
            {
                case eItemType.BeadType_1:
                    spr.spriteName = "button_ball";
                    btnBallChange.normalSprite = "button_ball";
                    break;

                case eItemType.BeadType_2:
                    spr.spriteName = "button_ball2";
                    btnBallChange.normalSprite = "button_ball2";
                    break;

                case eItemType.BeadType_3:
                    spr.spriteName = "button_ball";
                    btnBallChange.normalSprite = "button_ball";
                    break;

                default:
                    spr.spriteName = "button_ball";
                    btnBallChange.normalSprite = "button_ball";
                    break;
            }
        }
 
    }

    IEnumerator UserUrlDownload()
    {
        // The using block disposes the WWW request after its texture has been assigned.
        using (WWW www = new WWW(GlobalManager.UserUrl))
        {
            yield return www;
            
            texUserImage.mainTexture = www.texture;
        }
    }

    void Click_BallChange()
    {
        PopupCreate.BallChangePopup();
    }

    private void OnEnable()
    {
        if (!isInit)
        {
            lbNickname.text = GlobalManager.Nickname;

            for (int i = 0; i < objStageTopList.Count; i++)
            {
                DestroyImmediate(objStageTopList[i]);
            }
            objStageTopList.Clear();

            List<StageScore> userstagescore = GlobalManager.UserStageScore;

            for (int i = 0; i < userstagescore.Count; i++)
            {
                // Rank 0 is skipped, and ranks above the template count add nothing. For example,
                // with 3 templates, rank 2 clones objSampleStageTopArr[1] and rank 4 is ignored.
                if (userstagescore[i].Rank != 0 && userstagescore[i].Rank <= objSampleStageTopArr.Length)
                {
                    var spawn = Instantiate(objSampleStageTopArr[userstagescore[i].Rank - 1], grid.transform);
                    spawn.SetActive(true);
                    objStageTopList.Add(spawn);

                    var spawnlb = spawn.GetComponent<UILabel>();
                    if (spawnlb != null)
                    {
                        spawnlb.text = "stage " + userstagescore[i].Stage;
                    }
                }
            }

            // Five or fewer markers leave scrolling and the down-scroll hint off; six or more turn
            // both on.
            if (objStageTopList.Count <= 5)
            {
                scrollview.enabled = false;
                objDownscrollui.SetActive(false);
            }
            else
            {
                scrollview.enabled = true;
                objDownscrollui.SetActive(true);
            }


            // Reposition lays out the newly added children in the grid before the flag marks the
            // build as done.
            grid.Reposition();
            isInit = true;
        }


        BallChange();
    }
}
