/*
 * Each time the object is enabled, its mesh is shown with probability appearChance, so a value of
 * 1.0 always shows it.
 */
using UnityEngine;

public class DungeonObject : MonoBehaviour
{
    public MeshRenderer meshRenderer;

    public float appearChance = 1.0f;

    private void OnEnable()
    {
        meshRenderer.enabled = Random.value <= appearChance;
    }
}
