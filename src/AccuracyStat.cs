/// <summary>
/// Chooses the stat GetAccuracy multiplies by; anything but MeleeAccuracy reads magic accuracy.
/// </summary>
public enum AccuracyStat
{
    MeleeAccuracy,
    MagicAccuracy
}
