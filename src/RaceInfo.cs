/*
 * Defines a race as a Unity asset: portrait data, life and barrier per level, innate blocks,
 * starting skill levels with bonus exp rates, and starting abilities, perks, equipment and items.
 * Skill lookups scan skillIncreases by exact skill ID, return the first match and fall back to 0.
 * Names and descriptions use localization keys built from raceID, and GetRandomName localizes one
 * of 50 numbered name keys for the race IDs it knows.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "RaceInfo", menuName = "ScriptableObjects/RaceInfo")]
public class RaceInfo : ScriptableObject
{
	public string raceID;
	public Sprite raceIcon;

	public List<RaceFaceInfo> faceIcons;

	public int maximumLifePerLevel;
	public int maximumBarrierPerLevel;

    public bool innatePhysicalBlock;
    public bool innateMagicalBlock;

	public bool moveFacePortaitUp;

	[Space]
    public List<SkillIncrease> skillIncreases;

	public List<StartingAbility> startingAbilities;
    public List<PerkInfo> startingPerks;
    public List<StartingEquip> startingEquipment;
	public List<StartingItem> startingItems;

    public bool disallowRandomization;

    /// <summary>
    /// Logs the summed increases of ordinary skills against five times the increase of the
    /// overall-level skill. For example, entries of 3 and 2 plus an overall-level entry of 4 log
    /// "points total: 5 / 20"; with several overall-level entries, only the last one counts.
    /// </summary>
    void CheckTotalPointsButton()
	{
		int pointsSum = 0;
		int maximumLevelsInAllSkills = 0;

		foreach (SkillIncrease skillIncrease in skillIncreases)
		{
			if (skillIncrease.skillThatIncreases.overallLevelSkill == false)
			{
				pointsSum += skillIncrease.increaseAmount;
			}
			else
			{
				maximumLevelsInAllSkills = skillIncrease.increaseAmount * 5;
			}
		}

		Debug.Log(string.Format("points total: {0} / {1}", pointsSum, maximumLevelsInAllSkills));
	}

    /// <summary>
    /// Holds the lower-cased raceID after the first GetID call. Later changes to raceID are not
    /// picked up, and an empty result is recomputed on each call.
    /// </summary>
    string _loweredid;

	public string GetID()
	{
		if (string.IsNullOrEmpty(_loweredid))
		{
			_loweredid = raceID.ToLower();
		}

		return _loweredid;
	}

	public string GetName()
	{
		// The key uses raceID as written, not lower-cased; for example, raceID "Purrkin" gives the
		// key "RaceNamePurrkin".
		return Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("RaceName" + raceID);
	}

	public string GetDescription()
	{
		return Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("RaceDesc" + raceID);
	}

	public float GetExpRateBonus(string skillID)
	{
		foreach (SkillIncrease skillIncrease in skillIncreases)
		{
			// The match is exact and case-sensitive, and the first matching entry wins.
			if (skillIncrease.skillThatIncreases.skillID == skillID)
			{
				return skillIncrease.bonusExpRate;
			}
		}

		return 0;
	}

	public int GetStartingSkillLevelOfSkill(string skillID)
	{
		foreach (SkillIncrease skillIncrease in skillIncreases)
		{
			if (skillIncrease.skillThatIncreases.skillID == skillID)
			{
				return skillIncrease.increaseAmount;
			}
		}

		return 0;
	}

    public string GetRandomName()
    {
		// Integer Random.Range excludes its upper bound, so 1 to givingLimit + 1 picks from 1 to
		// 50; for example, it can produce the key RandomPurrkinName37.
		int givingLimit = 50;

        // GetID is lower-cased, so a raceID such as "Purrkin" matches here; race IDs not listed
        // below get an empty string.
        if (GetID() == "purrkin")
        {
            return Assets.SimpleLocalization.Scripts.LocalizationManager.Localize(string.Format("RandomPurrkinName{0}", UnityEngine.Random.Range(1, givingLimit + 1)));
        }
        if (GetID() == "shellkin")
        {
            return Assets.SimpleLocalization.Scripts.LocalizationManager.Localize(string.Format("RandomShellkinName{0}", UnityEngine.Random.Range(1, givingLimit + 1)));
        }
        if (GetID() == "waykin")
        {
            return Assets.SimpleLocalization.Scripts.LocalizationManager.Localize(string.Format("RandomWaykinName{0}", UnityEngine.Random.Range(1, givingLimit + 1)));
        }
        if (GetID() == "woolkin")
        {
            return Assets.SimpleLocalization.Scripts.LocalizationManager.Localize(string.Format("RandomWoolkinName{0}", UnityEngine.Random.Range(1, givingLimit + 1)));
        }
		if (GetID() == "kitkin")
        {
            return Assets.SimpleLocalization.Scripts.LocalizationManager.Localize(string.Format("RandomKitkinName{0}", UnityEngine.Random.Range(1, givingLimit + 1)));
        }
        if (GetID() == "impkin")
        {
            return Assets.SimpleLocalization.Scripts.LocalizationManager.Localize(string.Format("RandomImpkinName{0}", UnityEngine.Random.Range(1, givingLimit + 1)));
        }
        if (GetID() == "squeakin")
        {
            return Assets.SimpleLocalization.Scripts.LocalizationManager.Localize(string.Format("RandomSqueakinName{0}", UnityEngine.Random.Range(1, givingLimit + 1)));
        }
        if (GetID() == "faekin")
        {
            return Assets.SimpleLocalization.Scripts.LocalizationManager.Localize(string.Format("RandomFaekinName{0}", UnityEngine.Random.Range(1, givingLimit + 1)));
        }
        if (GetID() == "drakin")
        {
            return Assets.SimpleLocalization.Scripts.LocalizationManager.Localize(string.Format("RandomDrakinName{0}", UnityEngine.Random.Range(1, givingLimit + 1)));
        }

        return "";
    }
}

[System.Serializable]
public class SkillIncrease
{
	/// <summary>
	/// For each entry, increaseAmount is the starting level that GetStartingSkillLevelOfSkill
	/// returns, and bonusExpRate is what GetExpRateBonus returns.
	/// </summary>
	public SkillInfo skillThatIncreases;
	public int increaseAmount;
	public float bonusExpRate;
}
