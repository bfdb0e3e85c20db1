/*
 * Holds loot filter settings: lists of filtered rarity IDs, tiers and sub item types, plus an
 * equippable-only flag. CheckEquipFilter returns true when any one of the item's rarity, tier or
 * sub type is listed. Set methods remove a value before optionally re-adding it, so repeated calls
 * add no duplicate, and Toggle methods flip membership. Group methods apply one change to every
 * sub type that ItemDatabase lists for the group. Clones get their own lists, and settings
 * round-trip through XML under matching names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

[System.Serializable]
public class LootFilterOptions
{
	public List<string> filteredRarities { get; private set; }

	public List<int> filteredTiers { get; private set; }

	public List<SubItemType> filteredItemTypes { get; private set; }

	public bool seeEquippableOnly { get; private set; }

	/// <summary>
	/// Starts with empty lists and the flag false.
	/// </summary>
	public LootFilterOptions()
	{
		filteredRarities = new List<string>();
		filteredTiers = new List<int>();
		filteredItemTypes = new List<SubItemType>();
	}

	/// <summary>
	/// Stores the given lists as they are; CreateClone passes copies so the clone stays
	/// independent.
	/// </summary>
	public LootFilterOptions(List<string> filteredrarities, List<int> filteredtiers, List<SubItemType> filtereditemtypes, bool seeequippableonly)
	{
		filteredRarities = filteredrarities;
		filteredTiers = filteredtiers;
		filteredItemTypes = filtereditemtypes;
		seeEquippableOnly = seeequippableonly;
	}

	/// <summary>
	/// Clears the three lists but leaves seeEquippableOnly unchanged.
	/// </summary>
	public void Initialize()
	{
		filteredRarities.Clear();
		filteredTiers.Clear();
		filteredItemTypes.Clear();
	}

	public bool CheckEquipFilter(EquipItemObject equipItem)
	{
		return CheckIfRarityIsFiltered(GetItemRarityID(equipItem)) || CheckIfTierIsFiltered(equipItem.tier) || CheckIfItemTypeIsFiltered(equipItem.GetSubItemType());
	}

	/// <summary>
	/// Unique legendaries report uniquelegendary instead of their rarityID, so they are filtered
	/// under that ID.
	/// </summary>
	private string GetItemRarityID(EquipItemObject equipItem)
	{
		if (equipItem.IsUniqueLegendary())
		{
			return "uniquelegendary";
		}
		return equipItem.rarityID;
	}

	public bool CheckIfRarityIsFiltered(string id)
	{
		if (filteredRarities.Contains(id))
		{
			return true;
		}
		return false;
	}

	public void SetRarityFilter(string id, bool value)
	{
		filteredRarities.Remove(id);
		if (value)
		{
			filteredRarities.Add(id);
		}
	}

	public void ToggleRarityFilter(string id)
	{
		SetRarityFilter(id, !CheckIfRarityIsFiltered(id));
	}

	public bool CheckIfTierIsFiltered(int id)
	{
		if (filteredTiers.Contains(id))
		{
			return true;
		}
		return false;
	}

	public void SetTierFilter(int id, bool value)
	{
		filteredTiers.Remove(id);
		if (value)
		{
			filteredTiers.Add(id);
		}
	}

	public void ToggleTierFilter(int id)
	{
		SetTierFilter(id, !CheckIfTierIsFiltered(id));
	}

	public bool CheckIfItemTypeIsFiltered(SubItemType id)
	{
		if (filteredItemTypes.Contains(id))
		{
			return true;
		}
		return false;
	}

	public void SetItemTypeFilter(SubItemType id, bool value)
	{
		filteredItemTypes.Remove(id);
		if (value)
		{
			filteredItemTypes.Add(id);
		}
	}

	public void ToggleItemTypeFilter(SubItemType id)
	{
		SetItemTypeFilter(id, !CheckIfItemTypeIsFiltered(id));
	}

	/// <summary>
	/// Counts how many of the group's sub types are listed. None gives Unfiltered, which includes
	/// an empty group; all gives Filtered; anything between gives PartiallyFiltered.
	/// </summary>
	public GroupFilterStatus CheckIfItemTypeGroupIsFiltered(SubItemTypeGroup id)
	{
		List<SubItemType> list = Singleton<ItemDatabase>.Instance.SubItemTypeGroups[id];
		int filteredCount = 0;
		foreach (SubItemType item in list)
		{
			if (CheckIfItemTypeIsFiltered(item))
			{
				filteredCount++;
			}
		}
		if (filteredCount == 0)
		{
			return GroupFilterStatus.Unfiltered;
		}
		if (filteredCount == list.Count)
		{
			return GroupFilterStatus.Filtered;
		}
		return GroupFilterStatus.PartiallyFiltered;
	}

	public void SetItemTypeGroupFilter(SubItemTypeGroup id, bool value)
	{
		foreach (SubItemType item in Singleton<ItemDatabase>.Instance.SubItemTypeGroups[id])
		{
			SetItemTypeFilter(item, value);
		}
	}

	/// <summary>
	/// Normal logic filters the whole group only when none of it is filtered, and otherwise clears
	/// it. Inverse logic filters the whole group unless all of it is filtered already. A partially
	/// filtered group is therefore cleared by the first and completed by the second.
	/// </summary>
	public void ToggleItemTypeGroupFilter(SubItemTypeGroup id, bool useinverselogic)
	{
		if (!useinverselogic)
		{
			SetItemTypeGroupFilter(id, CheckIfItemTypeGroupIsFiltered(id) == GroupFilterStatus.Unfiltered);
		}
		else
		{
			SetItemTypeGroupFilter(id, CheckIfItemTypeGroupIsFiltered(id) != GroupFilterStatus.Filtered);
		}
	}

	public void SetSeeEquippableOnly(bool value)
	{
		seeEquippableOnly = value;
	}

	public void ToggleSeeEquippableOnly()
	{
		SetSeeEquippableOnly(!seeEquippableOnly);
	}

	public bool IsOnDefaultSettings()
	{
		if (filteredRarities.Count == 0 && filteredTiers.Count == 0 && filteredItemTypes.Count == 0 && !seeEquippableOnly)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// ToList copies each list, so later edits to either object leave the other unchanged.
	/// </summary>
	public void CopySettingsFrom(LootFilterOptions options)
	{
		filteredRarities = options.filteredRarities.ToList();
		filteredTiers = options.filteredTiers.ToList();
		filteredItemTypes = options.filteredItemTypes.ToList();
		seeEquippableOnly = options.seeEquippableOnly;
	}

	public LootFilterOptions CreateClone()
	{
		return new LootFilterOptions(filteredRarities.ToList(), filteredTiers.ToList(), filteredItemTypes.ToList(), seeEquippableOnly);
	}

	/// <summary>
	/// Clears the lists before anything else; a null element returns false with empty lists, and
	/// the flag keeps its old value.
	/// </summary>
	public bool LoadFromXml(XElement element)
	{
		Initialize();
		if (element == null)
		{
			return false;
		}
		XmlHelper.LoadStringList(element, filteredRarities, "rarities");
		XmlHelper.LoadIntList(element, filteredTiers, "tiers");
		XmlHelper.LoadEnumList(element, filteredItemTypes, "itemtypes");
		seeEquippableOnly = XmlHelper.LoadBoolAttribute(element, "seeequippableonly", defaultvalue: false);
		return true;
	}

	/// <summary>
	/// Writes the lists and the flag under the same child names and attribute that LoadFromXml
	/// reads, inside an element named by id.
	/// </summary>
	public XElement SaveToXml(string id)
	{
		XElement xElement = new XElement(id);
		XmlHelper.AddBuiltInList(xElement, filteredRarities, "rarities");
		XmlHelper.AddBuiltInList(xElement, filteredTiers, "tiers");
		XmlHelper.AddBuiltInList(xElement, filteredItemTypes, "itemtypes");
		xElement.Add(new XAttribute("seeequippableonly", seeEquippableOnly));
		return xElement;
	}
}
