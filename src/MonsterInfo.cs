/*
 * Holds the data for one monster race as a ScriptableObject asset built on RaceInfo: stat scale
 * multipliers, a defeat bonus, sizes, icons and bestiary facts. The getters turn those facts into
 * localized display strings. Each falls back to the shared "BeastiaryMenuInfoTypeUnknown" text
 * when a value is marked Unknown or is not positive. GetMonsterSprite picks an icon based on the
 * current dungeon.
 */
using System;
using Assets.SimpleLocalization.Scripts;
using UnityEngine;

/// <summary>
/// Adds an entry to Unity's asset creation menu, so instances can be made in the editor.
/// </summary>
[CreateAssetMenu(fileName = "MonsterInfo", menuName = "ScriptableObjects/MonsterInfo")]
public class MonsterInfo : RaceInfo 
{
	[HideInInspector] public string StatScalingGroupTitle = "Stat Scaling";
	/// <summary>
	/// The scale multipliers default to 1, except the life steal, barrier steal, thorns and reflect
	/// scales, which default to 0.
	/// </summary>
	public float maximumLifeScale = 1f;
	public float maximumBarrierScale = 1f;
	public float meleeAttackScale = 1f;
	public float meleeAccuracyScale = 1f;
	public float meleeSpeedBonusScale = 1f;
	public float meleeCritChanceScale = 1f;
	public float magicPowerScale = 1f;
	public float magicAccuracyScale = 1f;
	public float magicSpeedBonusScale = 1f;
	public float magicCritChanceScale = 1f;
	public float agilityScale = 1f;
	public float physicalDefenseScale = 1f;
	public float magicalDefenseScale = 1f;
	public float lifeStealScale = 0f;
	public float barrierStealScale = 0f;
	public float thornsScale = 0f;
	public float reflectScale = 0f;
	public float ailmentResistanceScale = 1f;
	public float controlResistanceScale = 1f;
	public StatInfo statDefeatBonus;
	public float statPerDefeatBonus = 0;

	public string deathcryid;

	public float monsterSpriteSize = 1;
	public float monsterRelativeSize = 1;

	public Sprite beastiaryIcon;

	public Sprite monsterIconAlt;
	public Sprite monsterIconAbyss;

	/// <summary>
	/// Members without a value count up from 0, so Mammal through Plant are 0 to 7, while Machine,
	/// Spirit, Undead and Unknown keep their set values. The other enums below follow the same
	/// rule.
	/// </summary>
	public enum MonsterType
	{
		Mammal,
		Bird,
		Reptile,
		Amphibian,
		Insect,
		Fish,
		Invertebrate,
		Plant,
		Machine = 100,
		Spirit = 101,
		Undead = 102,
		Unknown = 1000
	}

	public enum MonsterDiet
	{
		Carnivore,
		Herbivore,
		Omnivore,
		Energy,
		None = 100,
		Unknown = 1000
	}

	public enum MonsterFavoredClimate
	{
		Cold,
		Warm,
		Hot,
		Unknown = 1000
	}

	public enum MonsterPopulationTrend
	{
		Stable,
		Increasing,
		Decreasing,
		Unknown = 1000
	}

	public enum MonsterPopulationStatus
	{
		Plenty,
		Normal,
		Endangered,
		Unknown = 1000
	}



	public MonsterType monsterType;
	public MonsterDiet monsterDiet;
	public MonsterFavoredClimate monsterFavoredClimate;
	/// <summary>
	/// Each range keeps its lower bound in x and its upper bound in y. An x of 0 or less marks the
	/// range unknown.
	/// </summary>
	public Vector2 monsterWeight;
	public Vector2 monsterHeight;
	public Vector2 monsterLifeSpan;
	public int monsterEstimatedPopulation;
	public MonsterPopulationTrend monsterPopulationTrend;
	public MonsterPopulationStatus monsterPopulationStatus;

	public Sprite GetMonsterSprite(bool getAlt)
	{
		// The abyss icon is used only inside a dungeon that is both a boss dungeon and an endless
		// dungeon, and only if one is set. Otherwise the alternate icon is used if requested and
		// set, else the race icon.
		if (DungeonManager.Instance.IsInADungeon() && DungeonManager.Instance.GetCurrentDungeon().bossDungeon && DungeonManager.Instance.GetCurrentDungeon().endlessDungeon && monsterIconAbyss != null) return monsterIconAbyss;
		else if (getAlt && monsterIconAlt != null) return monsterIconAlt;
		else return raceIcon;
	}

	public string GetMonsterType()
	{
		// Keys are built from the enum name, so MonsterType.Bird looks up
		// "BeastiaryMenuInfoTypeBird".
		if(monsterType == MonsterType.Unknown) return LocalizationManager.Localize("BeastiaryMenuInfoTypeUnknown");
		else return (LocalizationManager.Localize("BeastiaryMenuInfoType" + monsterType.ToString()));
	}

