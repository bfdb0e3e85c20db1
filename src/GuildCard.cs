/*
 * Fills the guild card with the saved emblem and name, the player's quest rank in its rank color,
 * and progress toward the next rank. At the max rank, the progress bar is hidden. Otherwise, the
 * fill is exp over needed exp and the text shows what remains. For example, 300 of 1200 gives a
 * fill of 0.25 and "900Rp".
 */
using Assets.SimpleLocalization.Scripts;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GuildCard : MonoBehaviour
{
	public GuildEmblemDisplay guildEmblemDisplay;
	public TextMeshProUGUI guildNameText;
	public TextMeshProUGUI guildRankText;
	public GameObject guildExpBarMax;
	public Image guildExpBar;
	public TextMeshProUGUI guildExpCurrentText;

	public void UpdateGuildCard()
	{
		guildEmblemDisplay.UpdateGuildEmblemFromSaveFile();
		guildNameText.text = Singleton<SaveFile>.Instance.guildName;
		QuestRankDisplay playerQuestRankDisplay = Singleton<QuestManager>.Instance.GetPlayerQuestRankDisplay();
		// The rank color becomes a hex string so it can go into a rich-text color tag.
		string text = playerQuestRankDisplay.rankColor.ToHexString();
		guildRankText.text = LocalizationManager.Localize("QuestMenuGuildRank") + "\n<color=#" + text + "><size=30> " + playerQuestRankDisplay.rankDisplayString;
		if (Singleton<QuestManager>.Instance.IsGuildAtMaxQuestRank())
		{
			guildExpBarMax.SetActive(value: false);
			return;
		}
		guildExpBarMax.SetActive(value: true);
		int guildQuestExp = Singleton<SaveFile>.Instance.guildQuestExp;
		int guildQuestExpNeeded = Singleton<QuestManager>.Instance.GetGuildQuestExpNeeded();
		guildExpBar.fillAmount = (float)guildQuestExp / (float)guildQuestExpNeeded;
		guildExpCurrentText.text = (guildQuestExpNeeded - guildQuestExp).ToString("0") + "Rp";
	}
}
