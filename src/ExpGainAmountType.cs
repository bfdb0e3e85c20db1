/// <summary>
/// Three exp gain amounts from Little to High; Little, value 0, is the default.
/// </summary>
public enum ExpGainAmountType
{
    Little,
    Normal,
    High
}
