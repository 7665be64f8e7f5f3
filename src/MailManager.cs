using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lobby's mailbox: fetches the mail list and keeps one Mail row per mail in its grid; the
/// server's answers to read, receive and delete update or remove those rows.
/// </summary>
public class MailManager : MonoBehaviour
{
    public GameObject prefabMail;
    public UIGrid gridMailList;

    private List<Mail> mailList = new List<Mail>();

    public void Init()
    {
        NewMailCheck();
    }

    /// <summary>
    /// Asks the server for the mail list again and rebuilds the rows from it.
    /// </summary>
    public void NewMailCheck()
    {
        MonoSingleton<WebApi>.Instance.Web_Get_MailList(CreateMailList);
    }

    void CreateMailList()
    {
        for (int i = 0; i < mailList.Count; i++)
        {
            // Removed at once so Reposition below lays out only the new rows.
            DestroyImmediate(mailList[i].gameObject);
        }
        mailList.Clear();

        List<MailData> list = GlobalManager.UserMailDataList;
        for (int i = 0; i < list.Count; i++)
        {
            GameObject obj = Instantiate(prefabMail, gridMailList.transform);
            Mail mail = obj.GetComponent<Mail>();
            if (mail != null)
            {
                mail.Init(list[i], this);
                mailList.Add(mail);
            }
        }

        gridMailList.Reposition();
    }

    public void MailRead(int mailno)
    {
        Mail mail = mailList.Find(x => x.mailData.MailNo == mailno);
        if (mail != null)
        {
            mail.Response_Read();
        }
    }

    public void MailGetItem(List<int> mailnolist)
    {
        for (int i = 0; i < mailnolist.Count; i++)
        {
            Mail mail = mailList.Find(x => x.mailData.MailNo == mailnolist[i]);
            if (mail != null)
            {
                mail.Response_GetItem();
            }
        }
    }

    public void MailDelete(List<int> mailnolist)
    {
        for (int i = 0; i < mailnolist.Count; i++)
        {
            int mailno = mailnolist[i];
            Mail mail = mailList.Find(x => x.mailData.MailNo == mailno);
            if (mail != null)
            {
                mailList.Remove(mail);
                DestroyImmediate(mail.gameObject);
            }
            GlobalManager.UserMailDataList.RemoveAll(x => x.MailNo == mailno);
        }

        gridMailList.Reposition();
    }
}
