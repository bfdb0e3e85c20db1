/*
 * A crafting location node asset that adds nothing to LocationNodeInfo except its own asset menu
 * entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LocationCraftingNodeInfo", menuName = "ScriptableObjects/LocationCraftingNodeInfo")]
public class LocationCraftingNodeInfo : LocationNodeInfo
{
}
