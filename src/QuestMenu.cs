/*
 * Runs the guild quest screen in three modes held in questMenuState: an accept board, a completion
 * book and a repeatable-claims book. UpdateMenu is the single redraw path. It replaces the board
 * prefab for currentViewingRank and recolours it, computes per-rank notification flags from
 * QuestManager counts, and refreshes the rank letters, guild emblem, rank text and exp bar. The
 * rank and mode buttons change state and then call it. Completing a quest takes two calls:
 * QueueToCompleteQuest stores the quest, and a later CompleteQuest pays it out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.SimpleLocalization.Scripts;

public class QuestMenu : MainMenu
{
    public TextCutsceneMenu textCutsceneMenu;
    public List<GameObject> questBoardObjects;
    public List<QuestMenuRankLetterDisplay> rankLetterDisplays;

    public TextMeshProUGUI currentViewingRankText;
    public TextMeshProUGUI menuInstructionText;

    public Image questBoardBackground;
    public GameObject questBookBackground;
    /// <summary>
    /// Read by index against questMenuState: the image whose index matches the current mode is
    /// tinted green and the others blue.
    /// </summary>
    public List<Image> questMenuButtonImages;
    /// <summary>
    /// Expects four entries: index 0 follows acceptable quests, index 1 claimable quests, and
    /// indexes 2 and 3 both follow the claimable repeatable count.
    /// </summary>
    public List<GameObject> questMenuButtonNotifications;

    public Color32 objectiveTextGreen, objectiveTextRed, paperOutlineAcceptable, paperOutlineNotAcceptable, paperOutlineClaimable, paperOutlineCompleted;

    public Animator questBookAnimator;

    public GuildRankUpScreen guildRankUpScreen;

    public GuildEmblemDisplay guildEmblemDisplay;
    public TextMeshProUGUI guildRankText;
    public GameObject guildExpBarMax;
    public Image guildExpBar;
    public TextMeshProUGUI guildExpCurrentText;

    public Image repeatableQuestsButtonImage;
    public TextMeshProUGUI repeatableQuestsText;

    /// <summary>
    /// The board instantiated for the rank being viewed; each UpdateMenu destroys it and creates a
    /// new one.
    /// </summary>
    private QuestMenuBoard currentQuestBoard;

    private int currentViewingRank;
    /// <summary>
    /// One past the highest revealed rank index. It is set only inside UpdateMenu, so the rank
    /// buttons get their wrap limit from the previous redraw.
    /// </summary>
    private int maxViewingRank;
    private int questMenuState; // 0 -> Acceptance, 1 -> Completion, 2 -> Repeating Quests

    /// <summary>
    /// Set by QueueToCompleteQuest, then used and reset to null by CompleteQuest, which needs it to
    /// be non-null.
    /// </summary>
    private QuestInfo questToCompleteAfterCutscene;

    /// <summary>
    /// Always opens in accept mode, on the highest board the player is allowed to view.
    /// </summary>
    public override void TurnOnMenu()
    {
        gameObject.SetActive(true);

        currentViewingRank = GetHighestViewableQuestBoard();
        questMenuState = 0;

        guildRankUpScreen.gameObject.SetActive(false);

        Singleton<AudioManager>.Instance.PlaySong("guild");

        UpdateMenu();
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    public void UpdateMenu()
    {
        // Destroying the previous board first keeps only one board under the book animator.
        if (currentQuestBoard != null)
        {
            Destroy(currentQuestBoard.gameObject);
        }

        // questBoardObjects is indexed by rank, so it needs a prefab for each rank that
        // currentViewingRank can reach.
        GameObject checkedObject = Instantiate(questBoardObjects[currentViewingRank], questBookAnimator.transform);
        currentQuestBoard = checkedObject.GetComponent<QuestMenuBoard>();
        currentQuestBoard.UpdateBoard();

        currentViewingRankText.text = LocalizationManager.Localize("QuestMenuCurrentRankQuests");
        currentViewingRankText.text = currentViewingRankText.text.Replace("{r}", Singleton<QuestManager>.Instance.GetQuestRankString(currentQuestBoard.questRank));

        currentViewingRankText.color = Singleton<QuestManager>.Instance.GetQuestRankColor(currentQuestBoard.questRank);

        questBoardBackground.color = Singleton<QuestManager>.Instance.GetQuestBoardColor(currentQuestBoard.questRank);

        // Holds one flag per questRankDisplays entry and is filled only for modes 0 to 2. The
        // letter loop below reads it by index, so the mode must be one of those and
        // rankLetterDisplays must be no longer than questRankDisplays.
        List<bool> showRankNotifications = new List<bool>();
        showRankNotifications.Clear();

        if (questMenuState == 0)
        {
            menuInstructionText.text = LocalizationManager.Localize("QuestMenuPressToAcceptTitle") + " " + LocalizationManager.Localize("QuestMenuIfRequirementsAreMet");
            questBoardBackground.gameObject.SetActive(true);
            questBookBackground.SetActive(false);

            for (int i = 0; i < Singleton<QuestManager>.Instance.questRankDisplays.Count; i++)
            {
                if (Singleton<QuestManager>.Instance.GetAmountOfAcceptableQuestsInRank(i) > 0)
                {
                    showRankNotifications.Add(true);
                }

                else
                {
                    showRankNotifications.Add(false);
                }
            }
        }

        else if (questMenuState == 1)
        {
            menuInstructionText.text = LocalizationManager.Localize("QuestMenuPressToCompleteTitle") + " " + LocalizationManager.Localize("QuestMenuIfRequirementsAreMet");
            questBoardBackground.gameObject.SetActive(false);
            questBookBackground.SetActive(true);

            for (int i = 0; i < Singleton<QuestManager>.Instance.questRankDisplays.Count; i++)
            {
                if (Singleton<QuestManager>.Instance.GetAmountOfClaimableQuestsInRank(i) > 0)
                {
                    showRankNotifications.Add(true);
                }

                else
                {
                    showRankNotifications.Add(false);
                }
            }
        }

        else if (questMenuState == 2)
        {
            menuInstructionText.text = LocalizationManager.Localize("QuestMenuPressToCompleteTitle") + " " + LocalizationManager.Localize("QuestMenuIfRequirementsAreMet");
            questBoardBackground.gameObject.SetActive(false);
            questBookBackground.SetActive(true);

            for (int i = 0; i < Singleton<QuestManager>.Instance.questRankDisplays.Count; i++)
            {
                if (Singleton<QuestManager>.Instance.GetAmountOfClaimableRepeatableQuestsInRank(i) > 0)
                {
                    showRankNotifications.Add(true);
                }

                else
                {
                    showRankNotifications.Add(false);
                }
            }
        }

        for (int i = 0; i < questMenuButtonImages.Count; i++)
        {
            questMenuButtonImages[i].color = i == questMenuState ? Singleton<MenuManager>.Instance.buttonGreenColor : Singleton<MenuManager>.Instance.buttonBlueColor;
        }

        UpdateNotifications();

        for (int i = 0; i < rankLetterDisplays.Count; i++)
        {
            QuestRankDisplay thisDisplay = Singleton<QuestManager>.Instance.questRankDisplays[i];

            // Only ranks revealed by the adventurerguild building level get a letter, and the last
            // revealed index sets the wrap limit. Example: with ranks 0 to 3 revealed,
            // maxViewingRank becomes 4.
            if (Singleton<TownManager>.Instance.GetLevelOfLocation("adventurerguild") >= thisDisplay.revealedOnBuildingLevel)
            {
                string tempString = thisDisplay.rankDisplayString == null ? "" : thisDisplay.rankDisplayString;

                rankLetterDisplays[i].UpdateDisplay(tempString, thisDisplay.rankColor, currentViewingRank == i, showRankNotifications[i]);

                maxViewingRank = i + 1;
            }

            else
            {
                rankLetterDisplays[i].TurnOff();
            }
        }

        guildEmblemDisplay.UpdateGuildEmblemFromSaveFile();

        QuestRankDisplay checkedDisplay = Singleton<QuestManager>.Instance.GetPlayerQuestRankDisplay();
        // Converts the rank colour to a hex string for a TextMeshPro rich-text color tag, which
        // styles the rank label together with the size tag on the line after the heading.
        string checkedString = Unity.VisualScripting.XColor.ToHexString(checkedDisplay.rankColor);

        guildRankText.text = LocalizationManager.Localize("QuestMenuGuildRank") + "\n" + "<color=#" + checkedString + "><size=30> " + checkedDisplay.rankDisplayString;

        // At max rank the guildExpBarMax object is hidden; otherwise it is shown and the bar shows
        // exp toward the next level.
        if (Singleton<QuestManager>.Instance.IsGuildAtMaxQuestRank() == true)
        {
            guildExpBarMax.SetActive(false);
        }

        else
        {
            guildExpBarMax.SetActive(true);
            float currentExp = Singleton<SaveFile>.Instance.guildQuestExp;
            float maxExp = Singleton<QuestManager>.Instance.GetGuildQuestExpNeeded();
            // Example at level 0 with 150 exp: 200 is needed, so the bar fills to 0.75 and the
            // text shows 50 remaining.
            guildExpBar.fillAmount = currentExp / maxExp;

            guildExpCurrentText.text = string.Format("{0}<color=#4B8B84>Rp", Mathf.RoundToInt(maxExp - currentExp));
        }
    }

    /// <summary>
    /// Rebuilds the mode-button dots and the repeatable claim button from scratch. Each count scans
    /// the whole catalogue, and the claimable counts also run the requirement check for each quest.
    /// </summary>
    public void UpdateNotifications()
    {
        bool showAcceptabeQuestNotification = Singleton<QuestManager>.Instance.GetAmountOfAcceptableQuests() > 0;
        bool showClaimbaleQuestNotification = Singleton<QuestManager>.Instance.GetAmountOfClaimableQuests() > 0;
        int claimableRepeatableQuestCount = Singleton<QuestManager>.Instance.GetAmountOfClaimableRepeatableQuests();

        questMenuButtonNotifications[0].SetActive(showAcceptabeQuestNotification);
        questMenuButtonNotifications[1].SetActive(showClaimbaleQuestNotification);
        questMenuButtonNotifications[2].SetActive(claimableRepeatableQuestCount > 0);
        questMenuButtonNotifications[3].SetActive(claimableRepeatableQuestCount > 0);

        repeatableQuestsButtonImage.color = claimableRepeatableQuestCount > 0 ? Singleton<MenuManager>.Instance.buttonYellowColor : Singleton<MenuManager>.Instance.buttonGreyColor;
        repeatableQuestsText.color = claimableRepeatableQuestCount > 0 ? Color.yellow : Color.grey;

        if (claimableRepeatableQuestCount > 0)
        {
            repeatableQuestsText.text = LocalizationManager.Localize("QuestMenuClaimRepeatableQuests").Replace("{x}", claimableRepeatableQuestCount.ToString("0"));
        }

        else
        {
            repeatableQuestsText.text = LocalizationManager.Localize("QuestMenuNoRepeatQuestsToClaim");
        }
    }

    /// <summary>
    /// Clamps the player's guild level to the highest rank index whose building requirement is met,
    /// checking indices 0 through 10, so questRankDisplays needs at least 11 entries. Example:
    /// level 5 with ranks revealed up to index 3 gives 3; with no rank revealed it gives 0.
    /// </summary>
    public int GetHighestViewableQuestBoard()
    {
        int highestQuestLevel = Singleton<SaveFile>.Instance.guildQuestLevel;

        int actualHighestViewableQuestLevel = 0;
        int adventureGuildLevel = Singleton<TownManager>.Instance.GetLevelOfLocation("adventurerguild");

        for (int i = 0; i < 11; i++)
        {
            if (adventureGuildLevel >= Singleton<QuestManager>.Instance.questRankDisplays[i].revealedOnBuildingLevel)
            {
                actualHighestViewableQuestLevel = i;
            }
        }

        highestQuestLevel = Math.Clamp(highestQuestLevel, 0, actualHighestViewableQuestLevel);

        return highestQuestLevel;
    }

    public int GetMenuState()
    {
        return questMenuState;
    }

    /// <summary>
    /// Changes the mode without the book sound that ButtonChangeMenuState plays.
    /// </summary>
    public void SetMenuState(int newMenuState)
    {
        this.questMenuState = newMenuState;
        UpdateMenu();
    }

    public void ShakeBook()
    {
        questBookAnimator.Play("shake", 0, 0f);
    }


    public void QueueToCompleteQuest(QuestInfo questToQueueCompletion)
    {
        questToCompleteAfterCutscene = questToQueueCompletion;
    }

    /// <summary>
    /// Pays out the queued quest questCompletions times. Guild exp is given only if the quest was
    /// never completed before, so repeat claims earn currency but no rank progress. Each pass adds
    /// the currency reward and subtracts one target's worth of progress.
    /// </summary>
    public void CompleteQuest(int questCompletions = 1)
    {
        bool shouldShowGuildRankup = false;

        if (!Singleton<QuestManager>.Instance.HasQuestBeenCompleted(questToCompleteAfterCutscene.questID))
        {
            shouldShowGuildRankup = Singleton<QuestManager>.Instance.GainGuildQuestExp(questToCompleteAfterCutscene.GetExpReward());
        }

        for (int i = 0; i < questCompletions; i++)
        {
            Singleton<SaveFile>.Instance.inventory.ChangeCurrencyAmount(questToCompleteAfterCutscene.GetCurrencyReward());
            Singleton<QuestManager>.Instance.ClearProgressOfQuest(questToCompleteAfterCutscene.questID);
        }

        // Must come after the exp check above; if the order were reversed, the check would already
        // see the quest as completed and skip the first-time exp.
        Singleton<QuestManager>.Instance.CompleteQuest(questToCompleteAfterCutscene.questID);

        UpdateMenu();

        Singleton<AudioManager>.Instance.PlaySound("completequest", 1f);

        ShakeBook();

        questToCompleteAfterCutscene = null;

        Singleton<MenuManager>.Instance.currencyPanel.UpdatePanel();
        Singleton<MenuManager>.Instance.overviewPanel.UpdatePanel();

        Singleton<AchievementManager>.Instance.CompleteAchievement("FirstQuest");

        // The rank-up screen opens last, after the menu and panels already show the new state.
        if (shouldShowGuildRankup)
        {
            guildRankUpScreen.StartScreen();
        }
    }








    /// <summary>
    /// Wraps past the last revealed rank back to 0. The accept board plays a board sound, and both
    /// book modes play a page-turn sound.
    /// </summary>
    public void ButtonIncreaseRank()
    {
        currentViewingRank += 1;

        if (currentViewingRank >= maxViewingRank)
        {
            currentViewingRank = 0;
        }

        if (questMenuState == 0)
        {
            Singleton<AudioManager>.Instance.PlaySound("nextquestboard", 1f);
        }

        else
        {
            Singleton<AudioManager>.Instance.PlaySound("turnpage", 1f);
        }

        UpdateMenu();
    }

    /// <summary>
    /// Wraps below 0 to maxViewingRank - 1, the highest revealed rank.
    /// </summary>
    public void ButtonDecreaseRank()
    {
        currentViewingRank -= 1;

        if (currentViewingRank < 0)
        {
            currentViewingRank = maxViewingRank - 1;
        }

        if (questMenuState == 0)
        {
            Singleton<AudioManager>.Instance.PlaySound("nextquestboard", 1f);
        }

        else
        {
            Singleton<AudioManager>.Instance.PlaySound("turnpage", 1f);
        }

        UpdateMenu();
    }
    /// <summary>
    /// Jumps straight to the given rank index, which UpdateMenu then uses to pick the board prefab
    /// and highlight the matching letter.
    /// </summary>
    public void ButtonGoToRank(int newRank)
    {
        currentViewingRank = newRank;

        if (questMenuState == 0)
        {
            Singleton<AudioManager>.Instance.PlaySound("nextquestboard", 1f);
        }

        else
        {
            Singleton<AudioManager>.Instance.PlaySound("turnpage", 1f);
        }

        UpdateMenu();
    }

    /// <summary>
    /// Does nothing while the text cutscene or the rank-up screen is active, so the player cannot
    /// go home until they close.
    /// </summary>
    public void ButtonHandleBack()
    {
        if (textCutsceneMenu.gameObject.activeInHierarchy == true)
        {
            return;
        }

        if (guildRankUpScreen.gameObject.activeInHierarchy == true)
        {
            return;
        }

        Singleton<AudioManager>.Instance.PlaySound("menupress", 1f);
        Singleton<MenuManager>.Instance.GoToMenu("HomeMenu", transform.GetSiblingIndex());
    }

    /// <summary>
    /// Switching to mode 0 plays a close-book sound; any other mode plays an open-book sound.
    /// </summary>
    public void ButtonChangeMenuState(int newState)
    {
        questMenuState = newState;

        if (questMenuState == 0)
        {
            Singleton<AudioManager>.Instance.PlaySound("closebook", 1f);
        }

        else
        {
            Singleton<AudioManager>.Instance.PlaySound("openbook", 1f);
        }

        UpdateMenu();
    }

    /// <summary>
    /// Claims every ready repeatable quest in one press by queueing and completing each one
    /// immediately. Each quest is paid floor(progress / target) times: progress 35 with a target of
    /// 10 gives three payouts and leaves 5. These quests are already completed, so no guild exp is
    /// given, and UpdateMenu runs once per claimed quest.
    /// </summary>
    public void ButtonCompleteAllRepeatableQuests()
    {
        if (Singleton<QuestManager>.Instance.GetAmountOfClaimableRepeatableQuests() <= 0)
        {
            return;
        }

        for (int i = 0; i < Singleton<QuestManager>.Instance.questDatabaseList.Count; i++)
        {
            QuestInfo checkedQuest = Singleton<QuestManager>.Instance.questDatabaseList[i];

            if (Singleton<QuestManager>.Instance.HasQuestBeenCompleted(checkedQuest.questID) == true && checkedQuest.repeatable == true && Singleton<QuestManager>.Instance.MeetsRequirementsToCompleteQuest(checkedQuest) == true)
            {
                int questCompletions = Singleton<QuestManager>.Instance.CheckHowManyTimesCanCompleteQuest(checkedQuest);
                QueueToCompleteQuest(checkedQuest);
                CompleteQuest(questCompletions);
            }
        }
    }
}
