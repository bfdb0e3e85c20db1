/*
 * On start, the object stays active with probability appearChance and otherwise deactivates
 * itself.
 */
using System;
using UnityEngine;

public class ObjectAppearChance : MonoBehaviour {
    public float appearChance = 0.5f;

    void Start() {
        gameObject.SetActive(UnityEngine.Random.value <= appearChance);
    }
}
