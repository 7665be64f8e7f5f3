/*
 * Confirms the purchase of one shop item paid in diamonds. Init stores the item, wires the buttons
 * and shows the item's price and popup icon. Yes sends the buy request only when the player holds
 * enough diamonds, and every button closes the popup.
 */
using UnityEngine;

public class ShopBuyItemPopup : MonoBehaviour
{
    public UIButton btnYes;
    public UIButton btnNo;
    public UIButton btnExit;

    public UISprite spItemIcon;
    public UILabel lbPrice;

    ShopItemInfo shopItemInfo;

    public void ShopBuyItemPopupInit(ShopItemInfo shopiteminfo)
    {
        shopItemInfo = shopiteminfo;

        EventDelegate.Add(btnExit.onClick, Click_Exit);
        EventDelegate.Add(btnNo.onClick, Click_No);
        EventDelegate.Add(btnYes.onClick, Click_Yes);

        lbPrice.text = shopItemInfo.Price.ToString();

        spItemIcon.spriteName = shopItemInfo.PopupIconSpriteName;
        spItemIcon.MakePixelPerfect();
    }

    void Click_Exit()
    {
        Destroy(gameObject);
    }

    void Click_No()
    {
        Destroy(gameObject);
    }

    void Click_Yes()
    {
        if (shopItemInfo != null)
        {
            // Equal counts are enough: a price of 30 with 30 diamonds sends the request, while a
            // price of 31 shows a notice instead. The diamond count is not changed here.
            if (shopItemInfo.Price <= GlobalManager.DiaCount)
            {
                MonoSingleton<WebApi>.Instance.Web_Post_StoreBuy(shopItemInfo.ItemNo);
            }
            else
            {
                string msg = "There is not enough diamond.";
                PopupCreate.Common(Popup.BtnType.One, "Notice", msg);
            }
        }
        
        Destroy(gameObject);
    }
}
