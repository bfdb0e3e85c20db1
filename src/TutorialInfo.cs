/*
 * Asset for a tutorial: an ID and its screen images; the title and description are localized from
 * keys built on the ID.
 */
using Assets.SimpleLocalization.Scripts;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "TutorialInfo", menuName = "ScriptableObjects/TutorialInfo")]
public class TutorialInfo : ScriptableObject
{
    public string tutorialID;
    public List<Sprite> tutorialScreens;

    public string GetTitle()
    {
        // For an ID of X the key looked up is TutorialTitleX.
        return LocalizationManager.Localize("TutorialTitle" + tutorialID);
    }

    public string GetDescription()
    {
        return LocalizationManager.Localize("TutorialDesc" + tutorialID);
    }
}
