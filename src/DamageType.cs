/// <summary>
/// Three damage kinds an AbilityInfo can deal; Physical, value 0, is the default.
/// </summary>
public enum DamageType
{
    Physical,
    Magical,
    StatusEffect
}
