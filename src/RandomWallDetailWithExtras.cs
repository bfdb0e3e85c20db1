/*
 * Hides itself half the time. Otherwise it switches off every object in details and turns on one
 * picked at random; integer Random.Range excludes Count, so every index can be chosen.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomWallDetailWithExtras : MonoBehaviour
{
    public List<GameObject> details;

    void Start()
    {
        if(Random.value <= 0.5f)
        {
            this.gameObject.SetActive(false);
            return;
        }

        foreach(GameObject detail in details)
        {
            detail.SetActive(false);
        }

        int randomDetail = Random.Range(0, details.Count);

        details[randomDetail].SetActive(true);
    }
}
