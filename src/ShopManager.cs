/*
 * Builds the shop's item grid for one tab at a time. Init registers the bead and diamond tab
 * handlers and runs the bead tab immediately. Each tab resets both tab graphics, rebuilds the list
 * from GlobalManager.ShopItemInfoList filtered by item type, and lights its own tab. shopItemList
 * holds the spawned entries so they can be destroyed on the next rebuild and deselected together.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    public GameObject prefabShopItem;
    public UIButton btnBead;
    public GameObject objBeadOff;
    public GameObject objBeadOn;
    public UIButton btnDia;
    public GameObject objDiaOff;
    public GameObject objDiaOn;
    public UIGrid gridShopItemList;
    public GameObject objBack_collider;

    private List<GameObject> shopItemList = new List<GameObject>();

    public void Init()
    {
        EventDelegate.Add(btnBead.onClick, Click_Bead);
        EventDelegate.Add(btnDia.onClick, Click_Dia);

        EventDelegate.Execute(btnBead.onClick);
    }

    void Click_Bead()
    {
        AllButtonOff();
        CreateStoreList(eItemType.Bead);
        objBeadOff.SetActive(false);
        objBeadOn.SetActive(true);
    }

    void Click_Dia()
    {
        AllButtonOff();
        CreateStoreList(eItemType.Dia);
        objDiaOff.SetActive(false);
        objDiaOn.SetActive(true);
    }

    void AllButtonOff()
    {
        objBeadOff.SetActive(true);
        objBeadOn.SetActive(false);
        objDiaOff.SetActive(true);
        objDiaOn.SetActive(false);
    }

    void CreateStoreList(eItemType itemtype)
    {
        // DestroyImmediate removes the old entries at once, so the grid's Reposition below does
        // not lay them out alongside the new ones.
        if (shopItemList.Count > 0)
        {
            for (int i = 0; i < shopItemList.Count; i++)
            {
                DestroyImmediate(shopItemList[i]);
            }

            shopItemList.Clear();
        }

        float itemHeight = 0;

        List<ShopItemInfo> list = GlobalManager.ShopItemInfoList;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].ItemType == itemtype)
            {
                GameObject obj = Instantiate(prefabShopItem, gridShopItemList.transform);
                if (obj != null)
                {
                    ShopItem item = obj.GetComponent<ShopItem>();
                    if (item != null)
                    {
                        item.Init(this, list[i]);

                        UISprite itemSize = item.btnItem.GetComponent<UISprite>();
                        if (itemSize != null)
                        {
                            // The last built entry's button height is kept, and it is used below
                            // as the height of one row.
                            itemHeight = itemSize.height;
                        }
                    }
                    shopItemList.Add(obj);
                }
            }
        }

        gridShopItemList.Reposition();

        UIWidget widget = objBack_collider.GetComponent<UIWidget>();
        if (widget != null)
        {
            // The back collider spans the grid: rows = ceil(count / 3), and its height is (rows -
            // 1) cell heights plus one item height. For example, 7 items give 3 rows, so the
            // height is 2 × cellHeight plus itemHeight.
            double n = System.Math.Ceiling(shopItemList.Count / 3.0f) - 1;
            float y = (float)n * gridShopItemList.cellHeight;
            int total = (int)y + (int)itemHeight;
            widget.height = total;
        }
    }

    /// <summary>
    /// Each ShopItem calls this before marking itself, so only one entry shows the highlight.
    /// </summary>
    public void AllItemSelectOff()
    {
        for (int i = 0; i < shopItemList.Count; i++)
        {
            ShopItem item = shopItemList[i].GetComponent<ShopItem>();
            if (item != null)
            {
                item.SelectOff();
            }
        }
    }
}
