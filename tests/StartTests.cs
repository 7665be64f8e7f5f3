using System.IO;
using UnityEngine;
using Xunit;

/// <summary>J1 start-up, J2 terms, J3 test-ID login, J4 Google login, J5 map-editor login, J18 quit, J24 server messages.</summary>
public class StartTests
{
    [Fact]
    public void TestIdLoginMakesAnAccountAndReachesTheLobby()
    {
        var game = Game.InLobby("alice" + System.Guid.NewGuid().ToString("N").Substring(0, 4));
        string screen = game.Screen;
        Assert.Contains("lbDia  \"0\"", screen);
        Assert.Contains("lbBead  \"20\"", screen);
    }
}
