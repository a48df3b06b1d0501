// The start command: plays the Unity player's part for the game. It loads scene 0 and reads one
// command a line from standard input (see Host.Help), printing what the screen shows.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        string dataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--data") dataFolder = args[i + 1];
        if (string.IsNullOrEmpty(dataFolder))
            dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tower-game");

        Host host = new Host(Console.Out);
        host.Start(dataFolder);
        Console.WriteLine(Host.Help);
        string line;
        while (!host.Ended && (line = Console.ReadLine()) != null)
            host.Execute(line);
        return 0;
    }
}
