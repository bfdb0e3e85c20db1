/*
 * Holds a party's utility belt as parallel lists indexed by slot: item, remaining uses, current
 * cooldown and cooldown length. Lookups scan slots in order and take the first usable match,
 * meaning a present item with uses left and no cooldown. Consuming a use goes through
 * ReduceQuantity, which party perks can skip. Potion lookups also start the slot's cooldown and
 * play the matching belt animation in the dungeoning menu.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DungeonUtilityLoadout{
    /// <summary>
    /// All four lists must stay the same length, since every loop indexes the others by position in
    /// utilityItems.
    /// </summary>
    public List<EquipItemObject> utilityItems;
    public List<int> utilityItemQuantities;
    public List<float> cooldownTimes;
    public List<float> cooldownMaxTimes;

    /// <summary>
    /// Static scratch buffer shared by all loadouts, cleared at the start of each
    /// GetRandomItemForFree call.
    /// </summary>
    private static List<EquipItemObject> _temputilitylist = new List<EquipItemObject>();

    /// <summary>
    /// Only checks availability; nothing is consumed and no cooldown starts.
    /// </summary>
    public bool HasEquipType(SubItemType equipType)
    {
        for (int i = 0; i < utilityItems.Count; i++)
        {
            if(utilityItems[i] != null && utilityItems[i].GetSubItemType() == equipType && utilityItemQuantities[i] > 0 && cooldownTimes[i] <= 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// With spendUse a use is consumed, but unlike the potion lookups no cooldown or animation is
    /// started.
    /// </summary>
    public EquipItemObject GetFirstItemOfEquipType(SubItemType equipType, bool spendUse = true)
    {
        for (int i = 0; i < utilityItems.Count; i++)
        {
            if (utilityItems[i] != null && utilityItems[i].GetSubItemType() == equipType && utilityItemQuantities[i] > 0 && cooldownTimes[i] <= 0)
            {
                if (spendUse)
                {
                    ReduceQuantity(i);
                }
                return utilityItems[i];
            }
        }
        return null;
    }

    public EquipItemObject GetLifeRestoringItem()
    {
        for (int i = 0; i < utilityItems.Count; i++)
        {
            if(utilityItems[i] != null)
            {
                // RejuvinationPotion counts for life here and for barrier in
                // GetBarrierRestoringItem, so whichever lookup runs first takes it.
                if(utilityItems[i].GetSubItemType() == SubItemType.RegenerationPotion || utilityItems[i].GetSubItemType() == SubItemType.RejuvinationPotion)
                {
                    if(utilityItemQuantities[i] > 0 && cooldownTimes[i] <= 0)
                    {
                        ReduceQuantity(i);
                        cooldownTimes[i] = cooldownMaxTimes[i];
                        PlayItemAnimation(i);
                        return utilityItems[i];
                    }
                }
            }
        }
        return null;
    }

    public EquipItemObject GetBarrierRestoringItem()
    {
        for (int i = 0; i < utilityItems.Count; i++)
        {
            if (utilityItems[i] != null)
            {
                if (utilityItems[i].GetSubItemType() == SubItemType.RestorationPotion || utilityItems[i].GetSubItemType() == SubItemType.RejuvinationPotion)
                {
                    if (utilityItemQuantities[i] > 0 && cooldownTimes[i] <= 0)
                    {
                        ReduceQuantity(i);
                        cooldownTimes[i] = cooldownMaxTimes[i];
                        PlayItemAnimation(i);
                        return utilityItems[i];
                    }
                }
            }
        }
        return null;
    }

    public EquipItemObject GetStatusEffectRestoringItem()
    {
        for (int i = 0; i < utilityItems.Count; i++)
        {
            if (utilityItems[i] != null)
            {
                if (utilityItems[i].GetSubItemType() == SubItemType.RevitalizationPotion)
                {
                    if (utilityItemQuantities[i] > 0 && cooldownTimes[i] <= 0)
                    {
                        ReduceQuantity(i);
                        cooldownTimes[i] = cooldownMaxTimes[i];
                        PlayItemAnimation(i);
                        return utilityItems[i];
                    }
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// The slot index maps straight to a belt UI entry; a loadout with more than five slots uses
    /// the bossing belt list instead.
    /// </summary>
    private void PlayItemAnimation(int index)
    {
        List<DungeoningUtilityBeltItem> usedList = Singleton<MenuManager>.Instance.dungeoningMenu.dungeoningUtilityBeltItem;
        if (utilityItems.Count > 5)
        {
            usedList = Singleton<MenuManager>.Instance.dungeoningMenu.bossingUtilityBeltItem;
        }
        usedList[index].PlayUseAnimation();

    }

    /// <summary>
    /// Takes the first slot whose ability is a melee or magic attack. It starts that slot's
    /// cooldown but plays no animation.
    /// </summary>
    public EquipItemObject GetOffensiveItem()
    {
        for (int i = 0; i < utilityItems.Count; i++)
        {
            if (utilityItems[i] != null)
            {
                if (utilityItemQuantities[i] != 0 && cooldownTimes[i] <= 0 && IsOffensiveItem(utilityItems[i]))
                {
                    ReduceQuantity(i);
                    cooldownTimes[i] = cooldownMaxTimes[i];
                    return utilityItems[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Picks among all present items except thieves' tools, and includes resurrection potions only
    /// while an ally is dead. Uses and cooldowns are ignored and nothing is consumed.
    /// </summary>
    public EquipItemObject GetRandomItemForFree()
    {
        _temputilitylist.Clear();

        foreach(EquipItemObject item in utilityItems)
        {
            
            if (item != null)
            {
                switch(item.GetSubItemType())
                {
                    case SubItemType.ThievesTools:
                        continue;
                    case SubItemType.ResurrectionPotion:
                        // continue here moves on to the next item, leaving both the switch and the
                        // rest of the loop body.
                        if (!Singleton<BattleManager>.Instance.IsAnyAllyDead())
                            continue;
                        break;
                }
                _temputilitylist.Add(item);                
            }
        }
        EquipItemObject randomItem = null;

        if(_temputilitylist.Count > 0)
        {
            randomItem = _temputilitylist.GetRandomItem();
        }
        return randomItem;

    }

    public static bool IsOffensiveItem(EquipItemObject item)
    {
        AbilityInfo abilityInfo = item.GetAbility();
        if (abilityInfo == null) return false;
        switch(abilityInfo.abilityType){
            case AbilityType.MeleeAttack:
                return true;
            case AbilityType.MagicAttack:
                return true;
            default:
                return false;
        }


    }

    public void HandleOnCritUtilities(CharacterCard character)
    {
        character.ExistsAndIsAlive();
    }

    /// <summary>
    /// Each living party member with the itemlore1 perk adds a 20% chance to keep the use. Two such
    /// members give 0.4, and five reach 1.0, which Random.value never exceeds, so no use is spent.
    /// </summary>
    private void ReduceQuantity(int utilitySlot)
    {
        float chance = 0.0f;
        foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
        {
            if(card.ExistsAndIsAlive() && card.GetCharacterOnCard().HasPerkEquipped("itemlore1", false))
            {
                chance += 0.2f;
            }
        }

        if(Random.value <= chance)
        {
            return;
        }
        utilityItemQuantities[utilitySlot]--;
    }

    /// <summary>
    /// Adds one use and clamps to the range 0 to the item's use limit, so a full slot with a limit
    /// of 3 stays at 3.
    /// </summary>
    private void GainQuantity(int utilitySlot)
    {
        utilityItemQuantities[utilitySlot]++;
        int maxUses = utilityItems[utilitySlot].GetUtilityItemUses();

        utilityItemQuantities[utilitySlot] = Mathf.Clamp(utilityItemQuantities[utilitySlot], 0, maxUses);
    }

    /// <summary>
    /// Chooses uniformly among slots that hold an item and are still below their use limit. If
    /// there are none, nothing changes.
    /// </summary>
    public void GainQuantityForRandomUtilityItem()
    {
        List<int> startingSlot = new List<int>();

        for(int i = 0; i < utilityItems.Count; i++)
        {
            if (utilityItems[i] != null && utilityItemQuantities[i] < utilityItems[i].GetUtilityItemUses())
            {
                startingSlot.Add(i);
            }
        }

        if(startingSlot.Count > 0)
        {
            GainQuantity(startingSlot[Random.Range(0, startingSlot.Count)]);
        }
    }
}
