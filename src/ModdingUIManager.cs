/*
 * Pages the loaded custom face and emblem sprite keys across fixed lists of buttons. Each Update
 * method hides all its buttons, hands the keys for the current page to the buttons in order, then
 * recounts the pages. The Next and Back methods wrap the page number and redraw, and face and
 * emblem paging keep separate state.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ModdingUIManager : Singleton<ModdingUIManager>
{
    public List<CustomizationCustomFaceButton> customFaceButtons;
    public List<CustomizationCustomGuildIconButton> customGuildButtons;

    int totalCustomFaceImagePages;
    int currentCustomFaceImagePage;

    int totalCustomEmblemImagePages;
    int currentCustomEmblemImagePage;

    private void Start()
    {
        // Both sections start on page 1 of 1 until an update recounts them.
        totalCustomFaceImagePages = 1;
        currentCustomFaceImagePage = 1;

        totalCustomEmblemImagePages = 1;
        currentCustomEmblemImagePage = 1;

    }

    public void UpdateCustomFaceButtons()
    {
        Dictionary<string, Sprite>.KeyCollection spriteNames = ModdingManager.Instance.customSpritesDictionary.Keys;
        int amountOfSprites = spriteNames.Count;

        foreach (var button in customFaceButtons)
        {
            button.gameObject.SetActive(false);
        }

        // Example with 6 buttons and 14 keys on page 3: min is 12 and max is min(13, 17) = 13, so
        // only the first two buttons get keys and the rest stay hidden. With no keys, max is -1
        // and no button is given a name.
        int minimumSpriteIndex = (currentCustomFaceImagePage - 1) * customFaceButtons.Count;
        int maximumSpriteIndex = Math.Min(spriteNames.Count - 1, minimumSpriteIndex + customFaceButtons.Count - 1);

        int i = 0;
        int buttonIndex = 0;

        // Keys are walked in the dictionary's enumeration order, skipping until the page's first
        // index and stopping after its last.
        foreach (var name in spriteNames)
        {
            if (i < minimumSpriteIndex)
            {
                i++;
                continue;
            }

            if (i > maximumSpriteIndex)
            {
                i++;
                break;
            }


            customFaceButtons[buttonIndex].UpdateButton(name);
            buttonIndex++;
            i++;
        }

        // The loop gives ceil(keys / buttons) with a floor of 1: 14 keys over 6 buttons gives 3,
        // and 0 keys gives 1. The count is taken after drawing, so the page just shown was checked
        // against the previous count.
        totalCustomFaceImagePages = 1;
        while (amountOfSprites > customFaceButtons.Count)
        {
            amountOfSprites = amountOfSprites - customFaceButtons.Count;
            totalCustomFaceImagePages++;
        }
    }

    public void CustomFacesPageNext()
    {
        currentCustomFaceImagePage++;

        // Going past the last page wraps to page 1.
        if (currentCustomFaceImagePage > totalCustomFaceImagePages)
        {
            currentCustomFaceImagePage = 1;
        }

        UpdateCustomFaceButtons();
    }

    public void CustomFacesPageBack()
    {
        currentCustomFaceImagePage--;

        // Going back from page 1 wraps to the last page.
        if (currentCustomFaceImagePage < 1)
        {
            currentCustomFaceImagePage = totalCustomFaceImagePages;
        }

        UpdateCustomFaceButtons();
    }

    public string GetCurrentCustomFacePageString()
    {
        // Formatted as current/total, for example "2/3".
        return currentCustomFaceImagePage.ToString("0") + "/" + totalCustomFaceImagePages.ToString("0");
    }


    public void UpdateCustomGuildButtons()
    {
        Dictionary<string, Sprite>.KeyCollection spriteNames = ModdingManager.Instance.customEmblemsDictionary.Keys;
        int amountOfSprites = spriteNames.Count;

        foreach (var button in customGuildButtons)
        {
            button.gameObject.SetActive(false);
        }

        // Same paging as the face buttons, using the emblem dictionary and the guild buttons.
        int minimumSpriteIndex = (currentCustomEmblemImagePage - 1) * customGuildButtons.Count;
        int maximumSpriteIndex = Math.Min(spriteNames.Count - 1, minimumSpriteIndex + customGuildButtons.Count - 1);

        int i = 0;
        int buttonIndex = 0;

        foreach (var name in spriteNames)
        {
            if (i < minimumSpriteIndex)
            {
                i++;
                continue;
            }

            if (i > maximumSpriteIndex)
            {
                i++;
                break;
            }


            customGuildButtons[buttonIndex].UpdateButton(name);
            buttonIndex++;
            i++;
        }

        totalCustomEmblemImagePages = 1;
        while (amountOfSprites > customGuildButtons.Count)
        {
            amountOfSprites = amountOfSprites - customGuildButtons.Count;
            totalCustomEmblemImagePages++;
        }
    }

    public void CustomEmblemsPageNext()
    {
        currentCustomEmblemImagePage++;

        if (currentCustomEmblemImagePage > totalCustomEmblemImagePages)
        {
            currentCustomEmblemImagePage = 1;
        }

        UpdateCustomGuildButtons();
    }

    public void CustomEmblemsPageBack()
    {
        currentCustomEmblemImagePage--;

        if (currentCustomEmblemImagePage < 1)
        {
            currentCustomEmblemImagePage = totalCustomEmblemImagePages;
        }

        UpdateCustomGuildButtons();
    }

    public string GetCurrentCustomEmblemPageString()
    {
        return currentCustomEmblemImagePage.ToString("0") + "/" + totalCustomEmblemImagePages.ToString("0");
    }

}
