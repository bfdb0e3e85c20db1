/*
 * Describes a kind of equipment: name key, sub-item type, whether characters can equip it,
 * upgrade-material list, hidden icon and gamble price.
 */
using Assets.SimpleLocalization.Scripts;
using UnityEngine;

[CreateAssetMenu(fileName = "EquipTypeInfo", menuName = "ScriptableObjects/EquipTypeInfo")]
public class EquipTypeInfo : ScriptableObject
{
    public string displayName;
    public SubItemType subItemType;
    public bool equippableOnCharacter;
    public UpgradeMaterialListInfo upgradeMaterialList;
    public Sprite hiddenIcon;
    public int gamblePrice;

    public string GetName()
    {
        return LocalizationManager.Localize(displayName);
    }
}
