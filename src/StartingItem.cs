/// <summary>
/// Serializable pairing of an ItemInfo with an amount, which defaults to one.
/// </summary>
[System.Serializable]
public class StartingItem
{
    public ItemInfo itemInfo;
    public int amount = 1;
}
