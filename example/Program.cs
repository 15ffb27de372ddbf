using System;
using System.IO;

/// <summary>
/// Starts the game: --player sets the player folder, --save the writable one. Commands are read
/// one a line from standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string player = null;
        string save = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--player")
            {
                player = args[i + 1];
            }
            else if (args[i] == "--save")
            {
                save = args[i + 1];
            }
        }
        player = Path.GetFullPath(player ?? FindPlayer());
        save = Path.GetFullPath(save ?? Path.Combine(player, "..", "save"));
        GameHost host = new GameHost(player, save);
        host.Start();
        Console.WriteLine("Started with " + player + "; type show to see the scene, quit to stop.");
        string line;
        while ((line = Console.ReadLine()) != null && host.Execute(line))
        {
        }
    }

    /// <summary>
    /// The checkout's player folder, above the current folder or the program's.
    /// </summary>
    private static string FindPlayer()
    {
        foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, "player", "assets")))
                {
                    return Path.Combine(dir.FullName, "player");
                }
            }
        }
        return "player";
    }
}
