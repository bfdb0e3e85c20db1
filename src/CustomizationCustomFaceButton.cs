/*
 * Displays one mod-supplied face sprite; pressing it copies that sprite's ID onto the current
 * character and refreshes the character creation menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizationCustomFaceButton : MonoBehaviour
{
    public Image faceImage;
    string customSpriteID;

    public void ButtonPress()
    {
        Singleton<MenuManager>.Instance.GetCurrentCharacter().customFaceID = customSpriteID;
        Singleton<MenuManager>.Instance.characterCreationMenu.UpdateMenu();
    }

    /// <summary>
    /// Until this runs, customSpriteID is null and a press stores null.
    /// </summary>
    public void UpdateButton(string customSpriteID)
    {
        gameObject.SetActive(true);
        this.customSpriteID = customSpriteID;
        faceImage.sprite = Singleton<ModdingManager>.Instance.GetCustomFace(customSpriteID);
    }
}
