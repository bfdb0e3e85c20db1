/// <summary>
/// Two kinds of ability menu button; AbilityButton, value 0, is the default.
/// </summary>
public enum AbilityMenuButtonType
{
    AbilityButton,
    AbilityEquipButton
}
