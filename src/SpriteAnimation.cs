/*
 * Plays a list of sprites on a UI Image once and then fades it out. The timer grows by frame time
 * times animationSpeed, and each time it reaches 1 the next frame is shown, so animationSpeed is
 * frames per second. After the last frame the image holds it while its alpha falls; EndAnimation
 * then removes it from the effects parent unless ignoreEffectsParent is set, and either destroys
 * the object or resets and deactivates it so the next enable plays again from frame 0.
 */
using UnityEngine .UI;
using System.Collections.Generic;
using UnityEngine;

public class SpriteAnimation : MonoBehaviour {
    public float animationSpeed = 1;
    public Image spriteImage;
    public List < Sprite > spriteAnimation;
    public bool destroyWhenFinished;
    public bool useUnscaledTime;
    public bool ignoreEffectsParent;
    private float animationTimer;
    private int currentFrame;
    private bool stopAnimating;
    /// <summary>
    /// Fade length in timer units: 4 seconds at speed 1, 2 seconds at speed 2.
    /// </summary>
    private float fadeTime = 4;

  private void OnEnable() {
    // Shows the current frame with full alpha at once, before the timer first reaches 1.
    spriteImage.sprite = spriteAnimation[currentFrame];
    spriteImage.color = new Color(spriteImage.color.r, spriteImage.color.g, spriteImage.color.b, 1);
  }

    private void Update() {
        if(useUnscaledTime) {
            animationTimer += Time.unscaledDeltaTime * animationSpeed;
        }
        else {
            animationTimer += Time.deltaTime * animationSpeed;
        }

        if(stopAnimating) {
            // The timer was reset on the last frame switch, so alpha runs from 1 down to 0; at a
            // timer of 1 it is 0.75.
            spriteImage.color = new Color(spriteImage.color.r, spriteImage.color.g, spriteImage.color.b, 1 - (animationTimer / fadeTime));
            if(animationTimer > fadeTime) {
                EndAnimation();
            }
        }else {
            if(animationTimer >= 1) {
                currentFrame++;
                if(currentFrame >= spriteAnimation.Count) {
                    stopAnimating = true;
                    currentFrame = spriteAnimation.Count - 1;
                }
                spriteImage.sprite = spriteAnimation[currentFrame];
                // Any time past 1 is dropped rather than carried into the next frame.
                animationTimer = 0;
            }
        }
    }

  private void EndAnimation() {
    if (this.ignoreEffectsParent == false) {
        Singleton<EffectsParentManager>.Instance.RemoveAbilityEffect(this.gameObject);
    }
    if (destroyWhenFinished) {
        Destroy(this.gameObject);
    }
    else {
        spriteImage.color = new Color(spriteImage.color.r, spriteImage.color.g, spriteImage.color.b, 1);
      // Reset so that reactivating the object plays the animation from the start.
      currentFrame = 0;
      stopAnimating = false;
      gameObject.SetActive(false);
    }
  }
}
