/*
 * Cost of one location level: two optional materials with amounts, currency, and description
 * lines.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LocationUpgradeCost
{
	public ItemInfo material1;

	public ItemInfo material2;

	public int material1Cost;

	public int material2Cost;

	public int currencyCost;

	public List<string> upgradeDescriptions;
}
