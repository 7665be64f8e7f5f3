using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Play, the stage end, the exit-block skill, pause, the map editor, and the rules they rest on.</summary>
public class InGameTests
{
    /// <summary>From the Lobby, stage N's entry and Start, until the ball is there.</summary>
    static void StartStage(Game game, int stage)
    {
        game.Run($"click stage_{stage}/stagebutton");
        game.Run("click StartButton");
        game.Until("BallStart/Ball1(Clone)");
    }

    static void Shoot(Game game)
    {
        game.Run("press Ball1(Clone)");
        game.Run("drag Ball1(Clone) 4.9 5");
        game.Run("release Ball1(Clone)");
    }

    /// <summary>Drags the editor's piece to world X Y and lets it go there.</summary>
    static void Place(Game game, string piece, string xy)
    {
        game.Run($"drag {piece}/customMod {xy}");
        game.Run("wait 0.1");
        game.Run($"release {piece}/customMod");
    }

    /// <summary>Hits the pieces until the score reaches the goal, then sends the ball out of the exit.</summary>
    static void Clear(Game game, string piece, int goal)
    {
        Shoot(game);
        for (int i = 0; i < 10 && GlobalManager.Score < goal; i++) game.Run($"hit {piece}(Clone)/playMod");
        game.Run("hit ExitObject(Clone)/playMod");
        game.Until("CLEAR");
        game.Run("wait 0.5");
    }

