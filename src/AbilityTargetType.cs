/// <summary>
/// Seven target choices for an ability, from a single opponent to only the taunter.
/// </summary>
public enum AbilityTargetType
{
    SingleOpponent,
    AllOpponents,
    RandomOpponents,
    SingleAlly,
    AllAllies,
    Self,
    OnlyTargetTaunter
}
