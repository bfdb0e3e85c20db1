/// <summary>
/// Serializable holder of one EquipItemInfo, set in the inspector as starting equipment.
/// </summary>
[System.Serializable]
public class StartingEquip
{
    public EquipItemInfo equipInfo;
}
