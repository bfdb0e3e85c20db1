/// <summary>
/// Selects the resistance stat a status effect names in its resistanceStat field.
/// </summary>
public enum StatusEffectResistanceStat
{
    AilmentResistance,
    ControlResistance
}
