using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part. Opens StartScene on a portrait phone screen, then reads the
/// player's commands line by line from standard input, or from the file named as the first argument.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var prefs = Environment.GetEnvironmentVariable("GAME_PREFS") ?? Path.Combine(Directory.GetCurrentDirectory(), "player.prefs");
        var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        Player.Start(prefs);
        string line;
        while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
        {
            try
            {
                Player.Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
        }
        return 0;
    }
}