    [Fact]
    public void PlayingAStageScoresHitsWithCombosEffectsAndFever()
    {
        var game = Game.InLobby();
        StartStage(game, 1);
        Assert.Equal(4, GlobalManager.BeadCount);
        Assert.Contains("lbGoalScore  \"20\"", game.Screen);

        game.Run("press Ball1(Clone)");
        game.Run("drag Ball1(Clone) 4.9 5");
        Assert.True(GameObject.Find("BaseGameObject/BallStart/Ball1(Clone)").GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.DoesNotContain("PushBall", game.Screen);
        game.Run("release Ball1(Clone)");

        game.Run("hit Object1(Clone)/playMod");
        game.Run("hit Object1(Clone)/playMod");
        game.Run("hit Object2(Clone)/playMod");
        Assert.False(new Vector3(4.9f, 8, 0) == GameObject.Find("Main Camera").transform.position);
        Assert.Contains("SLabel  \"40\"", game.Screen);
        Assert.Contains("score2  \"20\"", game.Screen);
        Assert.Contains("Object1(Clone)  sprite object1_on", game.Screen);
        Assert.Contains("Object1(Clone)/playMod/Effect1(Clone)", game.Screen);
        Assert.Contains(GameObject.Find("Protected/ObjectPoolManager").GetComponentsInChildren<ParticleSystem>(), p => p.isPlaying);
        game.Run("wait 3.1");
        Assert.Contains("Object1(Clone)  sprite object1_off", game.Screen);
        Assert.True(new Vector3(4.9f, 8, 0) == GameObject.Find("Main Camera").transform.position);
        Assert.DoesNotContain("Effect1(Clone)", game.Screen);
        game.Run("hit Object1(Clone)/playMod");
        Assert.Contains("SLabel  \"50\"", game.Screen);

        // Fever on a ball at rest leaves it at rest; a piece striking the lamps during fever
        // changes nothing; the lamps start over after it.
        var body = GameObject.Find("BaseGameObject/BallStart/Ball1(Clone)").GetComponent<Rigidbody2D>();
        Assert.DoesNotContain("FEVER", game.Screen);
        for (int i = 0; i < 3; i++)
        {
            body.velocity = Vector2.zero;
            game.Run("hit FeverLamps");
        }
        Assert.Contains("FEVER", game.Screen);
        Assert.True(GlobalManager.Fever);
        Assert.False(float.IsNaN(body.velocity.x));
        Host.Find("FeverLamps").SendMessage("OnCollisionEnter2D", new Collision2D(Host.Find("Object2(Clone)"), Vector2.zero));
        game.Run("wait 5.1");
        Assert.False(GlobalManager.Fever);
        Assert.DoesNotContain("FEVER", game.Screen);

        // Fever brings a slow ball up to the speed cap.
        for (int i = 0; i < 3; i++)
        {
            body.velocity = new Vector2(3, 0);
            game.Run("hit FeverLamps");
        }
        Assert.True(GlobalManager.Fever);
        Assert.InRange(body.velocity.sqrMagnitude, 1900, 2000.1f);
    }

    [Fact]
    public void ComboMultiplierGrowsUntilFiftyAndResetsAfterAPause()
    {
        var game = Game.InLobby();
        StartStage(game, 1);
        Shoot(game);
        for (int i = 0; i < 55; i++) game.host.Execute("hit Object1(Clone)/playMod");
        int before = GlobalManager.Score;
        game.Run("hit Object1(Clone)/playMod");
        Assert.Equal(500, GlobalManager.Score - before);
        game.Run("wait 0.6");
        before = GlobalManager.Score;
        game.Run("hit Object1(Clone)/playMod");
        Assert.Equal(10, GlobalManager.Score - before);
    }

    [Fact]
    public void TheBallSpeedIsClampedAndKeptMovingOnceShot()
    {
        var game = Game.InLobby();
        StartStage(game, 1);
        var body = GameObject.Find("BaseGameObject/BallStart/Ball1(Clone)").GetComponent<Rigidbody2D>();
        Shoot(game);
        body.velocity = new Vector2(100, 0);
        game.host.Frames(1);
        Assert.InRange(body.velocity.sqrMagnitude, 1999.9f, 2000.1f);
        body.velocity = new Vector2(3, 0);
        game.host.Frames(1);
        Assert.InRange(body.velocity.sqrMagnitude, 99.9f, 100.1f);

        // A slow ball after a bounce is brought up to the least speed, not past it.
        body.velocity = new Vector2(1, 0);
        game.Run("hit Object3(Clone)/playMod");
        Assert.InRange(body.velocity.sqrMagnitude, 99.9f, 100.1f);
    }

    [Fact]
    public void SpecialPiecesActOnTheBall()
    {
        var game = Game.InLobby();
        foreach (int stage in new[] { 1, 2 })
        {
            StartStage(game, stage);
            if (stage == 2)
            {
                // Two quick hits on a spinning piece spin it 6 degrees a second faster for 5 seconds, once.
                var piece = GameObject.Find("BaseGameObject/Manager/Object8(Clone)").transform;
                float Turn()
                {
                    float z = piece.eulerAngles.z;
                    game.Run("wait 1");
                    return (piece.eulerAngles.z - z + 540) % 360 - 180;
                }
                game.Run("hit Object8(Clone)/playMod");
                game.Run("hit Object8(Clone)/playMod");
                float spun = Turn();
                game.Run("wait 4");
                Assert.InRange(spun - Turn(), 5, 7);
            }
            Clear(game, stage == 1 ? "Object1" : "Object4", stage == 1 ? 20 : 30);
            game.Run("click Clear_Lobby");
            game.Until("stage_3");
            game.Until(() => !game.Screen.Contains("objImageLoading"));
        }
        StartStage(game, 3);
        Shoot(game);
        var ball = GameObject.Find("BaseGameObject/BallStart/Ball1(Clone)");
        var body = ball.GetComponent<Rigidbody2D>();

        body.velocity = new Vector2(10, 0);
        game.Run("hit Object11(Clone)/playMod");
        Assert.True(body.velocity.x > 14);

        body.velocity = Vector2.zero;
        game.Run("stay Object6(Clone)/playMod");
        Assert.True(body.velocity.x < 0);

        body.velocity = Vector2.zero;
        game.Run("enter Object7(Clone)/playMod");
        Assert.True(body.velocity.y > 5);

        game.Run("enter Object10(Clone)/playMod");
        game.Run("wait 1.1");
        Assert.Equal(GameObject.Find("BaseGameObject/Manager/Object10(Clone)/playMod/point").transform.position, ball.transform.position);

        for (int i = 0; i < 3; i++) game.Run("hit Object111(Clone)/playMod");
        game.Run("wait 2.1");
        Assert.DoesNotContain("Object111(Clone)", game.Screen);

        var flip = GameObject.Find("BaseGameObject/Manager/Object15(Clone)/playMod/flip").transform;
        float y = flip.eulerAngles.y;
        game.Run("wait 0.1");
        Assert.NotEqual(y, flip.eulerAngles.y);
    }

    [Fact]
    public void StageEndsInClearOrFailAndMovesOnUntilComingSoon()
    {
        var game = Game.InLobby();
        StartStage(game, 1);
        Shoot(game);
        game.Run("hit Object1(Clone)/playMod");
        game.Run("hit Object17(Clone)/playMod");
        game.Until("FAIL");
        game.Until("spFail  sprite fail_1", 3);
        Assert.Contains("Fail_GoalScore  \"20\"", game.Screen);
        Assert.Contains("Fail_MYScore  \"10\"", game.Screen);
        Assert.Contains("Fail_NextButton  sprite button_nextstage, button (disabled)", game.Screen);
        game.Run("click Fail_Retry");
        game.Until(() => GlobalManager.BeadCount == 3 && game.Screen.Contains("BallStart/Ball1(Clone)"));

        Clear(game, "Object1", 20);
        Assert.Contains("Clear_MYScore  \"30\"", game.Screen);
        Assert.StartsWith("no contact", game.host.Execute("hit ExitObject(Clone)/playMod"));
        Assert.Contains("spClearStar  sprite star_win", game.Screen);
        Assert.DoesNotContain("ClearRank1  \"-\"", game.Screen);
        game.Run("click Clear_NextButton");
        game.Until("stagelabel  \"2\"");
        game.Until("BallStart/Ball1(Clone)");
        Assert.Equal(2, GlobalManager.BeadCount);
        Assert.Contains("GifticonReward(Clone)/texGifticon  texture gifticon_1", game.Screen);

        Clear(game, "Object4", 30);
        game.Until(() => GlobalManager.currentGameGifticonType == 0);
        Assert.Equal(1, (int)Game.Api($"gifticon/{GlobalManager.UserId}")["GifticonList"][0]["Cnt"]);
        game.Run("click Clear_NextButton");
        game.Until("stagelabel  \"3\"");
        game.Until("BallStart/Ball1(Clone)");
        Clear(game, "Object111", 40);
        Assert.Contains("lbClearBeadCount  \"1\"", game.Screen);
        game.Run("click Clear_NextButton");
        game.Until("stagelabel  \"4\"");
        game.Until("BallStart/Ball1(Clone)");
        Assert.Contains("lbGoalScore  \"20\"", game.Screen);
        Assert.Contains("ExitObject(Clone)", game.Screen);

        // Stages 1 to 49 played before, with beads to spare: past stage 50 there is no map.
        string id = Game.NewId();
        int user = Game.Account(id);
        Game.Api("coupon", new { UserId = user, Coupon = "WELCOME" });
        Game.Api("mail/GetItem", new { UserMailNoList = Game.Api($"mail/GetList/{user}")["MailList"].Select(m => (int)m["MailNo"]) });
        Game.Api("store/Buy", new { UserId = user, ItemNo = 8 });
        Game.Api("store/Buy", new { UserId = user, ItemNo = 7 });
        for (int stage = 1; stage < 50; stage++)
            Game.Api("score", new { UserId = user, StageNo = (int)Game.Api($"game/{user}/{stage}")["GameNo"], Score = 1000 });
        game = Game.InLobby(id, known: true);
        StartStage(game, 50);
        Clear(game, "Object4", 30);
        game.Run("click Clear_NextButton");
        game.Until("Coming soon");
        game.Run("click btnOneYes");
        game.Until("scene Lobby");
        game.Until("stage_50/objClear");
    }

    [Fact]
    public void WithoutBeadsTheResultScreenTurnsNextAndRetryOff()
    {
        string id = Game.NewId();
        int user = Game.Account(id);
        for (int i = 0; i < 4; i++) Game.Api($"game/{user}/1");
        var game = Game.InLobby(id, known: true);
        StartStage(game, 1);
        Assert.Equal(0, GlobalManager.BeadCount);
        Clear(game, "Object1", 20);
        Assert.Contains("lbClearBeadCount  \"0\"", game.Screen);
        Assert.Equal(Color.red, GameObject.Find("UI Root/Camera/UIManager/Finish/ClearPan/lbClearBeadCount").GetComponent<UILabel>().color);
        Assert.Contains("Clear_NextButton  sprite button_nextstage, button (disabled)", game.Screen);
        Assert.Contains("Clear_Retry  sprite button_retry, button (disabled)", game.Screen);
        game.Run("click Clear_NextButton");
        Assert.Equal(1, GlobalManager.StageNum);
        game.Run("click Clear_Lobby");
        game.Until("scene Lobby");
    }

    [Fact]
    public void ExitBlockSkillStopsTimeUntilItsAnimationEnds()
    {
        var game = Game.InLobby();
        StartStage(game, 1);
        game.Run("click ExitSkillButton(Clone)");
        Assert.Equal(1f, Time.timeScale);
        Shoot(game);
        game.Run("hit Object1(Clone)/playMod");
        game.Run("click ExitSkillButton(Clone)");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("objBlackScreen", game.Screen);
        Assert.Contains("skillCountView  sprite item\n", game.Screen);
        game.Run("hit ExitObject(Clone)/playMod");
        game.Run("wait 1.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("objBlackScreen", game.Screen);
        game.Run("wait 2.5");
        Assert.DoesNotContain("CLEAR", game.Screen);
        game.Run("click ExitSkillButton(Clone)");
        Assert.Equal(1f, Time.timeScale);

        // 5 s after its animation the exit goes back to its first state, once.
        var exit = Host.Find("ExitObject(Clone)").GetComponentInChildren<Animator>();
        game.Run("wait 2.5");
        Assert.Equal("ExitInit", exit.currentState);
        exit.currentState = null;
        game.Run("wait 5");
        Assert.Null(exit.currentState);
    }

    [Fact]
    public void PauseResumesRestartsAndLeaves()
    {
        var game = Game.InLobby();
        StartStage(game, 1);
        game.Run("key Escape");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("pausePan/ResumeButton", game.Screen);
        game.Run("click ResumeButton");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("pausePan", game.Screen);

        game.Run("key Escape");
        game.Run("click ReStartButton");
        game.Until(() => GlobalManager.BeadCount == 3 && game.Screen.Contains("BallStart/Ball1(Clone)") && !game.Screen.Contains("pausePan"));

        game.Run("key Escape");
        game.Run("click LobbyButton");
        game.Until("scene Lobby");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EditorCreatesSnapsThrowsPreviewsAndSavesOnline()
    {
        var game = Game.InLobby();
        game.Run("click Custom0");
        game.Run("click btnCustomMaking");
        game.Until("pal_Object1");
        game.Run("click pal_Object1");
        game.Run("click pal_ExitObject");
        game.Run("click pal_Object2");
        game.Run("click pal_More");
        game.Run("click sel_Object6");
        game.Run("wait 0.1");
        Assert.Contains("Object1(Clone)/customMod/object_2dCrash/notPlaced", game.Screen);

        Place(game, "Object1(Clone)", "2.7 5.2");
        Assert.Contains("Object1(Clone)  sprite object1_off at (2.69, 5.30", game.Screen);
        Assert.DoesNotContain("Object1(Clone)/customMod/object_2dCrash/notPlaced", game.Screen);
        Place(game, "ExitObject(Clone)", "4.475 14.84");
        Place(game, "Object6(Clone)", "-1.5 1");
        Assert.DoesNotContain("Object6(Clone)", game.Screen);

        game.Run("click ModeButton");
        Assert.DoesNotContain("Object2(Clone)", game.Screen);
        Assert.Contains("ModeButton  sprite button_custom_pause", game.Screen);
        Shoot(game);
        game.Run("hit Object1(Clone)/playMod");
        game.Run("key Escape");
        game.Run("click ReStartButton");
        Assert.Contains("SLabel  \"0\"", game.Screen);
        Shoot(game);
        game.Run("hit ExitObject(Clone)/playMod");
        game.Until("CustomMapSavePopupPanel(Clone)/btnSave");
        game.Run("key Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("pausePan", game.Screen);
        game.Run("click CustomMapSavePopupPanel(Clone)/btnSave");
        game.Until("btnSave  \"Save\", sprite button_save, button (disabled)");
        game.Until(() => GlobalManager.UserFieldMap.Count == 2);
        game.Run("click btnRevise");
        Assert.Contains("ModeButton  sprite button_custom_preview", game.Screen);

        // A placed piece dragged over a cell border to the next cell is placed there; a second preview plays anew.
        game.Run("drag Object1(Clone)/customMod 3.13 5.3");
        Place(game, "Object1(Clone)", "3.58 5.3");
        Assert.Contains("Object1(Clone)  sprite object1_off at (3.58, 5.30", game.Screen);
        Assert.DoesNotContain("notPlaced", game.Screen);
        game.Run("click ModeButton");
        Shoot(game);
        var ball = GameObject.Find("BaseGameObject/BallStart/Ball1(Clone)").GetComponent<Rigidbody2D>();
        ball.velocity = Vector2.zero;
        game.Run("wait 0.1");
        Assert.NotEqual(Vector2.zero, ball.velocity);
        game.Run("click ModeButton");

        game.Run("key Escape");
        game.Run("click btnNo");
        var saved = GlobalManager.UserFieldMap;
        game.Run("click SaveButton");
        game.Until("SaveOkLabel  \"Saved\"");
        game.Run("wait 1.1");
        Assert.DoesNotContain("SaveOkLabel", game.Screen);
        game.Until(() => GlobalManager.UserFieldMap != saved);

        game.Run("click ResetButton");
        Assert.DoesNotContain("Object1(Clone)", game.Screen);
        game.Run("click LoadButton");
        game.Run("wait 0.1");
        Assert.Contains("Object1(Clone)  sprite object1_off at (3.58, 5.30", game.Screen);
        Assert.Contains("ExitObject(Clone)", game.Screen);
        Assert.DoesNotContain("notPlaced", game.Screen);

        game.Run("key Escape");
        game.Run("click btnYes");
        game.Until("scene Lobby");
    }

    [Fact]
    public void MapEditorSavesToAStageNumberAfterAskingAndLoadsIt()
    {
        var game = Game.AtLogin(SSGameMode.GameMode.MAPEDITERMODE);
        game.Run("click btnMapEditerLogin");
        game.Until("Custom0");
        game.Run("click btnClose");
        game.Run("click Custom0");
        game.Run("click btnCustomMaking");
        game.Until("pal_Object3");
        game.Run("click pal_Object3");
        Place(game, "Object3(Clone)", "0.895 1.06");

        game.Run("click SaveButton");
        game.Run("type StageSaveInput 1");
        game.Run("click SaveOkButton");
        Assert.Contains("OverwriteLabel  \"1", game.Screen);
        game.Run("click OverwriteOkButton");
        Assert.DoesNotContain("OverwritePan", game.Screen);

        game.Run("click SaveButton");
        game.Run("type StageSaveInput 51");
        game.Run("click SaveOkButton");
        Assert.DoesNotContain("OverwritePan", game.Screen);

        game.Run("click LoadButton");
        game.Run("type StageLoadInput 2");
        game.Run("click LoadOkButton");
        Assert.Contains("Object8(Clone)", game.Screen);
        game.Run("click LoadButton");
        game.Run("type StageLoadInput 1");
        game.Run("click LoadOkButton");
        Assert.Contains("Object3(Clone)  sprite object3_off at (0.90, 1.06", game.Screen);
        Assert.DoesNotContain("ExitObject(Clone)", game.Screen);
        Assert.Contains("\"stage\":51", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "mapinfo.txt")));
    }
}
