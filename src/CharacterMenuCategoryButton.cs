/*
 * Switches a menu category button between the green and blue colours taken from MenuManager,
 * restarting its "Normal" animation in both cases.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterMenuCategoryButton : MonoBehaviour
{
    public Animator animator;
    public Image buttonBackground;
    public void ButtonOn()
    {
        buttonBackground.color = Singleton<MenuManager>.Instance.buttonGreenColor;
        // Playback stops and the "Normal" state is replayed on layer 0 from time 0, so the button
        // always starts from the state's start.
        animator.StopPlayback();
        animator.Play("Normal", 0, 0f);
    }

    public void ButtonOff()
    {
        buttonBackground.color = Singleton<MenuManager>.Instance.buttonBlueColor;
        animator.StopPlayback();
        animator.Play("Normal", 0, 0f);
    }
}
