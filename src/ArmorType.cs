// Null (also named NONE) is "no armor type", the default of a perk that doesn't count armor.
public enum ArmorType
{
    Null,
    LightArmor,
    MediumArmor,
    HeavyArmor,
    NONE = Null
}
