/// <summary>
/// Four piece style shapes, hall, turn, end and boss; Hall, value 0, is the default.
/// </summary>
public enum DungeonPieceStyleType
{
    Hall,
    Turn,
    End,
    Boss
}
