using Assets.SimpleLocalization.Scripts;
using UnityEngine;

// A special effect of a unique legendary equip; its amount and its expedition points grow with the
// item's tier.
[CreateAssetMenuAttribute(fileName = "UniqueLegendaryEffect", menuName = "ScriptableObjects/UniqueLegendaryEffect")]
public class UniqueLegendaryEffect : ScriptableObject
{
    public string effectID;
    public float statAmountPerTier;
    public int epPerTier;

    public float GetStatAmount(int tier)
    {
        return statAmountPerTier * tier;
    }

    public int GetEPAmount(int tier)
    {
        return epPerTier * tier;
    }

    /// <summary>
    /// The localized effect text with its amount for this tier in place of {x}.
    /// </summary>
    public string GetDisplay(int tier)
    {
        return LocalizationManager.Localize("UniqueLegendaryEffect" + effectID).Replace("{x}", GetStatAmount(tier).ToString("0.##"));
    }
}
