/*
 * Represents one expedition dungeon in the expedition menu's list. UpdateButton hides the button
 * until the dungeon's required dungeon is finished; otherwise it fills in icon, name, suggested EP
 * and mastery level, plus the player's guild emblem for cleared dungeons. Pressing the button
 * opens the dungeon select menu only when the inventory has room, and otherwise explains why: no
 * storehouse built or a full inventory. UpdateFeaturedItemIcons shows the material items the
 * dungeon can drop, using the dungeon stored by the last UpdateButton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;
using TMPro;

public class ExpeditionSelectButton : MonoBehaviour
{
    public Image dungeonIconImage;
    public Image masteryiconImage;
    public TextMeshProUGUI dungeonNameText;
    public TextMeshProUGUI recommendedEpText;
    public TextMeshProUGUI masteryLevelText;
    public GuildEmblemDisplay guildEmblemDisplay;
    public GameObject featuredItemsPanel;
    public List<Image> featuredItemImages;

    /// <summary>
    /// Set only when the button is shown, so a button that was never unlocked keeps null here.
    /// </summary>
    DungeonInfo dungeonOnButton;

    public void ButtonPress()
    {
        if (Singleton<SaveFile>.Instance.inventory.CheckIfCanAddToInventory())
        {
            Singleton<MenuManager>.Instance.dungeonSelectMenu.SelectDungeon(dungeonOnButton);
        }
        else if (Singleton<TownManager>.Instance.GetLevelOfLocation(Singleton<TownManager>.Instance.GetLocation("storehouse")) <= 0)
        {
            Singleton<MenuManager>.Instance.descriptionMenu.DisplayGenericDescription(LocalizationManager.Localize("MenuErrorNoStorehouse1") + "\n\n"
                                                                    + LocalizationManager.Localize("MenuErrorNoStorehouse2"));
        }
        else
        {
            Singleton<MenuManager>.Instance.descriptionMenu.DisplayGenericDescription(LocalizationManager.Localize("MenuErrorInventoryFull1") + "\n\n"
                                                                        + LocalizationManager.Localize("MenuErrorInventoryFull2"));
        }
    }

    public void UpdateButton(DungeonInfo dungeon)
    {
        if (!dungeon.FinishedRequiredDungeon())
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        dungeonOnButton = dungeon;
        dungeonIconImage.sprite = dungeon.dungeonIcon;
        dungeonNameText.text = dungeon.GetName();
        // "N0" adds group separators, e.g. 12500 becomes "12,500 EP" under an English culture.
        recommendedEpText.text = dungeon.GetSuggestedEP().ToString("N0") + " EP";
        if (dungeon.endlessDungeon)
        {
            // Endless dungeons hide their suggested EP behind question marks.
            recommendedEpText.text = "???????? EP";
        }

        int dungeonLevel = Singleton<DungeonManager>.Instance.GetDungeonLevel(dungeon.dungeonID);
        masteryLevelText.text = "Lv " + dungeonLevel.ToString("0");
        // The icon colour follows the mastery level through MasteryManager.
        masteryiconImage.color = Singleton<MasteryManager>.Instance.GetMasteryColor(dungeonLevel);

        if(Singleton<DungeonManager>.Instance.HasDungeonBeenCleared(dungeon.dungeonID))
        {
            guildEmblemDisplay.gameObject.SetActive(true);
            // Emblem symbols, flip, colours and custom ID all come from the save file, so every
            // cleared dungeon shows the same emblem.
            int a = Singleton<SaveFile>.Instance.guildEmblemSymbolA;
            int b = Singleton<SaveFile>.Instance.guildEmblemSymbolB;
            int c = Singleton<SaveFile>.Instance.guildEmblemSymbolC;
            bool flip = Singleton<SaveFile>.Instance.guildEmblemFlip;
            Color colorA = Singleton<SaveFile>.Instance.guildEmblemColorA;
            Color colorB = Singleton<SaveFile>.Instance.guildEmblemColorB;
            Color colorC = Singleton<SaveFile>.Instance.guildEmblemColorC;
            string customID = Singleton<SaveFile>.Instance.guildEmblemCustomID;
            guildEmblemDisplay.UpdateGuildEmblem(a, b, c, flip, colorA, colorB, colorC, customID);
            return;
        }
        else
        {
            guildEmblemDisplay.gameObject.SetActive(false);
        }
    }

    public void UpdateFeaturedItemIcons(bool displayFeaturedItems)
    {
        featuredItemsPanel.SetActive(displayFeaturedItems);

        for (int i = 0; i < featuredItemImages.Count; i++)
        {
            // All icons are hidden first so a dungeon with fewer materials than slots shows no
            // stale icons.
            featuredItemImages[i].gameObject.SetActive(false);
        }

        if (displayFeaturedItems)
        {
            DungeonInfo dungeon = dungeonOnButton;
            if (dungeon == null)
            {
                // A button that was never assigned a dungeon leaves the panel open but empty.
                return;
            }
            List<ItemInfo> featuredItems = new List<ItemInfo>();
            featuredItems = dungeon.itemDropList.GetMaterialItemsInlist();
            // Icon i shows material i; there must be at least as many images as materials.
            for (int i = 0; i < featuredItems.Count; i++)
            {
                featuredItemImages[i].gameObject.SetActive(true);
                featuredItemImages[i].sprite = featuredItems[i].itemIcon;
            }
        }
    }
}
