/*
 * Scriptable asset describing a town location: localized texts, sprites, its node, menus,
 * per-level upgrade costs and shop stock. The name, shop name and description getters pass the
 * stored keys through LocalizationManager. GetShopItems builds a new stock list on each call. It
 * holds either random gamble equipment or the shopItems entries the shop level has unlocked, and
 * the guild's shopstock upgrade raises the counts.
 */
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using UnityEngine;

[CreateAssetMenu(fileName = "LocationInfo", menuName = "ScriptableObjects/LocationInfo")]
public class LocationInfo : ScriptableObject
{
	public string displayName;

	public string locationID;

	public string menuID;

	public string description;

	public List<Sprite> locationSprites;

	public List<Sprite> locationOverviewSprites;

	public LocationNodeInfo locationNode;

	public List<LocationMenu> locationMenus;

	public List<LocationUpgradeCost> locationUpgradeCosts;

	public bool townBuilding;

	public bool marketBuilding;

	public string shopName;

	public List<ShopItem> shopItems;

	public bool gambleShop;

	public string GetName()
	{
		return LocalizationManager.Localize(displayName);
	}

	public string GetShopName()
	{
		return LocalizationManager.Localize(shopName);
	}

	public string GetDescription()
	{
		return LocalizationManager.Localize(description);
	}

	public List<ItemObject> GetShopItems(int level)
	{
		List<ItemObject> stockItems = new List<ItemObject>();
		// Gamble shops ignore shopItems and level: ten random picks, each giving 1 plus the
		// rounded shopstock bonus copies, so a bonus of 1 yields 20 items.
		if (gambleShop)
		{
			for (int i = 0; i < 10; i++)
			{
				int copiesPerPick = 1 + Mathf.RoundToInt(Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("shopstock"));
				for (int j = 0; j < copiesPerPick; j++)
				{
					EquipItemInfo randomEquipForGambling = Singleton<ItemDatabase>.Instance.GetRandomEquipForGambling();
					EquipItemObject newItem = Singleton<EquipMaker>.Instance.GenerateNewEquipFromSpecificEquip(randomEquipForGambling, canBeUniqueLegendary: false, 1.2f);
					stockItems.Add(newItem);
				}
			}
			return stockItems;
		}
		// The adventurer guild generates equipment with tier override 5, and it stocks an
		// equipment entry only when IsUniqueLegendaryInGuildCollection returns true for its item
		// ID; other locations pass 0.
		bool isAdventurerGuild = locationID == "adventurerguild";
		int overrideTier = (isAdventurerGuild ? 5 : 0);
		{
			foreach (ShopItem shopItem in shopItems)
			{
				// An entry unlocks once the shop level reaches its levelAppearsAt.
				if (shopItem.levelAppearsAt > level)
				{
					continue;
				}
				if (shopItem.itemInfo.itemType == ItemType.Equipment)
				{
					int equipCopies = 1 + Mathf.RoundToInt(Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("shopstock"));
					if (isAdventurerGuild && !Singleton<GuildManager>.Instance.IsUniqueLegendaryInGuildCollection(shopItem.itemInfo.itemID))
					{
						equipCopies = 0;
					}
					// Each copy is a separately generated equipment object carrying the entry's
					// rank requirement.
					for (int k = 0; k < equipCopies; k++)
					{
						EquipItemInfo equipItemInfo = shopItem.itemInfo as EquipItemInfo;
						EquipItemObject equipItemObject = Singleton<EquipMaker>.Instance.GenerateNewEquipFromSpecificEquip(equipItemInfo, canBeUniqueLegendary: false, 0.25f, overrideTier, 1);
						equipItemObject.rankRequired = shopItem.rankRequired;
						stockItems.Add(equipItemObject);
					}
					continue;
				}
				ItemObject itemObject = new ItemObject();
				itemObject.itemID = shopItem.itemInfo.itemID;
				itemObject.rankRequired = shopItem.rankRequired;
				int stockBonus = Mathf.RoundToInt(Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("shopstock"));
				int stockAmount = shopItem.amountInShop + stockBonus;
				// The shopitems location multiplies instead of adding: amountInShop 3 with bonus 2
				// gives 9 copies rather than 5.
				if (locationID == "shopitems")
				{
					stockAmount = shopItem.amountInShop * (1 + stockBonus);
				}
				// The same ItemObject instance is added stockAmount times, so every entry refers to one
				// object.
				for (int l = 0; l < stockAmount; l++)
				{
					stockItems.Add(itemObject);
				}
			}
			return stockItems;
		}
	}

	/// <summary>
	/// Returns the required level of the first menu with this ID, or 0 when none matches.
	/// </summary>
	public int GetRequiredLevelOfMenu(string menuID)
	{
		foreach (LocationMenu locationMenu in locationMenus)
		{
			if (locationMenu.menuID == menuID)
			{
				return locationMenu.requiredLevel;
			}
		}
		return 0;
	}
}
