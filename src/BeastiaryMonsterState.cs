/// <summary>
/// A beastiary monster shows default or extra info; DefaultInfo, value 0, is the default.
/// </summary>
public enum BeastiaryMonsterState
{
    DefaultInfo,
    ExtraInfo
}
