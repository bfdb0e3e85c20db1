/// <summary>
/// Serializable record of an item, a high-quality counterpart and a drop chance.
/// </summary>
[System.Serializable]
public class DroppableItems
{
    public ItemInfo item;
    public ItemInfo highQualityItem;
    public float dropChance;
}
