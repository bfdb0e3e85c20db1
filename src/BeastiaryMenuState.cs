/// <summary>
/// The beastiary menu shows its index or its monsters; ViewingIndex is 0.
/// </summary>
public enum BeastiaryMenuState
{
    ViewingIndex,
    ViewingMonsters
}
