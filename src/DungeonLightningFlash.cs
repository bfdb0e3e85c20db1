/*
 * Keeps a static list of every enabled lightning-flash object, so FlashAll can restart the "flash"
 * animation on each one at once. Every instance adds itself on enable and removes itself on
 * disable or destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonLightningFlash : MonoBehaviour
{
    public Animator animator;

    /// <summary>
    /// Shared by all instances and created only once, by whichever instance first calls
    /// InitializeFlashes.
    /// </summary>
    public static List<DungeonLightningFlash> dungeonLightningFlashes;
    public static bool hasBeenInitialized;

    void InitializeFlashes()
    {
        if (hasBeenInitialized)
        {
            return;
        }

        dungeonLightningFlashes = new List<DungeonLightningFlash>();
        hasBeenInitialized = true;
    }

    private void OnEnable()
    {
        InitializeFlashes();
        dungeonLightningFlashes.Add(this);
    }

    private void OnDisable()
    {
        InitializeFlashes();
        dungeonLightningFlashes.Remove(this);
    }

    private void OnDestroy()
    {
        InitializeFlashes();
        dungeonLightningFlashes.Remove(this);
    }

    public void FlashLightning()
    {
        InitializeFlashes();
        if (dungeonLightningFlashes.Count <= 0)
        {
            return;
        }

        // Layer 0 at normalized time 0 restarts the animation even if a flash is already playing.
        animator.Play("flash", 0, 0f);
    }

    public static void FlashAll()
    {
        // Stays null until some instance has been enabled.
        if (dungeonLightningFlashes == null)
        {
            return;
        }

        for (int i = 0; i < dungeonLightningFlashes.Count; i++)
        {
            dungeonLightningFlashes[i].FlashLightning();
        }
    }
}
