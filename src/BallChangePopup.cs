/*
 * Lists the ball skins the player can pick and applies a choice. BallChangePopupInit shows the
 * current skin and builds a BeadSkin entry for the default ball plus one for each shop item typed
 * above BeadType_1, passing itself to every entry. Entries write selectBeadType and call
 * AllSelectOff when clicked. The change button sends the selected type to the server; its callback
 * then refreshes the current icon, the object pool's ball, and the lobby's info page and
 * decoration ball.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallChangePopup : MonoBehaviour
{
    public UIGrid grid;
    public GameObject prefabBall;
    public UIScrollView scrollview;

    public UIButton btnBallChange;
    public UISprite spCurrentBallType;
    public UIButton btnExit;

    /// <summary>
    /// Stays None until an entry is clicked, and Click_BallChange ignores None.
    /// </summary>
    public eItemType selectBeadType = eItemType.None;

    List<BeadSkin> ballSkinList = new List<BeadSkin>();

    public void BallChangePopupInit()
    {
        EventDelegate.Add(btnBallChange.onClick, Click_BallChange);
        EventDelegate.Add(btnExit.onClick, Click_Exit);

        List<ShopItemInfo> info = GlobalManager.ShopItemInfoList;

        // The default ball takes its icon from GlobalManager.defaultBallInfo rather than the shop
        // list; every other type needs a matching shop entry here.
        if (GlobalManager.BeadType == eItemType.BeadType_1)
        {
            spCurrentBallType.spriteName = GlobalManager.defaultBallInfo.IconSpriteName;
        }
        else
        {
            ShopItemInfo shoppingInfo = info.Find(x => x.ItemType == GlobalManager.BeadType);
            spCurrentBallType.spriteName = shoppingInfo.IconSpriteName;
        }
        
        GameObject ball = Instantiate(prefabBall, grid.transform);

        if (ball != null)
        {
            BeadSkin skin = ball.GetComponent<BeadSkin>();

            if (skin != null)
            {
                // Built locally because the default ball has no shop entry; only its type is set.
                ShopItemInfo def = new ShopItemInfo();
                def.ItemType = eItemType.BeadType_1;

                skin.Init(def, this);
                ballSkinList.Add(skin);
            }
        }

        for (int i = 0; i < info.Count; ++i)
        {
            // Only shop items whose type is above BeadType_1 are listed as ball skins.
            if (info[i].ItemType > eItemType.BeadType_1)
            {
                GameObject skinBall = Instantiate(prefabBall, grid.transform);

                if (skinBall != null)
                {
                    BeadSkin skin = skinBall.GetComponent<BeadSkin>();

                    if (skin != null)
                    {
                        skin.Init(info[i], this);

                        ballSkinList.Add(skin);
                    }
                }
            }
        }
        
        // Scrolling is turned on only with more than five entries, for example six skins; five or
        // fewer stay fixed.
        if (ballSkinList.Count > 5)
        {
            scrollview.enabled = true;
        }
        else
        {
            scrollview.enabled = false;
        }

        grid.Reposition();

        // Clears every highlight so the popup opens with nothing selected.
        AllSelectOff();
    }

    public void AllSelectOff()
    {
        for (int i = 0; i < ballSkinList.Count; ++i)
        {
            ballSkinList[i].SelectOff();
        }
    }

    void Click_BallChange()
    {
        if (selectBeadType == eItemType.None)
        {
            return;
        }

        // Choosing the ball already in use sends no request.
        if (selectBeadType == GlobalManager.BeadType)
        {
            return;
        }

        MonoSingleton<WebApi>.Instance.Web_Post_SetBeadType(selectBeadType, () =>
        {
            // Reads GlobalManager.BeadType rather than selectBeadType, so the icon follows
            // whatever the global type holds when the callback runs.
            if (GlobalManager.BeadType == eItemType.BeadType_1)
            {
                spCurrentBallType.spriteName = GlobalManager.defaultBallInfo.IconSpriteName;
            }
            else
            {
                List<ShopItemInfo> info = GlobalManager.ShopItemInfoList;
                ShopItemInfo shoppingInfo = info.Find(x => x.ItemType == GlobalManager.BeadType);
                spCurrentBallType.spriteName = shoppingInfo.IconSpriteName;
            }

            MonoSingleton<ObjectPoolManager>.Instance.BallChange(selectBeadType);

            GameObject manager = GameObject.Find("Manager");

            if (manager != null)
            {
                LobbyManager lobbyManager = manager.GetComponent<LobbyManager>();
                                
                if (lobbyManager != null)
                {
                    lobbyManager.myInfoPage.BallChange();

                    lobbyManager.stageManager.CreateDecoBall();
                }
            }
        });
    }

    void Click_Exit()
    {
        // Closes the popup without changing the ball.
        Destroy(this.gameObject);
    }
}
