/// <summary>
/// Serializable entry pairing an item with a flag that quarters its drop chance.
/// </summary>
[System.Serializable]
public class DroppableItem
{
    public ItemInfo itemInfo;
    public bool reducedDropChance;
}
