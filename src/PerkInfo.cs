/*
 * Describes a perk: localized name and description, owning skill, stacking and racial flags, and
 * the stats it raises. Its required skill level follows from its position in its skill's perk
 * list.
 */
using Assets.SimpleLocalization.Scripts;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "PerkInfo", menuName = "ScriptableObjects/PerkInfo")]
public class PerkInfo : ScriptableObject
{
    public string perkName;
    public string perkID;
    public Sprite perkIcon;
    public string perkDescription;
    public string perkDescriptionNumber1;
    public string perkDescriptionNumber2;
    public SkillInfo belongsToSkill;
    public bool effectStacks = false;
    public bool racialPerk = false;

    public List<StatInfo> statsToUpgrade;
    public float statUpgradeAmount;
    public bool perCharacterLevel;
    public SubItemType perSubType;
    public ArmorType perArmorType;

    public string GetName()
    {
        return LocalizationManager.Localize(perkName);
    }

    public string GetDescription()
    {
        return LocalizationManager.Localize(perkDescription).Replace("{x1}", perkDescriptionNumber1).Replace("{x2}", perkDescriptionNumber2);
    }

    /// <summary>
    /// Finds this perk's index in its skill's list, looked up by skillID in the skill database;
    /// racial perks, perks without a skill and perks not found all give 0.
    /// </summary>
    public int GetOrderOfPerk()
    {
        if (racialPerk)
            return 0;

        if (belongsToSkill == null)
            return 0;

        SkillInfo curSkill = Singleton<SkillDatabase>.Instance.skillDatabaseDictionary[belongsToSkill.skillID];

        for (int i = 0; i < curSkill.perksInSkill.Count; i++)
        {
            if (curSkill.perksInSkill[i].perkID == perkID)
                return i;
        }

        return 0;
    }

    public int GetSkillLevelRequirement()
    {
        if (racialPerk)
            return 0;


        // Each position adds 20 levels: index 0 needs 20, index 2 needs 60.
        return Mathf.RoundToInt((GetOrderOfPerk()+ 1) * 20);
    }
}
