using UnityEngine;
using Xunit;

public class J06EquipmentTests
{
    /// <summary>
    /// A new game to the home menu with the guild house built and the tutorials skipped.
    /// </summary>
    static Character NewGameWithGuildHouse()
    {
        GameRun.StartGame();
        GameRun.Run("call TitleMenu ButtonPressToStart", "call TitleLoadFileButton#0 PressButton", "seconds 1",
            "call WorldSettingsMenu ButtonConfirm", "seconds 1",
            "call CharacterCreationMenu ButtonConfirmCharacter", "call CharacterCreationMenu ButtonConfirmYes", "seconds 1",
            "call GuildCreationMenu ButtonRandomName", "call GuildCreationMenu ButtonConfirmCharacter", "call GuildCreationMenu ButtonConfirmYes", "seconds 2",
            "call MapLocationButton#0 ButtonPress", "call LocationWindowMenu#0 ButtonUpgradeLocation", "seconds 2",
            "call TutorialMenu ButtonSkipTutorials");
        return Singleton<SaveFile>.Instance.characterRoster[0];
    }

    [Fact]
    public void UnequippedSwordGoesToTheInventoryAndBackWhileTierTwoIsRefused()
    {
        Character hero = NewGameWithGuildHouse();
        EquipItemObject sword = hero.equippedEquipment[0];
        int attack = hero.GetTotalStatInt("meleeattack");
        int ep = hero.GetTotalExpeditionPoints();
        string unequipped = GameRun.Run("call MenuManager GoToMenu EquipmentMenu", "seconds 1", "call EquipmentMenuEquipButton#0 UnequipEquip", "screen");
        Assert.Null(hero.equippedEquipment[0]);
        Assert.Equal(attack - 5, hero.GetTotalStatInt("meleeattack"));
        // The inventory slot compares the sword with the empty hand.
        Assert.Contains("leftInventoryMenu/inventoryButtons/inventoryButtons (0)/valueText: \"+" + (ep - hero.GetTotalExpeditionPoints()) + "\"", unequipped);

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
}
