/// <summary>
/// Serializable holder of one AbilityInfo, set in the inspector as a starting ability.
/// </summary>
[System.Serializable]
public class StartingAbility
{
    public AbilityInfo abilityInfo;
}
