/*
 * Asset data for one stat: localization keys for its name and description, how its number is
 * displayed, its base, bounds and amount per EP, and the settings used when it is generated on
 * equips (allowed types, a rarity number, amounts per tier, a value and a status effect). GetName
 * and GetDescription localize the keys, and CanGenerateOnEquipType checks the allowed types.
 */
using Assets.SimpleLocalization.Scripts;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "StatInfo", menuName = "ScriptableObjects/StatInfo")]
public class StatInfo : ScriptableObject
{
    /// <summary>
    /// Sorts each stat as either a main stat or a bonus stat.
    /// </summary>
    public enum StatGroup
    {
        MainStat,
        BonusStat
    }

    public string statName;
    public string statID;
    public string statDescription;
    public StatGroup statGroup;
    public StatDisplayType statDisplayType;

    [Space(20)]
    public float baseAmount;
    public float minAmount;
    public float maxAmount;
    public float amountPerEP;

    [Space(20)]
    public bool displayInItemDescriptions = true;
    public bool showNumber = true;
    public bool showPlus = true;

    [Space(20)]
    public bool cannotBeGeneratedOnEquips;
    public List<SubItemType> generatesOnEquipTypes;
    public int rarityInEquipGeneration = 1;
    public List<float> statAmountPerEquipTier;
    public float valueOnEquips;
    public StatusEffectInfo statusEffectGiven;

    public string GetName()
    {
        return LocalizationManager.Localize(statName);
    }

    public string GetDescription()
    {
        return LocalizationManager.Localize(statDescription);
    }

    /// <summary>
    /// An empty list of equip types lets the stat generate on every type.
    /// </summary>
    public bool CanGenerateOnEquipType(SubItemType equipType)
    {
        if (generatesOnEquipTypes.Count <= 0)
        {
            return true;
        }

        // The check compares enum values, so listing a type twice changes nothing.
        return generatesOnEquipTypes.Contains(equipType);
    }
}
