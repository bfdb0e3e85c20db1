/// <summary>
/// Two display modes for an ability menu button; ShowReqs, value 0, is the default.
/// </summary>
public enum AbilityMenuButtonDisplayMode
{
    ShowReqs,
    ShowEP
}
