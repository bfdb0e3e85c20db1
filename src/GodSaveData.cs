/*
 * Holds one god's saved progress, namely points spent per upgrade ID, level, experience and
 * plus-upgrade count, and reads and writes it as XML through XmlHelper. Spending accumulates per
 * ID, and the total sums across all IDs. The element is named dungeondata in both save and load,
 * so the two must keep the same name for saved data to load back.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

public class GodSaveData : IXml
{
    public Dictionary<string, int> upgradePointsSpent;

    public int godLevel;
    public int godExp;

    public int plusUpgrade;

    public GodSaveData()
    {
        upgradePointsSpent = new Dictionary<string, int>();
    }

    /// <summary>
    /// Adds amount to an existing ID or creates it, so spending 2 then 3 on one ID records 5.
    /// </summary>
    public void SpendUpgradePoint(string upgradeID, int amount)
    {
        if (upgradePointsSpent.ContainsKey(upgradeID))
        {
            upgradePointsSpent[upgradeID] += amount;
        }
        else
        {
            upgradePointsSpent.Add(upgradeID, amount);
        }
    }

    public void ClearUpgradePoints()
    {
        upgradePointsSpent.Clear();
    }

    public void IncreasePlusUpgrade()
    {
        plusUpgrade++;
    }

    public int GetPointsSpentInUpgrade(string upgradeID)
    {
        if (upgradePointsSpent.ContainsKey(upgradeID))
        {
            return upgradePointsSpent[upgradeID];
        }

        return 0;
    }

    /// <summary>
    /// Sums every ID's points, so {a: 2, b: 3} gives 5.
    /// </summary>
    public int GetTotalPointsSpentOnUpgrades()
    {
        int total = 0;
        foreach (var item in upgradePointsSpent)
        {
            total += item.Value;
        }

        return total;
    }

    /// <summary>
    /// A null element or one with another name returns early and leaves current values as they
    /// were; each attribute is read with 0 as the fallback argument.
    /// </summary>
    public void LoadFromXml(XElement element)
    {
        if (element == null)
            return;

        if (!XmlHelper.NameEquals(element, "dungeondata"))
        {
            Debug.Log("Element is not dungeondata.");
            return;
        }

        XmlHelper.LoadStringIntDictionary(element, upgradePointsSpent, "godupgradepointsspent");

        godLevel = XmlHelper.LoadIntAttribute(element, "godlevel", 0);
        godExp = XmlHelper.LoadIntAttribute(element, "godexp", 0);
        plusUpgrade = XmlHelper.LoadIntAttribute(element, "plusupgrade", 0);
    }

    public XElement SaveToXml()
    {
        XElement element = new XElement("dungeondata");

        XmlHelper.SaveDictionaryToXml(element, upgradePointsSpent, "godupgradepointsspent");

        XmlHelper.AddNewAttribute(element, godLevel, "godlevel");
        XmlHelper.AddNewAttribute(element, godExp, "godexp");
        XmlHelper.AddNewAttribute(element, plusUpgrade, "plusupgrade");

        return element;
    }
}
