/*
 * On start, the object stays with probability appearChance. If it stays, it may turn by a random
 * multiple of 90 degrees, its height shifts slightly, and it takes a material from the current
 * dungeon style; otherwise it deactivates itself.
 */
using UnityEngine;

public class RandomDungeonTilesetObject : MonoBehaviour
{
    public float appearChance = 0.25f;

    public MeshRenderer objectRenderer;
    public int materialNumberToUse;

    public float randomYRange = 0.2f;

    public bool randomRotation = true;

    void Start()
    {
        // Random.value lies in 0 to 1, so the default of 0.25 keeps about a quarter of these
        // objects and 1 keeps them all.
        if(Random.value <= appearChance)
        {
            this.gameObject.SetActive(true);

            if(randomRotation)
            {
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + (90 * Random.Range(0, 4)), transform.eulerAngles.z);
            }

            // Float Random.Range includes both ends, so the height shift stays within plus or
            // minus randomYRange.
            this.transform.position = new Vector3(transform.position.x, transform.position.y + Random.Range(-randomYRange, randomYRange), transform.position.z);

            if(objectRenderer != null)
            {
                objectRenderer.material = Singleton<DungeonManager>.Instance.GetCurrentDungeonStyle().dungeonMaterials[materialNumberToUse];
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
