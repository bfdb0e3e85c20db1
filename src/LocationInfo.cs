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

	/// <summary>
	/// Builds the stock list for the given building level. Gamble shops ignore shopItems and level
	/// and roll ten random picks, each repeated by the shop-stock bonus.
	/// </summary>
	public List<ItemObject> GetShopItems(int level)
	{
		List<ItemObject> list = new List<ItemObject>();
		if (gambleShop)
		{
			for (int i = 0; i < 10; i++)
			{
				// Shop-stock bonus is rounded to whole items, so a bonus of 1.4 gives 1 + 1 = 2
				// copies per pick.
				int num = 1 + Mathf.RoundToInt(Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("shopstock"));
				for (int j = 0; j < num; j++)
				{
					EquipItemInfo randomEquipForGambling = Singleton<ItemDatabase>.Instance.GetRandomEquipForGambling();
					EquipItemObject newItem = Singleton<EquipMaker>.Instance.GenerateNewEquipFromSpecificEquip(randomEquipForGambling, canBeUniqueLegendary: false, 1.2f);
					list.Add(newItem);
				}
			}
			return list;
		}
		// The adventurer guild passes 5 where other shops pass 0, and stocks only legendaries
		// already in the guild collection.
		bool flag = locationID == "adventurerguild";
		int num2 = (flag ? 5 : 0);
		{
			foreach (ShopItem shopItem in shopItems)
			{
				// Items whose appearance level is above the current building level are left out.
				if (shopItem.levelAppearsAt > level)
				{
					continue;
				}
				if (shopItem.itemInfo.itemType == ItemType.Equipment)
				{
					int num3 = 1 + Mathf.RoundToInt(Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("shopstock"));
					if (flag && !Singleton<GuildManager>.Instance.IsUniqueLegendaryInGuildCollection(shopItem.itemInfo.itemID))
					{
						// Equipment not yet collected gets zero copies in the adventurer guild.
						num3 = 0;
					}
					for (int k = 0; k < num3; k++)
					{
						EquipItemInfo equipItemInfo = shopItem.itemInfo as EquipItemInfo;
						EquipItemObject equipItemObject = Singleton<EquipMaker>.Instance.GenerateNewEquipFromSpecificEquip(equipItemInfo, canBeUniqueLegendary: false, 0.25f, num2, 1);
						equipItemObject.rankRequired = shopItem.rankRequired;
						list.Add(equipItemObject);
					}
					continue;
				}
				ItemObject itemObject = new ItemObject();
				itemObject.itemID = shopItem.itemInfo.itemID;
				itemObject.rankRequired = shopItem.rankRequired;
				int num4 = Mathf.RoundToInt(Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("shopstock"));
				// Non-equipment adds the bonus to the count, but the "shopitems" location
				// multiplies instead: amount 3 with bonus 2 gives 9 rather than 5.
				int num5 = shopItem.amountInShop + num4;
				if (locationID == "shopitems")
				{
					num5 = shopItem.amountInShop * (1 + num4);
				}
				// The same ItemObject instance is added num5 times, so every entry refers to one
				// object.
				for (int l = 0; l < num5; l++)
				{
					list.Add(itemObject);
				}
			}
			return list;
		}
	}

	/// <summary>
	/// Returns 0 when no menu matches, which makes an unknown menu available at any level.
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
