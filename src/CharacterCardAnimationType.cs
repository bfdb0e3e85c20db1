/// <summary>
/// Three character card animations, attack, hurt and dead, numbered 0 to 2.
/// </summary>
public enum CharacterCardAnimationType
{
    Attack,
    Hurt,
    Dead
}
