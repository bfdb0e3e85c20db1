/*
 * Draws a three-layer guild emblem on three images, either from values passed in or from those
 * stored in SaveFile. Symbols for the first two images come from the guildEmblemLayerA list and
 * the third from guildEmblemLayerC. A non-empty custom emblem ID replaces the first image with the
 * custom sprite and blanks the second.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;
using Rewired;
using Rewired.Integration.UnityUI;

public class GuildEmblemDisplay : MonoBehaviour
{
    public Image faceLayerImageA;
    public Image faceLayerImageB;
    public Image faceLayerImageC;

    public void UpdateGuildEmblem(int layerIDA, int layerIDB, int layerIDC, bool flipped, Color colorA, Color colorB, Color colorC, string customFaceID = "")
    {
        faceLayerImageA.sprite = Singleton<GuildManager>.Instance.guildEmblemLayerA[layerIDA];
        faceLayerImageB.sprite = Singleton<GuildManager>.Instance.guildEmblemLayerA[layerIDB];
        faceLayerImageC.sprite = Singleton<GuildManager>.Instance.guildEmblemLayerC[layerIDC];

        // Only image A is mirrored: an X scale of -1 flips it horizontally, while images B and C
        // keep their orientation.
        faceLayerImageA.transform.localScale = new Vector2((flipped ? -1 : 1), 1);

        faceLayerImageA.color = colorA;
        faceLayerImageB.color = colorB;
        faceLayerImageC.color = colorC;

        // custom faces
        if (customFaceID != null && customFaceID.Length > 0 && customFaceID != "")
        {
            faceLayerImageA.sprite = Singleton<ModdingManager>.Instance.GetCustomEmblem(customFaceID);
            faceLayerImageB.sprite = Singleton<MenuManager>.Instance.emptySprite;
        }
    }

    public void UpdateGuildEmblemFromSaveFile()
    {
        int guildTypeA = Singleton<SaveFile>.Instance.guildEmblemSymbolA;
        int guildTypeB = Singleton<SaveFile>.Instance.guildEmblemSymbolB;
        int guildTypeC = Singleton<SaveFile>.Instance.guildEmblemSymbolC;
        bool flipped = Singleton<SaveFile>.Instance.guildEmblemFlip;
        Color colorA = Singleton<SaveFile>.Instance.guildEmblemColorA;
        Color colorB = Singleton<SaveFile>.Instance.guildEmblemColorB;
        Color colorC = Singleton<SaveFile>.Instance.guildEmblemColorC;
        string customFaceID = Singleton<SaveFile>.Instance.guildEmblemCustomID;

        UpdateGuildEmblem(guildTypeA, guildTypeB, guildTypeC, flipped, colorA, colorB, colorC, customFaceID);
    }
}
