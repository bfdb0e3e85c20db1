using System.Collections.Generic;

/// <summary>
/// Every skill and every perk (skill perks and racial perks), looked up by ID once
/// InitializeSkills has built the dictionaries.
/// </summary>
public class SkillDatabase : Singleton<SkillDatabase>
{
    public List<SkillInfo> skillDatabaseList;
    public List<PerkInfo> perkDatabaseList;

    public Dictionary<string, SkillInfo> skillDatabaseDictionary;
    Dictionary<string, PerkInfo> perkDatabaseDictionary;

    bool hasInitializedBefore;

    public void InitializeSkills()
    {
        if (hasInitializedBefore)
        {
            return;
        }

        skillDatabaseDictionary = new Dictionary<string, SkillInfo>();

        foreach (SkillInfo s in skillDatabaseList)
        {
            skillDatabaseDictionary.Add(s.skillID, s);
        }

        perkDatabaseDictionary = new Dictionary<string, PerkInfo>();

        foreach (PerkInfo p in perkDatabaseList)
        {
            perkDatabaseDictionary.Add(p.perkID, p);
        }

        hasInitializedBefore = true;
    }

    /// <summary>
    /// Null when no skill has that ID.
    /// </summary>
    public SkillInfo GetSkill(string skillID)
    {
        if (skillDatabaseDictionary.ContainsKey(skillID))
        {
            return skillDatabaseDictionary[skillID];
        }
        return null;
    }

    /// <summary>
    /// Null when no perk has that ID.
    /// </summary>
    public PerkInfo GetPerk(string perkID)
    {
        if (perkDatabaseDictionary.ContainsKey(perkID))
        {
            return perkDatabaseDictionary[perkID];
        }
        return null;
    }
}
