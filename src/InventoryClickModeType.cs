// The click mode button cycles Inspect, BuySellEquip, Lock and shows the icon at this index.
public enum InventoryClickModeType
{
    Inspect,
    BuySellEquip,
    Lock
}
