/// <summary>
/// Names four button kinds, Character, Space, Backspace and Clear, valued 0 to 3.
/// </summary>
public enum NameInputButtonType
{
    Character,
    Space,
    Backspace,
    Clear
}
