/// <summary>
/// Names two tag values, Faces and GuildEmblems, as an enum.
/// </summary>
public enum WorkshopTag
{
    Faces,
    GuildEmblems
}
