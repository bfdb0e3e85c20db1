/*
 * Shows the guild rank-up popup: StartScreen blocks menu input, plays a sound, shows the object,
 * fills emblem and texts from the quest rank and save data, then plays the animation; EndScreen
 * restores input and hides it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Unity.VisualScripting;
using System;
using Assets.SimpleLocalization.Scripts;

public class GuildRankUpScreen : MonoBehaviour
{
    public GuildEmblemDisplay guildEmblemDisplay;
    public Animator animator;
    public TextMeshProUGUI rankText;
    public TextMeshProUGUI upgradeUnlocksText;

    //start 
    public void StartScreen()
    {
        Singleton<MenuManager>.Instance.EnableMenuInput(false);

        Singleton<AudioManager>.Instance.PlaySound("guildlevelup", 1f);

        this.gameObject.SetActive(true);
        guildEmblemDisplay.UpdateGuildEmblemFromSaveFile();

        QuestRankDisplay questRank = Singleton<QuestManager>.Instance.GetPlayerQuestRankDisplay();

        string questRankColorString = questRank.rankColor.ToHexString();
        // The rank colour goes into a hex rich-text colour tag, with the rank name larger on its
        // own line.
        rankText.text = LocalizationManager.Localize("QuestMenuNewGuildRank") + "\n<color=#" + questRankColorString + "><size=35> " + questRank.rankDisplayString;

        string upgradePoints = (Singleton<SaveFile>.Instance.worldGuildPoints).ToString("0");

        string upgradePointsText = LocalizationManager.Localize("QuestMenuGainedPoints") ?? "";
        // The new-rank line is appended only at guildQuestLevel 10 or below; placeholders are
        // replaced afterwards, covering both lines.
        if (Singleton<SaveFile>.Instance.guildQuestLevel <= 10)
        {
            upgradePointsText += "\n" + LocalizationManager.Localize("QuestMenuNewRankAvailable");
        }

        upgradePointsText = upgradePointsText.Replace("{upgradePoints}", upgradePoints);
        upgradePointsText = upgradePointsText.Replace("{newRank}", questRank.rankDisplayString);

        upgradeUnlocksText.text = upgradePointsText;

        animator.Play("start", 0, 0);
    }

    public void EndScreen()
    {
        Singleton<MenuManager>.Instance.EnableMenuInput(true);

        this.gameObject.SetActive(false);
    }
}
