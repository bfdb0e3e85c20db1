/*
 * Fills data.menus with the game's menus, each with its back menu, song, transition and town
 * flags. Add creates parent menus first, because Menu returns the configured info that later calls
 * use as their back menu. Town menus show currency and allow saving, and are marked as indoor or
 * outdoor locations.
 */
using System.Collections.Generic;

/// <summary>
/// A MenuInfo for every menu ID that MenuManager.GoToMenu names, with its back menu, song and
/// town flags.
/// </summary>
public static class MenuData
{
    public static void Add(GameData data)
    {
        MenuInfo title = Menu(data, "TitleMenu", null, "main menu");
        Menu(data, "TitleCreditsMenu", title, "");
        Menu(data, "WorldSettingsMenu", title, "");
        Menu(data, "WorldSettingsMenuEdit", null, "");
        Menu(data, "GuildCreationMenu", null, "");
        Menu(data, "GuildEditMenu", null, "");
        Menu(data, "CharacterCreationHomeMenu", null, "");

        // The home menu and the three menus reached from it outdoors share the "guild" song.
        // Roster, shopping and the loops below use home as their back menu.
        MenuInfo home = Menu(data, "HomeMenu", null, "guild", town: true, outdoor: true);
        MenuInfo shopping = Menu(data, "ShoppingDistrictMenu", home, "guild", town: true, outdoor: true);
        Menu(data, "GodsShrineMenu", home, "guild", town: true, outdoor: true);
        Menu(data, "DungeonSelectMenu", home, "guild", town: true, outdoor: true);
        Menu(data, "DungeonViewMenu", null, "", town: true);
        // The positional false turns off the menu transition here and for ITEMQUANTITY.
        Menu(data, "DUNGEONING", null, "", false);
        Menu(data, "DungeonResultsMenu", null, "", town: true);
        Menu(data, "CreditsMenu", null, "");

        MenuInfo roster = Menu(data, "RosterMenu", home, "", town: true, indoor: true);
        MenuInfo character = Menu(data, "CharacterMenu", roster, "", town: true, indoor: true);
        Menu(data, "CharacterEditMenu", character, "");
        Menu(data, "CharacterChangeRaceMenu", character, "");
        // Each id in a loop gets the same back menu and flags; for example, EquipmentMenu backs to
        // CharacterMenu as a town indoor menu.
        foreach (string id in new[] { "AbilityMenu", "PerksMenu", "EquipmentMenu", "ItemUtilityEquipMenu" })
        {
            Menu(data, id, character, "", town: true, indoor: true);
        }
        foreach (string id in new[] { "ExpeditionsMenu", "GuildChessboardMenu", "InventoryMenu", "QUESTS", "ACHIEVEMENTS", "BEASTIARY", "EXTRAINFO" })
        {
            Menu(data, id, home, "", town: true, indoor: true);
        }
        foreach (string id in new[] { "UpgradeEquipmentMenu", "DismantlingMenu", "SHOPPING", "SHOPPINGTOWN", "TAVERN", "SKILLTRAINING" })
        {
            Menu(data, id, shopping, "", town: true, indoor: true);
        }
        Menu(data, "ITEMQUANTITY", null, "", false, town: true);
    }

    /// <summary>
    /// The town flag sets both currency display and saving, so no menu here has one without the
    /// other. By default a menu plays the transition and has no flags set; CharacterEditMenu, for
    /// example, ends up with neither currency nor saving.
    /// </summary>
    static MenuInfo Menu(GameData data, string id, MenuInfo back, string song, bool transition = true, bool town = false, bool indoor = false, bool outdoor = false)
    {
        MenuInfo menu = GameData.Asset<MenuInfo>(id);
        menu.backMenu = back;
        menu.menuSongID = song;
        menu.playMenuTransition = transition;
        menu.viewCurrencyAmount = town;
        menu.canSaveInMenu = town;
        menu.indoorTownLocation = indoor;
        menu.outdoorTownLocation = outdoor;
        data.menus.Add(menu);
        return menu;
    }
}
