/// <summary>
/// Names which speed bonus applies: the melee one or the magic one.
/// </summary>
public enum SpeedBonusStat
{
    MeleeSpeedBonus,
    MagicSpeedBonus
}
