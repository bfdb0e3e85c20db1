using UnityEngine;

/// <summary>
/// Flashes the dungeon's lightning objects at random intervals while the dungeon style asks for
/// lightning; off otherwise, and off when the player turned flashing effects off.
/// </summary>
public class DungeonLightningController : MonoBehaviour
{
    public float minimumSecondsBetweenFlashes = 4f;
    public float maximumSecondsBetweenFlashes = 12f;

    private bool lightningEnabled;
    private float timer;

    public void EnableLightning()
    {
        lightningEnabled = true;
        timer = Random.Range(minimumSecondsBetweenFlashes, maximumSecondsBetweenFlashes);
    }

    public void DisableLightning()
    {
        lightningEnabled = false;
    }

    void Update()
    {
        if (!lightningEnabled)
        {
            return;
        }

        timer -= Time.deltaTime;
        if (timer > 0f)
        {
            return;
        }

        timer = Random.Range(minimumSecondsBetweenFlashes, maximumSecondsBetweenFlashes);
        if (Singleton<SaveFile>.Instance.flashingEffectsOption)
        {
            DungeonLightningFlash.FlashAll();
        }
    }
}
