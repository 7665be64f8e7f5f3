/*
 * Fills a mail popup from a MailData: its content, its end date and a grid of attached items with
 * icons and counts. The claim button is shown only for mail that has items not yet received;
 * claiming switches the popup to the received state and invokes the caller's delegate. The close
 * and exit buttons both destroy the popup.
 */
using UnityEngine;

public class MailPopup : MonoBehaviour
{
    public UIButton btnGetItem;
    public UIButton btnClose;
    public UIButton btnExit;


    public UILabel lbContent;
    public UILabel lbTime;


    public UIGrid gridItemList;
    public GameObject objReceipt;
    public UIPanel panelItemList;

    public SpringPanel sp;



    private Popup.VoidDelegate del;
    public GameObject prefabMailItem;

    private MailData mailData;

    public void MailPopupInit(MailData maildata, Popup.VoidDelegate _del = null)
    {
        // Handlers are registered here rather than in Start, so the buttons do nothing until
        // MailPopupInit has run.
        EventDelegate.Add(btnGetItem.onClick, Click_GetItem);
        EventDelegate.Add(btnClose.onClick, Click_Close);
        EventDelegate.Add(btnExit.onClick, Click_Exit);

        objReceipt.SetActive(false);

        mailData = maildata;
        lbContent.text = mailData.Content;
        // Month and day are not zero-padded, so a month of 3 and a day of 7 appear as 3 and 7.
        lbTime.text = string.Format("{0}-{1}-{2}", mailData.EndTime.Year.ToString(), mailData.EndTime.Month.ToString(), mailData.EndTime.Day.ToString());

        if (mailData.ItemList.Count > 0)
        {
            // With five or fewer items the scroll view is disabled, so the grid stays fixed.
            if (mailData.ItemList.Count <= 5)
            {
                UIScrollView sv = panelItemList.GetComponent<UIScrollView>();
                if (sv != null)
                {
                    sv.enabled = false;
                }
            }

            // While items are unclaimed the close button is hidden, which leaves the claim and
            // exit buttons as the ways out.
            btnClose.gameObject.SetActive(false);
            for (int i = 0; i < mailData.ItemList.Count; i++)
            {
                if (prefabMailItem != null)
                {
                    GameObject item = Instantiate(prefabMailItem, gridItemList.transform);
                    // This local sp hides the SpringPanel field of the same name; Dia and Dia_Pree
                    // items get item_1, Bead gets item_2, and any other type keeps the prefab's
                    // sprite.
                    UISprite sp = item.GetComponentInChildren<UISprite>();
                    UILabel lb = item.GetComponentInChildren<UILabel>();
                    if (mailData.ItemList[i].Type == eItemType.Dia_Pree || mailData.ItemList[i].Type == eItemType.Dia)
                    {
                        if (sp != null)
                        {
                            sp.spriteName = "item_1";
                        }
                    }
                    else if (mailData.ItemList[i].Type == eItemType.Bead)
                    {
                        if (sp != null)
                        {
                            sp.spriteName = "item_2";
                        }
                    }

                    if (lb != null)
                    {
                        // A count of 3 shows "x3"; a count of 1 or less leaves the label empty.
                        if (mailData.ItemList[i].Cnt > 1)
                        {
                            lb.text = "x" + mailData.ItemList[i].Cnt.ToString();
                        }
                        else
                        {
                            lb.text = string.Empty;
                        }
                    }
                       
                }
            }
            // The grid is laid out once, after every item has been instantiated.
            gridItemList.Reposition();


            // Mail that was already received opens in the same state that Click_GetItem produces.
            if (mailData.HasRcv)
            {
                btnGetItem.gameObject.SetActive(false);
                btnClose.gameObject.SetActive(true);
                objReceipt.SetActive(true);
                UIScrollView sv = panelItemList.GetComponent<UIScrollView>();
                if (sv != null)
                {
                    sv.enabled = false;
                }
            }
        }
        else
        {
            // Mail without items can only be closed, so no claim button is shown.
            btnGetItem.gameObject.SetActive(false);
            btnClose.gameObject.SetActive(true);
        }
     
        // A null argument leaves del unchanged, so on a fresh instance claiming invokes nothing.
        if (_del != null)
        {
            del = _del;
        }
    }

    /// <summary>
    /// The UI switches to the received state before del runs; mailData.HasRcv itself is not changed
    /// here.
    /// </summary>
    private void Click_GetItem()
    {
        btnGetItem.gameObject.SetActive(false);
        btnClose.gameObject.SetActive(true);

        objReceipt.SetActive(true);

        UIScrollView sv = panelItemList.GetComponent<UIScrollView>();
        if (sv != null)
        {
            sv.enabled = false;
        }

        if (del != null)
        {
            del();
        }
    }

    private void Click_Close()
    {
        Destroy(this.gameObject);
    }

    private void Click_Exit()
    {
        Destroy(this.gameObject);
    }
}
