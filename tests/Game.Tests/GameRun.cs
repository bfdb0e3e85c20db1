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

    /// <summary>
    /// A quick new game in slot 1, from the title screen to the home menu: default world settings
    /// (or these commands on them), the intro cutscene skipped, random hero and guild names.
    /// <paramref name="wait"/> follows each menu, <paramref name="homeWait"/> the guild's creation.
    /// </summary>
    public static void NewGame(string wait = "seconds 1", string homeWait = "seconds 2", string[] worldSettings = null)
    {
        Run("call TitleMenu ButtonPressToStart", "call TitleLoadFileButton#0 PressButton", wait);
        Run(worldSettings ?? new string[0]);
        Run("call WorldSettingsMenu ButtonConfirm", wait,
            "call TextCutsceneMenu ButtonSkip", "call TextCutsceneMenu ButtonSkip", "frames 1", "call TextCutsceneBackground TurnOffMenu",
            "call CharacterCreationMenu ButtonRandomName", "call CharacterCreationMenu ButtonConfirmCharacter", "call CharacterCreationMenu ButtonConfirmYes", wait,
            "call GuildCreationMenu ButtonRandomName", "call GuildCreationMenu ButtonConfirmCharacter", "call GuildCreationMenu ButtonConfirmYes", homeWait);
    }

    /// <summary>
    /// Builds (or raises) the location of the map's button <paramref name="location"/> through the
    /// location window's upgrade button <paramref name="window"/>, waits, then skips the tutorials.
    /// </summary>
    public static void BuildLocation(int location, int window = 0, string wait = "seconds 2")
    {
        Run("call MapLocationButton#" + location + " ButtonPress", "call LocationWindowMenu#" + window + " ButtonUpgradeLocation", wait,
            "call TutorialMenu ButtonSkipTutorials");
    }

    /// <summary>The first of the roster made a seasoned hero: skills 60 in what a new hero fights with.</summary>
    public static void SeasonedHero()
    {
        Character hero = SaveFile.Instance.characterRoster[0];
        foreach (string skill in new[] { "handtohand", "dodge", "lightarmor", "redmagic", "block" })
        {
            hero.SetSkillLevel(skill, 60);
        }
        hero.UpdateStats();
    }

    /// <summary>Runs the dungeon on, ten seconds at a time, until its results show (ten minutes at most).</summary>
    public static void RunUntilResults()
    {
        for (int i = 0; i < 60 && !Find<DungeonResultsMenu>().gameObject.activeInHierarchy; i++)
        {
            Run("seconds 10");
        }
    }

    /// <summary>Runs the dungeon on, thirty frames at a time, until a battle starts (6,000 frames at most).</summary>
    public static void RunUntilBattle()
    {
        for (int i = 0; i < 200 && !Find<BattleManager>().IsBattleHappening(); i++)
        {
            Run("frames 30");
        }
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>(true);
    }
}
