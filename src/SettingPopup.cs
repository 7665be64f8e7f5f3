/*
 * Runs the settings popup: on/off toggles for background music, sound effects and push alarms,
 * plus links to notices, terms, a coupon popup and a support e-mail. Each toggle stores 0 for on
 * and 1 for off in PlayerPrefs and shows its state by activating the button's "on" or "off" child.
 * SettingPopupInit registers the click handlers and paints each toggle from its stored value. Each
 * click handler then flips the stored value and the children, and for music and effects also a
 * GlobalManager flag. Exit destroys the popup.
 */
using UnityEngine;

public class SettingPopup : MonoBehaviour
{
    public UIButton btnBackgroundSound;
    public UIButton btnSoundEffect;
    public UIButton btnPushAlarm;

    public UIButton btnNotice;
    public UIButton btnTermsConditions;
    public UIButton btnCoupon;
    public UIButton btnServiceCenter;
    public UIButton btnExit;

    public QnAWebView webview;

    public void SettingPopupInit()
    {
        EventDelegate.Add(btnBackgroundSound.onClick, Click_BackgroundSound);
        EventDelegate.Add(btnSoundEffect.onClick, Click_SoundEffect);
        EventDelegate.Add(btnPushAlarm.onClick, Click_PushAlarm);
        EventDelegate.Add(btnNotice.onClick, Click_Notice);
        EventDelegate.Add(btnTermsConditions.onClick, Click_TermsConditions);
        EventDelegate.Add(btnCoupon.onClick, Click_Coupon);
        EventDelegate.Add(btnServiceCenter.onClick, Click_ServiceCenter);
        EventDelegate.Add(btnExit.onClick, () =>
        {
            Destroy(this.gameObject);
        });

        // A missing key reads as 0, so a fresh install shows music as on. A stored value other
        // than 0 or 1 matches neither branch and leaves both children as they are.
        int back = PlayerPrefs.GetInt("Background");
        if (back == 0)
        {
            // Find looks only at direct children named "on" and "off"; a missing child is skipped
            // instead of throwing.
            Transform on = btnBackgroundSound.transform.Find("on");
            if (on != null)
            {
                on.gameObject.SetActive(true);
            }

            Transform off = btnBackgroundSound.transform.Find("off");
            if (off != null)
            {
                off.gameObject.SetActive(false);
            }
        }
        else if (back == 1)
        {
            Transform on = btnBackgroundSound.transform.Find("on");
            if (on != null)
            {
                on.gameObject.SetActive(false);
            }

            Transform off = btnBackgroundSound.transform.Find("off");
            if (off != null)
            {
                off.gameObject.SetActive(true);
            }
        }

        // Sound effects follow the same 0-on, 1-off rule, read from their own key.
        int effect = PlayerPrefs.GetInt("Effect");
        if (effect == 0)
        {
            Transform on = btnSoundEffect.transform.Find("on");
            if (on != null)
            {
                on.gameObject.SetActive(true);
            }

            Transform off = btnSoundEffect.transform.Find("off");
            if (off != null)
            {
                off.gameObject.SetActive(false);
            }
        }
        else if (effect == 1)
        {
            Transform on = btnSoundEffect.transform.Find("on");
            if (on != null)
            {
                on.gameObject.SetActive(false);
            }

            Transform off = btnSoundEffect.transform.Find("off");
            if (off != null)
            {
                off.gameObject.SetActive(true);
            }
        }

        // The alarm toggle uses the same rule; this popup only stores the value and schedules or
        // cancels nothing.
        int alarm = PlayerPrefs.GetInt("Alarm");
        if (alarm == 0)
        {
            Transform on = btnPushAlarm.transform.Find("on");
            if (on != null)
            {
                on.gameObject.SetActive(true);
            }

            Transform off = btnPushAlarm.transform.Find("off");
            if (off != null)
            {
                off.gameObject.SetActive(false);
            }
        }
        else if (alarm == 1)
        {
            Transform on = btnPushAlarm.transform.Find("on");
            if (on != null)
            {
                on.gameObject.SetActive(false);
            }

            Transform off = btnPushAlarm.transform.Find("off");
            if (off != null)
            {
                off.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Flips the music setting: 0 becomes 1 (off, isBgm false) and 1 becomes 0 (on, isBgm true),
    /// then PlayBGM applies the new flag. If the stored value is neither 0 nor 1, nothing flips,
    /// but PlayBGM still runs with the current isBgm.
    /// </summary>
    void Click_BackgroundSound()
    {
        int back = PlayerPrefs.GetInt("Background");
        if (back == 0)
        {
            Transform on = btnBackgroundSound.transform.Find("on");
            if (on != null)
            {
                on.gameObject.SetActive(false);
            }

            Transform off = btnBackgroundSound.transform.Find("off");
            if (off != null)
            {
                off.gameObject.SetActive(true);
            }

            PlayerPrefs.SetInt("Background", 1);
            GlobalManager.isBgm = false;
        }
        else if (back == 1)
        {
            Transform on = btnBackgroundSound.transform.Find("on");
            if (on != null)
            {
                on.gameObject.SetActive(true);
            }

            Transform off = btnBackgroundSound.transform.Find("off");
            if (off != null)
            {
                off.gameObject.SetActive(false);
            }
            PlayerPrefs.SetInt("Background", 0);
            GlobalManager.isBgm = true;
        }
        MonoSingleton<SoundManager>.Instance.PlayBGM(GlobalManager.isBgm);
    }

    /// <summary>
    /// Flips the effect setting the same way as music, but only updates isEffectSound; no sound
    /// call is made here.
    /// </summary>
    void Click_SoundEffect()
    {
        int effect = PlayerPrefs.GetInt("Effect");
        if (effect == 0)
        {
            Transform on = btnSoundEffect.transform.Find("on");
            if (on != null)
            {
                on.gameObject.SetActive(false);
            }

            Transform off = btnSoundEffect.transform.Find("off");
            if (off != null)
            {
                off.gameObject.SetActive(true);
            }

            PlayerPrefs.SetInt("Effect", 1);
            GlobalManager.isEffectSound = false;
        }
        else if (effect == 1)
        {
            Transform on = btnSoundEffect.transform.Find("on");
            if (on != null)
            {
                on.gameObject.SetActive(true);
            }

            Transform off = btnSoundEffect.transform.Find("off");
            if (off != null)
            {
                off.gameObject.SetActive(false);
            }

            PlayerPrefs.SetInt("Effect", 0);
            GlobalManager.isEffectSound = true;
        }
    }

    /// <summary>
    /// Flips the alarm preference and its children only; no GlobalManager flag is touched.
    /// </summary>
    void Click_PushAlarm()
    {
        int alarm = PlayerPrefs.GetInt("Alarm");
        if (alarm == 0)
        {
            Transform on = btnPushAlarm.transform.Find("on");
            if (on != null)
            {
                on.gameObject.SetActive(false);
            }

            Transform off = btnPushAlarm.transform.Find("off");
            if (off != null)
            {
                off.gameObject.SetActive(true);
            }

            PlayerPrefs.SetInt("Alarm", 1);
        }
        else if (alarm == 1)
        {
            Transform on = btnPushAlarm.transform.Find("on");
            if (on != null)
            {
                on.gameObject.SetActive(true);
            }

            Transform off = btnPushAlarm.transform.Find("off");
            if (off != null)
            {
                off.gameObject.SetActive(false);
            }

            PlayerPrefs.SetInt("Alarm", 0);
        }
    }

    /// <summary>
    /// Opens the notice page through Application.OpenURL, outside the app; the popup stays open.
    /// </summary>
    void Click_Notice()
    {
        Application.OpenURL("https://m.cafe.naver.com/examplecafe");
        
    }

    void Click_TermsConditions()
    {
        Application.OpenURL("https://m.cafe.naver.com/examplecafe/2");
    }

    /// <summary>
    /// Opens the coupon popup with a null argument; this popup is not closed.
    /// </summary>
    void Click_Coupon()
    {
        PopupCreate.CouponPopup(null);
    }

    /// <summary>
    /// Builds a mailto link whose subject and body are escaped separately and joined with
    /// "?subject=" and "&amp;body=". The body is a fixed prompt followed by a block listing the
    /// nickname, device model and operating system from SystemInfo.
    /// </summary>
    void Click_ServiceCenter()
    {
        string address = "service@support.example";
        string title = EscapeURL("버그 리포트 / 기타 문의사항");
        string msg = EscapeURL("이 곳에 내용을 작성해주세요." + "\n\n\n\n_______"
            + "\nNickname : " + GlobalManager.Nickname
            + "\nDevice Model : " + SystemInfo.deviceModel
            + "\nDevice OS : " + SystemInfo.operatingSystem
            + "\n_______");

        Application.OpenURL("mailto:" + address + "?subject=" + title + "&body=" + msg);
    }

    string EscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

}
