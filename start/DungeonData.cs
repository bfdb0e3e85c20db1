using UnityEngine;

/// <summary>
/// Dungeons (normal and boss) with their events, drop lists and styles, and dungeon upgrades.
/// </summary>
public static class DungeonData
{
    public static void Add(GameData data)
    {
        foreach (string id in new[] { "cave", "forest" })
        {
            DungeonStyle style = GameData.Asset<DungeonStyle>(id);
            style.songID = "dungeon";
            style.lightingColor = Color.white;
            style.fogColor = Color.grey;
            style.skyColor = Color.black;
            // One material a piece's renderer, its texture and colour given to each piece.
            style.dungeonMaterials.Add(new Material());
            data.dungeonStyles.Add(style);
        }

        DungeonEvent chest = Event(data, "chest", DungeonEventType.Chest, "chest");
        DungeonEvent trap = Event(data, "trap", DungeonEventType.Trap, "trap");
        trap.trapDamage = 5;
        trap.trapAgilityDifficulty = 5;
        DungeonEvent fountain = Event(data, "fountain", DungeonEventType.HealingFountain, "usepotion");
        // A chest may hide a mimic; a shrine hastes the party.
        chest.canHaveMimic = true;
        chest.dropChanceBonus = 1f;
        DungeonEvent shrine = Event(data, "shrine", DungeonEventType.Shrine, "usepotion");
        shrine.statusEffectGiven = data.statusEffects.Find(effect => effect.effectID == "haste");
        // The boss, its chest and the abyss checkpoint on a boss floor are never hidden: a missed
        // boss would leave the dungeon uncleared.
        data.bossEvent = Event(data, "bossbattle", DungeonEventType.BossBattle, "hit");
        data.bossChest = Event(data, "bosschest", DungeonEventType.Chest, "chest");
        data.abyssCheckpoint = Event(data, "abysscheckpoint", DungeonEventType.GodVein, "secretfound");
        foreach (DungeonEvent bossFloorEvent in new[] { data.bossEvent, data.bossChest, data.abyssCheckpoint })
        {
            bossFloorEvent.invisibleChance = 0f;
        }

        ItemDropListInfo drops = GameData.Asset<ItemDropListInfo>("drops");
        drops.droppableItems.Add(new DroppableItem { itemInfo = data.items[2] });
        drops.droppableItems.Add(new DroppableItem { itemInfo = data.equipment[1] });

        DungeonInfo previous = null;
        foreach (string id in new[] { "dungeon1", "dungeon2", "dungeon10", "dungeon11" })
        {
            DungeonInfo dungeon = Dungeon(data, id, previous, drops, chest, trap, fountain, shrine);
            data.dungeons.Add(dungeon);
            previous = dungeon;
        }
        // The quest "clearfirstdungeon" (made with the other quests in WorldData) names the first dungeon.
        data.quests[1].dungeonToComplete = data.dungeons[0];
        foreach (string id in new[] { "bossDungeon1", "bossDungeon10" })
        {
            DungeonInfo dungeon = Dungeon(data, id, null, drops, chest, trap, fountain, shrine);
            dungeon.bossDungeon = true;
            data.bossDungeons.Add(dungeon);
        }
        // The postgame: the endless dungeon, a floor deeper each floor, and the abyss, its boss
        // floors one after another; both go on until the party retreats or falls.
        foreach (string id in new[] { "endlessdungeon", "abyss" })
        {
            DungeonInfo dungeon = Dungeon(data, id, null, drops, chest, trap, fountain, shrine);
            dungeon.endlessDungeon = true;
            dungeon.bossDungeon = id == "abyss";
            dungeon.bossOnlyDungeon = id == "abyss";
            dungeon.floors = 999;
            data.postgameDungeons.Add(dungeon);
        }

        foreach (string id in new[] { "droprate", "elitespawnrate", "encounterrate", "exprate", "mimicspawnchance", "treasurefloorchance" })
        {
            DungeonUpgradeInfo upgrade = GameData.Asset<DungeonUpgradeInfo>(id);
            upgrade.upgradeID = id;
            upgrade.amountPerPoint = 0.1f;
            upgrade.maxPoints = 5;
            data.dungeonUpgrades.Add(upgrade);
        }
    }

    static DungeonInfo Dungeon(GameData data, string id, DungeonInfo required, ItemDropListInfo drops, params DungeonEvent[] events)
    {
        DungeonInfo dungeon = GameData.Asset<DungeonInfo>(id);
        dungeon.dungeonID = id;
        dungeon.displayName = id;
        dungeon.dungeonIcon = data.sprites[0];
        dungeon.dungeonMenuBackground = data.sprites[1];
        dungeon.dungeonTier = data.dungeons.Count + 1;
        dungeon.floors = 3;
        dungeon.requiredDungeon = required;
        dungeon.itemDropList = drops;
        dungeon.events.AddRange(events);
        dungeon.treasureFloorEvents.Add(events[0]);
        dungeon.monsters.Add(data.monsters[0]);
        dungeon.monsters.Add(data.monsters[2]);
        // Floor N draws from the first N monsters: one a floor, weakest first.
        dungeon.monsters.Add(data.monsters[3]);
        dungeon.bossMonsters.Add(data.monsters[3]);
        dungeon.currencyDropRange = new Vector2(10, 20);
        dungeon.dungeonStyle = data.dungeonStyles[data.dungeons.Count % 2];
        return dungeon;
    }

    static DungeonEvent Event(GameData data, string id, DungeonEventType type, string soundID)
    {
        DungeonEvent dungeonEvent = GameData.Asset<DungeonEvent>(id);
        dungeonEvent.eventType = type;
        dungeonEvent.eventSprite = data.sprites[0];
        dungeonEvent.eventSpriteTriggered = data.sprites[1];
        dungeonEvent.soundID = soundID;
        return dungeonEvent;
    }
}
