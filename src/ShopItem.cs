/*
 * Renders one shop entry and forwards its click. ShopManager instantiates it and calls Init with
 * an item; Init hides everything, fills in the icon, name and price, then shows the item and price
 * again. A click clears every selection through ShopManager and marks this entry. It then opens
 * either the diamond-paid confirmation popup for beads or the in-app purchase for diamonds.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
    public GameObject objSelect;
    public GameObject objItem;
    public UISprite spShopItemIcon;
    public UILabel lbShopItemName;
    public GameObject objPrice;
    public UISprite spPriceIcon;
    public UILabel lbPrice;
    public UIButton btnItem;

    ShopManager shopManager;
    ShopItemInfo shopItemInfo;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(ShopManager shopM, ShopItemInfo shopiteminfo)
    {
        shopManager = shopM;
        shopItemInfo = shopiteminfo;

        EventDelegate.Add(btnItem.onClick, Click_Item);

        VoidItem();

        spShopItemIcon.spriteName = shopItemInfo.IconSpriteName;
        spShopItemIcon.MakePixelPerfect();

        string shopItemName = string.Empty;
        // The bonus amount is shown separately: Info "X", ItemCnt 10 and BonusCnt 2 give "X" over
        // "(10+2)"; with no bonus the second line is just "(10)".
        if (shopItemInfo.BonusCnt > 0)
        {
            shopItemName = string.Format("{0}\n({1}+{2})", shopItemInfo.Info, shopItemInfo.ItemCnt, shopItemInfo.BonusCnt);
        }
        else
        {
            shopItemName = string.Format("{0}\n({1})", shopItemInfo.Info, shopItemInfo.ItemCnt);
        }

        lbShopItemName.text = shopItemName;

        // Diamond packs are bought through in-app purchase, so the price icon is hidden. The
        // label, prefixed with a backslash, is moved to x = -width/2; for example, -40 for a label
        // 80 wide.
        if (shopItemInfo.ItemType == eItemType.Dia)
        {
            spPriceIcon.gameObject.SetActive(false);
            lbPrice.text = string.Format("\\ {0:#,###}", shopItemInfo.Price);
            Vector3 p = lbPrice.transform.localPosition;
            p.x = -lbPrice.width / 2;

            lbPrice.transform.localPosition = p;
        }
        else
        {
            spPriceIcon.gameObject.SetActive(true);
            lbPrice.text = string.Format("{0:#,###}", shopItemInfo.Price);

            // The icon and label are centred together as one block using integer halves. For
            // example, an icon 30 wide and a label 70 wide give a total of 100, so icon x = 15 -
            // 50 = -35 and label x = 30 - 50 = -20.
            int total = spPriceIcon.width + lbPrice.width;
            Vector3 p = spPriceIcon.transform.localPosition;
            p.x = ((spPriceIcon.width/2) - (total / 2));
            spPriceIcon.transform.localPosition = p;

            p = lbPrice.transform.localPosition;
            p.x = (spPriceIcon.width - (total / 2));
            lbPrice.transform.localPosition = p;
        }

        objItem.SetActive(true);
        objPrice.SetActive(true);
    }

    void VoidItem()
    {
        objSelect.SetActive(false);
        objItem.SetActive(false);
        objPrice.SetActive(false);
    }

    void Click_Item()
    {
        shopManager.AllItemSelectOff();
        objSelect.SetActive(true);
        // Other item types only get the selection highlight.
        if (shopItemInfo.ItemType == eItemType.Bead)
        {
            PopupCreate.ShopBuyItemPopup(shopItemInfo);
        }
        else if (shopItemInfo.ItemType == eItemType.Dia)
        {
            MonoSingleton<IAPManager>.Instance.BuyProductCash(shopItemInfo.Productid);
        }           
    }

    public void SelectOff()
    {
        objSelect.SetActive(false);
    }
}
