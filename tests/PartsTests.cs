/*
 * Exercises single game components by building small object trees from an indented text layout
 * with Prefab.Parse, advancing frames with PlayerLoop.Step, and asserting on the state that
 * results. Each test begins by calling Game.Fresh from the constructor. The helpers turn seconds
 * into step counts, compare vectors within a tolerance, and press a key for exactly one frame. The
 * tests use these helpers to drive popups, a web view, an action queue, effects, a loading
 * overlay, textures, a blinking sprite, debug key handlers, stage layout and file reading.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Parts offered to callers and the debug scripts, each placed as a scene would.</summary>
public class PartsTests
{
    /// <summary>
    /// xUnit creates a new instance for every test method, so this runs before each test.
    /// </summary>
    public PartsTests() => Game.Fresh();

    static void Frames(float seconds)
    {
        // The int counter is compared against a float quotient, so a partial step rounds up. For
        // example, with a step of 0.02, 0.31 s runs 16 steps, because 15 < 15.5 still passes.
        for (int i = 0; i < seconds / Time.step; i++) PlayerLoop.Step();
    }

    /// <summary>
    /// Passes when the difference between the two vectors is shorter than 0.001, which absorbs
    /// float rounding in computed positions. On failure the message shows both vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"{expected} != {actual}");

    static void Key(KeyCode key)
    {
        // The key is simulated before the step so that Update handlers see it during that one
        // frame.
        Input.SimulateKey(key);
        PlayerLoop.Step();
    }

    [Fact]
    public void CommonPanelRunsItsCallbacksOnlyAfterTheCloseTween()
    {
        // The popup starts inactive, and the panel's tween points at the 0.2 s TweenScale on the
        // popup.
        var root = Prefab.Parse(@"
Common | CommonPanel tween=@Common/commonPopup
  commonPopup | active=false | TweenScale from=0,0,0 to=1,1,1 duration=0.2
    titleLabel | UILabel
    contentLabel | UILabel
    oneButton | UIButton
    two_Confirm_Button | UIButton
    two_Cancel_Button | UIButton", false);
        var panel = root.GetComponent<CommonPanel>();
        PlayerLoop.Step();
        int confirmed = 0, cancelled = 0;

        // The one-button form shows only oneButton and uses 28 as the default content font size.
        panel.Show_CommonPopup(eButtonType.ONE_BUTTON, "Title", "Text", () => confirmed++, () => cancelled++);
        Assert.True(panel.oneButton.activeSelf && !panel.two_Confirm_Button.activeSelf);
        Assert.Equal("Text", panel.contentLabel.text);
        Assert.Equal(28, panel.contentLabel.fontSize);
        // 0.3 s outlasts the 0.2 s open tween, so the click lands on a fully shown popup.
        Frames(0.3f);
        // The click only starts the close, so no callback has run when SendMessage returns. The
        // single button calls the second callback, not the first.
        panel.oneButton.SendMessage("OnClick");
        Assert.Equal(0, cancelled);
        Frames(0.3f);
        Assert.Equal((0, 1), (confirmed, cancelled));
        Assert.False(panel.commonPopup.activeSelf);

        // This overload sets the font size to 20. Confirm runs the first callback only after the
        // close tween, and IsConfirm reads false once the popup has closed.
        panel.Show_CommonPopup(eButtonType.TWO_BUTTON, "Title", "Small", 20, () => confirmed++, () => cancelled++);
        Assert.True(panel.two_Cancel_Button.activeSelf && !panel.oneButton.activeSelf);
        Assert.Equal(20, panel.contentLabel.fontSize);
        Frames(0.3f);
        panel.two_Confirm_Button.SendMessage("OnClick");
        Assert.Equal(0, confirmed);
        Frames(0.3f);
        Assert.Equal((1, 1), (confirmed, cancelled));
        Assert.False(panel.IsConfirm);
        Assert.False(panel.commonPopup.activeSelf);

        // With only one callback given, Cancel closes the popup without touching the confirm
        // count.
        panel.Show_CommonPopup(eButtonType.TWO_BUTTON, "Title", "Text", () => confirmed++);
        Frames(0.3f);
        panel.two_Cancel_Button.SendMessage("OnClick");
        Frames(0.3f);
        Assert.Equal(1, confirmed);
        Assert.False(panel.commonPopup.activeSelf);
    }

    [Fact]
    public void QnAWebViewShowsTheUsersSupportPageUntilEscapeOrThePageAnswers()
    {
        // The page address is built from UserId and Nickname, and the space in the nickname is
        // percent-encoded as %20.
        GlobalManager.UserId = 7;
        GlobalManager.Nickname = "Ann Lee";
        var qna = new GameObject("QnA").AddComponent<QnAWebView>();
        // Initalized runs before the lookup of the WebViewObject child, which LoadWebView then
        // fills and shows.
        qna.Initalized();
        var view = qna.GetComponentInChildren<WebViewObject>();
        qna.LoadWebView();
        PlayerLoop.Step();
        Assert.Equal("http://www.gamesite.example/qna/qna.php?id=7&name=Ann%20Lee", view.url);
        Assert.True(view.visible && qna.WebviewEnable);
        // Escape hides the view and clears WebviewEnable.
        Key(KeyCode.Escape);
        Assert.False(view.visible || qna.WebviewEnable);

        qna.LoadWebView();
        // A "0" message from the page's script also hides the view.
        view.CallFromJS("0");
        Assert.False(view.visible);
    }

    [Fact]
    public void ReceiveManagerRunsOneQueuedActionEachFixedUpdate()
    {
        int runs = 0;
        // Three actions are queued at once, but each fixed update runs at most one of them.
        for (int i = 0; i < 3; i++) MonoSingleton<ReceiveManager>.Instance.Add(() => runs++);
        PlayerLoop.Step();
        Assert.Equal(1, runs);
        PlayerLoop.Step();
        // With timeScale at 0 no fixed update happens, so this step runs nothing and the count
        // stays at 2.
        Time.timeScale = 0;
        PlayerLoop.Step();
        Assert.Equal(2, runs);
        Time.timeScale = 1;
        // Restoring timeScale lets fixed updates resume, and they run the last queued action.
        Frames(0.1f);
        Assert.Equal(3, runs);
    }

    [Fact]
    public void ReporterGuiDrawsTheLoggedLinesInTheTestLogin()
    {
        // At the login screen, the Reporter overlay lists each logged message as a "Reporter  log:
        // " line.
        var game = Game.AtLogin();
        Debug.Log("hello reporter");
        game.host.Frames(1);
        Assert.Contains("Reporter  log: hello reporter", game.Screen);
    }

    [Fact]
    public void EffectsAreMadeUnderThePieceAndRemovedAfterThreeSeconds()
    {
        // The manager holds one effect prefab, Piece asks for effect 1, Other asks for effect 2,
        // and the manager is also called directly with -1.
        Prefab.Parse(@"
EffectMnager | EffectMnager Effect=[$InGame/Effect1]
Piece | EffectCtrl EffectNum=1
Other | EffectCtrl EffectNum=2", false);
        PlayerLoop.Step();
        GameObject piece = GameObject.Find("Piece"), other = GameObject.Find("Other");
        piece.GetComponent<EffectCtrl>().CreateEffect();
        other.GetComponent<EffectCtrl>().CreateEffect();
        MonoSingleton<EffectMnager>.Instance.CreateEffect(other, -1);
        // Only number 1 produces an effect, placed at the piece's origin; numbers 2 and -1 leave
        // Other without children.
        Assert.Equal(1, piece.transform.childCount);
        Assert.Equal(Vector3.zero, piece.transform.GetChild(0).localPosition);
        Assert.Equal(0, other.transform.childCount);
        // The effect is still present at 2.9 s and gone by 3.1 s.
        Frames(2.9f);
        Assert.Equal(1, piece.transform.childCount);
        Frames(0.2f);
        Assert.Equal(0, piece.transform.childCount);
    }

    [Fact]
    public void LoadingOverlayIsMadeOnceAndReused()
    {
        // SSLoading places its overlay under UI Root/Camera.
        Prefab.Parse("UI Root\n  Camera", false);
        SSLoading.On();
        SSLoading.Off();
        SSLoading.On();
        var camera = GameObject.Find("UI Root/Camera").transform;
        // On, Off, On leaves a single child, so the second On reuses the overlay, and Off
        // deactivates it rather than removing it.
        Assert.Equal(1, camera.childCount);
        Assert.True(camera.GetChild(0).gameObject.activeSelf);
        SSLoading.Off();
        Assert.False(camera.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void GifticonRewardShowsThePictureOfItsType()
    {
        var reward = Prefab.Parse("Reward | GifticonReward\n  texGifticon | UITexture", false).GetComponent<GifticonReward>();
        // Type 2 loads the texture named gifticon_2, while type 9 leaves the previous texture in
        // place.
        reward.Init(2);
        Assert.Equal("gifticon_2", reward.texGifticon.mainTexture.name);
        reward.Init(9);
        Assert.Equal("gifticon_2", reward.texGifticon.mainTexture.name);
    }

    [Fact]
    public void FailLedBlinks()
    {
        var led = Prefab.Parse("Led | UISprite spriteName=fail | Fail_Led f=@Led", false).GetComponent<UISprite>();
        var seen = new System.Collections.Generic.HashSet<string>();
        // Over 300 frames the sprite name takes exactly the two values fail and fail_1. The set is
        // sorted so it can be compared with the array.
        for (int i = 0; i < 300; i++)
        {
            PlayerLoop.Step();
            seen.Add(led.spriteName);
        }
        Assert.Equal(new[] { "fail", "fail_1" }, seen.OrderBy(s => s));
    }

    [Fact]
    public void DebugScriptsAnswerTheirKeys()
    {
        // Each line attaches a debug script to its own object, and the Ball line wires
        // BallCtrl3D's ballctrl and scollider fields to that same object.
        Prefab.Parse(@"
TestBall | Rigidbody2D | testball
Anim | Animator | TestAnimation
Particles | particletest zxc=$Particle/Normal1
Label | pos=5,5 | UI_LabelEffect
Boxed | BoxCollider | TestScript_____
Ball | Rigidbody2D | BallCtrl | BallCtrl3D ballctrl=@Ball scollider=@Ball | SphereCollider", false);
        PlayerLoop.Step();

        Key(KeyCode.A);
        // A gives the test ball an upward velocity.
        Assert.True(GameObject.Find("TestBall").GetComponent<Rigidbody2D>().velocity.y > 0);

        var anim = GameObject.Find("Anim").GetComponent<Animator>();
        // Keys 1 to 3 play three animator states, 4 and 5 set timeScale to 0 and back to 1, and 7
        // and 6 switch between unscaled and normal update.
        Key(KeyCode.Alpha1);
        Assert.Equal("TestAnimation", anim.currentState);
        Key(KeyCode.Alpha2);
        Assert.Equal("TestInit", anim.currentState);
        Key(KeyCode.Alpha3);
        Assert.Equal("Init", anim.currentState);
        Key(KeyCode.Alpha4);
        Assert.Equal(0, Time.timeScale);
        Key(KeyCode.Alpha7);
        Assert.Equal(AnimatorUpdateMode.UnscaledTime, anim.updateMode);
        Key(KeyCode.Alpha6);
        Assert.Equal(AnimatorUpdateMode.Normal, anim.updateMode);
        Key(KeyCode.Alpha5);
        Assert.Equal(1, Time.timeScale);

        // The particle object starts inactive: W plays its system, E activates it, and Q stops it.
        var pa = GameObject.Find("Particles").GetComponent<particletest>().pa;
        Assert.False(pa.activeSelf);
        Key(KeyCode.W);
        Assert.True(pa.GetComponent<ParticleSystem>().isPlaying);
        Key(KeyCode.E);
        Assert.True(pa.activeSelf);
        Key(KeyCode.Q);
        Assert.False(pa.GetComponent<ParticleSystem>().isPlaying);
        var label = GameObject.Find("Label").transform;
        // The label starts above y = 0 and rises each frame, and W also resets it to the origin.
        float y = label.localPosition.y;
        PlayerLoop.Step();
        Assert.True(label.localPosition.y > y && y > 0);
        Key(KeyCode.W);
        Assert.Equal(Vector3.zero, label.localPosition);

        // TestScript_____ keeps the object's own BoxCollider in col.
        Assert.Same(GameObject.Find("Boxed").GetComponent<BoxCollider>(), GameObject.Find("Boxed").GetComponent<TestScript_____>().col);

        var ball = GameObject.Find("Ball");
        // Mouse down selects the ball, and mouse up deselects it and disables its SphereCollider.
        ball.SendMessage("OnMouseDown");
        Assert.True(ball.GetComponent<BallCtrl>().Selectball);
        ball.SendMessage("OnMouseUp");
        Assert.False(ball.GetComponent<BallCtrl>().Selectball);
        Assert.False(ball.GetComponent<SphereCollider>().enabled);
    }

    [Fact]
    public void StageGeneratorLaysOutFiftyStagesRegularlyOrAtRandom()
    {
        // On its first frame the generator creates 50 stage children, numbered so that the last
        // child is stage 50.
        var stages = Prefab.Parse("Stages | StageGenerateCtrl StageObj=$Lobby/Stage yRanMin=10 yRanMax=20 xRanMin=-5 xRanMax=5", false).transform;
        PlayerLoop.Step();
        Assert.Equal(50, stages.childCount);
        // The regular layout puts the second and third stages at these fixed positions.
        Near(new Vector3(15.5f, 65.9f, 0), stages.GetChild(1).localPosition);
        Near(new Vector3(120f, 150.8f, 0), stages.GetChild(2).localPosition);
        Assert.Equal(50, stages.GetChild(49).GetComponent<Stage>().StageNum);

        // B rebuilds all 50 stages at random. The first sits at y = -19, and each next y is higher
        // by between yRanMin and yRanMax, that is, 10 to 20.
        Key(KeyCode.B);
        Assert.Equal(50, stages.childCount);
        var ys = Enumerable.Range(0, 50).Select(i => stages.GetChild(i).localPosition.y).ToList();
        Assert.Equal(-19f, ys[0]);
        Assert.True(ys.Zip(ys.Skip(1), (a, b) => b - a).All(d => d >= 10 && d <= 20));

        // A returns to the regular layout.
        Key(KeyCode.A);
        Near(new Vector3(15.5f, 65.9f, 0), stages.GetChild(1).localPosition);
    }

    [Fact]
    public void TestTextReadsTheMapFileOnlyWhenItExists()
    {
        // When mapinfo.txt is absent, Start logs an error and never reaches its completion line.
        new GameObject("Missing").AddComponent<testtext>();
        PlayerLoop.Step();
        Assert.Contains(Debug.lines, l => l.StartsWith("ERROR testtext.Start"));
        Assert.DoesNotContain("검사끝", Debug.lines);

        Directory.CreateDirectory(Application.persistentDataPath);
        // An empty JSON array in the file lets Start read it through to the completion line.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "mapinfo.txt"), "[]");
        var present = new GameObject("Present").AddComponent<testtext>();
        PlayerLoop.Step();
        Assert.Contains("검사끝", Debug.lines);
        // pathForDocumentsFile joins persistentDataPath with the given name.
        Assert.Equal(Path.Combine(Application.persistentDataPath, "mapinfo.txt"), present.pathForDocumentsFile("mapinfo.txt"));
    }
}
