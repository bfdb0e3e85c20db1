/*
 * Plays a list of textures on a Renderer's material, swapping frames as the timer passes 1 so that
 * animationSpeed is frames per second. With loop set, it wraps back to the first frame and never
 * ends. Otherwise it holds the last frame and fades the material's alpha over fadeTime timer
 * units, then EndAnimation removes it from the effects parent unless ignoreEffectsParent is set,
 * and destroys or resets and deactivates the object. Reading Renderer.material gives this renderer
 * its own material instance, so swaps and fades leave other objects sharing the material
 * unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteAnimationTexture : MonoBehaviour
{
    public float animationSpeed = 1;
    public Renderer spriteRenderer;
    public List<Texture> spriteAnimation;
    public bool destroyWhenFinished;
    public bool useUnscaledTime;
    public bool ignoreEffectsParent;
    /// <summary>
    /// When set, playback never reaches the fade or EndAnimation.
    /// </summary>
    public bool loop;
    private float animationTimer;
    private int currentFrame;
    private bool stopAnimating;
    private float fadeTime = 4;
    void OnEnable()
    {
        // Shows the current frame as soon as the object is enabled.
        spriteRenderer.material.mainTexture = spriteAnimation[currentFrame];
    }

    // Update is called once per frame
    void Update()
    {
        if (useUnscaledTime)
        {
            animationTimer += Time.unscaledDeltaTime * animationSpeed;
        }
        else
        {
            animationTimer += Time.deltaTime * animationSpeed;
        }

        if (stopAnimating)
        {
            // The timer was reset on the last frame switch, so alpha goes from 1 to 0; at a timer
            // of 2 of 4 it is 0.5.
            spriteRenderer.material.color = new Color(spriteRenderer.material.color.r,
                spriteRenderer.material.color.g, spriteRenderer.material.color.b, 1 - (animationTimer / fadeTime));
            if (animationTimer > fadeTime)
            {
                EndAnimation();
            }
        }
        else
        {
            if (animationTimer >= 1)
            {
                currentFrame++;
                if (currentFrame >= spriteAnimation.Count)
                {
                    if (loop)
                    {
                        // Looping back to frame 0 skips the fade completely.
                        currentFrame = 0;
                    }
                    else
                    {
                        stopAnimating = true;
                        currentFrame = spriteAnimation.Count - 1;
                    }
                }

                spriteRenderer.material.mainTexture = spriteAnimation[currentFrame];
                // Any time past 1 is dropped rather than carried into the next frame.
                animationTimer = 0;
            }
        }
    }

    private void EndAnimation()
    {
        if (this.ignoreEffectsParent == false)
        {
            Singleton<EffectsParentManager>.Instance.RemoveAbilityEffect(this.gameObject);
        }

        if (destroyWhenFinished)
        {
            Destroy(this.gameObject);
        }
        else
        {
            // Full alpha and frame 0 are restored so that the next enable starts fresh.
            spriteRenderer.material.color = new Color(spriteRenderer.material.color.r, spriteRenderer.material.color.g,
                spriteRenderer.material.color.b, 1);
            currentFrame = 0;
            stopAnimating = false;
            gameObject.SetActive(false);
        }
    }
}
