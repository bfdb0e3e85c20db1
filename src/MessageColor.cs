/// <summary>
/// Names five colors valued 0 to 4; the default value is White.
/// </summary>
public enum MessageColor
{
    White,
    Grey,
    Red,
    Yellow,
    Purple
}
