/// <summary>
/// Four filter states: Unknown (0, the default), then unfiltered, partially filtered and filtered.
/// </summary>
public enum GroupFilterStatus
{
    Unknown,
    Unfiltered,
    PartiallyFiltered,
    Filtered
}
