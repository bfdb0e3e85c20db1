/*
 * Shuffles any list in place by walking from the last slot down, swapping each with a randomly
 * chosen slot at or before it.
 */
using System.Collections.Generic;

public static class Utilities
{
    // Based off Fisher-Yates https://en.wikipedia.org/wiki/Fisher%E2%80%93Yates_shuffle
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            // The int overload of Range excludes its upper bound, so i + 1 lets an element stay
            // put.
            int randomIndex = UnityEngine.Random.Range(0, i + 1);
            var item = list[i];
            list[i] = list[randomIndex];
            list[randomIndex] = item;
        }
    }
}
