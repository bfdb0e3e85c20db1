/// <summary>
/// Declares no members, so a field of this type holds the unnamed 0 by default.
/// </summary>
public enum ControlsGuideType
{
}
