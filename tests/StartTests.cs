/*
 * Drives the whole game from launch through Game, which shows the screen as text lines and accepts
 * commands such as click, type, key and server. These cover start-up, terms, the different logins,
 * quitting and server messages. Tests wait with Until for a text or condition, then assert on
 * Screen and on GlobalManager and singleton state. Game.AtLogin and Game.InLobby start a test at
 * the login screen or in the lobby, and Game.NewId gives a new id string for a new account.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Start-up, terms, test-ID login, Google login, map-editor login, quit and server messages.</summary>
public class StartTests
{
    [Fact]
    public void StartUpFadesTheLogoThenLoginPicksTheServerAndTheMode()
    {
        var game = new Game();
        // The preference is set before the game advances, and once start-up finishes the BGM flag
        // is off and no music plays.
        PlayerPrefs.SetInt("Background", 1);
        Assert.StartsWith("scene Logo", game.Screen);
        // At 1.5 s the logo has faded fully in, but the Logo scene is still showing.
        game.host.Seconds(1.5f);
        Assert.Equal(1f, GameObject.Find("Logo/ta").GetComponent<TweenAlpha>().tweenFactor);
        Assert.StartsWith("scene Logo", game.Screen);
        game.Until("Version : 1.0");

        // By the time the version label appears, start-up has set 45 fps, loaded stage goals, made
        // Protected, pointed WebApi at the server named in PINBALL_SERVER and readied the rewarded
        // ad.
        Assert.Equal(45, Application.targetFrameRate);
        Assert.Equal(20, GlobalManager.GetStageGoal(1));
        Assert.NotNull(GameObject.Find("Protected"));
        Assert.Equal("http://" + Environment.GetEnvironmentVariable("PINBALL_SERVER") + "/api", MonoSingleton<WebApi>.Instance.address);
        Assert.False(GlobalManager.isBgm);
        Assert.False(MonoSingleton<SoundManager>.Instance.BGMSource.isPlaying);
        Assert.True(UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"));
        // This mode offers the test-ID login but not the map-editor login.
        Assert.Contains("btnTempLogin", game.Screen);
        Assert.DoesNotContain("btnMapEditerLogin", game.Screen);
    }

    [Fact]
    public void TermsNeedBothTicksAndAreRememberedOnceConfirmed()
    {
        // Both Game runs share one data folder, which is what carries the accepted terms into the
        // second run.
        string data = System.IO.Directory.CreateTempSubdirectory("pinball").FullName;
        var game = new Game(dataFolder: data);
        game.Until("Terms of Service");
        Assert.Contains("Collection and Use of Personal Information", game.Screen);
        // Confirm stays disabled until both toggles are ticked, and ticking term 1 again unticks
        // it.
        game.Run("click btnTerm1Toggle");
        game.Run("click btnTerm2Confirm");
        Assert.Contains("btnTerm2Confirm  \"Confirm\", button (disabled)", game.Screen);
        game.Run("click btnTerm2Toggle");
        game.Run("click btnTerm1Toggle");
        Assert.Contains("button (disabled)", game.Screen);
        game.Run("click btnTerm1Toggle");
        game.Run("click btnTerm2Confirm");
        Assert.DoesNotContain("termsView", game.Screen);

        // A second start on the same folder skips the terms.
        game = new Game(dataFolder: data);
        game.Until("Version : 1.0");
        Assert.DoesNotContain("termsView", game.Screen);
    }

    [Fact]
    public void TestIdLoginNewKnownAndRefused()
    {
        string id = Game.NewId();
        // A new id gets a new account with 0 diamonds and 5 beads, and its nickname is the id.
        var game = Game.InLobby(id);
        Assert.Contains("Reporter  log: ", game.Screen);
        Assert.Contains("lbDia  \"0\"", game.Screen);
        Assert.Equal(5, GlobalManager.BeadCount);
        game.Run("click Info0");
        Assert.Contains("objInfo/lbNickname  \"" + id + "\"", game.Screen);

        game = Game.AtLogin();
        // Logging in again with the same id reaches the lobby.
        game.Run("type inputTempLogin " + id);
        game.Run("click btnTempLogin");
        game.Until("scene Lobby");

        // No answer from the server: the loading overlay goes and the login stays.
        game = Game.AtLogin();
        // The extra path segment sends the login to an address with no answer.
        MonoSingleton<WebApi>.Instance.address += "/missing";
        game.Run("type inputTempLogin " + id);
        game.Run("click btnTempLogin");
        game.Until(() => !game.Screen.Contains("LoadingPanel"));
        Assert.Contains("btnTempLogin", game.Screen);

        game = Game.AtLogin();
        // With an empty id, the message's confirm button quits the game.
        game.Run("click btnTempLogin");
        game.Until("Please enter an ID.");
        Assert.DoesNotContain("inputNickname", game.Screen);
        game.Run("click btnOneYes");
        Assert.True(game.host.Quit);
    }

    [Fact]
    public void GoogleLoginReachesTheLobbyOrShowsItsFailure()
    {
        // Live mode hides both the test login and the Reporter.
        var game = Game.AtLogin(SSGameMode.GameMode.LIVEMODE);
        GooglePlayGames.PlayGamesPlatform.SignInFails = true;
        Assert.DoesNotContain("btnTempLogin", game.Screen);
        Assert.DoesNotContain("Reporter", game.Screen);
        game.Run("click btnGoogleLogin");
        // A failed sign-in replaces the Google button with a message until the message is
        // confirmed.
        game.Until("Google login Failed.");
        Assert.DoesNotContain("btnGoogleLogin", game.Screen);
        game.Run("click btnOneYes");
        Assert.Contains("btnGoogleLogin", game.Screen);

        GooglePlayGames.PlayGamesPlatform.SignInFails = false;
        // A first successful sign-in asks for a nickname before entering the lobby.
        game.Run("click btnGoogleLogin");
        game.Until("inputNickname");
        string nickname = Game.NewId();
        game.Run("type inputNickname " + nickname);
        game.Run("click btnNicknameCheck");
        game.Until("scene Lobby");
        int user = GlobalManager.UserId;

        // The same player signs in again, on a device that writes decimals with a comma: the same
        // account, straight to the Lobby, with the player's picture.
        string player = GooglePlayGames.PlayGamesPlatform.PlayerId;
        game = Game.AtLogin(SSGameMode.GameMode.LIVEMODE);
        GooglePlayGames.PlayGamesPlatform.PlayerId = player;
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // fr-FR writes decimals with a comma, and the culture is restored in finally so later
        // tests run under the usual one.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
        try
        {
            game.Run("click btnGoogleLogin");
            game.Until(() => game.Screen.StartsWith("scene Lobby") && !game.Screen.Contains("objImageLoading"));
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        // The same player id maps back to the same user id and nickname, and the info panel shows
        // a texture named after the player.
        Assert.Equal(user, GlobalManager.UserId);
        Assert.Equal(nickname, GlobalManager.Nickname);
        game.Run("click turorial/btnClose");
        game.Run("click Info0");
        game.Until("texUserImage  texture " + player);
    }

    [Fact]
    public void MapEditorLoginGoesStraightToTheLobby()
    {
        var game = Game.AtLogin(SSGameMode.GameMode.MAPEDITERMODE);
        Assert.DoesNotContain("btnTempLogin", game.Screen);
        // The map-editor button enters the lobby without an id and sets ISEDITOR.
        game.Run("click btnMapEditerLogin");
        game.Until("scene Lobby");
        Assert.True(GlobalManager.ISEDITOR);
    }

    [Fact]
    public void EscapeAsksBeforeQuitting()
    {
        var game = Game.InLobby();
        // Two Escapes still leave exactly one Exit dialog.
        game.Run("key Escape");
        game.Run("key Escape");
        Assert.Single(game.Screen.Split('\n'), l => l.Contains("lbTitle  \"Exit\""));
        game.Run("click btnNo");
        Assert.DoesNotContain("Exit", game.Screen);

        game = Game.AtLogin();
        // At login, Escape asks to quit, and Yes quits.
        game.Run("key Escape");
        Assert.Contains("Are you sure you want to quit the game?", game.Screen);
        game.Run("click btnYes");
        Assert.True(game.host.Quit);
    }

    [Fact]
    public void ServerMessagesShowAndServerCheckStopsReconnecting()
    {
        // A server that takes longer than the 2 s check to answer gets one connect at a time.
        Game.Fresh();
        // Port 0 lets the system pick a free port, and the listener never answers the handshake.
        var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        silent.Start();
        var socket = new GameObject("Socket").AddComponent<WebSocketClient>();
        socket.Init("127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port);
        socket.StartCoroutine(socket.ConnectCor());
        // Over 5 s, more than two 2 s checks pass, yet only one connect is logged.
        for (int i = 0; i < 5 / Time.step; i++) PlayerLoop.Step();
        Assert.Single(Debug.lines, l => l == "[WebSocket] Start Connect");
        silent.Stop();

        var game = Game.InLobby();
        game.host.Seconds(0.5f);
        // A notice is shown with the title Notice, and confirming it does not quit.
        game.Run("server notice Maintenance at noon");
        game.Until("lbText  \"Maintenance at noon\"");
        Assert.Contains("lbTitle  \"Notice\"", game.Screen);
        game.Run("click btnOneYes");
        Assert.False(game.host.Quit);

        // After a server-check message later notices are not shown, and confirming the check
        // quits.
        game.Run("server servercheck Server check now");
        game.Until("lbText  \"Server check now\"");
        game.host.Seconds(5);
        game.Run("server notice Still there");
        game.host.Seconds(1);
        Assert.DoesNotContain("Still there", game.Screen);
        game.Run("click btnOneYes");
        Assert.True(game.host.Quit);
    }
}
