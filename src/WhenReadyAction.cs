/// <summary>
/// What to wait for when ready: nothing, the encounter, an attack, or blocking.
/// </summary>
public enum WhenReadyAction
{
    Nothing,
    WaitUntilEncounterStarts,
    WaitUntilAnyAttack,
    WaitUntilPhysicallyAttacked,
    WaitUntilMagicallyAttacked,
    WaitUntilBlocking
}
