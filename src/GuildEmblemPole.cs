/*
 * Plays the pole's spin from the start on each press, with a random sound.
 */
using UnityEngine;

public class GuildEmblemPole : MonoBehaviour
{
    public Animator animator;

    public void ButtonPress()
    {
        animator.Play("spin", 0, 0);
        Singleton<AudioManager>.Instance.PlayRandomSound();
    }
}
