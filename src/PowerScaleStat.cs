/// <summary>
/// Names eight stats valued 0 to 7; the default value is MeleeAttack.
/// </summary>
public enum PowerScaleStat
{
    MeleeAttack,
    MagicPower,
    MaximumLife,
    MaximumBarrier,
    Level,
    PhysicalDefense,
    MagicalDefense,
    Agility
}
