/*
 * Achievement screen with five category pages and a sixth page of totals. UpdateMenu hides every
 * row, then fills rows for the current page or writes the totals. It then highlights the current
 * category button, sets each page's claimable badge and refreshes the currency panel. The category
 * buttons and arrows change currentCategory and redraw through UpdateMenu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;
using TMPro;

public class AchievementMenu : MainMenu
{
    public List<AchievementButton> achievementButtons;
    /// <summary>
    /// Badge objects for pages 0 to 4, in the order PageOne to PageFive.
    /// </summary>
    public List<GameObject> achievementCategoryNotifications;

    public List<Image> categoryButtonImages;
    public TextMeshProUGUI titleText;

    public GameObject totalStatsPanel;
    /// <summary>
    /// Totals texts in a fixed order. UpdateMenu writes 40 of them by index, so the list must hold
    /// at least 40 in the order the getters are called.
    /// </summary>
    public List<TextMeshProUGUI> dataStatsNumberTexts;

    /// <summary>
    /// Pages 0 to 4 list achievements, and the value 5 itself means the totals page.
    /// </summary>
    private int statsCategory = 5;

    private List<AchievementInfo> achievementsList;
    private int currentCategory;

    public override void TurnOnMenu()
    {
        gameObject.SetActive(true);

        //Song
        AudioManager.Instance.PlaySong("guild");

        UpdateMenu();
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    public void UpdateMenu()
    {
        int numCompletedAchievements = AchievementManager.Instance.GetNumberOfCompletedAchievements();
        // This is the total number of achievements in the database, and it forms the right side of
        // the "n / total" title.
        int totalCompletedAchievements = AchievementManager.Instance.achievementDatabase.Count;

        titleText.text = LocalizationManager.Localize("AchievementMenuTitle") + " " +
            numCompletedAchievements.ToString() + " / " + totalCompletedAchievements.ToString();

        foreach (AchievementButton button in achievementButtons)
        {
            // Clearing every row first keeps rows from the previous page from showing when the new
            // page has fewer achievements.
            button.UpdateButton(null);
        }

        if (currentCategory < statsCategory)
        {
            achievementsList = new List<AchievementInfo>();
            achievementsList = AchievementManager.Instance.GetAchievementsInCategory(currentCategory);
            for (int i = 0; i < achievementsList.Count; i++)
            {
                // Rows are filled in database order from index 0. A category therefore needs at
                // least as many buttons as it has achievements.
                achievementButtons[i].UpdateButton(achievementsList[i]);
            }
            totalStatsPanel.SetActive(false);
        } else
        {
            totalStatsPanel.SetActive(true);
            // The totals page replaces the "n / total" title built above.
            titleText.text = LocalizationManager.Localize("AchievementMenuTotalStats");

            GuildManager gM = GuildManager.Instance;


            // Each getter returns its text ready to show, so no formatting is done here.
            dataStatsNumberTexts[0].text = gM.DataGetTotalDungeonTime();
            dataStatsNumberTexts[1].text = gM.DataGetTotalDungeonRuns();
            dataStatsNumberTexts[2].text = gM.DataGetTotalDungeonFloors();
            dataStatsNumberTexts[3].text = gM.DataGetTotalDungeonSuccesses();
            dataStatsNumberTexts[4].text = gM.DataGetTotalDungeonFailures();
            dataStatsNumberTexts[5].text = gM.DataGetTotalDungeonLevelUps();
            dataStatsNumberTexts[6].text = gM.DataGetTotalDungeonExp();
            dataStatsNumberTexts[7].text = gM.DataGetTotalDungeonEvents();
            dataStatsNumberTexts[8].text = gM.DataGetTotalSecretEvents();
            dataStatsNumberTexts[9].text = gM.DataGetTotalEncounters();
            dataStatsNumberTexts[10].text = gM.DataGetTotalAmbushes();
            dataStatsNumberTexts[11].text = gM.DataGetTotalAdvantages();
            dataStatsNumberTexts[12].text = gM.DataGetTotalChestsOpened();
            dataStatsNumberTexts[13].text = gM.DataGetTotalChestsUnlocked();
            dataStatsNumberTexts[14].text = gM.DataGetTotalMimicsFound();
            dataStatsNumberTexts[15].text = gM.DataGetTotalTrapsDisarmed();
            dataStatsNumberTexts[16].text = gM.DataGetTotalTrapsSprung();
            dataStatsNumberTexts[17].text = gM.DataGetTotalTreasureFloors();
            dataStatsNumberTexts[18].text = gM.DataGetTotalItemsGained();
            dataStatsNumberTexts[19].text = gM.DataGetTotalLegendariesFound();
            dataStatsNumberTexts[20].text = gM.DataGetTotalBossKills();
            dataStatsNumberTexts[21].text = gM.DataGetTotalEliteKills();
            dataStatsNumberTexts[22].text = gM.DataGetTotalKills();
            dataStatsNumberTexts[23].text = gM.DataGetTotalDeaths();
            dataStatsNumberTexts[24].text = gM.DataGetTotalRevives();
            dataStatsNumberTexts[25].text = gM.DataGetTotalDamageDealt();
            dataStatsNumberTexts[26].text = gM.DataGetTotalDamageTaken();
            dataStatsNumberTexts[27].text = gM.DataGetTotalHealing();
            dataStatsNumberTexts[28].text = gM.DataGetTotalCrits();
            dataStatsNumberTexts[29].text = gM.DataGetTotalAbilityUses();
            dataStatsNumberTexts[30].text = gM.DataGetTotalBlocks();
            dataStatsNumberTexts[31].text = gM.DataGetTotalDodges();
            dataStatsNumberTexts[32].text = gM.DataGetTotalMisses();
            dataStatsNumberTexts[33].text = gM.DataGetTotalStatusesGained();
            dataStatsNumberTexts[34].text = gM.DataGetTotalSkillLevelUps();
            dataStatsNumberTexts[35].text = gM.DataGetTotalExpGained();
            dataStatsNumberTexts[36].text = gM.DataGetTotalCurrencyGained();
            dataStatsNumberTexts[37].text = gM.DataGetTotalCurrencySpent();
            dataStatsNumberTexts[38].text = gM.DataGetTotalEquipmentUpgrades();
            dataStatsNumberTexts[39].text = gM.DataGetTotalUtilityUses();

        }

        foreach (Image image in categoryButtonImages)
        {
            image.color = MenuManager.Instance.buttonBlueColor;
        }

        // The index runs up to statsCategory, so categoryButtonImages needs six entries, the sixth
        // being the totals button.
        categoryButtonImages[currentCategory].color = MenuManager.Instance.buttonGreenColor;

        // Each badge is on when its page has an achievement that is completed and still unclaimed.
        achievementCategoryNotifications[0].SetActive(AchievementManager.Instance.HasClaimableAchievementsInCategory(AchievementCategory.PageOne));
        achievementCategoryNotifications[1].SetActive(AchievementManager.Instance.HasClaimableAchievementsInCategory(AchievementCategory.PageTwo));
        achievementCategoryNotifications[2].SetActive(AchievementManager.Instance.HasClaimableAchievementsInCategory(AchievementCategory.PageThree));
        achievementCategoryNotifications[3].SetActive(AchievementManager.Instance.HasClaimableAchievementsInCategory(AchievementCategory.PageFour));
        achievementCategoryNotifications[4].SetActive(AchievementManager.Instance.HasClaimableAchievementsInCategory(AchievementCategory.PageFive));

        MenuManager.Instance.currencyPanel.UpdatePanel(false);
    }

    /// <summary>
    /// The value is not checked against the 0 to 5 range.
    /// </summary>
    public void ButtonCategory(int category)
    {
        currentCategory = category;
        UpdateMenu();
    }

    public void ButtonNextCategoryLeft()
    {
        // Going left from page 0 wraps to the totals page (5).
        currentCategory = currentCategory - 1;
        if (currentCategory < 0)
        {
            currentCategory = statsCategory;
        }
        UpdateMenu();
    }

    public void ButtonNextCategoryRight()
    {
        // Going right from the totals page (5) wraps back to page 0.
        currentCategory = currentCategory + 1;
        if (currentCategory > statsCategory)
        {
            currentCategory = 0;
        }
        UpdateMenu();
    }

}
