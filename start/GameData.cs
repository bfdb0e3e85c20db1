using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The data assets that the scene's inspector holds, in their plainest working form: no art (a
/// blank sprite where one is read), at least two of each kind, with the IDs that the code names.
/// </summary>
public class GameData
{
    public List<MenuInfo> menus = new List<MenuInfo>();
    public List<ItemInfo> items = new List<ItemInfo>();
    public List<EquipItemInfo> equipment = new List<EquipItemInfo>();
    public List<EquipTypeInfo> equipTypes = new List<EquipTypeInfo>();
    public List<EquipItemInfo> startingUtilities = new List<EquipItemInfo>();
    public List<EquipRarity> rarities = new List<EquipRarity>();
    public EquipRarity uniqueLegendaryRarity;
    public List<EquipPlusModifier> plusModifiers = new List<EquipPlusModifier>();
    public List<int> valuesPerTier = new List<int>();
    public List<StatInfo> stats = new List<StatInfo>();
    public List<StatInfo> potionStats = new List<StatInfo>();
    public StatInfo expeditionPowerStat;
    public List<StatusEffectInfo> statusEffects = new List<StatusEffectInfo>();
    public List<SkillInfo> skills = new List<SkillInfo>();
    public List<PerkInfo> perks = new List<PerkInfo>();
    public List<AbilityInfo> abilities = new List<AbilityInfo>();
    public List<GodAbilityInfo> godAbilities = new List<GodAbilityInfo>();
    public List<TitleInfo> titles = new List<TitleInfo>();
    public List<RaceInfo> races = new List<RaceInfo>();
    public List<MonsterInfo> monsters = new List<MonsterInfo>();
    public List<Color> colors = new List<Color>();
    public List<Sprite> sprites = new List<Sprite>();
    public List<GuildUpgradeInfo> guildUpgrades = new List<GuildUpgradeInfo>();
    public List<LocationInfo> locations = new List<LocationInfo>();
    public List<TownWeatherData> weathers = new List<TownWeatherData>();
    public List<GodInfo> gods = new List<GodInfo>();
    public List<QuestInfo> quests = new List<QuestInfo>();
    public List<QuestRankDisplay> questRankDisplays = new List<QuestRankDisplay>();
    public List<AchievementInfo> achievements = new List<AchievementInfo>();
    public List<TutorialInfo> tutorials = new List<TutorialInfo>();
    public List<TextCutsceneInfo> cutscenes = new List<TextCutsceneInfo>();
    public List<DungeonInfo> dungeons = new List<DungeonInfo>();
    public List<DungeonInfo> bossDungeons = new List<DungeonInfo>();
    public List<DungeonInfo> postgameDungeons = new List<DungeonInfo>();
    public List<DungeonStyle> dungeonStyles = new List<DungeonStyle>();
    public List<DungeonUpgradeInfo> dungeonUpgrades = new List<DungeonUpgradeInfo>();
    public DungeonEvent bossEvent;
    public DungeonEvent bossChest;
    public DungeonEvent abyssCheckpoint;
    public List<AudioManager.Song> songs = new List<AudioManager.Song>();
    public List<string> soundIDs = new List<string>();

    /// <summary>
    /// Every asset made, in order: a menu's single data field (a cutscene, a tutorial...) takes
    /// the first of its type.
    /// </summary>
    public List<ScriptableObject> assets = new List<ScriptableObject>();

    static GameData current;

    /// <summary>
    /// The assets that src loads with Resources.Load.
    /// </summary>
    public static void RegisterResources()
    {
        BuildSettings buildSettings = Asset<BuildSettings>("BuildSettings");
        buildSettings.Major = 1;
        Resources.Register("BuildSettings/BuildSettings", buildSettings);
    }

    public static GameData Create()
    {
        GameData data = new GameData();
        current = data;
        data.sprites.Add(new Sprite());
        data.sprites.Add(new Sprite());
        data.colors.Add(Color.white);
        data.colors.Add(Color.red);
        data.colors.Add(Color.green);
        // Sixteen colours: CreateRandomFace draws most races' main face colour from the first 13.
        for (int i = 3; i < 16; i++)
        {
            data.colors.Add(new Color(i / 16f, 1f - i / 16f, 0.5f));
        }
        StatData.Add(data);
        ItemData.Add(data);
        CharacterData.Add(data);
        WorldData.Add(data);
        DungeonData.Add(data);
        MenuData.Add(data);
        return data;
    }

    /// <summary>
    /// A data asset named after its ID, as the asset files are.
    /// </summary>
    public static T Asset<T>(string name) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        if (current != null)
        {
            current.assets.Add(asset);
        }
        return asset;
    }
}
