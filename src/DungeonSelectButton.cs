/*
 * Each instance is one dungeon entry on the world-map list. UpdateButton either hides the entry,
 * when the dungeon's prerequisite is not finished, or fills it from a DungeonInfo and remembers
 * that dungeon. ButtonPress passes the remembered dungeon to the select menu only when the
 * inventory has room; otherwise it shows a localized error. UpdateFeaturedItemIcons shows the
 * material icons from that dungeon's drop list. Both of these rely on UpdateButton having stored a
 * dungeon first.
 */
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DungeonSelectButton : MonoBehaviour
{
	public void ButtonPress()
	{
		_ = this.dungeonOnButton.fullGameOnly;
		// Selection goes ahead only while the inventory can take more items, so a run never starts
		// with nowhere to put drops.
		if (Singleton<SaveFile>.Instance.inventory.CheckIfCanAddToInventory())
		{
			Singleton<MenuManager>.Instance.dungeonSelectMenu.SelectDungeon(this.dungeonOnButton);
			return;
		}
		// With a full inventory, a storehouse at level 0 or below gets the "no storehouse"
		// message; any built storehouse gets the "inventory full" message instead.
		if (Singleton<TownManager>.Instance.GetLevelOfLocation(Singleton<TownManager>.Instance.GetLocation("storehouse")) <= 0)
		{
			Singleton<MenuManager>.Instance.descriptionMenu.DisplayGenericDescription(LocalizationManager.Localize("MenuErrorNoStorehouse1") + "\n\n" + LocalizationManager.Localize("MenuErrorNoStorehouse2"));
			return;
		}
		Singleton<MenuManager>.Instance.descriptionMenu.DisplayGenericDescription(LocalizationManager.Localize("MenuErrorInventoryFull1") + "\n\n" + LocalizationManager.Localize("MenuErrorInventoryFull2"));
	}

	public void UpdateButton(DungeonInfo dungeon)
	{
		if (!dungeon.FinishedRequiredDungeon())
		{
			// The early return leaves dungeonOnButton holding whatever dungeon this button showed
			// before.
			base.gameObject.SetActive(false);
			return;
		}
		base.gameObject.SetActive(true);
		this.dungeonOnButton = dungeon;
		this.dungeonIconRenderer.material.mainTexture = dungeon.dungeonIcon.texture;
		this.dungeonNameText.text = dungeon.GetName();
		// "N0" adds group separators and no decimals, so an EP of 12345 shows as "12,345 EP" in an
		// English culture.
		this.recommendedLevelText.text = dungeon.GetSuggestedEP().ToString("N0") + " EP";
		if (dungeon.endlessDungeon)
		{
			// Endless dungeons overwrite the suggested EP with a fixed mask.
			this.recommendedLevelText.text = "???????? EP";
		}
		int dungeonLevel = Singleton<DungeonManager>.Instance.GetDungeonLevel(dungeon.dungeonID);
		// Format "0" prints the whole level, so level 7 becomes "Lv 7".
		this.masteryLevelText.text = "Lv " + dungeonLevel.ToString("0");
		this.masteryiconImage.color = Singleton<MasteryManager>.Instance.GetMasteryColor(dungeonLevel);
		// Only cleared dungeons show the player's guild emblem, built from the emblem fields in
		// the save file; uncleared ones hide it.
		if (Singleton<DungeonManager>.Instance.HasDungeonBeenCleared(dungeon.dungeonID))
		{
			this.guildEmblemDisplay.gameObject.SetActive(true);
			int guildEmblemSymbolA = Singleton<SaveFile>.Instance.guildEmblemSymbolA;
			int guildEmblemSymbolB = Singleton<SaveFile>.Instance.guildEmblemSymbolB;
			int guildEmblemSymbolC = Singleton<SaveFile>.Instance.guildEmblemSymbolC;
			bool guildEmblemFlip = Singleton<SaveFile>.Instance.guildEmblemFlip;
			Color guildEmblemColorA = Singleton<SaveFile>.Instance.guildEmblemColorA;
			Color guildEmblemColorB = Singleton<SaveFile>.Instance.guildEmblemColorB;
			Color guildEmblemColorC = Singleton<SaveFile>.Instance.guildEmblemColorC;
			string guildEmblemCustomID = Singleton<SaveFile>.Instance.guildEmblemCustomID;
			this.guildEmblemDisplay.UpdateGuildEmblem(guildEmblemSymbolA, guildEmblemSymbolB, guildEmblemSymbolC, guildEmblemFlip, guildEmblemColorA, guildEmblemColorB, guildEmblemColorC, guildEmblemCustomID);
			return;
		}
		this.guildEmblemDisplay.gameObject.SetActive(false);
	}

	public void UpdateFeaturedItemIcons(bool displayFeaturedItems)
	{
		// Every icon is hidden first, so switching the display off leaves none visible and
		// switching it on starts from an empty row.
		for (int i = 0; i < this.featuredItemImages.Count; i++)
		{
			this.featuredItemImages[i].gameObject.SetActive(false);
		}
		if (displayFeaturedItems)
		{
			// Stays null until UpdateButton has accepted a dungeon, and then the row stays empty.
			if (this.dungeonOnButton == null)
			{
				return;
			}
			System.Collections.Generic.List<ItemInfo> list = new System.Collections.Generic.List<ItemInfo>();
			list = this.dungeonOnButton.itemDropList.GetMaterialItemsInlist();
			// Icons are filled by list position, so the material list must not be longer than
			// featuredItemImages or indexing throws.
			for (int i = 0; i < list.Count; i++)
			{
				this.featuredItemImages[i].gameObject.SetActive(true);
				this.featuredItemImages[i].sprite = list[i].itemIcon;
			}
		}
	}

	public Renderer dungeonIconRenderer;

	public Image masteryiconImage;

	public TextMeshProUGUI dungeonNameText;

	public TextMeshProUGUI recommendedLevelText;

	public TextMeshProUGUI masteryLevelText;

	public GuildEmblemDisplay guildEmblemDisplay;

	public System.Collections.Generic.List<Image> featuredItemImages;

	/// <summary>
	/// Set only by UpdateButton for a dungeon whose prerequisite is finished; read by ButtonPress
	/// and UpdateFeaturedItemIcons.
	/// </summary>
	private DungeonInfo dungeonOnButton;
}
