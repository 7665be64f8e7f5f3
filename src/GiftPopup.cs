/*
 * Gifticon popup that pairs each count label under objCountsParent with an icon texture, loads the
 * icons from Resources and keys the slots by type number. On shows the popup, replays the scale
 * tween and asks WebApi for gifticon data, passing SetGiftCount as the callback. SetGiftCount then
 * writes counts from GlobalManager.UserGifticonList into the matching slots and shows the event
 * period. Init must run before On, because the slot table stays empty until then.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiftPopup : MonoBehaviour
{
    public GameObject objCountsParent;
    public TweenScale ts;

    public UIButton btnExit;
    public UILabel lbEventTime;

    class GiftSlot
    {
        public int typeNum;
        public UITexture texIcon;
        public UILabel lbCount;
    }

    Dictionary<int, GiftSlot> giftDic = new Dictionary<int, GiftSlot>();

    public void Init()
    {
        EventDelegate.Add(btnExit.onClick, Off);

        // slot 초기화
        var countLabels = objCountsParent.GetComponentsInChildren<UILabel>();
        var countTextures = objCountsParent.GetComponentsInChildren<UITexture>();
        // Labels and textures are paired by their index in child search order, so there must be at
        // least as many textures as labels.
        for (int i = 0; i < countLabels.Length; i++)
        {
            // Type numbers start at 1, so the first slot loads Gifticon/gifticon_1 and is stored
            // under key 1.
            GiftSlot slot = new GiftSlot()
            {
                typeNum = i + 1,
                texIcon = countTextures[i],
                lbCount = countLabels[i],
            };

            string path = string.Format("Gifticon/gifticon_{0}", slot.typeNum.ToString());
            slot.texIcon.mainTexture = Resources.Load<Texture>(path);
            giftDic.Add(i + 1, slot);
        }

        if (lbEventTime != null)
            lbEventTime.text = "";
    }

    public void On()
    {
        gameObject.SetActive(true);
        if (ts != null)
        {
            ts.enabled = true;
            ts.PlayForward();
        }
        // 서버와 통신해서 정보받아오기
        MonoSingleton<WebApi>.Instance.Web_Get_Gifticon(new System.Action(SetGiftCount));
    }

    public void SetGiftCount()
    {
        var giftList = GlobalManager.UserGifticonList;
        for (int i = 0; i < giftList.Count; i++)
        {
            // Gifticons whose type has no slot are skipped, and slots missing from the list keep
            // their earlier text.
            if (giftDic.ContainsKey(giftList[i].Type) == true)
            {
                // A count of 3 shows as x3.
                giftDic[giftList[i].Type].lbCount.text = "x" + giftList[i].Cnt.ToString();
            }
        }

        if (lbEventTime != null)
        {
            // The range shows as year.month.day ~ year.month.day with no zero padding.
            string msg = string.Format("{0}.{1}.{2} ~ {3}.{4}.{5}", GlobalManager.GifticonStartTime.Year, GlobalManager.GifticonStartTime.Month, GlobalManager.GifticonStartTime.Day,
                GlobalManager.GifticonEndTime.Year, GlobalManager.GifticonEndTime.Month, GlobalManager.GifticonEndTime.Day);
            lbEventTime.text = msg;
        }
    }

    public void Off()
    {
        gameObject.SetActive(false);
    }
}
