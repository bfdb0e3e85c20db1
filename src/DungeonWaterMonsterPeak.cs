/*
 * Keeps each water monster only with some chance, waits a random delay before enabling its
 * animator and playing "start", and lets an animation event splash and play sound only near the
 * main camera.
 */
using UnityEngine;

public class DungeonWaterMonsterPeak : MonoBehaviour
{
    [Space]
    public float TurtleRatio = 0.7f;

    public Animator animator;
    public GameObject splashParticle;
    public SoundMaker soundMaker;
    public float MaxSplashDistance;

    private float timer;
    private float startTime;
    private bool startedAnimation;

    void Start()
    {
        if (Random.value <= TurtleRatio)
        {
            Destroy(gameObject);
            return;
        }

        animator.speed = Random.Range(0.8f, 1.2f);
        // The integer overload is used, so the delay is a whole number of seconds from 0 to 19.
        startTime = Random.Range(0,20);
        animator.enabled = false;
        splashParticle.SetActive(false);
    }

    private void Update()
    {
        timer += Time.deltaTime;
        
        if(!startedAnimation && timer >= startTime) 
        {
            startedAnimation = true;
            animator.enabled = true;
            animator.Play("start",0,0);
        }
    }

    //Called by animation
    public void AnimSplash()
    {
        if((Camera.main.transform.position - transform.position).magnitude > MaxSplashDistance) return;
        // Turning the particle object off first restarts the effect if it is still showing.
        splashParticle.SetActive(false);
        splashParticle.SetActive(true);
        soundMaker.PlaySound();
    }
}
