/*
 * Holds one dungeon's saved progress: upgrade points spent per upgrade ID, mastery level and exp,
 * the speed setting and a cleared flag. It round-trips through a "dungeondata" XML element, and
 * SaveToXml writes the same attribute names that LoadFromXml reads.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

public class DungeonSaveData : IXml
{
    public Dictionary<string, int> upgradePointsSpent;//Key, upgradeID : Value, number of upgrade points spent

    public int dungeonLevel;

    public int dungeonExp;

    /// <summary>
    /// Becomes true only through ClearDungeon or through loading a saved true value.
    /// </summary>
    private bool hasBeenCleared;

    //0 = Super slow, 1 = normal, 2 = fast
    public int dungeonSpeed = 1;

    public DungeonSaveData()
    {
        upgradePointsSpent = new Dictionary<string, int>();
        dungeonSpeed = 1;
    }

    /// <summary>
    /// Adds to any existing total for the upgrade. Example: spending 2 and then 3 on the same
    /// upgrade stores 5.
    /// </summary>
    public void SpendUpgradePoint(string upgradeID, int amount)
    {
        if (upgradePointsSpent.ContainsKey(upgradeID))
        {
            upgradePointsSpent[upgradeID]+=amount;
        }
        else
        {
            upgradePointsSpent.Add(upgradeID, amount);
        }
    }

    /// <summary>
    /// Removes every entry, so GetTotalPointsSpentOnUpgrades returns 0 and GetPointsSpentInUpgrade
    /// returns 0 for any ID.
    /// </summary>
    public void ClearUpgradePoints()
    {
        upgradePointsSpent.Clear();
    }

    public void ClearDungeon()
    {
        hasBeenCleared = true;
    }

    /// <summary>
    /// An upgrade with no points spent returns 0 instead of throwing.
    /// </summary>
    public int GetPointsSpentInUpgrade(string upgradeID)
    {
        if (upgradePointsSpent.ContainsKey(upgradeID))
        {
            return upgradePointsSpent[upgradeID];
        }
        return 0;
    }

    public int GetTotalPointsSpentOnUpgrades()
    {
        int total = 0;

        foreach (var upgradePoints in upgradePointsSpent)
        {
            total += upgradePoints.Value;
        }

        return total;
    }

    public bool HasDungeonBeenCleared()
    {
        return hasBeenCleared;
    }

    //Xml Related
    public void LoadFromXml(XElement element)
    {
        // A null or wrongly named element leaves every field as it was. A wrong name is also
        // logged.
        if (element == null)
        {
            return;
        }

        if (!XmlHelper.NameEquals(element, "dungeondata"))
        {
            Debug.Log("Element is not dungeondata.");
            return;
        }

        XmlHelper.LoadStringIntDictionary(element, upgradePointsSpent, "upgradepointsspent");
        // Each missing attribute falls back to the default passed here.
        dungeonLevel = XmlHelper.LoadIntAttribute(element, "dungeonlevel", 0);
        dungeonExp = XmlHelper.LoadIntAttribute(element, "dungeonexp", 0);
        dungeonSpeed = XmlHelper.LoadIntAttribute(element, "dungeonspeed", 0);
        hasBeenCleared = XmlHelper.LoadBoolAttribute(element, "hasbeencleared", false);
    }

    public XElement SaveToXml()
    {
        XElement element = new XElement("dungeondata");

        XmlHelper.SaveDictionaryToXml(element, upgradePointsSpent, "upgradepointsspent");
        XmlHelper.AddNewAttribute(element, dungeonLevel, "dungeonlevel");
        XmlHelper.AddNewAttribute(element, dungeonExp, "dungeonexp");
        XmlHelper.AddNewAttribute(element, dungeonSpeed, "dungeonspeed");
        XmlHelper.AddNewAttribute(element, hasBeenCleared, "hasbeencleared");

        return element;
    }
}
