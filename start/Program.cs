using System;
using System.IO;

/// <summary>
/// Stands in for the Unity player: registers the scenes, loads the splash and plays the console
/// commands read from the file named as the first argument, else from standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        MainScene.RegisterScenes();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        using (TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
        {
            return UnityEngine.ConsolePlayer.Run(input);
        }
    }
}
