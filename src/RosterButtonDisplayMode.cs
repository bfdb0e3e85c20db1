public enum RosterButtonDisplayMode
{
    GuildRank,
    ExpeditionPoints,
    BestSkills,
    Level
}
