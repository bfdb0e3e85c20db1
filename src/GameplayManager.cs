/*
 * Holds global gameplay settings and debug flags, builds the game's databases and managers at
 * startup, and then opens the title menu. Update turns the number keys 1 to 5 and Space into speed
 * and pause requests on the dungeoning menu. SetGameplaySpeed stores a speed level, and
 * ResumeTimeScale turns that level into Time.timeScale. The class also spawns skill level-up
 * panels and ability effects, and sets scene lighting.
 */
using UnityEngine;

public class GameplayManager : Singleton<GameplayManager>
{
    public GameObject skillIncreasePanelPrefab;
    public GameObject expNumberPopupDisplayPrefab;

    public EffectsParentManager effectsParentManager;
    public GameObject bottomExtraInfo; //for combat stats

    /// <summary>
    /// Speed level from 1 to 5, not the time scale itself; ResumeTimeScale maps it to the actual
    /// multiplier.
    /// </summary>
    private int currentGameplaySpeed = 1;

    public bool playTextCutscenes;
    public bool playTutorials;

    public bool enablePostgameContent;

    //debug options
    public bool startWithMaxGold;
    public bool ignorePerkRequirements;
    public bool ignoreGodRequirements;
    public bool completedBeastiary;
   public bool allDungeonsUnlocked;
    public bool meetAllQuestRequirements;
    public bool noRandomEncounters;

    public bool noDungeonEvents;

    /// <summary>
    /// Returned by GetMaximumOverallLevel; nothing in this class writes it after initialization.
    /// </summary>
    private int maximumOverallLevel = 2091; 

    /// <summary>
    /// Being const, it cannot be toggled in the inspector the way the debug flags can.
    /// </summary>
    public const bool demoMode = false;

