/*
 * Asks whether to watch a rewarded ad. Init wires the buttons and shows the view count out of 10.
 * For a positive count it starts a countdown that keeps Yes hidden until the cooldown runs out; a
 * count of zero or less hides Yes and shows 0:00 with no timer. Yes turns on the lobby loading
 * image, passes the reward action on to UnityAdsManager and closes the popup, while No just closes
 * it.
 */
using System;
using System.Collections;
using UnityEngine;

public class UnityAdsPopup : MonoBehaviour
{
    public UIButton btnYes;

    public UIButton btnNo;

    public UILabel lbAdsCount;

    public UILabel lbTime;

    public void Init(int showcount, TimeSpan cooltime, System.Action action = null)
    {
        if ( btnYes != null)
        {
            EventDelegate.Add(btnYes.onClick, () =>
            {
                Click_Yes(action);
            });
        }

        if ( btnNo != null)
        {
            EventDelegate.Add(btnNo.onClick, Click_No);
        }

        if ( lbAdsCount != null)
        {
            string viewCount = string.Format("{0} / 10", showcount.ToString());
            lbAdsCount.text = viewCount;
        }

        if ( showcount > 0)
        {
            if (lbTime != null)
            {
                lbTime.text = string.Empty;
            }

            StartCoroutine(CoAdsCooltimer(cooltime));
        }
        else
        {
            if (lbTime != null)
            {
                lbTime.text = "0:00";
            }

            if (btnYes != null)
            {
                btnYes.gameObject.SetActive(false);
            }
        }
    }

    void Click_Yes(System.Action action = null)
    {
        GameObject manager_ob = GameObject.Find("Manager");
        if (manager_ob != null)
        {
            LobbyManager lobby_manager = manager_ob.GetComponent<LobbyManager>();
            if (lobby_manager != null)
            {
                lobby_manager.ImageLoading(true);
            }
        }

        // After the loading image is on, so a result reported at once (no ad ready) turns it off.
        MonoSingleton<UnityAdsManager>.Instance.ShowUnityAds(action);

        Destroy(gameObject);
    }

    void Click_No()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Loops until the popup is destroyed. It ticks once per real-time second, so it keeps counting
    /// while Time.timeScale is zero.
    /// </summary>
    IEnumerator CoAdsCooltimer(TimeSpan timespan)
    {
      
        while (true)
        {
            if (timespan > TimeSpan.Zero )
            {
                timespan -= TimeSpan.FromSeconds(1);
                // For example, 1.5 s left becomes 0.5 s, which is still positive, so Yes stays
                // hidden and the label reads 0:00. On the next tick it drops to -0.5 s, is clamped
                // to zero, and Yes appears.
                if ( TimeSpan.Zero > timespan)
                {
                    timespan = TimeSpan.Zero;
                    if (btnYes != null)
                    {
                        btnYes.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (btnYes != null)
                    {
                        btnYes.gameObject.SetActive(false);
                    }
                }

                if (lbTime != null)
                {
                    // Only minutes and seconds are shown, so 1 h 2 min 5 s displays as 2:05.
                    var text = string.Format("{0}:{1:00}", timespan.Minutes, timespan.Seconds);
                    lbTime.text = text;
                }
            }
            else
            {
                if (btnYes != null)
                {
                    btnYes.gameObject.SetActive(true);
                }

                if (lbTime != null)
                {
                    lbTime.text = "0:00";
                }
                
            }

            yield return new WaitForSecondsRealtime(1f);
        }
    }
}
