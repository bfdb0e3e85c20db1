/*
 * Shopping node asset whose GetItemsFromShop returns one item per shopItems entry on each call.
 * Equipment entries are generated through EquipMaker, and other entries become a new ItemObject
 * holding only the item ID. Unlike LocationInfo.GetShopItems, this method reads no amountInShop,
 * levelAppearsAt or rankRequired.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "LocationShoppingNodeInfo", menuName = "ScriptableObjects/LocationShoppingNodeInfo")]
public class LocationShoppingNodeInfo : LocationNodeInfo
{
	public List<ShopItem> shopItems;

	public List<ItemObject> GetItemsFromShop()
	{
		List<ItemObject> list = new List<ItemObject>();
		foreach (ShopItem shopItem in shopItems)
		{
			if (shopItem.itemInfo.itemType == ItemType.Equipment)
			{
				EquipItemInfo equipItemInfo = shopItem.itemInfo as EquipItemInfo;
				EquipItemObject newItem = Singleton<EquipMaker>.Instance.GenerateNewEquipFromSpecificEquip(equipItemInfo, canBeUniqueLegendary: false, 0f);
				list.Add(newItem);
			}
			else
			{
				ItemObject itemObject = new ItemObject();
				itemObject.itemID = shopItem.itemInfo.itemID;
				list.Add(itemObject);
			}
		}
		return list;
	}
}
