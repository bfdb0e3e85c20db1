/*
 * Holds the tunable data for one kind of dungeon event as a ScriptableObject asset created from
 * the editor's asset menu, and rolls that event's item drops.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DungeonEvent", menuName = "ScriptableObjects/DungeonEvent")]
public class DungeonEvent : ScriptableObject
{
    public DungeonEventType eventType;

    public Sprite eventSprite, eventSpriteTriggered;

    public string soundID;

    public float dropChanceBonus, magicFindBonus, currencyBonus, lockChance, baseSecurityChance;

    public StatusEffectInfo statusEffectGiven;

    public bool canHaveMimic;

    public int specificType;

    public bool noVanishingAfterFinishing;

    public int trapAgilityDifficulty, trapDamage;
    public DamageType trapDamageType;

    [Space]
    public int appearChance = 1;

    /// <summary>
    /// Per-event roll chances read by the placed event object: how often it starts hidden, and the
    /// base chance for the party to sense it.
    /// </summary>
    public float invisibleChance = 0.25f, invisibleRevealChance = 0.5f;

    public List<ItemInfo> specificItemDropsList;

    /// <summary>
    /// Each listed item's chance is 0.5 * worldDropRate * (bonusChance + guild drop bonus + 1 + the
    /// item's specific type drop chance). For example, a drop rate of 1, no bonuses and a specific
    /// chance of 0.2 give 0.5 * 1.2 = 0.6.
    /// </summary>
    public List<ItemInfo> GetDroppableItems(float bonusChance)
    {
        float worldSpawnRate = 0.5f;
        worldSpawnRate *= Singleton<SaveFile>.Instance.worldDropRate;
        bonusChance += GuildManager.Instance.GetBonusFromGuildUpgrade("droprateevents");
        bonusChance += 1;

        int numberOfItemsDropped = 0;

        float waykinPerkAdditionalItemEffect = DungeonManager.Instance.GetWaykinPerkAdditionalItemEffect();

        List<ItemInfo> itemDrops = new List<ItemInfo>();
        foreach (ItemInfo itemInfo in specificItemDropsList)
        {
            // Once 11 items have dropped, the loop keeps running but skips the remaining entries.
            if (numberOfItemsDropped >= 11)
            {
                continue;
            }

            ItemInfo itemToDisplay = itemInfo;

            float chance = worldSpawnRate * (bonusChance + itemToDisplay.GetSpecificTypeDropChance());

            if (UnityEngine.Random.value <= chance)
            {
                itemDrops.Add(itemToDisplay);
                numberOfItemsDropped++;
                if (UnityEngine.Random.value <= waykinPerkAdditionalItemEffect && numberOfItemsDropped < 11)
                {
                    // Zeroing the chance lets the perk duplicate at most one item per call.
                    waykinPerkAdditionalItemEffect = 0;
                    itemDrops.Add(itemToDisplay);
                    numberOfItemsDropped++;
                }
            }
        }
        return itemDrops;
    }
}
