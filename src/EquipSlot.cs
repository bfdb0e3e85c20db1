// Characters keep their equipment in a list indexed by slot - 1, so None comes first and the
// eight wearable slots follow in this order; utility items live in the utility loadouts instead.
public enum EquipSlot
{
    None,
    Weapon,
    Offhand,
    Head,
    Body,
    Hands,
    Feet,
    Back,
    Accessory,
    Utility
}
