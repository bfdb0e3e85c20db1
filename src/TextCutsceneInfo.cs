/*
 * Asset describing a text cutscene, with a background toggle and an action for afterwards;
 * GetCutsceneText returns one page localized.
 */
using Assets.SimpleLocalization.Scripts;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "TextCutsceneInfo", menuName = "ScriptableObjects/TextCutsceneInfo")]
public class TextCutsceneInfo : ScriptableObject
{
    // One localization key a page.
    public List<string> cutsceneText;
    public bool showBackground = true;
    public AfterCutsceneAction afterCutsceneAction;

    public string GetCutsceneText(int page)
    {
        // The page indexes the list from zero; an index outside it throws.
        return LocalizationManager.Localize(cutsceneText[page]);
    }
}
