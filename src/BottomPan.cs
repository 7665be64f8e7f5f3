/*
 * Runs a lobby tab bar of five tabs. Each tab's buttons come in pairs: element 0 is the clickable
 * idle button and element 1 is the selected look. Every tab handler first calls AllOff_BottomLine
 * to put everything back to idle, then turns on only its own parts, so one tab shows as selected
 * at a time. Start opens the Star tab. Its two stage-scroll buttons push a SpringPanel target 3000
 * units and let CoSpringCalc pull it back inside the scroll view's bounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BottomPan : MonoBehaviour
{
    /// <summary>
    /// Index 0 receives clicks and index 1 is the selected-state object shown in its place. Mail,
    /// Star, Shop and Custom use the same layout.
    /// </summary>
    public UIButton [] Info;
    public UIButton [] Mail;
    public UIButton [] Star;
    public UIButton [] Shop;
    public UIButton [] Custom;
    public GameObject objInfo;
    public GameObject objMail;
    public GameObject objShop;
    public GameObject objCustom;
    public GameObject objPageBack;
    public UIButton btnStageMoveUp;
    public UIButton btnStageMoveDown;
    public UIPanel uiPanel;
    public SpringPanel springPanel;
    private const float MAX_PANEL_MOVE_VALUE = -1767f;
    private const float MIN_PANEL_MOVE_VALUE = 13f;
    private bool isSpringCalcTop = true;
    private bool isSpringCalcBotton = true;

    void Awake()
    {
        GlobalManager.isRealCustom = false;
    }

    void Start()
    {
        EventDelegate.Add(this.Info[0].onClick, this.Click_InfoOn);
        EventDelegate.Add(this.Shop[0].onClick, this.Click_ShopOn);
        EventDelegate.Add(this.Star[0].onClick, this.Click_StarOn);
        EventDelegate.Add(this.Mail[0].onClick, this.Click_MailOn);
        EventDelegate.Add(this.Custom[0].onClick, this.Click_CustomOn);
        // Runs the Star handler once, so the lobby opens on the Star tab with its stage-scroll
        // buttons shown.
        EventDelegate.Execute(this.Star[0].onClick);
        EventDelegate.Add(btnStageMoveUp.onClick, Click_StageMoveUp);
        EventDelegate.Add(btnStageMoveDown.onClick, Click_StageMoveDown);
    }

    void Update()
    {

    }

    private void Click_StageMoveUp()
    {
        // A panel at y = -200 gets a target of -3200. Any overshoot past the content is clamped
        // afterwards by CoSpringCalc.
        float result = uiPanel.transform.localPosition.y - 3000f;
        springPanel.target.y = result;
        springPanel.enabled = true;
        StartCoroutine(CoSpringCalc());
    }

    private void Click_StageMoveDown()
    {
        float result = uiPanel.transform.localPosition.y + 3000f;
        springPanel.target.y = result;
        springPanel.enabled = true;
        StartCoroutine(CoSpringCalc());
    }

    /// <summary>
    /// Waits one frame for the spring to start. Then it asks the UIScrollView on the spring's
    /// object to restrict within bounds non-instantly, which springs the panel back inside the
    /// content. The loop body breaks on its first pass.
    /// </summary>
    private IEnumerator CoSpringCalc()
    {
        while (true)
        {
            yield return null;

            UIScrollView scrollview = springPanel.GetComponent<UIScrollView>();
            if (scrollview != null)
            {
                scrollview.RestrictWithinBounds(false);
            }
            break;
        }

        yield return null;
    }

    private void Click_InfoOn()
    {
        AllOff_BottomLine();

        Info[0].gameObject.SetActive(false);
        Info[1].gameObject.SetActive(true);
        objInfo.SetActive(true);

        objPageBack.SetActive(true);
    }

    private void Click_ShopOn()
    {
        AllOff_BottomLine();

        Shop[0].gameObject.SetActive(false);
        Shop[1].gameObject.SetActive(true);
        objShop.SetActive(true);

        objPageBack.SetActive(true);
    }

    private void Click_StarOn()
    {
        AllOff_BottomLine();

        Star[0].gameObject.SetActive(false);
        Star[1].gameObject.SetActive(true);
        // Star has no page object of its own. Only the two stage-scroll buttons are turned on, and
        // objPageBack stays hidden.
        btnStageMoveUp.gameObject.SetActive(true);
        btnStageMoveDown.gameObject.SetActive(true);
    }

    private void Click_MailOn()
    {
        AllOff_BottomLine();

        Mail[0].gameObject.SetActive(false);
        Mail[1].gameObject.SetActive(true);
        objMail.SetActive(true);

        objPageBack.SetActive(true);
    }

    private void Click_CustomOn()
    {
        // AllOff_BottomLine below switches this off again. OnCustomPage therefore finds objCustom
        // inactive, reactivates it and resets to page 1 of the recommended list each time the tab
        // opens.
        objCustom.SetActive(true);

        AllOff_BottomLine();

        Custom[0].gameObject.SetActive(false);
        Custom[1].gameObject.SetActive(true);
        objPageBack.SetActive(true);
        CustomPage cp = objCustom.GetComponent<CustomPage>();
        if(cp != null)
        {
            cp.OnCustomPage();
        }
    }
   
    /// <summary>
    /// Shows every idle button and hides every selected look, tab page, stage-scroll button and
    /// objPageBack. Each tab handler calls it before enabling its own parts.
    /// </summary>
    private void AllOff_BottomLine()
    {
        Info[0].gameObject.SetActive(true);
        Shop[0].gameObject.SetActive(true);
        Star[0].gameObject.SetActive(true);
        Mail[0].gameObject.SetActive(true);
        Custom[0].gameObject.SetActive(true);

        Info[1].gameObject.SetActive(false);
        Shop[1].gameObject.SetActive(false);
        Star[1].gameObject.SetActive(false);
        Mail[1].gameObject.SetActive(false);
        Custom[1].gameObject.SetActive(false);

        objInfo.SetActive(false);
        objMail.SetActive(false);
        objShop.SetActive(false);
        objCustom.SetActive(false);
        btnStageMoveUp.gameObject.SetActive(false);
        btnStageMoveDown.gameObject.SetActive(false);

        objPageBack.SetActive(false);
    }
}
