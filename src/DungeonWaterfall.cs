/*
 * Removes about a quarter of waterfalls at start; each one kept plays its sound and turns to a
 * random whole-degree yaw.
 */
using UnityEngine;

public class DungeonWaterfall : MonoBehaviour
{
    public float WaterfallRatio = 0.25f;

    public SoundMaker soundMaker;

    private void Start()
    {
        if (Random.value <= WaterfallRatio)
        {
            Destroy(gameObject);
            return;
        }
        soundMaker.PlaySound();
        transform.eulerAngles = new Vector3(0,Random.Range(0,360),0);
    }
}
