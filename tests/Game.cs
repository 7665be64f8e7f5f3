using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Newtonsoft.Json;
using Xunit;

/// <summary>
/// Runs the example's game in this process against one server stand-in, from a fresh start each
/// time: a new data folder, the game's static state back to its start values.
/// </summary>
public class Game
{
    static readonly string server = StartServer();
    public readonly Host host;

    static string StartServer()
    {
        string address = GameServer.Start("http://127.0.0.1:0").Replace("http://", "");
        Environment.SetEnvironmentVariable("PINBALL_SERVER", address);
        return address;
    }

    public Game(SSGameMode.GameMode mode = SSGameMode.GameMode.TESTMODE, string dataFolder = null)
    {
        Fresh(dataFolder);
        host = new Host(mode) { frameSleepMs = 1 };
    }

    /// <summary>Every static field of the game as it starts, kept as JSON so each game begins afresh.</summary>
    static readonly (FieldInfo field, string json)[] pristine = typeof(GlobalManager).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(MonoSingleton<>) ? new[] { t, t.BaseType } : new[] { t })
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType) ? "null" : JsonConvert.SerializeObject(f.GetValue(null))))
        .ToArray();

    /// <summary>An empty engine, the game's statics as at its start and a new data folder.</summary>
    public static void Fresh(string dataFolder = null)
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", dataFolder ?? Directory.CreateTempSubdirectory("pinball").FullName);
        PlayerLoop.Reset();
        foreach (var (f, json) in pristine) f.SetValue(null, JsonConvert.DeserializeObject(json, f.FieldType));
        GooglePlayGames.PlayGamesPlatform.SignInFails = false;
        GooglePlayGames.PlayGamesPlatform.PlayerId = "g" + Guid.NewGuid().ToString("N");
        UnityEngine.Advertisements.Advertisement.nextResult = UnityEngine.Advertisements.ShowResult.Finished;
    }

    /// <summary>Types a command as a player would; fails the test on a bad command.</summary>
    public string Run(string command)
    {
        string output = host.Execute(command);
        Assert.False(output.StartsWith("no active object") || output.StartsWith("no contact") || output.StartsWith("commands:"), output);
        return output;
    }

    public string Screen => Host.Screen();

    /// <summary>Steps frames until the screen shows the text (or the condition holds).</summary>
    public void Until(string text, float seconds = 15)
    {
        Until(() => Screen.Contains(text), seconds, text);
        host.Frames(2);
    }

    public void Until(Func<bool> condition, float seconds = 15, string what = "condition")
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.Now < end && !host.Quit, "never reached: " + what + "\n" + string.Join("\n", Debug.lines.Where(l => l.StartsWith("ERROR"))) + "\n" + Screen);
            host.Frames(1);
        }
    }

    static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient();

    /// <summary>Calls the server stand-in directly, to set up what other players or earlier games left.</summary>
    public static Newtonsoft.Json.Linq.JObject Api(string path, object body = null)
    {
        string url = "http://" + server + "/api/" + path;
        string json = body == null ? http.GetStringAsync(url).Result
            : http.PostAsync(url, new System.Net.Http.StringContent(JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
        return Newtonsoft.Json.Linq.JObject.Parse(json);
    }

    /// <summary>The account as the server has it after logging in with the ID (made if new).</summary>
    public static int Account(string id, string nickname = null)
    {
        int user = (int)Api("login/Test", new { Token = id })["UserId"];
        Api("login/CreateNickname", new { UserId = user, Nickname = nickname ?? id });
        return user;
    }

    /// <summary>A fresh test ID (also used as a nickname or a purchase token).</summary>
    public static string NewId() => "id" + Guid.NewGuid().ToString("N").Substring(0, 8);

    /// <summary>At the Login screen, the terms already agreed.</summary>
    public static Game AtLogin(SSGameMode.GameMode mode = SSGameMode.GameMode.TESTMODE)
    {
        var game = new Game(mode);
        PlayerPrefs.SetInt("TermsView", 1);
        game.Until("Version : 1.0");
        return game;
    }

    /// <summary>Logged in with a new test ID and nickname, the Lobby loaded.</summary>
    public static Game InLobby(string nickname = null, bool known = false)
    {
        var game = AtLogin();
        nickname ??= "p" + Guid.NewGuid().ToString("N").Substring(0, 8);
        game.Run("type inputTempLogin " + nickname);
        game.Run("click btnTempLogin");
        if (!known)
        {
            game.Until("inputNickname");
            game.Run("type inputNickname " + nickname);
            game.Run("click btnNicknameCheck");
        }
        game.Until(() => Host.Screen().StartsWith("scene Lobby") && !Host.Screen().Contains("objImageLoading"));
        game.host.Frames(1);
        return game;
    }
}
