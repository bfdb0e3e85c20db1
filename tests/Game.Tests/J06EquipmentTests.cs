using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class J06EquipmentTests
{
    [Fact]
    public void UnequippedSwordGoesToTheInventoryAndBackWhileTierTwoIsRefused()
    {
        Character hero = J05RosterCharacterTests.NewGameWithGuildHouse();
        EquipItemObject sword = hero.equippedEquipment[0];
        int attack = hero.GetTotalStatInt("meleeattack");
        int ep = hero.GetTotalExpeditionPoints();
        string unequipped = GameRun.Run("call MenuManager GoToMenu EquipmentMenu", "seconds 1", "call EquipmentMenuEquipButton#0 UnequipEquip", "screen");
        Assert.Null(hero.equippedEquipment[0]);
        Assert.Equal(attack - 5, hero.GetTotalStatInt("meleeattack"));
        // The inventory slot compares the sword with the empty hand.
        Assert.Contains("leftInventoryMenu/inventoryButtons/inventoryButtons (0)/valueText: \"+" + (ep - hero.GetTotalExpeditionPoints()) + "\"", unequipped);
        // The expedition points popup shows the new total, then goes.
        Assert.Contains("epChangePanel/parentMenu/currentEPText: \"" + hero.GetTotalExpeditionPoints() + "\"", unequipped);
        Assert.DoesNotContain("currentEPText", GameRun.Run("seconds 3", "screen"));

        GameRun.Run("call InventoryMenuManager SetInventoryClickMode BuySellEquip", "call InventoryButton#0 ButtonPress");
        Assert.Same(sword, hero.equippedEquipment[0]);
        Assert.Equal(ep, hero.GetTotalExpeditionPoints());

        // A tier 2 sword needs item lore 20: pressing it leaves the sword in place.
        Singleton<SaveFile>.Instance.inventory.AddItem(Singleton<EquipMaker>.Instance.GenerateGenericSpecificEquip(Singleton<ItemDatabase>.Instance.GetEquipItemInfo("sword2")), 1);
        GameRun.Run("call EquipmentMenu UpdateMenu", "call InventoryButton#0 ButtonPress");
        Assert.Same(sword, hero.equippedEquipment[0]);
        Assert.Equal(1, Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfItems());
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void EquipBestFollowsItsSettingsAndUtilitiesMoveBetweenSlotsAndLoadouts()
    {
        Character hero = J05RosterCharacterTests.NewGameWithGuildHouse();
        List<UtilityLoadout> loadouts = Singleton<SaveFile>.Instance.utilityLoadouts;
        // A second sword, selected, shows beside the one worn.
        Singleton<SaveFile>.Instance.inventory.AddItem(Singleton<EquipMaker>.Instance.GenerateGenericSpecificEquip(Singleton<ItemDatabase>.Instance.GetEquipItemInfo("sword1")), 1);
        string compared = GameRun.Run("call MenuManager GoToMenu EquipmentMenu", "seconds 1", "call InventoryButton#0 ButtonPress", "screen", "call DescriptionMenu ButtonCloseMenu");
        Assert.Contains("equippedDescriptionPanel/descriptionText2: \"<color=#FFFFFF>Sword</color>", compared);

        // Equip best, everything off: swords switched off leave the hand empty; best magic power
        // for the hand finds none; best melee attack takes a sword.
        GameRun.Run("call EquipmentMenu ButtonRemoveAll", "call EquipmentMenu ButtonTurnOnEquipBestPanel", "call EquipBestEquipTypeSetting#0 ButtonPress",
            "call EquipmentMenu ButtonEquipBest", "seconds 1");
        Assert.Null(hero.equippedEquipment[0]);
        Assert.NotNull(hero.equippedEquipment[3]);
        GameRun.Run("call EquipBestEquipTypeSetting#0 ButtonPress", "call EquipmentMenu ButtonEquipBestSettingForSlot 0", "call EquipmentMenu ButtonEquipBestSettingsPageNext",
            "call EquipBestSettingButton#4 ButtonPress", "call EquipmentMenu ButtonEquipBest", "seconds 1");
        Assert.Equal("magicpower", hero.wearBestStats[0]);
        Assert.Null(hero.equippedEquipment[0]);
        GameRun.Run("call EquipmentMenu ButtonEquipBestSettingForSlot 0", "call EquipmentMenu ButtonEquipBestSettingsPageBack",
            "call EquipBestSettingButton#9 ButtonPress", "call EquipmentMenu ButtonEquipBest", "seconds 1");
        Assert.Equal("sword1", hero.equippedEquipment[0].itemID);

        // Utilities: slot 3's item is taken off, then put back into slot 4 in place of what was there.
        EquipItemObject potion = loadouts[0].utilityItems[2];
        GameRun.Run("call MenuManager GoToMenu ItemUtilityEquipMenu", "seconds 1", "call EquipmentMenuEquipButton#10 ButtonPress", "call DescriptionMenu ButtonBottom");
        Assert.Null(loadouts[0].utilityItems[2]);
        EquipItemObject replaced = loadouts[0].utilityItems[3];
        GameRun.Run("call InventoryButton#0 ButtonPress", "call DescriptionMenu ButtonChangeToUtilitySlot 3", "call DescriptionMenu ButtonBottom");
        Assert.Same(potion, loadouts[0].utilityItems[3]);
        Assert.Contains(replaced, Singleton<SaveFile>.Instance.inventory.itemInventory);

        // The loadout in use becomes the second of ten; the second loadout (the boss party's) the fifth.
        string changed = GameRun.Run("call ItemUtilityEquipMenu ButtonChangeLoadout", "call ChangeUtilityPackButton#1 ButtonPress",
            "call DungeonViewMenu ButtonChangeUtilityLoadout 1", "call ChangeUtilityPackButton#4 ButtonPress", "screen");
        Assert.Contains("currentUtilityLoadoutText: \"Utility loadout 2 / 10\"", changed);
        Assert.Same(loadouts[1], GameRun.Find<MenuManager>().GetCurrentUtilityLoadout());
        Assert.Same(loadouts[4], GameRun.Find<MenuManager>().GetSecondUtilityLoadout());
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }
}
