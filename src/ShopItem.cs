/*
 * Serializable shop entry; by default one copy, available from shop level 1.
 */
using System;

[Serializable]
public class ShopItem
{
	public ItemInfo itemInfo;

	public QuestRank rankRequired;

	public int amountInShop = 1;

	public int levelAppearsAt = 1;
}
