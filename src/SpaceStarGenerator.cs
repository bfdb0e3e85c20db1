/*
 * Fills a region with random stars once, on Start: each copy is a randomly chosen prefab made a
 * child of this object, placed at a random offset within ±generationRange on each axis, and given
 * a uniform random scale.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpaceStarGenerator : MonoBehaviour {

    public List<GameObject> starObjects;
    public int amoutToGenerate;
    public Vector3 generationRange;

	// Use this for initialization
	void Start () 
    {
		for(int i = 0; i < this.amoutToGenerate; ++i)
        {
            // The integer Random.Range excludes its upper bound, so every prefab index can be
            // picked; the list must not be empty.
            GameObject star = GameObject.Instantiate(starObjects[Random.Range(0, starObjects.Count)], this.gameObject.transform);
            star.transform.position = this.gameObject.transform.position + new Vector3(Random.Range(-this.generationRange.x,this.generationRange.x), Random.Range(-this.generationRange.y,this.generationRange.y), Random.Range(-this.generationRange.z,this.generationRange.z));

            // Float range, so any size from 0.1 to 1.2.
            float scalar = Random.Range(.1f, 1.2f);
            star.transform.localScale = new Vector3(scalar,scalar,scalar);
        }
	}
}
