using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the start program does (splash, then the main scene) on a fresh save
/// folder, and drives it with the console player's commands.
/// </summary>
public static class GameRun
{
    public static string DataDir { get; private set; }

    public static string StartGame()
    {
        DataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        // Every run is seeded, so a test sees the same dice each time.
        Environment.SetEnvironmentVariable("GAME_SEED", Environment.GetEnvironmentVariable("GAME_SEED") ?? "1");
        return Restart();
    }

    /// <summary>Starts again on the same save folder, as a second run of the program would.</summary>
    public static string Restart()
    {
        ConsolePlayer.Reset();
        MainScene.RegisterScenes();
        SceneManager.LoadScene(0);
        return Run("seconds 3");
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public static string Run(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string command in commands)
            {
                ConsolePlayer.Execute(command);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>(true);
    }
}
