// Normal (also named Int and Integer) is a whole number, Float a decimal, Percent a fraction shown
// times 100.
public enum StatDisplayType
{
    Normal,
    Float,
    Percent,
    Int = Normal,
    Integer = Normal
}
