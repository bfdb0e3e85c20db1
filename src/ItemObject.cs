/*
 * Represents a saved inventory item by its ID plus lock and new flags, and looks up its name,
 * icon, type, tier, value and stackability through the ItemDatabase singleton. Most lookups try
 * the ItemInfo table first and fall back to the EquipItemInfo table when that returns null. Items
 * sort by the position of their subtype in one static order list, which the first constructor call
 * builds and every instance shares. Items are saved to and loaded from XML as an "item" element.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ItemObject : IXml, System.IComparable
{
    public ItemObject()
    {
        // Every constructor runs this, but the static list is filled only once. Later calls stop
        // at the null check.
        SetUpLists();
    }

    private void SetUpLists()
    {
        if (_subitemsortlist != null) return;
        _subitemsortlist = new List<SubItemType>();

        // whichever order these are added to the list is the same order they'll sort in, both locally and in the inventory so order matters here
        _subitemsortlist.Add(SubItemType.Sword);
        _subitemsortlist.Add(SubItemType.Knuckle);
        _subitemsortlist.Add(SubItemType.Axe);
        _subitemsortlist.Add(SubItemType.Katana);
        _subitemsortlist.Add(SubItemType.Club);
        _subitemsortlist.Add(SubItemType.Staff);
        _subitemsortlist.Add(SubItemType.Dagger);
        _subitemsortlist.Add(SubItemType.Lance);
        _subitemsortlist.Add(SubItemType.Buckler);
        _subitemsortlist.Add(SubItemType.Shield);
        _subitemsortlist.Add(SubItemType.Tome);
        _subitemsortlist.Add(SubItemType.Orb);
        _subitemsortlist.Add(SubItemType.Lantern);

        _subitemsortlist.Add(SubItemType.LightArmorHead);
        _subitemsortlist.Add(SubItemType.LightArmorBody);
        _subitemsortlist.Add(SubItemType.LightArmorHands);
        _subitemsortlist.Add(SubItemType.LightArmorFeet);
        _subitemsortlist.Add(SubItemType.MediumArmorHead);
        _subitemsortlist.Add(SubItemType.MediumArmorBody);
        _subitemsortlist.Add(SubItemType.MediumArmorHands);
        _subitemsortlist.Add(SubItemType.MediumArmorFeet);
        _subitemsortlist.Add(SubItemType.HeavyArmorHead);
        _subitemsortlist.Add(SubItemType.HeavyArmorBody);
        _subitemsortlist.Add(SubItemType.HeavyArmorHands);
        _subitemsortlist.Add(SubItemType.HeavyArmorFeet);
        _subitemsortlist.Add(SubItemType.MagicCloak);
        _subitemsortlist.Add(SubItemType.QuickCape);
        _subitemsortlist.Add(SubItemType.ProtectiveMantle);
        _subitemsortlist.Add(SubItemType.IvoryRing);
        _subitemsortlist.Add(SubItemType.GoldRing);
        _subitemsortlist.Add(SubItemType.CrystalRing);

        _subitemsortlist.Add(SubItemType.RegenerationPotion);
        _subitemsortlist.Add(SubItemType.RestorationPotion);
        _subitemsortlist.Add(SubItemType.RejuvinationPotion);
        _subitemsortlist.Add(SubItemType.RevitalizationPotion);
        _subitemsortlist.Add(SubItemType.ResurrectionPotion);
        _subitemsortlist.Add(SubItemType.ThievesTools);
        _subitemsortlist.Add(SubItemType.ThrowingKnives);
        _subitemsortlist.Add(SubItemType.Firebombs);
        _subitemsortlist.Add(SubItemType.Icebombs);

        _subitemsortlist.Add(SubItemType.Leaf);
        _subitemsortlist.Add(SubItemType.Hide);
        _subitemsortlist.Add(SubItemType.Ore);
        _subitemsortlist.Add(SubItemType.CrystalA);
        _subitemsortlist.Add(SubItemType.CrystalB);
        _subitemsortlist.Add(SubItemType.CrystalC);
        _subitemsortlist.Add(SubItemType.ChromaticDust);
        _subitemsortlist.Add(SubItemType.GoldenAcorn); 
    }

    /// <summary>
    /// The key for both database tables, saved as the "itemname" attribute.
    /// </summary>
    public string itemID;
    public bool isLocked;
    /// <summary>
    /// Held only in memory: the XML methods here neither write nor read it.
    /// </summary>
    public bool isNew;
    /// <summary>
    /// Also not part of the XML here. It is compared as an int against the save file's guild quest
    /// level.
    /// </summary>
    public QuestRank rankRequired;

    /// <summary>
    /// Static and shared, so this one list sets the sort order for all items. If a subtype is left
    /// out, CompareTo logs an error and returns 0 for it.
    /// </summary>
    private static List<SubItemType> _subitemsortlist = null;

    public string GetName()
    {
        ItemInfo itemInfo = Singleton<ItemDatabase>.Instance.GetItemInfo(itemID);

        if (itemInfo == null)
        {
            // A null from GetItemInfo means the ID is looked up in the equipment table instead.
            // The same fallback is used for the icon, type, subtype, tier and stack flag.
            return Singleton<ItemDatabase>.Instance.GetEquipItemInfo(itemID).GetName();
        }

        return itemInfo.GetName();
    }

    public ItemInfo GetItemInfo()
    {
        ItemInfo itemInfo = Singleton<ItemDatabase>.Instance.GetItemInfo(itemID);

        return itemInfo;
    }

    public EquipItemInfo GetEquipItemInfo()
    {
        EquipItemInfo equipItemInfo = Singleton<ItemDatabase>.Instance.GetEquipItemInfo(itemID);

        return equipItemInfo;
    }

    public Sprite GetIcon()
    {
        ItemInfo itemInfo = Singleton<ItemDatabase>.Instance.GetItemInfo(itemID);

        if (itemInfo == null)
        {
            return Singleton<ItemDatabase>.Instance.GetEquipItemInfo(itemID).itemIcon;
        }

        return itemInfo.itemIcon;
    }

    public string GetDescription()
    {
        ItemInfo itemInfo = Singleton<ItemDatabase>.Instance.GetItemInfo(itemID);

        return itemInfo.GetDescription();
    }

    public ItemType GetItemType()
    {
        ItemInfo itemInfo = Singleton<ItemDatabase>.Instance.GetItemInfo(itemID);

        if (itemInfo == null)
        {
            return Singleton<ItemDatabase>.Instance.GetEquipItemInfo(itemID).itemType;
        }

        return itemInfo.itemType;
    }

    public SubItemType GetSubItemType()
    {
        ItemInfo itemInfo = Singleton<ItemDatabase>.Instance.GetItemInfo(itemID);

        if (itemInfo == null)
        {
            return Singleton<ItemDatabase>.Instance.GetEquipItemInfo(itemID).subItemType;
        }

        return itemInfo.subItemType;
    }

    public virtual int GetTier()
    {
        ItemInfo itemInfo = Singleton<ItemDatabase>.Instance.GetItemInfo(itemID);

        if (itemInfo == null)
        {
            return Singleton<ItemDatabase>.Instance.GetEquipItemInfo(itemID).tier;
        }

        return itemInfo.tier;
    }
    
    public virtual int GetValue()
    {
        ItemInfo itemInfo = Singleton<ItemDatabase>.Instance.GetItemInfo(itemID);

        // Same formula as ItemInfo.GetValue: the multiplier times the tier's entry in a 0-based
        // base-value table, rounded. Tier 1 reads entry 0.
        return Mathf.RoundToInt(itemInfo.baseValueMultiplier * Singleton<ItemDatabase>.Instance.baseItemValuesPerTier[itemInfo.tier - 1]);
    }

    public bool CanStack()
    {
        ItemInfo itemInfo = Singleton<ItemDatabase>.Instance.GetItemInfo(itemID);

        if (itemInfo == null)
        {
            return Singleton<ItemDatabase>.Instance.GetEquipItemInfo(itemID).canStack;
        }

        return itemInfo.canStack;
    }

    public void ToggleLockItem()
    {
        // Flips the flag, while LockItem and UnlockItem set it outright.
        if (isLocked)
        {
            isLocked = false;
        }
        else
        {
            isLocked = true;
        }
    }

    public void LockItem()
    {
        isLocked = true;
    }

    public void UnlockItem()
    {
        isLocked = false;
    }

    public bool isItemLocked()
    {
        return isLocked;
    }

    public void NewItem(bool isnew = true)
    {
        isNew = isnew;
    }

    public bool IsNew()
    {
        return isNew;
    }

    public bool MeetsGuildRankRequirements()
    {
        // Compares the rank's underlying enum number with guildQuestLevel, so a rank of value 2
        // passes at level 2 or higher.
        return (int)rankRequired <= Singleton<SaveFile>.Instance.guildQuestLevel;
    }

    public virtual void LoadFromXml(XElement element)
    {
        // A null element leaves the object unchanged.
        if (element == null) return;

        // Missing attributes fall back to the defaults passed in: "" for the ID and false for the
        // lock.
        itemID = XmlHelper.LoadStringAttribute(element, "itemname", "");
        isLocked = XmlHelper.LoadBoolAttribute(element, "islocked", false);
    }

    public virtual XElement SaveToXml()
    {
        XElement element = new XElement("item");

        XmlHelper.AddNewAttribute(element, itemID, "itemname");
        XmlHelper.AddNewAttribute(element, isLocked, "islocked");
        // Writes the runtime class name in lower case, so a subclass instance records its own type
        // and this base class writes "itemobject". LoadFromXml here does not read it back.
        XmlHelper.AddNewAttribute(element, GetType().Name.ToLower(), "itemtype");

        return element;
    }

    public int CompareTo(object obj) // used to sort items in the inventory
    {
        // A null or non-ItemObject argument counts as equal instead of throwing.
        if (obj == null) return 0;

        ItemObject itemObject = obj as ItemObject;

        if (itemObject == null) return 0;

        SubItemType itemType1 = GetSubItemType();
        SubItemType itemType2 = itemObject.GetSubItemType();

        // IndexOf gives the position in the shared order: Sword at 0 sorts before Axe at 2, and -1
        // means the subtype is absent.
        int indexOfItemType1 = _subitemsortlist.IndexOf(itemType1);
        int indexOfItemType2 = _subitemsortlist.IndexOf(itemType2);

        if (indexOfItemType1 == -1)
        {
            Debug.LogError("Sub Item Type \"" + itemType1.ToString() + "\" is not in the sort list. Sorting may be inaccurate.");
            // An unknown subtype on either side is logged and treated as equal, so such items get
            // no defined place in the order.
            return 0;
        }

        if (indexOfItemType2 == -1)
        {
            Debug.LogError("Sub Item Type \"" + itemType2.ToString() + "\" is not in the sort list. Sorting may be inaccurate.");
            return 0;
        }

        // Items with the same subtype return 0, so their order relative to each other depends on
        // the sorting algorithm.
        return indexOfItemType1.CompareTo(indexOfItemType2);
    }
}