	public string GetMonsterDiet()
	{
		if (monsterDiet == MonsterDiet.Unknown) return LocalizationManager.Localize("BeastiaryMenuInfoTypeUnknown");
		else return (LocalizationManager.Localize("BeastiaryMenuInfoDiet" + monsterDiet.ToString()));
	}

	public string GetMonsterFavoredClimate()
	{
		if (monsterFavoredClimate == MonsterFavoredClimate.Unknown) return LocalizationManager.Localize("BeastiaryMenuInfoTypeUnknown");
		else return (LocalizationManager.Localize("BeastiaryMenuInfoFavoredClimate" + monsterFavoredClimate.ToString()));
	}

	public string GetMonsterWeight()
	{
		if (monsterWeight.x <= 0) return (LocalizationManager.Localize("BeastiaryMenuInfoTypeUnknown"));
		string returntext = LocalizationManager.Localize("BeastiaryMenuInfoWeight");
		// The range template gets x and y rounded to whole numbers, so (3, 5) fills {x1}=3 and
		// {x2}=5. When both bounds are equal, as in (4, 4), the single-value template replaces it
		// with {x1}=4.
		returntext = returntext.Replace("{x1}", monsterWeight.x.ToString("0"));
		returntext = returntext.Replace("{x2}", monsterWeight.y.ToString("0"));
		if (monsterWeight.x == monsterWeight.y)
		{
			returntext = LocalizationManager.Localize("BeastiaryMenuInfoWeightSingle");
			returntext = returntext.Replace("{x1}", monsterWeight.x.ToString("0"));
		}
		return returntext;
	}

	public string GetMonsterHeight()
	{
		// Same range and single-value handling as GetMonsterWeight, with the height templates.
		if (monsterHeight.x <= 0) return (LocalizationManager.Localize("BeastiaryMenuInfoTypeUnknown")); 
		string returntext = LocalizationManager.Localize("BeastiaryMenuInfoHeight");
		returntext = returntext.Replace("{x1}", monsterHeight.x.ToString("0"));
		returntext = returntext.Replace("{x2}", monsterHeight.y.ToString("0"));
		if (monsterHeight.x == monsterHeight.y) 
		{
			returntext = LocalizationManager.Localize("BeastiaryMenuInfoHeightSingle");
			returntext = returntext.Replace("{x1}", monsterHeight.x.ToString("0"));
		}
		return returntext;
	}

	public string GetMonsterLifeSpan()
	{
		// Same range and single-value handling, with the lifespan templates.
		if (monsterLifeSpan.x <= 0) return (LocalizationManager.Localize("BeastiaryMenuInfoTypeUnknown"));
		string returntext = LocalizationManager.Localize("BeastiaryMenuInfoLifespan");
		returntext = returntext.Replace("{x1}", monsterLifeSpan.x.ToString("0"));
		returntext = returntext.Replace("{x2}", monsterLifeSpan.y.ToString("0"));
		if (monsterLifeSpan.x == monsterLifeSpan.y)
		{
			returntext = LocalizationManager.Localize("BeastiaryMenuInfoLifespanSingle");
			returntext = returntext.Replace("{x1}", monsterLifeSpan.x.ToString("0"));
		}
		return returntext;
	}

	public string GetMonsterPopulation()
	{
		if (monsterEstimatedPopulation <= 0) return (LocalizationManager.Localize("BeastiaryMenuInfoTypeUnknown"));
        // Reached only with a positive estimate. For this race it then shows how many of the
        // "Hedgehog" race the guild has defeated instead of the estimate. N0 adds group
        // separators, so 12345 becomes 12,345 under an English culture.
        if (raceID == "GhostHedgehog") return Singleton<GuildManager>.Instance.GetAmountOfMonsterDefeated("Hedgehog").ToString("N0");
		else return monsterEstimatedPopulation.ToString("N0");
	}

	public string GetMonsterPopulationTrend()
	{
		// Trend and status use the same enum-name key pattern as GetMonsterType.
		if (monsterPopulationTrend == MonsterPopulationTrend.Unknown) return LocalizationManager.Localize("BeastiaryMenuInfoTypeUnknown");
		else return (LocalizationManager.Localize("BeastiaryMenuInfoPopulationTrend" + monsterPopulationTrend.ToString()));
	}

	public string GetMonsterPopulationStatus()
	{
		if (monsterPopulationStatus == MonsterPopulationStatus.Unknown) return LocalizationManager.Localize("BeastiaryMenuInfoTypeUnknown");
		else return (LocalizationManager.Localize("BeastiaryMenuInfoPopulationStatus" + monsterPopulationStatus.ToString()));
	}

}
