/// <summary>
/// A room's mode: Play runs the stage with a ball, Custom edits the field.
/// </summary>
public enum eMod
{
    Play,
    Custom,
}

/// <summary>
/// The field pieces. The value is the piece number stored in maps and indexes
/// SoundManager.ObjectAudio.
/// </summary>
public enum eOBJ
{
    ExitObject,
    Object1,
    Object2,
    Object3,
    Object4,
    Object5,
    Object6,
    Object7,
    Object8,
    Object9,
    Object10,
    Object11,
    Object12,
    Object13,
    Object14,
    Object15,
    Object16,
    Object17,
    Object111,
}

/// <summary>
/// Item types as the server sends them. Bead types (ball skins) run from BeadType_Min up to, not
/// including, BeadType_Max; the server's default selected type 11 is BeadType_1.
/// </summary>
public enum eItemType
{
    None = 0,
    Dia = 1,
    Dia_Pree = 2,
    Bead = 3,
    BeadType_Min = 11,
    BeadType_1 = 11,
    BeadType_2 = 12,
    BeadType_3 = 13,
    BeadType_4 = 14,
    BeadType_Max = 14,
}

public enum eButtonType
{
    ONE_BUTTON,
    TWO_BUTTON,
}

/// <summary>
/// Who sent a mail, as the server numbers it.
/// </summary>
public enum MailData_SendType
{
    None,
    Admin,
    Attend,
    Coupon,
    Ads,
}

/// <summary>
/// Gifticon types of a game; the game's type is a plain int, compared against these.
/// </summary>
public static class eGiticon
{
    public const int None = 0;
}

/// <summary>
/// A placed piece as a map saves it: its number and grid cell.
/// </summary>
[System.Serializable]
public class ObjectInfo
{
    public eOBJ objectnum;
    public int xpoint;
    public int ypoint;
}
