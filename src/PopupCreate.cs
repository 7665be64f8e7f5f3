/*
 * Builds each popup by loading its prefab from Resources, cloning it under the object found at the
 * scene path UI Root/Camera, and handing the arguments to the Init method of the popup script on
 * the clone. Every method follows the same chain of checks, and a missing prefab, parent or script
 * stops the chain with no log. Methods that return a GameObject give back the clone only after its
 * script was found and initialised, and null otherwise. The void ones give the caller no handle,
 * so those popups must close themselves. The tutorial panel needs no script and wires its button
 * directly.
 */
using UnityEngine;

public static class PopupCreate
{
    /// <summary>
    /// Shows a Popup with a title, body text and the chosen button layout. If del is given, it runs
    /// when the yes button is pressed.
    /// </summary>
    public static GameObject Common(Popup.BtnType type, string tltle, string text, Popup.VoidDelegate del = null)
    {
        GameObject originPopupObj = Resources.Load("Popup/CommonPopupPanel") as GameObject;
        if (originPopupObj != null)
        {
            // GameObject.Find searches only active objects by this hierarchy path, so no popup is
            // built while that camera object is inactive or missing.
            GameObject parentObj = GameObject.Find("UI Root/Camera");
            if( parentObj != null )
            {
                // Passing the parent at instantiation keeps the clone under the camera's UI
                // hierarchy, and the prefab's local transform is applied relative to that parent.
                GameObject createPopupObj = GameObject.Instantiate(originPopupObj, parentObj.transform);
                if( createPopupObj != null )
                {
                    Popup scriptPopup = createPopupObj.GetComponent<Popup>();
                    if( scriptPopup != null )
                    {
                        scriptPopup.CommonPopupInit(type, tltle, text, del);
                        // The clone is returned only here. If the Popup component is absent, the
                        // clone still stays in the scene but the caller receives null.
                        return createPopupObj;
                    }
                }
            }            
        }
        return null;
    }

    /// <summary>
    /// Same chain as Common, but it uses the confirm prefab and an empty title and does not return
    /// the clone.
    /// </summary>
    public static void ConfirmPopup(Popup.BtnType type, string text, Popup.VoidDelegate del = null)
    {
        GameObject originPopupObj = Resources.Load("Popup/ConfirmPopupPanel") as GameObject;
        if (originPopupObj != null)
        {
            GameObject parentObj = GameObject.Find("UI Root/Camera");
            if (parentObj != null)
            {
                GameObject createPopupObj = GameObject.Instantiate(originPopupObj, parentObj.transform);
                if (createPopupObj != null)
                {
                    Popup scriptPopup = createPopupObj.GetComponent<Popup>();
                    if (scriptPopup != null)
                    {
                        // string.Empty replaces whatever text the prefab's title label held, if
                        // that label is assigned.
                        scriptPopup.CommonPopupInit(type, string.Empty, text, del);     
                    }
                }
            }
        }
    }

