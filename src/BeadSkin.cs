/*
 * One entry in the ball change list. Init shows the skin's icon; an unowned skin shows a buy
 * button with its price, and its skin button is disabled so it cannot be selected. Clicking the
 * skin marks it as the popup's choice. Clicking buy opens the shop purchase popup and closes the
 * ball list.
 */
using UnityEngine;

public class BeadSkin : MonoBehaviour
{
    public ShopItemInfo shopItemInfo;
    public UIButton btnSkin;
    public UIButton btnBuy;
    public UILabel lbItemPrice;
    public GameObject objSelect;
    public UISprite spIcon;

    BallChangePopup ballChangePopup;

    public void Init(ShopItemInfo shopiteminfo, BallChangePopup ballchangepopup)
    {
        this.shopItemInfo = shopiteminfo;
        this.ballChangePopup = ballchangepopup;

        EventDelegate.Add(btnSkin.onClick, Click_Skin);
        EventDelegate.Add(btnBuy.onClick, Click_Buy);

        if (shopItemInfo.ItemType == eItemType.BeadType_1)
        {
            spIcon.spriteName = GlobalManager.defaultBallInfo.IconSpriteName;
            btnBuy.gameObject.SetActive(false);
        }
        else
        {
            spIcon.spriteName = shopItemInfo.IconSpriteName;

            // List<int>.Find returns 0 when no element matches, so 0 here means this skin's type
            // is not in the owned list.
            int ballskin = GlobalManager.BeadTypeList.Find(x => x == (int)this.shopItemInfo.ItemType);

            if (ballskin == 0)
            {
                lbItemPrice.text = this.shopItemInfo.Price.ToString();
                btnBuy.gameObject.SetActive(true);

                btnSkin.enabled = false;
            }
            else
            {
                btnBuy.gameObject.SetActive(false);
            }
        }
    }

    void Click_Skin()
    {
        // Clearing all highlights first leaves only this entry lit.
        ballChangePopup.AllSelectOff();
        objSelect.SetActive(true);

        ballChangePopup.selectBeadType = this.shopItemInfo.ItemType;
    }

    void Click_Buy()
    {
        PopupCreate.ShopBuyItemPopup(shopItemInfo);
        Destroy(this.ballChangePopup.gameObject);
    }

    
    public void SelectOff()
    {
        this.objSelect.SetActive(false);
    }
}
