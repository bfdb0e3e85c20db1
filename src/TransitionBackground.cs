/*
 * Replays the animator's flash state from its start on each call.
 */
using UnityEngine;

public class TransitionBackground : MonoBehaviour {
    public Animator backgroundAnimator;

    public void Flash() {
        backgroundAnimator.Play("flash", 0, 0);
    }
}
