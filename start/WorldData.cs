/*
 * Fills GameData with the town and world content from the lists in this class. It builds ten
 * locations with their sprites, upgrade costs and menus, then two weathers and five gods, each god
 * with stat upgrades, plus levels and an ability. After those come quest rank displays, four
 * quests, achievements, guild upgrades, tutorials, cutscenes, songs and sound IDs. Each asset
 * comes from GameData.Asset and is added to a data list in a fixed order, and later steps reach
 * entries by index (data.locations[5], data.godAbilities[3]), so reordering an ID array changes
 * which entry gets which setup. Add reads data.sprites, items, equipment, stats, statusEffects and
 * monsters by index, so those must be filled first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Town locations and weather, gods, quests, achievements, guild upgrades, tutorials, cutscenes,
/// songs and sounds.
/// </summary>
public static class WorldData
{
    /// <summary>
    /// Each ID becomes one guild upgrade, in this order. All of them get 0.05 a point and three
    /// points, except the four IDs that Add overrides by name.
    /// </summary>
    static readonly string[] GuildUpgradeIDs =
    {
        "additionalbosschest", "advantagechance", "anothertreasurefloorchance", "armordroprate", "barrierregencombat",
        "damagepenetration", "droprateelitesandbosses", "droprateevents", "dungeonexp", "extraslay", "goldfind",
        "hireprice", "increasedabilitypoweralone", "increasedabilitypowerparty", "legendarydroprate",
        "liferegencombat", "materialdroprate", "needlessquestobjective", "negativeeventchance",
        "negativestatuseffectchance", "negativestatuseffectslength", "positiveeventchance", "positiveeventeffects",
        "positivestatuseffectslength", "questgoldrewards", "racialperkseffectincrease", "shopbuyprice",
        "shopsellprice", "shopstock", "skillexp", "stepshealindungeon", "triplerewardchance", "utilitydroprate",
        "weapondroprate",
    };

    /// <summary>
    /// An achievement's category is its index modulo 5: "ABetrayal" (0) gets category 0,
    /// "Architect" (2) gets 2, and "Builder" (5) wraps back to 0. Inserting an ID therefore shifts
    /// the category of every later entry.
    /// </summary>
    static readonly string[] AchievementIDs =
    {
        "ABetrayal", "ASecret", "Architect", "Artisan", "Ascended", "Builder", "CanonParty", "ComeBack", "Dungeon1",
        "Dungeon2", "Dungeon3", "Dungeon4", "Dungeon5", "Dungeon6", "Dungeon7", "Dungeon8", "Dungeon9", "Dungeon10",
        "Dungeon11", "Dungeon12", "Dungeon13", "FirstQuest", "Flyswatter", "GottaGoFast", "GroundhogDungeon",
        "IronMaiden", "Junk", "JustInCase", "LearnedMortal", "LegendaryFind", "LegendsOfDragaea", "MainCharacter",
        "MasterworksAll", "Mayor", "MonsterExpert", "MonsterFan", "Nope", "NowImTheBoss", "OpenTheMists",
        "PerfectBeing", "Pilgrimage", "Polytheist", "Raider", "ReadyForAnything", "ReadyToDive", "Rich", "Roller",
        "SecondHome", "SendOff", "Spent", "TownHelper", "VeteranSoul", "WelcomeBack", "WhatLock", "WhatTrap",
        "WithGreatPower", "Wonderland", "YoureIn",
    };

    /// <summary>
    /// Each tutorial ID yields one TutorialInfo with a single screen.
    /// </summary>
    static readonly string[] TutorialIDs =
    {
        "tut1welcome", "tut2buildstorehouse", "tut3hireadventurers", "tut4tavern", "tut5roster", "tut6worldmap",
        "tut7dungeonstart", "tutendlessdungeon", "tutgodshrines",
    };

    /// <summary>
    /// Copied into data.soundIDs as they stand; the gods' abilities use "abilityhaste" from this
    /// list.
    /// </summary>
    static readonly string[] SoundIDs =
    {
        "abilityactivatedwhack", "abilitybonk", "abilityhaste", "abilityiceblade", "abilitynegativeeffect",
        "abilitysteal", "achievementget", "ascend", "blockattack", "buildbuilding", "buy", "characterdeath",
        "closebook", "completequest", "diceroll", "equip", "equipupgrade1", "equipupgrade2", "explosion1",
        "facilitydooropen", "godshrineplusupgrade", "godshrinestatreset", "godshrinestatupgrade", "gotlegendary",
        "guildlevelup", "hit", "menupress", "menuselect", "mistgateopen", "nextquestboard", "openbook",
        "secretfound", "takequest", "titlestart", "turnpage", "uniquekillchance", "unlocking", "usepotion",
        "wonbattle", "bootstomp1", "dialogueTextType", "chest", "trap",
    };

    /// <summary>
    /// Each song gets a fresh AudioClip. The weathers' ambience IDs "town" and "rain" are among
    /// these entries.
    /// </summary>
    static readonly string[] SongIDs = { "main menu", "guild", "battle", "advantagebattle", "ambushbattle", "boss battle", "final boss battle", "dungeon", "town", "rain" };

    public static void Add(GameData data)
    {
        // The overview panel's order: five home locations (0..4), then five market ones (5..9).
        string[] locationIDs = { "guildhouse", "storehouse", "adventurerguild", "archives", "guildboard", "tavern", "shopitems", "market", "equipupgrade", "skilltrainer" };
        // The order of locationIDs fixes every data.locations index used below (0 guildhouse
        // through 9 skilltrainer).
        foreach (string id in locationIDs)
        {
            LocationInfo location = GameData.Asset<LocationInfo>(id);
            location.locationID = id;
            location.displayName = id;
            location.description = id;
            // Reads the count before this location is added. Entries 0..4 see counts 0..4 and
            // become town buildings; the sixth (tavern) sees 5 and becomes the first market
            // building. This needs data.locations to be empty on entry.
            location.marketBuilding = data.locations.Count >= 5;
            location.townBuilding = !location.marketBuilding;
            // One picture a level, from the empty plot (0) to the last upgrade (5, the town's
            // highest level). Building (level 1) costs currency only; each upgrade after it ore
            // and hide too.
            for (int level = 0; level <= 5; level++)
            {
                // Six entries, levels 0..5, all the same placeholder sprite.
                location.locationSprites.Add(data.sprites[0]);
                location.locationOverviewSprites.Add(data.sprites[0]);
            }
            for (int level = 1; level <= 5; level++)
            {
                // Five costs for six sprite levels, since level 0 needs none. Level 1 costs 100
                // currency and no materials; level 3 costs items[2] and items[3] at 3 each plus
                // 300 currency.
                location.locationUpgradeCosts.Add(new LocationUpgradeCost { material1 = level > 1 ? data.items[2] : null, material2 = level > 1 ? data.items[3] : null, material1Cost = level, material2Cost = level, currencyCost = 100 * level, upgradeDescriptions = new List<string> { id + level } });
            }
            data.locations.Add(location);
        }
        // Pairs of menu ID and required level, e.g. the guildhouse opens ExpeditionsMenu only from
        // level 2.
        LocationMenus(data.locations[0], "RosterMenu", 1, "ExpeditionsMenu", 2);
        LocationMenus(data.locations[1], "InventoryMenu", 1, "EquipmentMenu", 1, "ItemUtilityEquipMenu", 1);
        LocationMenus(data.locations[2], "QUESTS", 1, "AbilityMenu", 1, "PerksMenu", 1);
        LocationMenus(data.locations[3], "ACHIEVEMENTS", 1, "BEASTIARY", 1);
        LocationMenus(data.locations[4], "GuildChessboardMenu", 1);
        // The tavern also opens SHOPPINGTOWN, once it reaches level 2.
        LocationMenus(data.locations[5], "TAVERN", 1, "SHOPPINGTOWN", 2);
        LocationMenus(data.locations[6], "SHOPPING", 1);
        LocationMenus(data.locations[7], "SHOPPING", 1);
        LocationMenus(data.locations[8], "UpgradeEquipmentMenu", 1, "DismantlingMenu", 1);
        LocationMenus(data.locations[9], "SKILLTRAINING", 1);
        data.locations[5].shopName = "tavern";
        // Of the three shops, only the tavern is marked as a gamble shop.
        data.locations[5].gambleShop = true;
        data.locations[6].shopName = "shopitems";
        for (int i = 0; i < 5; i++)
        {
            // Stocks items 0..4 at five each, so data.items needs at least five entries.
            data.locations[6].shopItems.Add(new ShopItem { itemInfo = data.items[i], amountInShop = 5 });
        }
        data.locations[7].shopName = "market";
        data.locations[7].shopItems.Add(new ShopItem { itemInfo = data.items[2], amountInShop = 5 });
        // The market sells a material (items[2]) and one piece of equipment.
        data.locations[7].shopItems.Add(new ShopItem { itemInfo = data.equipment[1], amountInShop = 1 });

        // TownScene.Add puts the rain object into data.weathers[1], so the rain weather must stay
        // second. Its weatherEffectObjects list starts empty to take it.
        data.weathers.Add(new TownWeatherData { townWeather = (TownWeather)0, lightingColor = Color.white, outdoorAmbienceID = "town", indoorAmbienceID = "town", rollChances = 3, weatherEffectObjects = new List<GameObject>() });
        data.weathers.Add(new TownWeatherData { townWeather = (TownWeather)1, lightingColor = Color.grey, outdoorAmbienceID = "rain", indoorAmbienceID = "rain", rollChances = 1, weatherEffectObjects = new List<GameObject>() });

        // God order fixes data.godAbilities indices: 0 life, 1 death, 2 warfare, 3 knowledge, 4
        // protection.
        foreach (string id in new[] { "godlife", "goddeath", "godwarfare", "godknowledge", "godprotection" })
        {
            GodInfo god = GameData.Asset<GodInfo>(id);
            god.godID = id;
            god.displayName = id;
            god.howToGainFavorString = id + "favor";
            god.icon = data.sprites[0];
            god.iconLong = data.sprites[0];
            god.statUpgrades.Add(new GodStatUpgrade { stat = data.stats[0], amountPerUpgrade = 5f });
            // Death's second upgrade is its own stat built by LessMonsterLifeBarrier, evaluated
            // only for that ID; every other god raises data.stats[6].
            god.statUpgrades.Add(new GodStatUpgrade { stat = id == "goddeath" ? LessMonsterLifeBarrier() : data.stats[6], amountPerUpgrade = 1f });
            // A statue and a pedestal state for each plus level 0..13, a cost for each level below 13.
            for (int plus = 0; plus <= 13; plus++)
            {
                god.statueTextures.Add(new Texture2D(1, 1));
                // The pedestal state steps every five plus levels: 0..4 give 0, 5..9 give 1,
                // 10..13 give 2.
                god.pedestalUpgradeStates.Add(plus / 5);
                if (plus < 13)
                {
                    // Thirteen costs for fourteen levels. Going from +0 costs one items[0] and 100
                    // currency; going from +12 costs 13 and 1300.
                    god.plusUpgradeCosts.Add(new GodPlusUpgradeCost { material = data.items[0], materialAmount = plus + 1, currencyCost = 100 * (plus + 1) });
                }
            }
            // Its ability (named as the code names death's), with its animation made in Prefabs.
            GodAbilityInfo ability = GameData.Asset<GodAbilityInfo>("godability" + id.Substring(3));
            // Substring(3) drops "god", so "godlife" gives the asset and ID "godabilitylife".
            ability.abilityID = ability.name;
            ability.soundEffectID = "abilityhaste";
            ability.god = god;
            ability.basePower = 1f;
            ability.baseAccuracy = 1f;
            god.godAbility = ability;
            data.gods.Add(god);
            data.godAbilities.Add(ability);
        }

        // Life heals the party, warfare and knowledge strike every foe, protection shields the
        // party; death curses the foes (its code goes by its ID).
        data.godAbilities[0].abilityType = AbilityType.Heal;
        // Only these fields differ between the abilities; warfare (index 2) keeps the values set
        // in the loop.
        data.godAbilities[0].powerScaleStat = PowerScaleStat.MagicPower;
        data.godAbilities[1].abilityType = AbilityType.Buff;
        data.godAbilities[3].abilityType = AbilityType.MagicAttack;
        data.godAbilities[3].damageType = DamageType.Magical;
        data.godAbilities[3].powerScaleStat = PowerScaleStat.MagicPower;
        data.godAbilities[4].abilityType = AbilityType.Buff;
        // List.Find returns null when nothing matches, so a missing "shield" effect or
        // "blackmagicmastery" stat leaves that field null.
        data.godAbilities[4].statusEffectsInflicted.Add(new StatusEffectInflicted { statusEffect = data.statusEffects.Find(effect => effect.effectID == "shield"), statBonus = data.stats.Find(stat => stat.statID == "blackmagicmastery"), inflictChance = 1f });

        // A rank display for every guild quest level 0..12; the adventurer guild reveals three boards a level.
        for (int rank = 0; rank <= 12; rank++)
        {
            // Thirteen displays. The building level is rank / 3: ranks 0..2 need 0, 3..5 need 1,
            // and rank 12 needs 4.
            data.questRankDisplays.Add(new QuestRankDisplay { rank = (QuestRank)rank, rankDisplayString = ((QuestRank)rank).ToString(), rankColor = Color.white, questBoardColor = Color.white, revealedOnBuildingLevel = rank / 3 });
        }
        // Rank 0: a repeatable kill quest, a dungeon to clear (linked in DungeonData) and a building
        // to build; rank 1: a boss hunt. The first completion ranks the guild up.
        foreach (string id in new[] { "dispatchhedgehogs", "clearfirstdungeon", "buildstorehouse", "huntbat" })
        {
            // All four quests start as single-target, non-repeatable and rank default. The
            // overrides below single out entries by index, so this order matters.
            QuestInfo quest = GameData.Asset<QuestInfo>(id);
            quest.questID = id;
            quest.questIcon = data.sprites[0];
            quest.targetAmount = 1;
            quest.currencyReward = 100;
            quest.expReward = 200;
            quest.repeatable = false;
            data.quests.Add(quest);
        }
        data.quests[0].monsterToDispatch = data.monsters[0];
        // The hedgehog quest needs ten kills and can be repeated.
        data.quests[0].targetAmount = 10;
        data.quests[0].repeatable = true;
        // The build quest points at data.locations[1], the storehouse.
        data.quests[2].locationToLevel = data.locations[1];
        // Only the bat hunt moves to Rank1 and is flagged as a boss quest.
        data.quests[3].questRank = QuestRank.Rank1;
        data.quests[3].monsterToDispatch = data.monsters[3];
        data.quests[3].bossQuest = true;

        for (int i = 0; i < AchievementIDs.Length; i++)
        {
            AchievementInfo achievement = GameData.Asset<AchievementInfo>(AchievementIDs[i]);
            achievement.achievementID = AchievementIDs[i];
            // The cast cycles through categories 0..4 by array position.
            achievement.achievementCategory = (AchievementCategory)(i % 5);
            achievement.rewardCurrency = 100;
            achievement.icon = data.sprites[0];
            achievement.icon2 = data.sprites[1];
            data.achievements.Add(achievement);
        }

        foreach (string id in GuildUpgradeIDs)
        {
            GuildUpgradeInfo upgrade = GameData.Asset<GuildUpgradeInfo>(id);
            upgrade.upgradeID = id;
            upgrade.upgradeName = id;
            upgrade.upgradeDescription = id;
            upgrade.amountPerUpgrade = 0.05f;
            // Defaults for every upgrade; the two checks below replace amountPerUpgrade for four
            // IDs.
            upgrade.totalPoints = 3;
            // Whole numbers where the code rounds the bonus (a life a step, an item more in stock);
            // a quarter of the regeneration a point where the code multiplies regeneration by it.
            if (id == "stepshealindungeon" || id == "shopstock")
            {
                upgrade.amountPerUpgrade = 1f;
            }
            if (id == "liferegencombat" || id == "barrierregencombat")
            {
                upgrade.amountPerUpgrade = 0.25f;
            }
            data.guildUpgrades.Add(upgrade);
        }

        foreach (string id in TutorialIDs)
        {
            TutorialInfo tutorial = GameData.Asset<TutorialInfo>(id);
            tutorial.tutorialID = id;
            tutorial.tutorialScreens.Add(data.sprites[0]);
            data.tutorials.Add(tutorial);
        }

        foreach (string id in new[] { "cutsceneintro", "cutsceneguild", "cutsceneleavingdragaea" })
        {
            TextCutsceneInfo cutscene = GameData.Asset<TextCutsceneInfo>(id);
            // Each cutscene's first text line is its own ID.
            cutscene.cutsceneText.Add(id);
            data.cutscenes.Add(cutscene);
        }
        // The main character leaving ends the game: its cutscene goes back to the title.
        data.cutscenes[2].cutsceneText.Add(data.cutscenes[2].name + "2");
        // Only the third cutscene gets a second line and the return to the main menu; the others
        // keep the default after-cutscene action.
        data.cutscenes[2].afterCutsceneAction = AfterCutsceneAction.BackToMainMenu;

        foreach (string id in SongIDs)
        {
            data.songs.Add(new AudioManager.Song { songID = id, songClip = new AudioClip() });
        }
        // Appends, so a repeated call adds every sound ID again.
        data.soundIDs.AddRange(SoundIDs);
    }

    /// <summary>
    /// The god of death's own upgrade, named by the code: monsters' life and barrier fall by its
    /// ascendancy bonus. It is no stat of the characters.
    /// </summary>
    static StatInfo LessMonsterLifeBarrier()
    {
        // Called once per Add, for the death god only, so a single asset of this ID is made.
        StatInfo stat = GameData.Asset<StatInfo>("lessmonsterlifebarrier");
        stat.statID = "lessmonsterlifebarrier";
        stat.statName = "lessmonsterlifebarrier";
        return stat;
    }

    /// <summary>
    /// The menus a location's window opens, given as pairs of menu ID and the level it needs.
    /// </summary>
    static void LocationMenus(LocationInfo location, params object[] menus)
    {
        // Reads the arguments in steps of two. They must alternate string and int, or the casts
        // throw; an odd count makes menus[i + 1] run past the end.
        for (int i = 0; i < menus.Length; i += 2)
        {
            // The display name is the ID with a prefix, e.g. "MenuNameTAVERN".
            location.locationMenus.Add(new LocationMenu { menuName = "MenuName" + menus[i], menuID = (string)menus[i], requiredLevel = (int)menus[i + 1] });
        }
    }
}
