using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Town locations and weather, gods, quests, achievements, guild upgrades, tutorials, cutscenes,
/// songs and sounds.
/// </summary>
public static class WorldData
{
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

    static readonly string[] TutorialIDs =
    {
        "tut1welcome", "tut2buildstorehouse", "tut3hireadventurers", "tut4tavern", "tut5roster", "tut6worldmap",
        "tut7dungeonstart", "tutendlessdungeon", "tutgodshrines",
    };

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

    static readonly string[] SongIDs = { "main menu", "guild", "battle", "advantagebattle", "ambushbattle", "boss battle", "final boss battle", "dungeon", "town", "rain" };

    public static void Add(GameData data)
    {
        foreach (string id in new[] { "guildhouse", "storehouse", "tavern", "adventurerguild", "equipupgrade", "market" })
        {
            LocationInfo location = GameData.Asset<LocationInfo>(id);
            location.locationID = id;
            location.displayName = id;
            location.description = id;
            location.townBuilding = true;
            location.marketBuilding = id == "market" || id == "equipupgrade";
            location.locationSprites.Add(data.sprites[0]);
            location.locationOverviewSprites.Add(data.sprites[0]);
            for (int level = 1; level <= 4; level++)
            {
                location.locationUpgradeCosts.Add(new LocationUpgradeCost { material1 = data.items[2], material2 = data.items[3], material1Cost = level, material2Cost = level, currencyCost = 100 * level, upgradeDescriptions = new List<string> { id + level } });
            }
            data.locations.Add(location);
        }
        data.locations[0].locationMenus.Add(new LocationMenu { menuName = "ExpeditionsMenu", menuID = "ExpeditionsMenu", requiredLevel = 2 });
        data.locations[5].shopName = "market";
        data.locations[5].shopItems.Add(new ShopItem { itemInfo = data.items[2], amountInShop = 5 });
        data.locations[5].shopItems.Add(new ShopItem { itemInfo = data.equipment[1], amountInShop = 1 });

        data.weathers.Add(new TownWeatherData { townWeather = (TownWeather)0, lightingColor = Color.white, outdoorAmbienceID = "town", indoorAmbienceID = "town", rollChances = 3, weatherEffectObjects = new List<GameObject>() });
        data.weathers.Add(new TownWeatherData { townWeather = (TownWeather)1, lightingColor = Color.grey, outdoorAmbienceID = "rain", indoorAmbienceID = "rain", rollChances = 1, weatherEffectObjects = new List<GameObject>() });

        foreach (string id in new[] { "godlife", "goddeath", "godwarfare", "godknowledge", "godprotection" })
        {
            GodInfo god = GameData.Asset<GodInfo>(id);
            god.godID = id;
            god.displayName = id;
            god.howToGainFavorString = id;
            god.icon = data.sprites[0];
            god.iconLong = data.sprites[0];
            god.statUpgrades.Add(new GodStatUpgrade { stat = data.stats[0], amountPerUpgrade = 5f });
            god.statUpgrades.Add(new GodStatUpgrade { stat = data.stats[6], amountPerUpgrade = 1f });
            god.plusUpgradeCosts.Add(new GodPlusUpgradeCost { material = data.items[0], materialAmount = 1, currencyCost = 100 });
            GodAbilityInfo ability = GameData.Asset<GodAbilityInfo>(id + "ability");
            ability.abilityID = id + "ability";
            ability.soundEffectID = "abilityhaste";
            ability.god = god;
            ability.animationPrefab = new GameObject(id + "animation");
            ability.animationPrefab.SetActive(false);
            god.godAbility = ability;
            data.gods.Add(god);
            data.godAbilities.Add(ability);
        }

        for (int rank = 0; rank < 2; rank++)
        {
            data.questRankDisplays.Add(new QuestRankDisplay { rank = (QuestRank)rank, rankDisplayString = ((QuestRank)rank).ToString(), rankColor = Color.white, questBoardColor = Color.white, revealedOnBuildingLevel = rank });
        }
        foreach (string id in new[] { "dispatchhedgehogs", "clearfirstdungeon", "buildstorehouse" })
        {
            QuestInfo quest = GameData.Asset<QuestInfo>(id);
            quest.questID = id;
            quest.questIcon = data.sprites[0];
            quest.targetAmount = 2;
            quest.currencyReward = 100;
            quest.expReward = 50;
            data.quests.Add(quest);
        }

        for (int i = 0; i < AchievementIDs.Length; i++)
        {
            AchievementInfo achievement = GameData.Asset<AchievementInfo>(AchievementIDs[i]);
            achievement.achievementID = AchievementIDs[i];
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
            upgrade.totalPoints = 3;
            data.guildUpgrades.Add(upgrade);
        }

        foreach (string id in TutorialIDs)
        {
            TutorialInfo tutorial = GameData.Asset<TutorialInfo>(id);
            tutorial.tutorialID = id;
            tutorial.tutorialScreens.Add(data.sprites[0]);
            data.tutorials.Add(tutorial);
        }

        foreach (string id in new[] { "cutsceneintro", "cutsceneguild" })
        {
            TextCutsceneInfo cutscene = GameData.Asset<TextCutsceneInfo>(id);
            cutscene.cutsceneText.Add(id);
            data.cutscenes.Add(cutscene);
        }

        foreach (string id in SongIDs)
        {
            data.songs.Add(new AudioManager.Song { songID = id, songClip = new AudioClip() });
        }
        data.soundIDs.AddRange(SoundIDs);
    }
}
