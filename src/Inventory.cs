using System.Collections.Generic;
using System.Xml.Linq;

/// <summary>
/// A holder of items, materials and currency: the player's, a dungeon run's, a shop's or a loot
/// list. itemInventory keeps one ItemObject per unit, so a stack of 5 potions is five entries;
/// menus group stackable entries for display. Materials are moved out of itemInventory into
/// materialsInventory (ID to amount) by ConvertMaterialsInInventory.
/// </summary>
public class Inventory : IXml
{
    public List<ItemObject> itemInventory;
    public Dictionary<string, int> materialsInventory;

    private int currencyAmount;
    private int maxInventorySize;

    /// <summary>
    /// Units a stackable item puts in one inventory slot, as the inventory menu stacks them.
    /// </summary>
    private const int MaxStackSize = 999;

    public Inventory()
    {
        itemInventory = new List<ItemObject>();
        materialsInventory = new Dictionary<string, int>();
    }

    /// <summary>
    /// The item itself goes in first; each further unit is a copy of it, so every unit keeps its
    /// own lock and new flags.
    /// </summary>
    public void AddItem(ItemObject item, int amount)
    {
        if (item == null)
        {
            return;
        }

        for (int i = 0; i < amount; i++)
        {
            itemInventory.Add(i == 0 ? item : CopyItem(item));
        }
    }

    private ItemObject CopyItem(ItemObject item)
    {
        ItemObject copy = item is EquipItemObject ? new EquipItemObject() : new ItemObject();
        copy.LoadFromXml(item.SaveToXml());
        copy.isNew = item.isNew;
        copy.rankRequired = item.rankRequired;
        return copy;
    }

    public void RemoveItem(int itemIndex)
    {
        itemInventory.RemoveAt(itemIndex);
    }

    public void RemoveItem(ItemObject item)
    {
        itemInventory.Remove(item);
    }

    /// <summary>
    /// Removes up to amount units of that ID from itemInventory, the first ones first.
    /// </summary>
    public void RemoveMaterials(string itemID, int amount)
    {
        for (int i = 0; i < itemInventory.Count && amount > 0;)
        {
            if (itemInventory[i].itemID == itemID)
            {
                itemInventory.RemoveAt(i);
                amount--;
            }
            else
            {
                i++;
            }
        }
    }

    public int GetIndexOf(ItemObject item)
    {
        return itemInventory.IndexOf(item);
    }

    /// <summary>
    /// One more unit of that material.
    /// </summary>
    public void AddToMaterialInventory(string itemID)
    {
        if (materialsInventory.ContainsKey(itemID))
        {
            materialsInventory[itemID]++;
        }
        else
        {
            materialsInventory.Add(itemID, 1);
        }
    }

    /// <summary>
    /// A material whose amount reaches 0 leaves the dictionary, so materialsInventory.Count is the
    /// number of materials owned.
    /// </summary>
    public void RemoveFromMaterialsInventory(string itemID, int amount)
    {
        if (!materialsInventory.ContainsKey(itemID))
        {
            return;
        }

        materialsInventory[itemID] -= amount;
        if (materialsInventory[itemID] <= 0)
        {
            materialsInventory.Remove(itemID);
        }
    }

    public int GetTotalAmountOfMaterial(string itemID)
    {
        if (materialsInventory.ContainsKey(itemID))
        {
            return materialsInventory[itemID];
        }
        return 0;
    }

    /// <summary>
    /// Moves every material unit in itemInventory into materialsInventory.
    /// </summary>
    public void ConvertMaterialsInInventory()
    {
        for (int i = 0; i < itemInventory.Count;)
        {
            if (itemInventory[i].GetItemType() == ItemType.Material)
            {
                AddToMaterialInventory(itemInventory[i].itemID);
                itemInventory.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

    public int GetTotalAmountOfItems()
    {
        return itemInventory.Count;
    }

    /// <summary>
    /// Each unstackable item takes a slot; units of a stackable item share slots of up to 999,
    /// so 1000 potions of one kind take 2.
    /// </summary>
    public int GetInventorySlotsTaken()
    {
        int slots = 0;
        Dictionary<string, int> stackUnits = new Dictionary<string, int>();

        foreach (ItemObject item in itemInventory)
        {
            if (item.CanStack())
            {
                if (stackUnits.ContainsKey(item.itemID))
                {
                    stackUnits[item.itemID]++;
                }
                else
                {
                    stackUnits.Add(item.itemID, 1);
                }
            }
            else
            {
                slots++;
            }
        }

        foreach (int units in stackUnits.Values)
        {
            slots += (units + MaxStackSize - 1) / MaxStackSize;
        }

        return slots;
    }

    public int GetMaxInventorySize()
    {
        return maxInventorySize;
    }

    public void SetMaxInventorySize(int size)
    {
        maxInventorySize = size;
    }

    /// <summary>
    /// True while a free slot is left.
    /// </summary>
    public bool CheckIfCanAddToInventory()
    {
        return GetInventorySlotsTaken() < maxInventorySize;
    }

    /// <summary>
    /// Orders items by their sub item type, as ItemObject.CompareTo ranks them.
    /// </summary>
    public void SortInventory()
    {
        itemInventory.Sort();
    }

    public void SetAllItemsAsOld()
    {
        foreach (ItemObject item in itemInventory)
        {
            item.NewItem(false);
        }
    }

    public int GetCurrencyAmount()
    {
        return currencyAmount;
    }

    /// <summary>
    /// A negative amount spends.
    /// </summary>
    public void ChangeCurrencyAmount(int amount)
    {
        currencyAmount += amount;
    }

    public bool HasEnoughCurrency(int amount)
    {
        return currencyAmount >= amount;
    }

    public void ClearCurrency()
    {
        currencyAmount = 0;
    }

    /// <summary>
    /// Empties items, materials and currency.
    /// </summary>
    public void ResetInventory()
    {
        itemInventory.Clear();
        materialsInventory.Clear();
        ClearCurrency();
    }

    public XElement SaveToXml()
    {
        XElement element = new XElement("inventory");
        element.AddNewAttribute(currencyAmount, "currency");

        XElement items = new XElement("items");
        element.Add(items);
        foreach (ItemObject item in itemInventory)
        {
            items.Add(item.SaveToXml());
        }

        element.SaveDictionaryToXml(materialsInventory, "materials");

        return element;
    }

    /// <summary>
    /// Items come back as the class named by their itemtype attribute. A null element leaves the
    /// inventory empty.
    /// </summary>
    public void LoadFromXml(XElement element)
    {
        ResetInventory();
        if (element == null)
        {
            return;
        }

        currencyAmount = element.LoadIntAttribute("currency", 0);

        XElement items = element.Element("items");
        if (items != null)
        {
            foreach (XElement itemElement in items.Elements())
            {
                ItemObject item = itemElement.LoadStringAttribute("itemtype", "") == "equipitemobject" ? new EquipItemObject() : new ItemObject();
                item.LoadFromXml(itemElement);
                itemInventory.Add(item);
            }
        }

        element.LoadStringIntDictionary(materialsInventory, "materials");
    }
}
