/*
 * Shows a modal popup with a title, content text and either one button or a confirm/cancel pair,
 * then runs a caller-supplied callback after the popup has finished closing. Show_CommonPopup sets
 * IsShow, chooses which buttons are active, stores the callbacks, plays the scale tween forward
 * and activates the popup. Every button calls Close_CommonPanel, which clears IsShow and plays the
 * tween in reverse. The tween's finished handler fires after both directions, so it uses IsShow to
 * ignore the opening and IsConfirm to decide which callback to run on the close.
 */
using UnityEngine;

public class CommonPanel : MonoSingleton<CommonPanel>
{
    public GameObject quitPopup;


    public GameObject commonPopup;

    public TweenScale tween;

    public GameObject oneButton;
    public GameObject two_Confirm_Button;
    public GameObject two_Cancel_Button;

    public UILabel titleLabel;
    public UILabel contentLabel;

    [HideInInspector]
    public bool IsShow;
    [HideInInspector]
    public bool IsConfirm;


    public delegate void VoidDelegate();




    VoidDelegate confirmDelegate;
    VoidDelegate cancelDelegate;


    // Use this for initialization
    void Start()
    {
        // Registered once in Start, so FinishedTweenScalse runs at the end of every playback,
        // forward (open) and reverse (close) alike.
        EventDelegate.Add(tween.onFinished, FinishedTweenScalse);

        UIButton btnok = oneButton.GetComponent<UIButton>();
        EventDelegate.Add(btnok.onClick, Click_okbutton);
        EventDelegate.Add(two_Confirm_Button.GetComponent<UIButton>().onClick, Click_confirmbutton);
        // The cancel button shares the one-button handler, so it closes without setting IsConfirm
        // and the cancel callback is the one that runs.
        EventDelegate.Add(two_Cancel_Button.GetComponent<UIButton>().onClick, Click_okbutton);
    }


    private void Click_okbutton()
    {
        Close_CommonPanel();
    }

    private void Click_confirmbutton()
    {
        IsConfirm = true;
        Close_CommonPanel();
    }

    public void Show_CommonPopup(eButtonType buttontype, string title, string content, VoidDelegate confirmAction = null, VoidDelegate cancelAction = null)
    {
        IsShow = true;

        // Any button type other than these two leaves the three buttons in whatever active state
        // the previous popup left them.
        switch (buttontype)
        {
            case eButtonType.ONE_BUTTON:
                {
                    oneButton.SetActive(true);
                    two_Confirm_Button.SetActive(false);
                    two_Cancel_Button.SetActive(false);
                }
                break;
            case eButtonType.TWO_BUTTON:
                {
                    oneButton.SetActive(false);
                    two_Confirm_Button.SetActive(true);
                    two_Cancel_Button.SetActive(true);
                }
                break;
        }

        // Both callbacks are replaced on every show, so passing null clears a callback left over
        // from an earlier popup instead of reusing it.
        if (confirmAction != null)
        {
            confirmDelegate = confirmAction;
        }
        else
        {
            confirmDelegate = null;
        }

        if (cancelAction != null)
        {
            cancelDelegate = cancelAction;
        }
        else
        {
            cancelDelegate = null;
        }


        tween.PlayForward();
        // This overload always resets the content font size to 28, undoing a custom size set by
        // the other overload.
        contentLabel.fontSize = 28;
        titleLabel.text = title;
        contentLabel.text = content;
        commonPopup.SetActive(true);
    }


    //폰트사이즈 변경을 위한 함수.
    public void Show_CommonPopup(eButtonType buttontype, string title, string content,int contensize , VoidDelegate confirmAction = null, VoidDelegate cancelAction = null)
    {
        // Same steps as the other overload, except that the content font size comes from
        // contensize instead of the fixed 28.
        IsShow = true;

        switch (buttontype)
        {
            case eButtonType.ONE_BUTTON:
                {
                    oneButton.SetActive(true);
                    two_Confirm_Button.SetActive(false);
                    two_Cancel_Button.SetActive(false);
                }
                break;
            case eButtonType.TWO_BUTTON:
                {
                    oneButton.SetActive(false);
                    two_Confirm_Button.SetActive(true);
                    two_Cancel_Button.SetActive(true);
                }
                break;
        }

        if (confirmAction != null)
        {
            confirmDelegate = confirmAction;
        }
        else
        {
            confirmDelegate = null;
        }

        if (cancelAction != null)
        {
            cancelDelegate = cancelAction;
        }
        else
        {
            cancelDelegate = null;
        }


        tween.PlayForward();
        contentLabel.fontSize = contensize;
        titleLabel.text = title;
        contentLabel.text = content;
        commonPopup.SetActive(true);
    } 


    /// <summary>
    /// IsShow must be false before the reverse tween ends, because that flag is what makes the
    /// finished handler treat this playback as a close.
    /// </summary>
    public void Close_CommonPanel()
    {
        IsShow = false;
        tween.PlayReverse();
    }

    /// <summary>
    /// Runs confirm only when IsConfirm was set before closing, else cancel, and clears the flag so
    /// it does not carry into the next popup.
    /// </summary>
    private void FinishedTweenScalse()
    {
        if (!IsShow)
        {
            if (IsConfirm)
            {
                if (confirmDelegate != null)
                {
                    confirmDelegate();
                }

                IsConfirm = false;
            }


            // The cancel callback runs on every close but a confirmed one.
            else if (cancelDelegate != null)
            {
                cancelDelegate();
            }



            commonPopup.SetActive(false);
        }
    }
}
