using System;
using UnityEngine;

/// <summary>
/// Plays Unity's part: builds the scene, then reads typed commands, one a line, each followed by one
/// frame. Settings: --server URL, --width N, --height N, --prefs FILE.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string server = "http://127.0.0.1:8085/";
        string prefs = "playerprefs.json";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--server": server = args[i + 1]; break;
                case "--width": Screen.width = int.Parse(args[i + 1]); break;
                case "--height": Screen.height = int.Parse(args[i + 1]); break;
                case "--prefs": prefs = args[i + 1]; break;
            }
        }
        ServerController.ServerURL = server;
        PlayerPrefs.FilePath = prefs;
        Commands commands = new Commands();
        Scene.Build(commands);
        commands.Wait(0.2f);
        string line;
        while ((line = Console.ReadLine()) != null && commands.Run(line))
        {
        }
    }
}
