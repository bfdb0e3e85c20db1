/// <summary>
/// Names three choices, None, Value and EP, valued 0, 1 and 2.
/// </summary>
public enum InventoryBottomNumberDisplayMode
{
    None,
    Value,
    EP
}
