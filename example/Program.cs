using System;
using System.Collections.Concurrent;
using System.Threading;

/// <summary>
/// Starts the game server stand-in on this machine, points the game at it (PINBALL_SERVER) and
/// runs the game from "Logo", reading typed commands from standard input.
/// Usage: Example [LIVEMODE|TESTMODE|MAPEDITERMODE]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var mode = (SSGameMode.GameMode)Enum.Parse(typeof(SSGameMode.GameMode), args.Length > 0 ? args[0] : "TESTMODE", true);
        if (Environment.GetEnvironmentVariable("PINBALL_SERVER") == null)
            Environment.SetEnvironmentVariable("PINBALL_SERVER", GameServer.Start("http://127.0.0.1:0").Replace("http://", ""));

        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        var host = new Host(mode);
        Console.WriteLine("Pinball (" + mode + "). Type a command; 'help' lists them.");
        while (!host.Quit)
        {
            if (lines.TryTake(out string line))
            {
                string output = host.Execute(line);
                if (output.Length > 0) Console.WriteLine(output.TrimEnd());
            }
            else if (lines.IsCompleted) break;
            else host.Frames(1);
        }
    }
}