    void Start()
    {
        // A vSyncCount of 0 turns off vertical sync, so the frame rate is not tied to the display
        // refresh.
        QualitySettings.vSyncCount = 0;

        // Options load before the databases and managers are built, and the title menu opens only
        // after all of them are initialized.
        Singleton <SaveManager>.Instance.LoadOptions();
        Singleton<ItemDatabase>.Instance.InitializeItemDatabase();
        Singleton<SkillDatabase>.Instance.InitializeSkills();
        Singleton<StatDatabase>.Instance.InitializeStats();
        Singleton<AbilityDatabase>.Instance.InitializeAbilities();
        Singleton<GuildManager>.Instance.InitializeGuild();

        Singleton<StatusEffectDatabase>.Instance.InitializeStatusEffects();

        Singleton<TownManager>.Instance.InitializeManager();

        Singleton<GodsManager>.Instance.Initialize();

       Singleton<MenuManager>.Instance.GoToMenu("TitleMenu",0);
        Singleton<MenuManager>.Instance.optionsMenu.InitializeOptionSettings();
        // These debug flags are forced off after startup, overriding inspector values;
        // ignoreGodRequirements and noDungeonEvents are not reset here and keep theirs.
        startWithMaxGold = false;
        ignorePerkRequirements = false;
        completedBeastiary = false;
        allDungeonsUnlocked = false;
        meetAllQuestRequirements = false;
        noRandomEncounters = false;
    }
    private void Update()
    {
        // Each key goes through the dungeoning menu's button handler rather than SetGameplaySpeed,
        // so a key press is handled like a button click.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            Singleton<MenuManager>.Instance.dungeoningMenu.ButtonChangeSpeed(1);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            Singleton<MenuManager>.Instance.dungeoningMenu.ButtonChangeSpeed(2);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            Singleton<MenuManager>.Instance.dungeoningMenu.ButtonChangeSpeed(3);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            Singleton<MenuManager>.Instance.dungeoningMenu.ButtonChangeSpeed(4);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            Singleton<MenuManager>.Instance.dungeoningMenu.ButtonChangeSpeed(5);
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Singleton<MenuManager>.Instance.dungeoningMenu.ButtonPauseSpeed();
        }
        if (Input.GetKeyDown(KeyCode.F5))
        {
            // F5 toggles the combat stats panel; activeInHierarchy reads false when a parent is
            // inactive, so in that case the press sets the panel active.
            bottomExtraInfo.SetActive(!bottomExtraInfo.activeInHierarchy);
        }
    }
    public void PauseTimeScale()
    {
        // A time scale of zero stops scaled time, and IsGamePaused checks for exactly this value.
        Time.timeScale = 0;
    }
    public void ResumeTimeScale()
    {
        // Level 1 gives 1x, 2 gives 2x, 3 gives 4x, 4 gives 6x and 5 gives 8x; any other level
        // falls back to 1x. For example, SetGameplaySpeed(3) sets Time.timeScale to 4.
        int t = 1;
        switch (currentGameplaySpeed)
        {
            case 1:
                t = 1;
                break;
            case 2:
                t = 2;
                break;
            case 3:
                t = 4;
                break;
            case 4:
                t = 6;
                break;
            case 5:
                t = 8;
                break;
        }
        Time.timeScale = t;
    }

    public void SetGameplaySpeed(int newSpeed)
    {
        // Because the level is applied straight away through ResumeTimeScale, setting a speed also
        // unpauses a paused game.
        currentGameplaySpeed = newSpeed;
        ResumeTimeScale();
    }
    public int GetGameplaySpeed()
    {
        return currentGameplaySpeed;
    }

    public bool IsGamePaused()
    {
        // Approximately tolerates float error rather than requiring timeScale to equal exactly
        // zero.
        return Mathf.Approximately(Time.timeScale,0);
    }
    public bool IsOnPC()
    {
        // PC means anything that is neither mobile nor console, so the editor and desktop builds
        // both count.
        return !Application.isMobilePlatform && !Application.isConsolePlatform;
    }
    public bool IsOnMobileDevice()
    {
        return Application.isMobilePlatform;
    }

    public void AddSkillIncreasePanel(SkillInfo skillToAdd, int currentLevel, int expGained, float expCurrent, float expNeeded, Transform skillIncreasePanelParent)
    {
        // Without a parent there is nowhere to show the panel, so nothing happens.
        if(skillIncreasePanelParent == null)
        {
            return;
        }

        // Any panel already showing this skill is destroyed first, so each skill appears once.
        // Every child must carry SkillIncreasePanel, or the lookup fails.
        foreach(Transform panel in skillIncreasePanelParent)
        {
            if(panel.GetComponent<SkillIncreasePanel>().skillIdOnPanel == skillToAdd.skillID)
            {
                Destroy(panel.gameObject);
            }
        }
        SkillIncreasePanel newPanel = Instantiate(skillIncreasePanelPrefab, skillIncreasePanelParent).GetComponent<SkillIncreasePanel>();
        newPanel.UpdatePanel(skillToAdd,currentLevel,expGained,expCurrent, expNeeded);
    }
    public void PlayAbilityEffectAnimation(GameObject effectPrefab, Transform target)
    {
        // When the effect limit is reached, the effect is skipped entirely rather than queued.
        if (Singleton<EffectsParentManager>.Instance.ReachedEffectLimit())
        {
            return;
        }
        GameObject effect = Instantiate(effectPrefab, target.transform);
        // A random local offset of up to 20 units on each axis keeps repeated effects on the same
        // target from stacking exactly.
        float randomPositionRange = 20;
        effect.transform.localPosition = new Vector2(Random.Range(-randomPositionRange, randomPositionRange), Random.Range(-randomPositionRange, randomPositionRange));
        effectsParentManager.AddAbilityEffect(effect);
    }

    public void ChangeEnvironmentLighting(Color newLightingColor,Color newFogColor, Color newSkyColor)
    {
        RenderSettings.ambientLight = newLightingColor;
        // In a dungeon that is both endless and a boss dungeon, ambient light is forced to black;
        // fog and sky still take the given colors.
        if (Singleton<DungeonManager>.Instance.IsInADungeon() && Singleton<DungeonManager>.Instance.GetCurrentDungeon().endlessDungeon && Singleton<DungeonManager>.Instance.GetCurrentDungeon().bossDungeon)
        {
            RenderSettings.ambientLight = Color.black;
        }
        RenderSettings.fogColor = newFogColor;
        Singleton<DungeonManager>.Instance.dungeonRoamer.roamerCam.backgroundColor = newSkyColor;
    }

    public int GetMaximumOverallLevel()
    {
        return maximumOverallLevel;
    }
}
