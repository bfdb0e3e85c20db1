/// <summary>
/// Names four item kinds, Equipment through Currency, valued 0 to 3.
/// </summary>
public enum ItemType
{
    Equipment,
    Consumable,
    Material,
    Currency
}
