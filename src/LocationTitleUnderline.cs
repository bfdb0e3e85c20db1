/*
 * Animates a title underline. After a 4-second wait it steps through titleUnderlineSprites every
 * 0.1 seconds, then restores the base sprite and waits again. OnEnable resets the frame and sprite
 * but not the timers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LocationTitleUnderline : MonoBehaviour
{
	public Image titleUnderlineImage;

	public Sprite baseSprite;

	public List<Sprite> titleUnderlineSprites;

	private float startAnimTimer;

	private float animationTimer;

	private int animState;

	private void OnEnable()
	{
		animState = 0;
		SetUnderlineToBaseSprite();
	}

	private void Update()
	{
		startAnimTimer += Time.deltaTime;
		animationTimer += Time.deltaTime;
		if (!(startAnimTimer < 4f) && !(animationTimer < 0.1f))
		{
			animationTimer = 0f;
			// The frame advances before display, so with 5 sprites the ticks show indices 1 to 4
			// and the fifth tick restores the base sprite.
			animState++;
			if (animState >= titleUnderlineSprites.Count)
			{
				animState = 0;
				startAnimTimer = 0f;
				SetUnderlineToBaseSprite();
			}
			else
			{
				UpdateUnderline();
			}
		}
	}

	private void UpdateUnderline()
	{
		titleUnderlineImage.sprite = titleUnderlineSprites[animState];
	}

	private void SetUnderlineToBaseSprite()
	{
		titleUnderlineImage.sprite = baseSprite;
	}
}
