/*
 * Process-wide static state shared by the game's components: build mode, current stage and score,
 * grid spacing, sound flags and server-fed user data such as currency, mail, gifticons and
 * rankings. Components read and write these fields directly, so the values last across scenes
 * until something overwrites them. The methods turn this state into scoring answers: points per
 * object type, and whether Score meets the current stage's goal. That goal comes either from a
 * local table filled by SetStageGoal or from StageGoalList.
 */
using Pinball;
using Pinball.Network;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GlobalManager
{
    /// <summary>
    /// SSSystem sets this to true in map-editor mode.
    /// </summary>
    public static bool ISEDITOR = false;

    //set Scene
    public static SSGameMode.GameMode globalGameMode = SSGameMode.GameMode.LIVEMODE;

    public static eMod CustomRoomGameMod = eMod.Custom;
    public static int StageNum = 0;
    public static int GameNo = 0;
    public static bool IsOtherCustomMap = false;
    public static bool IsRecommendPossible = false;
    public static bool IsCustom = false;
    public static bool isCannonTrigger = false;

    /// <summary>
    /// The ingame score
    /// </summary>
    public static int Score = 0;

    /// <summary>
    /// Grid spacing read by CreateTile: column i sits at x = 0.895 * i and row j at y = 1.06 * j.
    /// </summary>
    public static float Xinterval = 0.895f;
    public static float Yinterval = 1.06f;
    /// <summary>
    /// Fever.FeverTime raises this flag, and the end callback that Fever hands to UIManager lowers
    /// it.
    /// </summary>
    public static bool Fever = false;

    #region Sound
    /// <summary>
    /// SSSystem.SoundInit fills these flags from PlayerPrefs, and true means the sound is on.
    /// </summary>
    public static bool isBgm = true;
    public static bool isEffectSound = true;
    #endregion

    #region webAPI Property

    public static string tempid = string.Empty;

    public static bool ObjectMove = true;

    public static bool isRealCustom = false;

    // 사용자 정보
    public static int UserId = 0;

    public static string UserUrl = string.Empty;
    public static string Nickname = string.Empty;

    // 다이아 개수
    public static int DiaCount = 0;

    // 비드 개수
    public static int BeadCount = 0;

    // 비드 종류
    public static eItemType BeadType = eItemType.BeadType_1;

    // 비드 갱신 시간
    public static DateTime BeadUpdateTime = DateTime.MinValue;

    // 구슬 종류
    public static List<int> BeadTypeList = new List<int>();

    // 보유중인 코스튬 내역
    public static List<FieldObject> UserFieldMap = new List<FieldObject>();

    // 유저가 플레이를 완료한 스테이지 기록
    public static List<StageScore> UserStageScore = new List<StageScore>();

    // 랭킹보드에 노출할 개인 스테이지 랭킹 기록
    public static List<StageRank> UserRankStage = new List<StageRank>();

    public static List<ShopItemInfo> ShopItemInfoList = new List<ShopItemInfo>();

    // 인게임 도감창 아이콘 출력하기위한 정보 리스트
    public static List<ShopItemInfoAdditory> ShopItemInfoAdditoryList = new List<ShopItemInfoAdditory>
    {
        // 다이아
        new ShopItemInfoAdditory { ItemNo = 1, Info = "Diamond", IconSpriteName = "market_jewel_1", PopupIconSpriteName = "background_icon_1" },
        new ShopItemInfoAdditory { ItemNo = 2, Info = "Diamond", IconSpriteName = "market_jewel_2", PopupIconSpriteName = "background_icon_2" },
        new ShopItemInfoAdditory { ItemNo = 3, Info = "Diamond", IconSpriteName = "market_jewel_3", PopupIconSpriteName = "background_icon_3" },
        new ShopItemInfoAdditory { ItemNo = 4, Info = "Diamond", IconSpriteName = "market_jewel_4", PopupIconSpriteName = "background_icon_4" },
        new ShopItemInfoAdditory { ItemNo = 5, Info = "Diamond", IconSpriteName = "market_jewel_5", PopupIconSpriteName = "background_icon_5" },
        // 비드
        new ShopItemInfoAdditory { ItemNo = 6, Info = "Bead", IconSpriteName = "shop_1", PopupIconSpriteName = "background_icon_6" },
        new ShopItemInfoAdditory { ItemNo = 7, Info = "Bead", IconSpriteName = "shop_2", PopupIconSpriteName = "background_icon_7" },
        new ShopItemInfoAdditory { ItemNo = 8, Info = "Bead", IconSpriteName = "shop_3", PopupIconSpriteName = "background_icon_8" },
        new ShopItemInfoAdditory { ItemNo = 9, Info = "Bead", IconSpriteName = "shop_4", PopupIconSpriteName = "background_icon_9" },
        new ShopItemInfoAdditory { ItemNo = 10, Info = "Bead", IconSpriteName = "shop_5", PopupIconSpriteName = "background_icon_10" },
        new ShopItemInfoAdditory { ItemNo = 11, Info = "Bead", IconSpriteName = "shop_6", PopupIconSpriteName = "background_icon_11" },
        // 구슬
        new ShopItemInfoAdditory { ItemNo = 12, Info = "Ball Type 2", IconSpriteName = "ball_type_2", PopupIconSpriteName = "ball_type_2" },
        new ShopItemInfoAdditory { ItemNo = 13, Info = "Ball Type 3", IconSpriteName = "ball_type_3", PopupIconSpriteName = "ball_type_3" },
    };

    // 구슬 타입1 = 상수
    public static ShopItemInfoAdditory defaultBallInfo = new ShopItemInfoAdditory { ItemNo = 100, Info = "Ball Type 1", IconSpriteName = "ball", PopupIconSpriteName = "ball" };

    // 유저가 받은 메일 리스트
    public static List<MailData> UserMailDataList = new List<MailData>();

    // 유저가 가진 쿠폰 리스트
    public static List<Gifticon> UserGifticonList = new List<Gifticon>();

    /// <summary>
    /// GiftPopup shows these as the event period; they hold DateTime.MinValue until assigned, which
    /// displays as 1.1.1.
    /// </summary>
    public static DateTime GifticonStartTime = DateTime.MinValue;
    public static DateTime GifticonEndTime = DateTime.MinValue;
    // 출석 이벤트 현재 날짜 ( 1일 ~ )
    public static int atdDay = 0;

    public static DateTime atdTime = DateTime.MinValue;

    // 출석 이벤트 ObjectMain 프리팹 생성을 위한 List
    public static List<AttendData> atdList;

    // 추천 유저 Custom 맵 리스트
    public static Dictionary<int, List<OtherUserStage>> UserCustomMapRecommendDict = new Dictionary<int, List<OtherUserStage>>();

    // 업데이트 순위에 없는 유저들의 Custom 맵 리스트
    public static Dictionary<int, List<OtherUserStage>> UserCustomMapUpdateDateDict = new Dictionary<int, List<OtherUserStage>>();

    /// <summary>
    /// 다른 유저의 커스텀 스테이지 인게임 플레이 시 해당 스테이지 정보 변수
    /// 해당 정보는 게임결과창에서 특정유저 Json 정보 업데이트를 위한 변수
    /// </summary>
    public static OtherUserStage CurrentCustomMapInfo = null;

    // 인게임에서 가져온 OBJ 리스트
    public static List<StageObj> UserCustomStageObjList = null;

    // 스테이지별 랭킹을 저장하기 위한 딕셔너리
    public static Dictionary<int, List<RankList>> RankListByStage = new Dictionary<int, List<RankList>>();

    // 스테이지별 목표점수 리스트
    public static List<Goal> StageGoalList = null;

    // 개임내 경품수령 창에서 보여줄 경품 타입
    public static int currentGameGifticonType = 0;

    public static int AdsCount = 0;
    public static DateTime adsTimer = DateTime.MinValue;
    #endregion webAPI

    /// <summary>
    /// Gives 10 points for Object1, Object2, Object3, Object4, Object5, Object8, Object9, Object111
    /// and Object16. It gives 0 for ExitObject, Object6, Object7, Object10, Object17 and any value
    /// not listed.
    /// </summary>
    public static int ObjectScore(eOBJ objectNum)
    {
        int score = 0;
        switch (objectNum)
        {
            case eOBJ.ExitObject:
                break;
            case eOBJ.Object1:
                score = 10;
                break;
            case eOBJ.Object2:
                score = 10;
                break;
            case eOBJ.Object3:
                score = 10;
                break;
            case eOBJ.Object4:
                score = 10;
                break;
            case eOBJ.Object5:
                score = 10;
                break;
            case eOBJ.Object6:
                break;
            case eOBJ.Object7:
                break;
            case eOBJ.Object8:
                score = 10;
                break;
            case eOBJ.Object9:
                score = 10;
                break;
            case eOBJ.Object10:
                break;
            case eOBJ.Object111:
                score = 10;
                break;
            case eOBJ.Object16:
                score = 10;
                break;
            case eOBJ.Object17:
                break;
        }
        return score;
    }

    /// <summary>
    /// Checks Score against the local StageGoalScore table at index StageNum, so SetStageGoal must
    /// run first. A StageNum outside 0 to 49 throws IndexOutOfRangeException. Example: at stage 3
    /// the goal is 40, so a score of 40 finishes.
    /// </summary>
    public static bool Finish_result()
    {
        if (Score >= StageGoalScore[StageNum])
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Holds fifty entries indexed by stage number; SetStageGoal fills indexes 0 to 9 and the rest
    /// keep the default 0.
    /// </summary>
    private static int[] StageGoalScore = new int[50];

    public static void SetStageGoal()
    {
        StageGoalScore[0] = 0;
        StageGoalScore[1] = 20;
        StageGoalScore[2] = 30;
        StageGoalScore[3] = 40;
        StageGoalScore[4] = 50;
        StageGoalScore[5] = 1005;
        StageGoalScore[6] = 1006;
        StageGoalScore[7] = 1007;
        StageGoalScore[8] = 1008;
        StageGoalScore[9] = 1009;
    }

    /// <summary>
    /// Reads the local table directly, with the same index range as Finish_result.
    /// </summary>
    public static int GetStageGoal(int num)
    {
        return StageGoalScore[num];
    }

    /// <summary>
    /// Searches the server-fed goal list by stage and returns 0 when the list is null or has no
    /// matching stage, so 0 also means no goal was found.
    /// </summary>
    public static int GetStageGoalScore(int num)
    {
        if (StageGoalList != null)
        {
            Goal goal = StageGoalList.Find(x => x.Stage == num);
            if (goal != null)
                return goal.Score;
        }

        return 0;
    }

    /// <summary>
    /// Server-list counterpart of Finish_result. It returns false when the list is null or lacks
    /// the current stage, and otherwise true once Score reaches the goal, so a goal of 500 is met
    /// at exactly 500.
    /// </summary>
    public static bool IsFinishResult()
    {
        if (StageGoalList != null)
        {
            var goal = StageGoalList.Find(x => x.Stage == StageNum);
            if (goal != null && goal.Score <= Score)
                return true;
        }

        return false;
    }
}
