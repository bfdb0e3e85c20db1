// Saved as an int. A new character starts as Adventurer (0); the player's own character is the
// same kind under the names MainCharacter, Player and UnfinishedGame, hired ones become Ally.
public enum CharacterType
{
    Adventurer,
    Ally,
    Monster,
    MainCharacter = Adventurer,
    Player = Adventurer,
    UnfinishedGame = Adventurer
}
