/*
 * Turns the serialized item, equipment and equipment type lists into lookup dictionaries once,
 * then answers lookups, item creation and random picks from them. InitializeItemDatabase must run
 * before the lookups, CreateItem, SubItemTypeGroups and GetRandomUniqueLegendary outside a
 * dungeon, because these all use the structures it builds; later calls to it return at once. The
 * gamble pool is built separately by UpdateGambleShopItems from the tavern level, and it must
 * exist before GetRandomEquipForGambling is called. Localized item names are cached in a static
 * dictionary shared across instances.
 */
using Assets.SimpleLocalization.Scripts;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemDatabase : Singleton<ItemDatabase>
{
	public List<ItemInfo> itemDatabaseList;

	public Dictionary<string, ItemInfo> itemDatabaseDictionary;

	public List<EquipItemInfo> equipItemDatabaseList;

	public Dictionary<string, EquipItemInfo> equipItemDatabaseDictionary;

	public List<EquipTypeInfo> equipTypeDatabaseList;

	public Dictionary<SubItemType, EquipTypeInfo> equipTypeDatabaseDictionary;

	public List<int> baseItemValuesPerTier;

	public List<int> baseEquipmentValuesPerTier;

	public int maxEquipTier { get; private set; } = 13;

	public List<EquipItemInfo> startingUtilities;

	public Dictionary<SubItemTypeGroup, List<SubItemType>> SubItemTypeGroups { get; private set; }

	private List<EquipItemInfo> uniqueEquipList;

	private List<EquipItemInfo> gambleItemList;

	/// <summary>
	/// Makes later InitializeItemDatabase calls return before any dictionary, list or group is
	/// rebuilt.
	/// </summary>
	private bool hasInitializedBefore;

	public void InitializeItemDatabase()
	{
		if (this.hasInitializedBefore)
		{
			return;
		}
		this.itemDatabaseDictionary = new Dictionary<string, ItemInfo>();
		this.equipItemDatabaseDictionary = new Dictionary<string, EquipItemInfo>();
		this.equipTypeDatabaseDictionary = new Dictionary<SubItemType, EquipTypeInfo>();
		using (List<ItemInfo>.Enumerator enumerator = this.itemDatabaseList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ItemInfo itemInfo = enumerator.Current;
				// Dictionary.Add throws on a duplicate key, so IDs must be unique within each
				// list. An equip item may share an ID with a plain item, because the two kinds go
				// into separate dictionaries.
				this.itemDatabaseDictionary.Add(itemInfo.itemID, itemInfo);
			}
		}
		foreach (EquipItemInfo equipItemInfo in this.equipItemDatabaseList)
		{
			this.equipItemDatabaseDictionary.Add(equipItemInfo.itemID, equipItemInfo);
		}
		foreach (EquipTypeInfo equipTypeInfo in this.equipTypeDatabaseList)
		{
			this.equipTypeDatabaseDictionary.Add(equipTypeInfo.subItemType, equipTypeInfo);
		}
		this.InitializeUniqueLegendariesList();
		this.InitializeItemSubTypeGroups();
		this.hasInitializedBefore = true;
	}

	public ItemInfo GetItemInfo(string itemID)
	{
		if (this.itemDatabaseDictionary.ContainsKey(itemID))
		{
			return this.itemDatabaseDictionary[itemID];
		}
		return null;
	}

	public EquipItemInfo GetEquipItemInfo(string itemID)
	{
		if (this.equipItemDatabaseDictionary.ContainsKey(itemID))
		{
			return this.equipItemDatabaseDictionary[itemID];
		}
		return null;
	}

	/// <summary>
	/// Indexes the dictionary directly, so an unknown ID throws KeyNotFoundException instead of
	/// returning null the way GetItemInfo does.
	/// </summary>
	public ItemObject CreateItem(string itemID)
	{
		ItemObject itemObject = new ItemObject
		{
			itemID = this.itemDatabaseDictionary[itemID].itemID
		};
		itemObject.NewItem(true);
		return itemObject;
	}

	public void InitializeUniqueLegendariesList()
	{
		this.uniqueEquipList = new List<EquipItemInfo>();
		foreach (EquipItemInfo equipItemInfo in this.equipItemDatabaseList)
		{
			if (equipItemInfo.isUniqueLegendary)
			{
				this.uniqueEquipList.Add(equipItemInfo);
			}
		}
	}

	/// <summary>
	/// Inside a dungeon the pick comes from that dungeon's drop list; otherwise it is drawn
	/// uniformly from all unique legendaries. Random.Range's upper bound is exclusive, so every
	/// index is valid, but an empty list leaves index 0 out of range.
	/// </summary>
	public EquipItemInfo GetRandomUniqueLegendary()
	{
		if (Singleton<DungeonManager>.Instance.IsInADungeon())
		{
			return Singleton<DungeonManager>.Instance.GetCurrentDungeon().itemDropList.GetRandomLegendaryInList();
		}
		return this.uniqueEquipList[UnityEngine.Random.Range(0, this.uniqueEquipList.Count)];
	}

	public void InitializeItemSubTypeGroups()
	{
		this.SubItemTypeGroups = new Dictionary<SubItemTypeGroup, List<SubItemType>>();
		this.SubItemTypeGroups.Add(SubItemTypeGroup.Weapons, new List<SubItemType>());
		this.SubItemTypeGroups.Add(SubItemTypeGroup.Armor, new List<SubItemType>());
		this.SubItemTypeGroups.Add(SubItemTypeGroup.Accessories, new List<SubItemType>());
		this.SubItemTypeGroups.Add(SubItemTypeGroup.Utilities, new List<SubItemType>());

		// Only entries whose itemType is Equipment are grouped. Weapon and Offhand go to Weapons,
		// the four body slots go to Armor, Back and Accessory go to Accessories, and Utility goes
		// to Utilities. Any other slot is logged as an error and skipped.
		foreach (EquipItemInfo equipItemInfo in this.equipItemDatabaseList)
		{
			if (equipItemInfo.itemType == ItemType.Equipment)
			{
				switch (equipItemInfo.equipSlot)
				{
				case EquipSlot.Weapon:
					this.AddItemToGroup(SubItemTypeGroup.Weapons, equipItemInfo.subItemType);
					break;
				case EquipSlot.Offhand:
					this.AddItemToGroup(SubItemTypeGroup.Weapons, equipItemInfo.subItemType);
					break;
				case EquipSlot.Head:
					this.AddItemToGroup(SubItemTypeGroup.Armor, equipItemInfo.subItemType);
					break;
				case EquipSlot.Body:
					this.AddItemToGroup(SubItemTypeGroup.Armor, equipItemInfo.subItemType);
					break;
				case EquipSlot.Hands:
					this.AddItemToGroup(SubItemTypeGroup.Armor, equipItemInfo.subItemType);
					break;
				case EquipSlot.Feet:
					this.AddItemToGroup(SubItemTypeGroup.Armor, equipItemInfo.subItemType);
					break;
				case EquipSlot.Back:
					this.AddItemToGroup(SubItemTypeGroup.Accessories, equipItemInfo.subItemType);
					break;
				case EquipSlot.Accessory:
					this.AddItemToGroup(SubItemTypeGroup.Accessories, equipItemInfo.subItemType);
					break;
				case EquipSlot.Utility:
					this.AddItemToGroup(SubItemTypeGroup.Utilities, equipItemInfo.subItemType);
					break;
				default:
					Debug.LogError("Equip Slot type \"" + equipItemInfo.equipSlot.ToString() + "\" does not belong to a group.");
					break;
				}
			}
		}
	}

	/// <summary>
	/// Keeps each group free of duplicate sub-types, because several equip items can share one
	/// sub-type.
	/// </summary>
	private void AddItemToGroup(SubItemTypeGroup group, SubItemType type)
	{
		List<SubItemType> list = this.SubItemTypeGroups[group];
		if (list.Contains(type))
		{
			return;
		}
		list.Add(type);
	}

	/// <summary>
	/// Builds a weighted pool: each equip item unlocked at the current tavern level is added 11 -
	/// tier times, so lower tiers come up more often. Example: a tier 1 item adds 10 copies and a
	/// tier 8 item adds 3, while tier 11 or higher adds none.
	/// </summary>
	public void UpdateGambleShopItems()
	{
		this.gambleItemList = new List<EquipItemInfo>();
		int levelOfLocation = Singleton<TownManager>.Instance.GetLevelOfLocation("tavern");
		foreach (EquipItemInfo equipItemInfo in this.equipItemDatabaseList)
		{
			if (equipItemInfo.gambleShopLevel <= levelOfLocation)
			{
				int copyCount = 11 - equipItemInfo.tier;
				for (int i = 0; i < copyCount; i++)
				{
					this.gambleItemList.Add(equipItemInfo);
				}
			}
		}
	}

	/// <summary>
	/// Fails if UpdateGambleShopItems has not run, because the list is then null, or if the pool it
	/// built is empty.
	/// </summary>
	public EquipItemInfo GetRandomEquipForGambling()
	{
		return this.gambleItemList[UnityEngine.Random.Range(0, this.gambleItemList.Count)];
	}

	/// <summary>
	/// GetEquipItemInfo returns null for an unknown ID, so an unknown equipItemID throws here. A
	/// known item whose sub-type has no type entry returns 0.
	/// </summary>
	public int GetGambleItemPrice(string equipItemID)
	{
		SubItemType subItemType = this.GetEquipItemInfo(equipItemID).subItemType;
		if (this.equipTypeDatabaseDictionary.ContainsKey(subItemType))
		{
			return this.equipTypeDatabaseDictionary[subItemType].gamblePrice;
		}
		return 0;
	}

	public Sprite GetGambleItemIcon(SubItemType subItemType)
	{
		if (this.equipTypeDatabaseDictionary.ContainsKey(subItemType))
		{
			return this.equipTypeDatabaseDictionary[subItemType].hiddenIcon;
		}
		return null;
	}

	public int GetMaximumEquipTier()
	{
		return this.maxEquipTier;
	}

	/// <summary>
	/// Each id is localized once and its text cached, and that cached text is returned until
	/// ClearItemNameDatabase empties the cache.
	/// </summary>
	public static string GetItemNameLocalized(string id)
	{
		if (ItemDatabase._itemnamedatabase.ContainsKey(id))
		{
			return ItemDatabase._itemnamedatabase[id];
		}
		string text = LocalizationManager.Localize(id);
		ItemDatabase._itemnamedatabase.Add(id, text);
		return text;
	}

	public static void ClearItemNameDatabase()
	{
		ItemDatabase._itemnamedatabase.Clear();
	}

	private static Dictionary<string, string> _itemnamedatabase = new Dictionary<string, string>();
}
