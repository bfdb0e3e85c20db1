/*
 * Hides itself on a coin flip unless alwaysShow is set; otherwise it puts a randomly chosen
 * sprite's texture on the renderer's material.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomWallDetail : MonoBehaviour
{
    public Renderer rend;

    public List<Sprite> sprites;

    public bool alwaysShow;

    void Start()
    {
        if(Random.value <= 0.5f && alwaysShow == false)
        {
            this.gameObject.SetActive(false);
            return;
        }

        rend.material.mainTexture = sprites[Random.Range(0, sprites.Count)].texture;
    }
}
