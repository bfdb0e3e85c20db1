/// <summary>
/// Ten kinds of shown number, from damage and misses to restores, poison and burn.
/// </summary>
public enum DisplayNumberType
{
    Damage,
    Crit,
    Miss,
    Fail,
    Kill,
    RestoreLife,
    RestoreBarrier,
    Poison,
    Burn,
    Shed
}
