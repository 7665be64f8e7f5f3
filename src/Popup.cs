/*
 * Fills a popup's title and body labels, shows either the one-button or the two-button row, and
 * wires the buttons. Confirming runs the caller's callback and then destroys the popup, while
 * cancelling only destroys it. Each UI reference is optional, and a missing one is skipped.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
    public enum BtnType
    {
        None = 0,
        One,
        Two,
        End
    }

    public delegate void VoidDelegate();

    public UILabel lbTitle;
    public UILabel lbText;
    public GameObject objTwoButton;
    public UIButton btnYes;
    public UIButton btnNo;
    public GameObject objOneButton;
    public UIButton btnOneYes;

    public void CommonPopupInit(BtnType type, string title, string text, VoidDelegate del)
    {
        if( lbTitle != null )
        {
            lbTitle.text = title;
        }

        if( lbText != null )
        {
            lbText.text = text;
        }

        // Only One and Two change anything. None, End or any other value leaves both button rows
        // as the prefab set them and attaches no click handlers.
        switch( type )
        {
            case BtnType.One:
            {
                if (objTwoButton != null)
                {
                    objTwoButton.SetActive(false);
                }

                if (btnOneYes != null)
                {
                    EventDelegate.Add(btnOneYes.onClick, () => 
                    {
                        Click_Yes(del);
                    });
                }
            }
            break;

            case BtnType.Two:
            {
                if (objOneButton != null)
                {
                    objOneButton.SetActive(false);
                }

                if (btnYes != null)
                {
                    EventDelegate.Add(btnYes.onClick, () =>
                    {
                        Click_Yes(del);
                    });
                }

                if (btnNo != null)
                {                    
                    EventDelegate.Add(btnNo.onClick, () =>
                    {
                        Click_No();
                    });
                }
            }
            break;
        }
    }

    void Click_Yes(VoidDelegate del)
    {
        if (del != null)
        {
            del();
        }
        // The callback runs first, and Unity removes the popup object only at the end of the
        // current frame.
        Destroy(gameObject);
    }

    void Click_No()
    {
        Destroy(gameObject);
    }
}
