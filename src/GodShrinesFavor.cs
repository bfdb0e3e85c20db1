/// <summary>
/// Three god shrine favor choices; IncreaseMonsterStrength, value 0, is the default.
/// </summary>
public enum GodShrinesFavor
{
    IncreaseMonsterStrength,
    GainBeastiaryKills,
    ChangeRace
}
