/// <summary>
/// Serializable records: a stat's per-upgrade amount with a sign flag, and plus-upgrade costs.
/// </summary>
[System.Serializable]
public class GodStatUpgrade
{
    public StatInfo stat;
    public float amountPerUpgrade;
    public bool negativeStat;
}

[System.Serializable]
public class GodPlusUpgradeCost
{
    public ItemInfo material;
    public int materialAmount;
    public int currencyCost;
}
