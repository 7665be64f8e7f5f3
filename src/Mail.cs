/*
 * One row in the mail list. Init wires the buttons, picks the icon and the visible buttons from
 * the mail's attachment, read and received state, and fills in the title, body and time left.
 * Clicks send read, receive or delete requests through WebApi together with the owning
 * MailManager. Response_Read and Response_GetItem update this row's state and visuals.
 */
using Pinball;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Mail : MonoBehaviour
{
    public UISprite spIcon;

    public UILabel lbTitle;
    public UILabel lbText;
    public UILabel lbTime;

    public UIButton btnDetails;
    public UIButton btnReceive;
    public UIButton btnRemove;

    public MailData mailData;

    MailManager mailManager;

    public void Init(MailData maildata, MailManager mailM)
    {
        EventDelegate.Add(btnDetails.onClick, Click_Details);
        EventDelegate.Add(btnReceive.onClick, Click_ReceiveGetItem);
        EventDelegate.Add(btnRemove.onClick, Click_Remove);

        mailManager = mailM;
        mailData = maildata;

        // There are three cases. With attachments already received, Receive is hidden and the icon
        // is item_3. With attachments not yet received, Remove is hidden and the icon follows the
        // first item's type. With no attachments, Receive is hidden and the icon shows the read
        // state.
        if (maildata.ItemList.Count > 0)
        {
            // 첨부 아이템 존재
            if (maildata.HasRcv == true)
            {
                btnReceive.gameObject.SetActive(false);
                spIcon.spriteName = "item_3";
            }
            else
            {
                btnRemove.gameObject.SetActive(false);
                // 첨부 아이템 종류에 따라 아이콘 다르게 처리
                switch (maildata.ItemList[0].Type)
                {
                    case eItemType.Dia:
                    case eItemType.Dia_Pree:
                        spIcon.spriteName = "item_1";
                        break;
                    case eItemType.Bead:
                        spIcon.spriteName = "item_2";
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            if (maildata.HasRead == true)
            {
                spIcon.spriteName = "item_3";
            }
            else
            {
                spIcon.spriteName = "item_4";
            }

            btnReceive.gameObject.SetActive(false);
        }

        lbTitle.text = maildata.Title;
        lbText.text = maildata.Content;

        // Days and Hours are components of the span, so 2 days 5 hours 40 minutes shows as 2 Day 5
        // Hour with the minutes dropped; once EndTime passes, both values go negative.
        TimeSpan ts = maildata.EndTime - System.DateTime.Now;
        lbTime.text = ts.Days.ToString() + " Day " + ts.Hours.ToString() + " Hour";
    }

    void Click_Details()
    {
        if (mailData != null)
        {
            // A read request is sent only while the attachment is not yet received, but the detail
            // popup opens either way.
            if (mailData.HasRcv == false)
            {
                MonoSingleton<WebApi>.Instance.Web_Post_MailRead(mailData.MailNo, mailManager);
            }

            // The popup gets Click_ReceiveGetItem, so receiving from the detail view sends the
            // same request as the row button.
            PopupCreate.MailPopup(mailData, Click_ReceiveGetItem);
        }
    }

    public void Response_Read()
    {
        mailData.HasRead = true;

        // Mails with attachments keep their item icon here and switch icons only once received.
        if (mailData.ItemList.Count <= 0)
        {
            spIcon.spriteName = "item_3";
        }
    }

    void Click_ReceiveGetItem()
    {
        if (mailData != null)
        {
            List<int> noList = new List<int>();
            // The request takes a list of mail numbers; here the list holds only this mail's
            // number.
            noList.Add(mailData.MailNo);
            MonoSingleton<WebApi>.Instance.Web_Post_MailGetItem(noList, mailManager);
        }
    }

    /// <summary>
    /// Marks the attachment received and swaps Receive for Remove, which Init hid for unreceived
    /// mail.
    /// </summary>
    public void Response_GetItem()
    {
        mailData.HasRcv = true;

        btnReceive.gameObject.SetActive(false);
        btnRemove.gameObject.SetActive(true);

        spIcon.spriteName = "item_3";
    }

    void Click_Remove()
    {
        if (mailData != null)
        {
            List<int> noList = new List<int>();
            noList.Add(mailData.MailNo);
            MonoSingleton<WebApi>.Instance.Web_Post_MailDelete(noList, mailManager);
        }
    }
}
