/*
 * Colours a bar image and plays its flash animation from the start, or sets how full the bar is.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarFlasher : MonoBehaviour
{
    public Color barColor;
    public Image barImage;
    public Animator animator;

    public void FlashBar()
    {
        barImage.color = barColor;
        animator.Play("Flash", 0, 0f);

    }

    public void FillTo(float fill)
    {
        // Image fillAmount takes a value from 0 to 1, so 0.25 shows a quarter of the bar.
        barImage.fillAmount = fill;
    }

}
