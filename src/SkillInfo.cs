/*
 * Describes a skill: localized texts, level cap, per-level stat gains, experience per level, perks
 * and related training skills.
 */
using Assets.SimpleLocalization.Scripts;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "SkillInfo", menuName = "ScriptableObjects/SkillInfo")]
public class SkillInfo : ScriptableObject
{
    public string skillName;
    public string skillID;
    public Sprite skillIcon;
    public string skillDescription;
    public string howToIncreaseDescription;
    public int maxLevel = 100;

    [Space(20)]
    public List<StatIncrease> statIncreases = null;
    public int expPerLevel = 40;
    public List<PerkInfo> perksInSkill;

    [Space(20)]
    public bool overallLevelSkill = false;
    public bool humanoidOnly = false;
    public bool generatesOnEnemies = false;

    public List<SkillInfo> relatedTrainingSkills;

    public string GetName()
    {
        return LocalizationManager.Localize(skillName);
    }

    public string GetDescription()
    {
        return LocalizationManager.Localize(skillDescription);
    }

    public string GetIncreaseDescription()
    {
        return LocalizationManager.Localize(howToIncreaseDescription);
    }

    /// <summary>
    /// Overall-level skills need 10; others need expPerLevel × 1.2 per level below 100 and × 2 from
    /// 100 up, so with 40 per level, level 50 needs 2,400 and level 100 needs 8,000.
    /// </summary>
    public int GetExpNeeded(int levelsInSkill)
    {
        if (overallLevelSkill)
        {
            return 10;
        }

        return ((levelsInSkill >= 100 ? expPerLevel * 2 : expPerLevel * 1.2f) * levelsInSkill).ToRoundedCappedInt();
    }

    public bool IsARelatedTrainingSkill(SkillInfo skillToCheck)
    {
        // An empty list returns false before any membership check.
        if (relatedTrainingSkills.Count <= 0)
        {
            return false;
        }

        if (relatedTrainingSkills.Contains(skillToCheck))
        {
            return true;
        }
        return false;
    }

}

[System.Serializable]
public class StatIncrease
{
    public StatInfo statThatIncreases;
    public float increaseAmountPerLevel;
}
