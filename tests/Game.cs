using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game afresh, as the start program does, in a new save folder.
/// </summary>
public static class Game
{
    public static string SaveDir;

    public static void Start(Action<DataService> saved = null, int seed = 1)
    {
        SaveDir = Path.Combine(Path.GetTempPath(), "arena-tests", Guid.NewGuid().ToString("N"));
        Restart(saved, seed);
    }

    /// <summary> Starts the program again on the same save folder. </summary>
    public static void Restart(Action<DataService> saved = null, int seed = 1)
    {
        UnityPlayer.Reset();
        Application.persistentDataPath = SaveDir;
        Global.dataService = Global.Open();
        Global.COIN = 0;
        saved?.Invoke(Global.dataService);
        UnityEngine.Random.InitState(seed);
        UltimateJoystick.Hold("Movement", 0, 0);
        Scenes.Register();
        Application.LoadLevel("MainUI");
        Do("wait 0.2");
    }

    public static void Do(params string[] lines)
    {
        foreach (string line in lines)
            Commands.Run(line);
    }

    public static GameObject Find(string name) { return GameObject.Find(name); }
    public static string Text(string name) { return Find(name).GetComponent<Text>().text; }
}
