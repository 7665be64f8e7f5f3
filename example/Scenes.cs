using System.Linq;
using UnityEngine;

/// <summary>
/// The game's scenes, built in code from the stand-in's plain text: each states only what the plain
/// wiring cannot (names the scripts look up, values, prefab links, list lengths).
/// </summary>
public static class Scenes
{
    public static void Register(SSGameMode.GameMode mode)
    {
        PlayerLoop.RegisterScene("Logo", Logo);
        PlayerLoop.RegisterScene("Login", () => Prefab.Parse(Camera + Login.Replace("{mode}", mode.ToString()), false));
        PlayerLoop.RegisterScene("Lobby", Lobby);
        PlayerLoop.RegisterScene("InGameRoom", () => Prefab.Parse(Camera + InGameRoom, false));
        PlayerLoop.RegisterScene("TempScene", () => Prefab.Parse("TempStage | TempStageCtrl", false));
    }

    const string Camera = @"
Main Camera | tag=MainCamera | Camera
";

    const string UIRoot = @"
UI Root | layer=5
  Camera | layer=5 | Camera
";

    static void Logo()
    {
        string clips = string.Join(",", System.Enum.GetNames(typeof(eOBJ)));
        Prefab.Parse(Camera + $@"
Protected | Proteced
  SoundManager | SoundManager ObjectAudio=[{clips}] ButtonAudio=button ShotAudio=shot WallAudio=wall EffectSource=[@./Effect1,@./Effect2,@./Effect3]
    BGMSource | AudioSource loop=true
    ObjectWallSource | AudioSource
    Effect1 | AudioSource
    Effect2 | AudioSource
    Effect3 | AudioSource
  ObjectPoolManager | ObjectPoolManager NormalParticle=$Particle/Normal1 FeverParticle=$Particle/Fever1 | BeadData
Logo | UITexture | Logo
  ta | UITexture | TweenAlpha from=0 to=1 duration=1
", false);
        var beadData = GameObject.Find("Protected/ObjectPoolManager").GetComponent<BeadData>();
        for (int i = 1; i <= 3; i++)
        {
            beadData.beadObjectGroup.Add(new BeadData.BeadObjectGroup
            {
                beadType = eItemType.BeadType_1 + i - 1,
                prefabBeadObject = Resources.Load<GameObject>("Ball/Ball" + i),
                prefabNormalParticleObject = Resources.Load<GameObject>("Particle/Normal" + i),
                prefabFeverPrticleObject = Resources.Load<GameObject>("Particle/Fever" + i),
                prefabLobbyBeadSkinObject = Resources.Load<GameObject>("Ball/LobbyBall" + i),
            });
        }
    }

    const string Login = @"
System | SSSystem objTempLogin=""@UI Root/Camera/LoginUI/TempInputLogin"" objMapEditerLogin=""@UI Root/Camera/LoginUI/MapEditerLogin"" objReporter=@Reporter
  objTestMode | SSGameMode gameMode={mode}
Reporter | Reporter | ReporterGUI
" + UIRoot + @"
    LoginUI | LoginUI
      gameVersion | UILabel
      Glogin
        0
          objTouchScreen
            btnGoogleLogin | UIButton | UILabel text=""Google login""
      TempInputLogin
        0
          inputTempLogin | UIInput
          btnTempLogin | UIButton | UILabel text=Login
      MapEditerLogin
        btnMapEditerLogin | UIButton | UILabel text=""Map editor""
      nickname_input
        0 | active=false
          inputNickname | UIInput
          btnNicknameCheck | UIButton | UILabel text=OK
    termsView | TermsView
      grid | UIGrid arrangement=Vertical
        lbTerm1 | UILabel height=300
        lbTerm1_1 | UILabel text=""I agree to the terms of service.""
        lbTerm2 | UILabel
      btnTerm1Toggle | UIButton
        objTerm1Foreground | UISprite spriteName=check_on
        objTerm1Background | UISprite spriteName=check_off
      btnTerm2Toggle | UIButton
        objTerm2Foreground | UISprite spriteName=check_on
        objTerm2Background | UISprite spriteName=check_off
      btnTerm1View | UIButton | UILabel text=View
      btnTerm2Confirm | UIButton | UITexture | UILabel text=Confirm
";

    static void Lobby()
    {
        Prefab.Parse(Camera + UIRoot + @"
    Manager | LobbyManager myInfoPage=""@UI Root/Camera/objInfo"" shopManager=""@UI Root/Camera/objShop"" mailManager=""@UI Root/Camera/objMail"" customPage=""@UI Root/Camera/objCustom""
    TopBar
      lbBead | UILabel
      lbDia | UILabel
      btnBead | UIButton | UISprite spriteName=shop_1
      btnDia | UIButton | UISprite spriteName=market_jewel_1
      btnSetting | UIButton | UISprite spriteName=button_setting
      btnGifticon | UIButton | UISprite spriteName=button_gift
      btnGiftCount | UIButton | UISprite spriteName=button_gifticon
    Stages | UIPanel | UIScrollView | SpringPanel
      stageManager | StageManager panelStages=""@UI Root/Camera/Stages"" lobbyManager=""@UI Root/Camera/Manager"" | StageGenerateCtrl StageObj=$Lobby/Stage | UIGrid arrangement=Vertical cellHeight=150 | UIWidget
      transFirst | pos=-100,0
      transSecond | pos=0,0
      transThird | pos=100,0
    stageFirst | active=false | Stage | UISprite spriteName=stage height=150
      stagebutton | UIButton
      objClear | UISprite spriteName=clear
      spRankingView | UISprite | active=false
      lbStageNum | UILabel
    Entry | UI_Entry lobbymanager=""@UI Root/Camera/Manager""
      entry | active=false
        GoalLabel | UILabel
        StartButton | UIButton | UILabel text=Start
        LobbyButton | UIButton | UILabel text=Close
    bottomPan | BottomPan Info=[@./Info0,@./Info1] Mail=[@./Mail0,@./Mail1] Star=[@./Star0,@./Star1] Shop=[@./Shop0,@./Shop1] Custom=[@./Custom0,@./Custom1] uiPanel=""@UI Root/Camera/Stages"" springPanel=""@UI Root/Camera/Stages""
      Info0 | UIButton | UILabel text=Info
      Info1 | UIButton | UILabel text=[Info]
      Mail0 | UIButton | UILabel text=Mail
      Mail1 | UIButton | UILabel text=[Mail]
      Star0 | UIButton | UILabel text=Stage
      Star1 | UIButton | UILabel text=[Stage]
      Shop0 | UIButton | UILabel text=Shop
      Shop1 | UIButton | UILabel text=[Shop]
      Custom0 | UIButton | UILabel text=Custom
      Custom1 | UIButton | UILabel text=[Custom]
      btnStageMoveUp | UIButton | UISprite spriteName=arrow_up
      btnStageMoveDown | UIButton | UISprite spriteName=arrow_down
    objPageBack | UISprite spriteName=page_back
    objInfo | active=false | MyInfoPage objSampleStageTopArr=[@./top1,@./top2,@./top3] sp=@./scrollview
      top1 | UILabel | active=false
      top2 | UILabel | active=false
      top3 | UILabel | active=false
      texUserImage | UITexture
      lbNickname | UILabel
      btnBallChange | UIButton | UISprite spriteName=button_ball
      scrollview | UIPanel | UIScrollView | SpringPanel
        grid | UIGrid arrangement=Vertical cellHeight=60
      objDownscrollui | UISprite spriteName=arrow_down
    objMail | active=false | MailManager prefabMail=$Lobby/Mail
      gridMailList | UIGrid arrangement=Vertical cellHeight=120
    objShop | active=false | ShopManager prefabShopItem=$Lobby/ShopItem
      btnBead | UIButton | UILabel text=Bead
        objBeadOff | UISprite spriteName=tab_off
        objBeadOn | UISprite spriteName=tab_on
      btnDia | UIButton | UILabel text=Diamond
        objDiaOff | UISprite spriteName=tab_off
        objDiaOn | UISprite spriteName=tab_on
      gridShopItemList | UIGrid maxPerLine=3
      objBack_collider | UIWidget
    objCustom | active=false | CustomPage prefabUserStage=$Lobby/UserCustomStage
      btnRecommend | UIButton | UISprite spriteName=button_recommend
      btnUpdateDate | UIButton | UISprite spriteName=button_date
      btnCustomMaking | UIButton | UILabel text=""Make my map""
      btnLeft | UIButton | UISprite spriteName=arrow_left
      labelPage | UILabel
      btnRight | UIButton | UISprite spriteName=arrow_right
      grid | UIGrid arrangement=Vertical cellHeight=100
    attendance | Attendance
      btnAttend | UIButton | UILabel text=Check
" + string.Concat(Enumerable.Range(1, 7).Select(d => $@"
      day{d}
        itemicon | UISprite | TweenScale
        itemcount | UILabel
        objCheck | UISprite spriteName=check
        objCheckbox | UISprite spriteName=checkbox
")) + @"
    gifticon | GiftPopup | TweenScale from=0,0,0 to=1,1,1 duration=0.2
      objCountsParent
        slot1
          count1 | UILabel
          icon1 | UITexture
        slot2
          count2 | UILabel
          icon2 | UITexture
        slot3
          count3 | UILabel
          icon3 | UITexture
      lbEventTime | UILabel
      btnExit | UIButton | UISprite spriteName=button_x
    turorial | TutorialPanel
      lbTutorial | UILabel text=""Tap a stage to play. Make your own map in Custom.""
      btnClose | UIButton | UILabel text=OK
    objImageLoading | UISprite spriteName=loading
", false);
        GameObject camera = GameObject.Find("UI Root/Camera");
        Transform att = camera.transform.Find("attendance");
        att.GetComponent<Attendance>().atdDayAry = Enumerable.Range(1, 7).Select(d => att.Find("day" + d)).Select(day => new Attendance.AtdDay
        {
            itemicon = day.Find("itemicon").GetComponent<UISprite>(),
            itemcount = day.Find("itemcount").GetComponent<UILabel>(),
            ts = day.Find("itemicon").GetComponent<TweenScale>(),
            objCheck = day.Find("objCheck").gameObject,
            objCheckbox = day.Find("objCheckbox").gameObject,
        }).ToArray();
        Transform gift = camera.transform.Find("gifticon");
        gift.localScale = Vector3.zero;
        gift.GetComponent<GiftPopup>().ts = gift.GetComponent<TweenScale>();
        EventDelegate.Add(camera.transform.Find("TopBar/btnGiftCount").GetComponent<UIButton>().onClick, gift.GetComponent<GiftPopup>().On);
    }

    const string InGameRoom = UIRoot;
}
