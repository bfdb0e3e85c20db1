/*
 * Extension helpers for playing an animator only when its object is active, drawing random items
 * from lists, telling keyboard from gamepad for a Rewired player, and converting floats, longs and
 * doubles to int with clamping instead of overflow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Rewired;
using System.Linq;
public static class Extensions
{
    public static void PlayIfActive(this Animator animator, string id)
    {
        // Skips objects that are inactive in the hierarchy, not only ones that are inactive
        // themselves.
        if (animator.gameObject.activeInHierarchy)
        {
            animator.Play(id);
        }
    }

    public static T GetRandomItem<T>(this List<T> list)
    {
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to Count - 1;
        // the list must be non-empty.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Scratch list reused by GetRandomUniqueItems so each call does not allocate a new one.
    /// </summary>
    static readonly List<object> _tempobjlist = new List<object>();
    /// <summary>
    /// Count picks with repeats; a source no longer than count is returned whole.
    /// </summary>
    public static List<T> GetRandomItems<T>(this List<T> sourcelist, List<T> returnlist, int count) where T : class
    {
        // returnlist is emptied first, so the caller's list holds only this call's picks.
        returnlist.Clear();

        if (sourcelist.Count <= count)
        {
            returnlist.AddRange(sourcelist);
            return returnlist;
        }

        for (int i = 0; i < count; i++)
        {
            // Each pick draws from the whole source, so the same element can be chosen more than
            // once.
            int randIndex = UnityEngine.Random.Range(0, sourcelist.Count);
            returnlist.Add(sourcelist[randIndex]);
        }

        return returnlist;
    }

    /// <summary>
    /// Like GetRandomItems but without repeats: each chosen element is removed from a scratch copy,
    /// so with 5 items and count 2 the picks come from 5 and then 4 candidates.
    /// </summary>
    public static List<T> GetRandomUniqueItems<T>(this List<T> sourcelist, List<T> returnlist, int count) where T : class
    {
        returnlist.Clear();
        _tempobjlist.Clear();

        if (sourcelist.Count <= count)
        {
            returnlist.AddRange(sourcelist);
            return returnlist;
        }

        foreach (var obj in sourcelist)
        {
            _tempobjlist.Add(obj);
        }

        for (int i = 0; i < count; i++)
        {
            int randIndex = UnityEngine.Random.Range(0, _tempobjlist.Count);
            // The scratch list holds objects, so each pick is cast back to T.
            returnlist.Add((T)_tempobjlist[randIndex]);
            _tempobjlist.RemoveAt(randIndex);
        }

        return returnlist;
    }


    public static bool IsUsingKeyboard(this Rewired.Player player)
    {
        // No player, or no active controller yet, both count as keyboard.
        if (player == null)
            return true;

        Rewired.Controller lastActiveController = player.controllers.GetLastActiveController();
        if (lastActiveController == null)
            return true;

        return lastActiveController == player.controllers.Keyboard;
    }

    public static bool IsUsingGamepad(this Rewired.Player player)
    {
        if (player == null)
            return false;

        Rewired.Controller lastActiveController = player.controllers.GetLastActiveController();
        if (lastActiveController == null)
            return false;

        // Any last active controller other than the keyboard, mouse included, counts as a gamepad.
        return lastActiveController != player.controllers.Keyboard;
    }

    /// rapidly convert a float to an int in a way that will not error and throw an exception
    public static int ToCappedInt(this float value)
    {
        if (value <= (float)int.MinValue) return int.MinValue;
        // (float)int.MaxValue rounds up to 2147483648, so values at or above it clamp instead of
        // overflowing the cast.
        if (value >= (float)int.MaxValue) return int.MaxValue;
        // The cast truncates toward zero, e.g. 2.9f gives 2 and -2.9f gives -2.
        return (int)value;
    }

    /// rapidly convert a long to an int in a way that will not error and throw an exception
    public static int ToCappedInt(this long value)
    {
        if (value <= int.MinValue) return int.MinValue;
        if (value >= int.MaxValue) return int.MaxValue;
        return (int)value;
    }

    public static int ToRoundedCappedInt(this float value)
    {
        if (value <= (float)int.MinValue) return int.MinValue;
        if (value >= (float)int.MaxValue) return int.MaxValue;
        // Mathf.RoundToInt rounds halves to even, e.g. 2.5f gives 2 and 3.5f gives 4.
        return Mathf.RoundToInt(value);
    }


    public static int ToCappedInt(this double value)
    {
        if (value <= (double)int.MinValue) return int.MinValue;
        if (value >= (double)int.MaxValue) return int.MaxValue;
        return (int)value;
    }
}
