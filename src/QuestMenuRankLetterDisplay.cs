/*
 * Fills one quest rank letter's text, colour and highlight, plays a notification or idle
 * animation, and reports presses by position among siblings.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestMenuRankLetterDisplay : MonoBehaviour
{
	public GameObject selectionBackground;

	public TextMeshProUGUI rankText;

	public Animator anim;

	private AnimatorClipInfo[] m_CurrentClipInfo;

	public void UpdateDisplay(string rankString, Color rankColor, bool selected, bool hasAnUpdate)
	{
		base.gameObject.SetActive(true);
		this.selectionBackground.SetActive(selected);
		this.rankText.text = rankString;
		this.rankText.color = rankColor;
		if (hasAnUpdate)
		{
			this.m_CurrentClipInfo = this.anim.GetCurrentAnimatorClipInfo(0);
			// Restarts only if layer 0 isn't already on the notification clip, so repeated updates
			// don't reset it.
			if (this.m_CurrentClipInfo.Length == 0 || this.m_CurrentClipInfo[0].clip.name != "Quest Rank Letter Display Has Notification")
			{
				this.anim.Play("notification", 0, 0f);
			}
		}
		else
		{
			this.anim.Play("idle", 0, 0f);
		}
	}

	public void TurnOff()
	{
		base.gameObject.SetActive(false);
	}

	public void ButtonPress()
	{
		// The sibling index identifies which rank was pressed.
		Singleton<MenuManager>.Instance.questMenu.ButtonGoToRank(base.transform.GetSiblingIndex());
	}
}
