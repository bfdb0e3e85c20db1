/// <summary>
/// Three character creation menu modes; CreateNew, value 0, is the default.
/// </summary>
public enum CharacterCreationMenuMode
{
    CreateNew,
    EditCharacter,
    ChangeRace
}
