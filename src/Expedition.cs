/*
 * Holds one running expedition as save data: party character IDs, target dungeon, total and
 * remaining time, a finished flag and its own loot filter. Progress counts timeLeft down and marks
 * the expedition finished once it reaches zero. LoadFromXml and SaveToXml round-trip these fields
 * under an "expedition" element.
 */
using System.Collections.Generic;
using System.Xml.Linq;

public class Expedition : IXml
{
    public List<int> partyCharacterIDs;
    public string dungeonID;
    public int fullTime;
    public int timeLeft;
    public bool finished;
    public LootFilterOptions filter;

    public Expedition()
    {
        partyCharacterIDs = new List<int>();
        filter = new LootFilterOptions();
        Setup();
    }

    /// <summary>
    /// Resets the party to three slots holding 0. IsCharacterOnThisExpedition(0) therefore matches
    /// these placeholder entries.
    /// </summary>
    public void Setup ()
    {
        partyCharacterIDs.Clear();
        partyCharacterIDs.Add(0);
        partyCharacterIDs.Add(0);
        partyCharacterIDs.Add(0);
    }

    public void Progress (int timePassed = 1)
    {
        // Returning early here keeps the sound and overview refresh from firing again after
        // completion.
        if (finished)
        {
            return;
        }

        timeLeft -= timePassed;

        // Overshoot is clamped to 0. For example, timeLeft 50 with timePassed 100 gives -50, which
        // becomes 0 and finished.
        if (timeLeft <= 0)
        {
            finished = true;
            timeLeft = 0;
            Singleton<AudioManager>.Instance.PlaySound("wonbattle");
            Singleton<MenuManager>.Instance.overviewPanel.UpdatePanel();
        }
    }

    public bool IsCharacterOnThisExpedition (int idNumber)
    {
        foreach (int character in partyCharacterIDs)
        {
            if (character == idNumber)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// For example, fullTime 3600 with timeLeft 600 gives 3000 elapsed.
    /// </summary>
    public int GetTimeElapsed ()
    {
        int spentTime = fullTime - timeLeft;

        return spentTime;
    }

    public void LoadFromXml(XElement element)
    {
        if (element == null) { return; }
        if (!XmlHelper.NameEquals(element, "expedition")) { throw new System.Exception("Element in not expedition data."); }

        XmlHelper.LoadIntList(element, partyCharacterIDs, "partyCharacterIDs");
        dungeonID = XmlHelper.LoadStringAttribute(element, "dungeonID", "");
        fullTime = XmlHelper.LoadIntAttribute(element, "fullTime", 0);
        timeLeft = XmlHelper.LoadIntAttribute(element, "timeLeft", 0);
        finished = XmlHelper.LoadBoolAttribute(element, "finished", false);

        // When the filter element cannot be loaded, the filter copies the save file's global loot
        // filter and then turns the common rarity filter on.
        if (!filter.LoadFromXml(element.Element("filter")))
        {
            filter.CopySettingsFrom(Singleton<SaveFile>.Instance.lootFilterOptions);
            filter.SetRarityFilter ("common", true);
        }
    }

    public XElement SaveToXml ()
    {
        XElement element = new XElement("expedition");

        XmlHelper.AddBuiltInList (element, partyCharacterIDs, "partyCharacterIDs");
        XmlHelper.AddNewAttribute (element, dungeonID, "dungeonID");
        XmlHelper.AddNewAttribute(element, fullTime, "fullTime");
        XmlHelper.AddNewAttribute(element, timeLeft, "timeLeft");
        XmlHelper.AddNewAttribute(element, finished, "finished");
        element.Add(filter.SaveToXml("filter"));

        return element;
    }
}
