using System;
using UnityEngine;

/// <summary>
/// The start: loads the lobby with the save folder given (./save by default) and plays the typed
/// commands from standard input until it ends.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Application.persistentDataPath = args.Length > 0 ? args[0] : "save";
        Scenes.Register();
        Application.LoadLevel("MainUI");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            Commands.Run(line);
        }
    }
}
