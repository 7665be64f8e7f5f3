/*
 * Plain data holders with no behaviour of their own. They cover stage scores and ranks, shop
 * items, mail, attendance rewards, map object positions, other users' stages and gift entries. The
 * attendance board and the ball skin popup read ShopItemInfo and AttendData through GlobalManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserFieldObject
{
    public int Num { get; set; }
    public float Xpoint { get; set; }
    public float Ypoint { get; set; }
}

public class StageScore
{
    /// <summary>
    /// A public field, unlike the properties beside it.
    /// </summary>
    public int Stage;
    public int Score { get; set; }
    public int Rank { get; set; }
}

public class StageRank
{
    public string NickName { get; set; }
    public int Score { get; set; }
}

public class ShopItemInfo
{
    public int ItemNo { get; set; }
    /// <summary>
    /// Matched against bead and attendance item types; the ball skin list shows only types above
    /// BeadType_1.
    /// </summary>
    public eItemType ItemType { get; set; }
    public int ItemCnt { get; set; }
    public int BonusCnt { get; set; }
    public int Price { get; set; }
    public string Productid { get; set; }
    public string Info { get; set; }
    /// <summary>
    /// The sprite used for list icons such as attendance rows and ball skins.
    /// </summary>
    public string IconSpriteName { get; set; }
    public string PopupIconSpriteName { get; set; }
}

public class ShopItemInfoAdditory
{
    public int ItemNo { get; set; }
    public string Info { get; set; }
    public string IconSpriteName { get; set; }
    public string PopupIconSpriteName { get; set; }
}

public class ItemData
{
    public eItemType Type { get; set; }
    public int Cnt { get; set; }
}

public class MailData
{
    public int MailNo { get; set; }
    public MailData_SendType SendType { get; set; }
    public string Title { get; set; }
    public string Content { get; set; }
    /// <summary>
    /// Each ItemData pairs an item type with a count.
    /// </summary>
    public List<ItemData> ItemList { get; set; }
    public DateTime EndTime { get; set; }
    public bool HasRcv { get; set; }
    public bool HasRead { get; set; }

}

public class AttendData
{
    /// <summary>
    /// The attendance board orders reward rows by list position and does not read Day.
    /// </summary>
    public int Day;
    public eItemType ItemType;
    /// <summary>
    /// Shown on the attendance board as "x" followed by the count.
    /// </summary>
    public int ItemCnt;
}

public class StageObj
{
    public int Num { get; set; }
    public float X { get; set; }
    public float Y { get; set; }
}

public class OtherUserStage
{
    public string StageId { get; set; }
    public string Nickname { get; set; }
    public int RecoCnt { get; set; }
    public int PlayCnt { get; set; }
    public DateTime Time { get; set; }
}

public class RankList
{
    public string Nickname { get; set; }
    public int Score { get; set; }
}

public class Goal
{
    public int Stage { get; set; }
    public int Score { get; set; }
}

public class Gifticon
{
    public int Type { get; set; }
    public int Cnt { get; set; }
}
