/// <summary>
/// Three dungeon states, exploring, combat or display; Exploring, value 0, is the default.
/// </summary>
public enum DungeonState
{
    Exploring,
    Combat,
    Display
}
