// The roster list's first mode is GuildRank; the change-character list names the same mode Level.
public enum RosterButtonDisplayMode
{
    GuildRank,
    ExpeditionPoints,
    BestSkills,
    Level = GuildRank
}
