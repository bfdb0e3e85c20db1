/*
 * Tints this object's image and restarts one of two flash animator states, unless the save file's
 * flashing-effects option is off; TurnOff hides the object again.
 */
using I2.Loc;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScreenEffectFlash : MonoBehaviour
{
	public void TurnOnFlash1(Color color)
	{
		if (!Singleton<SaveFile>.Instance.flashingEffectsOption)
		{
			return;
		}
		base.gameObject.SetActive(true);
		this.flashImage.color = color;
		// Layer 0 at normalized time 0 restarts the state from its start even while a flash is
		// still playing.
		this.animator.Play("flash", 0, 0f);
	}

	public void TurnOnFlash2(Color color)
	{
		if (!Singleton<SaveFile>.Instance.flashingEffectsOption)
		{
			return;
		}
		base.gameObject.SetActive(true);
		this.flashImage.color = color;
		this.animator.Play("flash2", 0, 0f);
	}

	public void TurnOff()
	{
		base.gameObject.SetActive(false);
	}

	public Image flashImage;

	public Animator animator;
}
