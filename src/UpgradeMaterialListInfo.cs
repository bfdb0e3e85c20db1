using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "UpgradeMaterialListInfo", menuName = "ScriptableObjects/UpgradeMaterialListInfo")]
public class UpgradeMaterialListInfo : ScriptableObject
{
    // The material for each equip tier, from tier 1.
    public List<ItemInfo> upgradeMaterials;

    public ItemInfo GetUpgradeMaterial(int tier)
    {
        return upgradeMaterials[tier - 1];
    }
}
