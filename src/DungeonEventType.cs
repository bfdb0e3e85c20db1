/// <summary>
/// Ten kinds of dungeon event, from chests and traps to the boss battle.
/// </summary>
public enum DungeonEventType
{
    Chest,
    Mimic,
    Trap,
    Shrine,
    GodShrine,
    GodVein,
    HealingFountain,
    RestockUtilitiesFountain,
    MaterialGatheringSpot,
    BossBattle
}
