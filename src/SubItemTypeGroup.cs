/// <summary>
/// Four broad groups of equip types: weapons, armor, accessories and utilities.
/// </summary>
public enum SubItemTypeGroup
{
    Weapons,
    Armor,
    Accessories,
    Utilities
}
