/*
 * Displays one mod-supplied emblem sprite; pressing it stores that ID as the save file's custom
 * guild emblem and refreshes the guild creation menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizationCustomGuildIconButton : MonoBehaviour
{
    public Image guildIconImage;
    string customSpriteID;

    public void ButtonPress()
    {
        Singleton<SaveFile>.Instance.guildEmblemCustomID = customSpriteID;
        Singleton<MenuManager>.Instance.guildCreationMenu.UpdateMenu();
    }

    /// <summary>
    /// Activates itself so a reused, hidden button reappears.
    /// </summary>
    public void UpdateButton(string customSpriteID)
    {
        gameObject.SetActive(true);
        this.customSpriteID = customSpriteID;
        guildIconImage.sprite = Singleton<ModdingManager>.Instance.GetCustomEmblem(customSpriteID);
    }
}
