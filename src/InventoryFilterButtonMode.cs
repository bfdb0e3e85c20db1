/// <summary>
/// Names two choices, Manual and Groups, valued 0 and 1 in order.
/// </summary>
public enum InventoryFilterButtonMode
{
    Manual,
    Groups
}
