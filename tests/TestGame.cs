using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game's scene the way the start does, over the checkout's player folder and one
/// writable folder for the whole run (the game keeps its folders in statics).
/// </summary>
public static class TestGame
{
    public static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    public static string PlayerFolder
    {
        get
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "player")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "player");
        }
    }

    public static GameHost Start(bool guideSeen = true)
    {
        GameHost host = new GameHost(PlayerFolder, SaveFolder);
        PlayerSetting.GuideTabPage = guideSeen;
        host.Start();
        return host;
    }

    /// <summary>
    /// Runs the commands and gives what the game printed.
    /// </summary>
    public static string Run(GameHost host, params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string command in commands)
            {
                host.Execute(command);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static T Get<T>(string name)
    {
        return GameHost.Find(name).GetComponent<T>();
    }
}
