using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Runs the built example with a command script on standard input and returns what it prints.</summary>
static class Game
{
    /// <summary>Two seats join the lobby and start; the game has begun and Alice is at the roll prompt.</summary>
    public const string Start = "join Alice\njoin Bob\nclick StartButton\nwait 7\n";

    public const string Buy = "click BuyPropertyButton\nwait 0.1\n", EndTurn = "click EndTurnButton\nwait 3\n", BuyHouse = "click BuyHouseButton\nwait 0.1\n";

    /// <summary>Alice owns both browns and stands on Brown1, her card open (she rolled snake eyes on the way).</summary>
    public static readonly string BrownSet = Start + Roll(1) + Buy + EndTurn + Roll(7) + EndTurn + Roll(2) + Buy;

    /// <summary>Alice owns Brown0 and Bob, who owns Railroad0, has the trade screen open with Alice.</summary>
    public static readonly string BobTradesWithAlice = Start + Roll(1) + Buy + EndTurn + Roll(5) + Buy + "click TradeButton\nselect WithWhoDropdown Alice\n";

    static readonly string Example = FindExample();

    static string FindExample()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "example", "Example.csproj"))) dir = Path.GetDirectoryName(dir);
        string configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
        return Path.Combine(dir, "example", "bin", configuration, "net10.0", "Example.dll");
    }

    public static string Play(string script, bool test = false)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + Example + "\"" + (test ? " --test" : ""))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
        };
        using Process process = Process.Start(info);
        process.StandardInput.Write(script);
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(60000), "the example did not finish");
        Assert.Equal(0, process.ExitCode);
        return output;
    }

    /// <summary>The console's forced roll of the current player, then time for the move and its landing.</summary>
    public static string Roll(int spots, double wait = 0) => $"key BackQuote\ntype ConsoleInput forceRoll {spots}\nkey BackQuote\nwait {(wait > 0 ? wait : 0.3 * spots + 0.5 * (spots / 10 + 1) + 2)}\n";

    /// <summary>Clicks a button a number of times.</summary>
    public static string Click(string path, int times = 1) => string.Concat(Enumerable.Repeat("click " + path + "\n", times));

    /// <summary>What each show command printed, in order.</summary>
    public static List<string> Shows(string output)
    {
        var shows = new List<string>();
        string current = null;
        foreach (string line in output.TrimEnd('\n').Split('\n'))
        {
            if (line.StartsWith("> "))
            {
                if (current != null) shows.Add(current);
                current = line.StartsWith("> show") ? "" : null;
            }
            else if (current != null) current += line + "\n";
        }
        if (current != null) shows.Add(current);
        return shows;
    }
}
