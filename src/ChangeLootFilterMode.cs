/// <summary>
/// Seven modes of the loot filter change; LootFilter, value 0, is the default.
/// </summary>
public enum ChangeLootFilterMode
{
    LootFilter,
    Equipment,
    ViewInventory,
    Barter,
    SellItems,
    Dismantling,
    Upgrading
}
