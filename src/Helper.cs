using UnityEngine;

public static class Helper
{
    /// <summary>
    /// True with the given probability, 0 to 1; for example 0.25 succeeds about one roll in four.
    /// </summary>
    public static bool RollChance(float chance)
    {
        return Random.value <= chance;
    }
}
