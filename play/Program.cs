/*
 * Entry point: reads command-line flags, registers both scenes and the prefab builder with the
 * host, loads the chosen scene and hands console input to the host.
 */
using System;
using UnityEngine;

/// <summary>
/// dotnet run --project play -- [Menu|Race] [--seed N] [--mobile] [--data DIR]
/// </summary>
public static class Program
{
    public static void Register()
    {
        Host.AddScene("Menu", MenuScene.Build);
        Host.AddScene("Race", RaceScene.Build);
        Host.Build(Prefabs.Build);
    }

    public static void Main(string[] args)
    {
        string scene = "Menu";
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                // --seed and --data read the next argument, so a missing value, or a seed that is
                // not an integer, throws.
                case "--seed": UnityEngine.Random.InitState(int.Parse(args[++i])); break;
                case "--mobile": Application.platform = RuntimePlatform.Android; break;
                case "--data": Application.persistentDataPath = args[++i]; break;
                // Any other argument is taken as the scene name; the last one wins.
                default: scene = args[i]; break;
            }
        }
        Register();
        Host.LoadScene(scene);
        Host.Run(Console.In);
    }
}
