// The guild's quest ranks; the value is the guild quest level (0 to 12) and the index into the
// quest manager's rank displays.
public enum QuestRank
{
    Rank0,
    Rank1,
    Rank2,
    Rank3,
    Rank4,
    Rank5,
    Rank6,
    Rank7,
    Rank8,
    Rank9,
    Rank10,
    Rank11,
    Rank12
}
