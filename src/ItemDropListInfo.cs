/*
 * Holds a dungeon's droppable items and unique legendary equipment, with helpers to filter
 * materials and pick a random legendary.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "ItemDropListInfo", menuName = "ScriptableObjects/ItemDropListInfo")]
public class ItemDropListInfo : ScriptableObject
{
    public List<DroppableItem> droppableItems;

    public List<EquipItemInfo> uniqueLegendaryItems;

    /// <summary>
    /// Keeps list order and duplicates, returning only entries whose item type is Material.
    /// </summary>
    public List<ItemInfo> GetMaterialItemsInlist()
    {
        List<ItemInfo> newItemList = new List<ItemInfo>();

        for (int i = 0; i < droppableItems.Count; i++)
        {
            if (droppableItems[i].itemInfo.itemType == ItemType.Material)
            {
                newItemList.Add(droppableItems[i].itemInfo);
            }
        }

        return newItemList;
    }

    public bool CanDropUniqueLegendaries()
    {
        return uniqueLegendaryItems.Count > 0;
    }

    /// <summary>
    /// Uniform pick; check CanDropUniqueLegendaries first, since an empty list cannot be indexed.
    /// </summary>
    public EquipItemInfo GetRandomLegendaryInList()
    {
        return uniqueLegendaryItems[Random.Range(0, uniqueLegendaryItems.Count)];
    }
}
