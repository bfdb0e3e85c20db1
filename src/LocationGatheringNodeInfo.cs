/*
 * Defines a gathering location node asset that rolls each gatherable entry on its own, scaled by a
 * bonus. A roll in the lowest quarter of the chance gives the high-quality item when one is set.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LocationGatheringNodeInfo", menuName = "ScriptableObjects/LocationGatheringNodeInfo")]
public class LocationGatheringNodeInfo : LocationNodeInfo
{
    public List<GatherableNodeItem> gatherableNodeItems;

    public List<ItemInfo> GetItemsFromNode(float bonusChance)
    {
        // Turns an additive bonus into a multiplier: 0.25 becomes 1.25, and 0 leaves the chances
        // unchanged.
        bonusChance += 1;

        List<ItemInfo> itemsGatheredFromNode = new List<ItemInfo>();

        foreach (GatherableNodeItem gatherableNodeItem in gatherableNodeItems)
        {
            float actualGatherChance = gatherableNodeItem.gatheringChance * bonusChance;

            float randomChance = Random.value;

            // One roll per entry, so each item appears at most once per call. For example, chance
            // 0.4 with bonus 0.25 gives 0.5: a roll of 0.1 (at or below 0.125) gives high quality,
            // 0.3 gives the normal item, and 0.6 gives nothing.
            if (randomChance <= actualGatherChance)
            {
                if (randomChance <= actualGatherChance / 4 && gatherableNodeItem.highQualityItem != null)
                {
                    itemsGatheredFromNode.Add(gatherableNodeItem.highQualityItem);
                } else
                {
                    itemsGatheredFromNode.Add(gatherableNodeItem.item);
                }
            }
        }
        return itemsGatheredFromNode;
    }
}
