/*
 * Builds every scene of the game from indented text passed to Prefab.Parse, then sets in code the
 * links the text does not express. Register gives PlayerLoop one builder per scene name. Logo,
 * Login and Lobby start from the shared Camera block, and Login and Lobby nest their UI under the
 * shared UI Root block. InGameRoom writes out its own camera and UI root. After parsing, Logo and
 * Lobby look up the objects they just made by path and fill lists, arrays and click delegates. The
 * paths written here are the ones Host's commands take and Screen prints.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's scenes, built in code from the stand-in's plain text: each states only what the plain
/// wiring cannot (names the scripts look up, values, prefab links, list lengths).
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Must run before any of these scenes loads. The Login builder captures mode, so every build
    /// of Login carries the mode given here.
    /// </summary>
    public static void Register(SSGameMode.GameMode mode)
    {
        PlayerLoop.RegisterScene("Logo", Logo);
        // Login is a constant, so {mode} is replaced on every build. The enum name, such as
        // TESTMODE, becomes objTestMode's gameMode value.
        PlayerLoop.RegisterScene("Login", () => Prefab.Parse(Camera + Login.Replace("{mode}", mode.ToString()), false));
        PlayerLoop.RegisterScene("Lobby", Lobby);
        // InGameRoom brings its own Main Camera and UI Root rather than the shared blocks, which
        // lets it place the camera at 4.9,8.
        PlayerLoop.RegisterScene("InGameRoom", () => Prefab.Parse(InGameRoom, false));
        // The text gives TempScene no camera of its own. When Camera.main is null,
        // Host.ScreenPoint passes world points through unchanged.
        PlayerLoop.RegisterScene("TempScene", () => Prefab.Parse("TempStage | TempStageCtrl", false));
    }

    /// <summary>
    /// Each block starts and ends with a newline, so joining blocks with + keeps every entry on its
    /// own line. The MainCamera tag is what Camera.main looks for, and through it Host.ScreenPoint.
    /// </summary>
    const string Camera = @"
Main Camera | tag=MainCamera | Camera
";

    /// <summary>
    /// Layer 5 is Unity's built-in UI layer. Text joined after this block at four spaces nests
    /// under its Camera, which is why paths read "UI Root/Camera/..." and Host.Screen strips that
    /// prefix.
    /// </summary>
    const string UIRoot = @"
UI Root | layer=5
  Camera | layer=5 | Camera
";

    /// <summary>
    /// Builds the first scene: sound, pooling and bead data under Protected, then the logo with a
    /// TweenAlpha from 0 to 1 over one second.
    /// </summary>
    static void Logo()
    {
        // Gives ObjectAudio one entry per eOBJ name, in the order Enum.GetNames returns, so the
        // list follows the enum without editing the text.
        string clips = string.Join(",", System.Enum.GetNames(typeof(eOBJ)));
        // In this text, @./ entries refer to objects at or below the line that holds them:
        // EffectSource lists Effect1 to Effect3 under SoundManager, and beadData=@./ names the
        // BeadData on the same line. $Particle/Normal1 is the same path the loop below loads for i
        // = 1.
        Prefab.Parse(Camera + $@"
Protected | Proteced
  SoundManager | SoundManager ObjectAudio=[{clips}] ButtonAudio=button ShotAudio=shot WallAudio=wall EffectSource=[@./Effect1,@./Effect2,@./Effect3]
    BGMSource | AudioSource loop=true
    ObjectWallSource | AudioSource
    Effect1 | AudioSource
    Effect2 | AudioSource
    Effect3 | AudioSource
  ObjectPoolManager | ObjectPoolManager NormalParticle=$Particle/Normal1 FeverParticle=$Particle/Fever1 beadData=@./ | BeadData
Logo | UITexture | Logo
  ta | UITexture | TweenAlpha from=0 to=1 duration=1
", false);
        // GameObject.Find returns only active objects, so this depends on Protected and
        // ObjectPoolManager being parsed active. Renaming either node makes this line throw a null
        // reference.
        var beadData = GameObject.Find("Protected/ObjectPoolManager").GetComponent<BeadData>();
        // i runs from 1 to 3 and sets both the enum offset and the resource suffix: i = 2 gives
        // BeadType_1 + 1 with Ball/Ball2, Particle/Normal2, Particle/Fever2 and Ball/LobbyBall2.
        for (int i = 1; i <= 3; i++)
        {
            // Groups are appended to whatever the list already holds. Resources.Load returns null
            // for a missing path, which leaves that field empty rather than failing here.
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

    /// <summary>
    /// SSSystem holds the two login panels and the Reporter by path, and Host.Screen prints that
    /// Reporter as a log line. Values containing spaces are quoted, written with doubled quotes
    /// inside the verbatim string. The nickname panel's child 0 starts inactive, so Host.Find
    /// cannot reach inputNickname or btnNicknameCheck until it is shown.
    /// </summary>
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

    /// <summary>
    /// Lobby is a method rather than a constant because the attendance days are generated and
    /// several links are set after parsing.
    /// </summary>
    static void Lobby()
    {
        // The text joins the camera, the UI root, the lobby body, seven generated day blocks and
        // the rest of the body, in that order. Each day block is indented six spaces, which places
        // day1 to day7 under attendance, where the setup below looks for them. objInfo, objMail,
        // objShop and objCustom start inactive, so Host.Find reaches none of their buttons until a
        // page opens.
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
    Stages | UIPanel | UIScrollView | SpringPanel enabled=false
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
      scrollview | UIPanel | UIScrollView | SpringPanel enabled=false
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
        // Transform.Find takes a path relative to the camera and, unlike GameObject.Find, also
        // returns inactive children.
        Transform att = camera.transform.Find("attendance");
        // Fills atdDayAry with seven entries, day1 first. Each entry takes both its sprite and its
        // TweenScale from the itemicon object. The 7 here must match the generated blocks; a
        // missing day makes Find return null and the initializer throw.
        att.GetComponent<Attendance>().atdDayAry = Enumerable.Range(1, 7).Select(d => att.Find("day" + d)).Select(day => new Attendance.AtdDay
        {
            itemicon = day.Find("itemicon").GetComponent<UISprite>(),
            itemcount = day.Find("itemcount").GetComponent<UILabel>(),
            ts = day.Find("itemicon").GetComponent<TweenScale>(),
            objCheck = day.Find("objCheck").gameObject,
            objCheckbox = day.Find("objCheckbox").gameObject,
        }).ToArray();
        Transform gift = camera.transform.Find("gifticon");
        // Zero scale matches the TweenScale's starting value of 0,0,0. Host.Screen hides anything
        // under a zero x-scale, so the popup and its slots stay out of the screen text until the
        // popup is scaled up.
        gift.localScale = Vector3.zero;
        // Points the popup's ts field at the TweenScale on its own object.
        gift.GetComponent<GiftPopup>().ts = gift.GetComponent<TweenScale>();
        // Adds GiftPopup.On to the gift-count button's NGUI onClick list, so clicking
        // TopBar/btnGiftCount calls it along with any other delegates on that list.
        EventDelegate.Add(camera.transform.Find("TopBar/btnGiftCount").GetComponent<UIButton>().onClick, gift.GetComponent<GiftPopup>().On);
    }

    /// <summary>
    /// In the play scene, UIManager's ui_setfinish and uifinish both point at Finish, which carries
    /// both UI_Finish and UI_SetFinish. Panels marked active=false stay out of Host.Find's reach
    /// until shown, and SaveOkLabel's zero alpha keeps it out of Host.Screen. ThrowPoint has a 3D
    /// trigger BoxCollider, while FeverLamps and Wall have 2D colliders, so Host.Trigger sends them
    /// the 3D or the 2D messages accordingly. The camera at 4.9,8 shares its x with BallStart and
    /// FeverLamps.
    /// </summary>
    const string InGameRoom = @"
Main Camera | pos=4.9,8 | tag=MainCamera | Camera
UI Root | layer=5
  Camera | layer=5 | Camera
    UIManager | UIManager CustomUI=""@UI Root/Camera/UIManager/Custom/Edit"" PlayUI=""@UI Root/Camera/UIManager/Play"" SLabel=""@UI Root/Camera/UIManager/Play/SLabel"" ui_setfinish=""@UI Root/Camera/UIManager/Finish"" uifinish=""@UI Root/Camera/UIManager/Finish""
      stagelabel | UILabel
      skillCountView | UISprite spriteName=item_1
      skillbuttonTrans
      btnEscape | UIButton | UISprite spriteName=button_pause
      Custom
        Input | StageInputCtrl
          LoadInputPanle | active=false
            StageLoadInput | UIInput
            LoadOkButton | UIButton | UILabel text=Load
            LoadCloseButton | UIButton | UILabel text=Close
          SaveInputPanle | active=false
            SaveLabel | UILabel
            StageSaveInput | UIInput
            SaveOkButton | UIButton | UILabel text=Save
            SaveCloseButton | UIButton | UILabel text=Close
          OverwritePan | active=false
            OverwriteLabel | UILabel
            OverwriteOkButton | UIButton | UILabel text=Overwrite
            OverwriteCloseButton | UIButton | UILabel text=Close
          SaveOkLabel | UILabel text=Saved color=1,1,1,0
        Buttons | ButtonCtrl stageInputCtrl=""@UI Root/Camera/UIManager/Custom/Input""
          SaveButton | UIButton | UILabel text=Save
          LoadButton | UIButton | UILabel text=Load
          ModeButton | UIButton normalSprite=button_custom_preview | UISprite spriteName=button_custom_preview
          ResetButton | UIButton | UILabel text=Reset
          StageLabel | UILabel
          SaveLabel | UILabel
        Edit
          Palette | ObjectScrollBar ScrollObject=@./List
            List
              pal_ExitObject | UIButton | UISprite spriteName=palette_exitobject | ScrollObject objenum=ExitObject
              pal_Object17 | UIButton | UISprite spriteName=palette_object17 | ScrollObject objenum=Object17
              pal_Object1 | UIButton | UISprite spriteName=palette_object1 | ScrollObject objenum=Object1
              pal_Object2 | UIButton | UISprite spriteName=palette_object2 | ScrollObject objenum=Object2
              pal_Object3 | UIButton | UISprite spriteName=palette_object3 | ScrollObject objenum=Object3
              pal_Object4 | UIButton | UISprite spriteName=palette_object4 | ScrollObject objenum=Object4
              pal_Object5 | UIButton | UISprite spriteName=palette_object5 | ScrollObject objenum=Object5
              pal_Object8 | UIButton | UISprite spriteName=palette_object8 | ScrollObject objenum=Object8
              pal_Object9 | UIButton | UISprite spriteName=palette_object9 | ScrollObject objenum=Object9
              pal_Object16 | UIButton | UISprite spriteName=palette_object16 | ScrollObject objenum=Object16
              pal_Object111 | UIButton | UISprite spriteName=palette_object111 | ScrollObject objenum=Object111
              pal_More | UIButton | UISprite spriteName=palette_more | ScrollObject objenum=Object6
                sel_Object6 | tag=SELECTOBJ | UIButton | UISprite spriteName=palette_object6 | SelectObj eobj=Object6
                sel_Object7 | tag=SELECTOBJ | UIButton | UISprite spriteName=palette_object7 | SelectObj eobj=Object7
                sel_Object10 | tag=SELECTOBJ | UIButton | UISprite spriteName=palette_object10 | SelectObj eobj=Object10
                sel_Object11 | tag=SELECTOBJ | UIButton | UISprite spriteName=palette_object11 | SelectObj eobj=Object11
                sel_Object12 | tag=SELECTOBJ | UIButton | UISprite spriteName=palette_object12 | SelectObj eobj=Object12
                sel_Object13 | tag=SELECTOBJ | UIButton | UISprite spriteName=palette_object13 | SelectObj eobj=Object13
                sel_Object14 | tag=SELECTOBJ | UIButton | UISprite spriteName=palette_object14 | SelectObj eobj=Object14
                sel_Object15 | tag=SELECTOBJ | UIButton | UISprite spriteName=palette_object15 | SelectObj eobj=Object15
      Play
        SLabel | UILabel text=0 | TweenScale | UI_ScoreLabel
        lbGoalScore | UILabel
        PushBall | UISprite spriteName=push_ball
      FeverLabel | UILabel text=FEVER
      ObjectScoreLabelBox
        label1 | active=false
          score1 | UILabel | TweenScale | TweenPosition | ObjectScoreCtrl tws=@./ twp=@./ scoreLabel=@./
        label2 | active=false
          score2 | UILabel | TweenScale | TweenPosition | ObjectScoreCtrl tws=@./ twp=@./ scoreLabel=@./
        label3 | active=false
          score3 | UILabel | TweenScale | TweenPosition | ObjectScoreCtrl tws=@./ twp=@./ scoreLabel=@./
        label4 | active=false
          score4 | UILabel | TweenScale | TweenPosition | ObjectScoreCtrl tws=@./ twp=@./ scoreLabel=@./
        label5 | active=false
          score5 | UILabel | TweenScale | TweenPosition | ObjectScoreCtrl tws=@./ twp=@./ scoreLabel=@./
        label6 | active=false
          score6 | UILabel | TweenScale | TweenPosition | ObjectScoreCtrl tws=@./ twp=@./ scoreLabel=@./
      pausePan | active=false | PauseButton PausePan=""@UI Root/Camera/UIManager/pausePan""
        ResumeButton | UIButton | UILabel text=Resume
        ReStartButton | UIButton | UILabel text=Restart
        HIghScoreButton | UIButton | UILabel text=Ranking
        LobbyButton | UIButton | UILabel text=Lobby
      Finish | UI_Finish | UI_SetFinish Clear_TopRank=[@./ClearPan/ClearRank1,@./ClearPan/ClearRank2,@./ClearPan/ClearRank3] Clear_TopScore=[@./ClearPan/ClearScore1,@./ClearPan/ClearScore2,@./ClearPan/ClearScore3] Fail_TopRank=[@./FailPan/FailRank1,@./FailPan/FailRank2,@./FailPan/FailRank3] Fail_TopScore=[@./FailPan/FailScore1,@./FailPan/FailScore2,@./FailPan/FailScore3]
        ClearPan | active=false
          lbClear | UILabel text=CLEAR
          spClearStar | UISprite
          objBackNormal | UISprite spriteName=back_normal
          objBackGreat | UISprite spriteName=back_great
          objBackExcellent | UISprite spriteName=back_excellent
          Clear_GoalScore | UILabel
          Clear_MYScore | UILabel
          lbClearBeadCount | UILabel
          ClearRank1 | UILabel
          ClearScore1 | UILabel
          ClearRank2 | UILabel
          ClearScore2 | UILabel
          ClearRank3 | UILabel
          ClearScore3 | UILabel
          Clear_NextButton | UIButton | UISprite
          Clear_Retry | UIButton | UISprite
          Clear_Lobby | UIButton | UILabel text=Lobby
        FailPan | active=false
          lbFail | UILabel text=FAIL
          spFail | UISprite spriteName=fail | Fail_Led f=""@UI Root/Camera/UIManager/Finish/FailPan/spFail""
          Fail_GoalScore | UILabel
          Fail_MYScore | UILabel
          lbFailBeadCount | UILabel
          FailRank1 | UILabel
          FailScore1 | UILabel
          FailRank2 | UILabel
          FailScore2 | UILabel
          FailRank3 | UILabel
          FailScore3 | UILabel
          Fail_NextButton | UIButton | UISprite
          Fail_Retry | UIButton | UISprite
          Fail_Lobby | UIButton | UILabel text=Lobby
      objBlackScreen | UISprite spriteName=black
      objImageLoading | UISprite spriteName=loading
BaseGameObject
  Manager | GameManager CustomObject=@BaseGameObject/Editor objPrefabGifticon=$InGame/GifticonReward | PlayManager BallStartTr=@BaseGameObject/BallStart
  BallStart | pos=4.9,1
  Editor
    CreateTile | CreateTile XLine=$InGame/XLine YLine=$InGame/YLine CCollision=$InGame/Cell
    ThrowPoint | pos=-1.5,1 | ThrowPoint | BoxCollider isTrigger=true size=1.5,1.5,1
  FeverLamps | pos=4.9,16 | Fever FeverSprite=[@./lamp1,@./lamp2,@./lamp3] | BoxCollider2D size=3,0.5
    lamp1 | SpriteRenderer sprite=lamp
    lamp2 | SpriteRenderer sprite=lamp
    lamp3 | SpriteRenderer sprite=lamp
  Wall | tag=WALL | BoxCollider2D size=0.5,17
EffectMnager | EffectMnager Effect=[$InGame/Effect1,$InGame/Effect2]

";
}
