/// <summary>
/// Viewing or assigning abilities; ViewingAbilities is 0, so a new field starts there.
/// </summary>
public enum AbilityMenuState
{
    ViewingAbilities,
    AssigningAbilities
}
