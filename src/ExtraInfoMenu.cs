/*
 * Lists reference entries in three categories: seen tutorials (0), positive status effects (1) and
 * negative status effects (2). Each refresh blanks every button, fills one button per entry from
 * TutorialManager or StatusEffectDatabase, and colours the selected category tab green. The arrow
 * buttons cycle through the categories with wraparound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExtraInfoMenu : MainMenu
{
    public List<ExtraInfoButton> extraInfoButtons;
    public List<Image> categoryButtonImages;

    /// <summary>
    /// Index of the last category, not a count; categories run from 0 to 2.
    /// </summary>
    int maxCategories = 2;
    int currentCategory;

    List<TutorialInfo> seenTutorials = new List<TutorialInfo>();

    public override void TurnOnMenu()
    {
        // A fresh list each time the menu opens; the category chosen last time is kept.
        seenTutorials = new List<TutorialInfo>();
        gameObject.SetActive(true);
        UpdateMenu();
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    public override void GoBackOneStep()
    {
        Singleton<MenuManager>.Instance.GoToLastMenu();
    }

    void UpdateMenu()
    {
        foreach (ExtraInfoButton extraInfoButton in extraInfoButtons)
        {
            // Hides every button so unused ones stay hidden after the lists are filled.
            extraInfoButton.UpdateButton(null, null);
        }
        foreach (Image image in categoryButtonImages)
        {
            image.color = Singleton<MenuManager>.Instance.buttonBlueColor;
        }
        switch (currentCategory)
        {
            case 0:
                seenTutorials.Clear();
                // The cleared list is replaced by the manager's list, which the buttons then read
                // from.
                seenTutorials = Singleton<TutorialManager>.Instance.GetAllSeenTutorials();
                for (int i = 0; i < seenTutorials.Count; i++)
                {
                    // Button i shows entry i, so there must be at least as many buttons as entries
                    // in any category.
                    extraInfoButtons[i].UpdateButton(seenTutorials[i], null);
                }
                break;
            case 1:
                List<StatusEffectInfo> allPositiveStatusEffects = Singleton<StatusEffectDatabase>.Instance.GetAllPositiveStatusEffects();
                for (int i = 0; i < allPositiveStatusEffects.Count; i++)
                {
                    extraInfoButtons[i].UpdateButton(null, allPositiveStatusEffects[i]);
                }
                break;
            case 2:
                List<StatusEffectInfo> allNegativeStatusEffects = Singleton<StatusEffectDatabase>.Instance.GetAllNegativeStatusEffects();
                for (int i = 0; i < allNegativeStatusEffects.Count; i++)
                {
                    extraInfoButtons[i].UpdateButton(null, allNegativeStatusEffects[i]);
                }
                break;
        }
        // Needs a tab image for each category index from 0 to maxCategories.
        categoryButtonImages[currentCategory].color = Singleton<MenuManager>.Instance.buttonGreenColor;
    }

    public void ButtonCategory(int category)
    {
        currentCategory = category;
        UpdateMenu();
    }

    public void ButtonNextCategoryLeft()
    {
        currentCategory--;
        if (currentCategory < 0)
        {
            // Left from 0 wraps to 2; right from 2 wraps to 0.
            currentCategory = maxCategories;
        }
        UpdateMenu();
    }
    public void ButtonNextCategoryRight()
    {
        currentCategory++;
        if (currentCategory > maxCategories)
        {
            currentCategory = 0;
        }
        UpdateMenu();
    }

    public void ButtonBackPress()
    {
        Singleton<MenuManager>.Instance.GoToLastMenuWithOverviewOpen();
    }
}
