/// <summary>
/// Four map piece roles: Normal, value 0 and the default, then start, end and boss.
/// </summary>
public enum DungeonMapPieceType
{
    Normal,
    Start,
    End,
    Boss
}