    /// <summary>
    /// The mail data and the optional callback go unchanged to MailPopupInit on the clone's
    /// MailPopup script.
    /// </summary>
    public static void MailPopup(MailData maildata, Popup.VoidDelegate del = null)
    {
        GameObject originPopupObj = Resources.Load("Popup/MailPopupPanel") as GameObject;
        if (originPopupObj != null)
        {
            GameObject parentObj = GameObject.Find("UI Root/Camera");
            if (parentObj != null)
            {
                GameObject createPopupObj = GameObject.Instantiate(originPopupObj, parentObj.transform);
                if (createPopupObj != null)
                {
                    MailPopup scriptPopup = createPopupObj.GetComponent<MailPopup>();
                    if (scriptPopup != null)
                    {
                        scriptPopup.MailPopupInit(maildata, del);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The ball-change popup receives no data from the caller, and only its parameterless init is
    /// called.
    /// </summary>
    public static void BallChangePopup()
    {
        GameObject originPopupObj = Resources.Load("Popup/BallChangePopupPanel") as GameObject;
        if (originPopupObj != null)
        {
            GameObject parentObj = GameObject.Find("UI Root/Camera");
            if (parentObj != null)
            {
                GameObject createPopupObj = GameObject.Instantiate(originPopupObj, parentObj.transform);
                if (createPopupObj != null)
                {
                    BallChangePopup scriptPopup = createPopupObj.GetComponent<BallChangePopup>();
                    if (scriptPopup != null)
                    {
                        scriptPopup.BallChangePopupInit();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The shop item info is passed straight to the popup script, and nothing is returned to the
    /// caller.
    /// </summary>
    public static void ShopBuyItemPopup(ShopItemInfo shopiteminfo)
    {
        GameObject originPopupObj = Resources.Load("Popup/ShopBuyItemPopupPanel") as GameObject;
        if (originPopupObj != null)
        {
            GameObject parentObj = GameObject.Find("UI Root/Camera");
            if (parentObj != null)
            {
                GameObject createPopupObj = GameObject.Instantiate(originPopupObj, parentObj.transform);
                if (createPopupObj != null)
                {
                    ShopBuyItemPopup scriptPopup = createPopupObj.GetComponent<ShopBuyItemPopup>();
                    if (scriptPopup != null)
                    {
                        scriptPopup.ShopBuyItemPopupInit(shopiteminfo);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Like the ball-change popup, the settings popup gets no arguments, only its init call.
    /// </summary>
    public static void SettingPopup()
    {
        GameObject originPopupObj = Resources.Load("Popup/SettingPopupPanel") as GameObject;
        if (originPopupObj != null)
        {
            GameObject parentObj = GameObject.Find("UI Root/Camera");
            if (parentObj != null)
            {
                GameObject createPopupObj = GameObject.Instantiate(originPopupObj, parentObj.transform);
                if (createPopupObj != null)
                {
                    SettingPopup scriptPopup = createPopupObj.GetComponent<SettingPopup>();
                    if (scriptPopup != null)
                    {
                        scriptPopup.SettingPopupInit();
                    }
                }
            }
        }        
    }

    /// <summary>
    /// Unlike the other methods, this callback is of the CommonPanel delegate type, not the Popup
    /// one, so callers must pass a method that matches that type.
    /// </summary>
    public static void CustomPlayPopup(string username, CommonPanel.VoidDelegate del = null)
    {
        GameObject originPopupObj = Resources.Load("Popup/CustomPlayPopupPanel") as GameObject;
        if(originPopupObj != null)
        {
            GameObject parentObj = GameObject.Find("UI Root/Camera");
            if( parentObj != null)
            {
                GameObject createPopupObj = GameObject.Instantiate(originPopupObj, parentObj.transform);
                if( createPopupObj != null )
                {
                    CustomPlayPopup scriptPopup = createPopupObj.GetComponent<CustomPlayPopup>();
                    if( scriptPopup != null )
                    {
                        scriptPopup.Init(username, del);
                    }
                }
            }            
        }
    }
    
    /// <summary>
    /// Returns the clone so the caller can keep or destroy it. It returns null when any step of the
    /// chain failed.
    /// </summary>
    public static GameObject CustomMapSavePopup(Popup.VoidDelegate del = null)
    {
        GameObject originPopupObj = Resources.Load("Popup/CustomMapSavePopupPanel") as GameObject;
        if( originPopupObj != null )
        {
            GameObject parentObj = GameObject.Find("UI Root/Camera");
            if( parentObj != null )
            {
                GameObject createPopupObj = GameObject.Instantiate( originPopupObj, parentObj.transform );
                if( createPopupObj != null )
                {
                    CustomMapSavePopup scriptPopup = createPopupObj.GetComponent<CustomMapSavePopup>();
                    if( scriptPopup != null )
                    {
                        scriptPopup.Init(del);                      
                        return createPopupObj;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The count and the flag go straight to RecommendPopup.Init. That method shows the count and
    /// greys out the recommend button when the flag is false.
    /// </summary>
    public static void RecommendPopup(int recommendcount, bool isrecommnedpossible)
    {
        GameObject originPopupObj = Resources.Load("Popup/RecommendPopupPanel") as GameObject;
        if( originPopupObj != null )
        {
            GameObject parentObj = GameObject.Find("UI Root/Camera");
            if( parentObj != null )
            {
                GameObject createPopupObj = GameObject.Instantiate( originPopupObj, parentObj.transform );
                if( createPopupObj != null )
                {
                    RecommendPopup scriptPopup = createPopupObj.GetComponent<RecommendPopup>();
                    if( scriptPopup != null )
                    {
                        scriptPopup.Init( recommendcount, isrecommnedpossible );
                    }
                }
            }
        }
    }
                
    

    /// <summary>
    /// Uses System.Action rather than Popup.VoidDelegate for the callback. showCount and cooltime
    /// are passed through unchanged to the ads popup script.
    /// </summary>
    public static GameObject UnityAdsPopup(int showCount, System.TimeSpan cooltime , System.Action del = null)
    {                 
        GameObject originPopupObj = Resources.Load("Popup/UnityAdsPopupPanel") as GameObject;
        if( originPopupObj != null )
        {
            GameObject parentObj = GameObject.Find("UI Root/Camera");
            if( parentObj != null )
            {
                GameObject createPopupObj = GameObject.Instantiate( originPopupObj, parentObj.transform);
                if( createPopupObj != null )
                {
                    UnityAdsPopup scriptPopup = createPopupObj.GetComponent<UnityAdsPopup>();
                    if( scriptPopup != null )
                    {
                        scriptPopup.Init(showCount, cooltime, del );
                        return createPopupObj;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the clone for the caller to track, or null if the prefab, parent or CouponPopup
    /// script was not found.
    /// </summary>
    public static GameObject CouponPopup( System.Action del = null )
    {
        GameObject originPopupObj = Resources.Load("Popup/CouponPopupPanel") as GameObject;
        if ( originPopupObj != null )
        {
            GameObject parentObj = GameObject.Find("UI Root/Camera");
            if ( parentObj != null )
            {
                GameObject createPopupObj = GameObject.Instantiate(originPopupObj, parentObj.transform);
                if ( createPopupObj != null )
                {
                    CouponPopup scriptPopup = createPopupObj.GetComponent<CouponPopup>();
                    if ( scriptPopup != null )
                    {
                        scriptPopup.Init( del );
                        return createPopupObj;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Builds the tutorial panel without any popup script. The first active UIButton found on the
    /// clone or its children closes it.
    /// </summary>
    public static void Tutorial_101_Object()
    {
        GameObject originPopupObj = Resources.Load("Popup/TutorialPanel_101_Object") as GameObject;
        if ( originPopupObj != null )
        {
            GameObject parentObj = GameObject.Find("UI Root/Camera");
            if ( parentObj != null )
            {
                GameObject objPopup = GameObject.Instantiate(originPopupObj, parentObj.transform);
                if( objPopup != null )
                {
                    UIButton btn = objPopup.GetComponentInChildren<UIButton>();
                    if( btn != null )
                    {
                        // The lambda captures objPopup, so a click destroys exactly this clone and
                        // no other copy of the panel.
                        EventDelegate.Add(btn.onClick, () =>
                        {
                            // '장애물을 피하자' 팝업을 띄운 적 있다고 체크
                            PlayerPrefs.SetInt("FirstFailObject", 1);
                            Object.Destroy(objPopup);
                        });
                    }
                }
            }
        }
    }
}
