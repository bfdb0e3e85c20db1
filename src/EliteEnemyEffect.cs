/*
 * Turns the object on, then shows one sprite on every listed image, sizing each image to four
 * times the sprite's texture rectangle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;

public class EliteEnemyEffect : MonoBehaviour
{
    public List<Image> effectImages;

    public void EnableEffect(Sprite effectSprite)
    {
        gameObject.SetActive(true);

        foreach (Image effectImage in effectImages)
        {
            effectImage.sprite = effectSprite;
            // A 16x8 texture rect becomes a 64x32 image.
            effectImage.rectTransform.sizeDelta = new Vector2(effectSprite.textureRect.width * 4, effectSprite.textureRect.height * 4);
        }
    }

    public void DisableEffect()
    {
        gameObject.SetActive(false);
    }
}
