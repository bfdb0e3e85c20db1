/*
 * Builds a layered character portrait: a base face sprite, three tinted overlay layers, an effect
 * layer and a mask. UpdateFace takes the sprites from the race's faceIcons entry, and a non-empty
 * custom face ID replaces the base and effect sprites with a sprite from ModdingManager and blanks
 * the overlays. SetFaceMask must run before UpdateFace for the half mask to affect the portrait
 * offset, because the offset is only worked out inside UpdateFace.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterFaceDisplay : MonoBehaviour
{
    public Image faceImage;
    public Image faceLayerImageA;
    public Image faceLayerImageB;
    public Image faceLayerImageC;
    public Image faceEffectLayer;
    public Image faceMaskImage;

    public Sprite fullMask;
    public Sprite halfMask;

    /// <summary>
    /// Written only by SetFaceMask and read only by UpdateFace when choosing the portrait offset.
    /// </summary>
    private bool halfFaceMask;

    public void UpdateFace(string raceName, int faceID, Color colorA, Color colorB, Color colorC, string customFaceID = "")
    {
        RaceInfo raceInfo = Singleton<CharacterMaker>.Instance.GetRace(raceName);

        // faceID indexes the race's faceIcons list directly, and the same entry supplies the base
        // and all three layer sprites.
        faceImage.sprite = raceInfo.faceIcons[faceID].faceSprite;
        faceImage.color = Color.white;

        faceLayerImageA.sprite = raceInfo.faceIcons[faceID].layerSpriteA;
        faceLayerImageB.sprite = raceInfo.faceIcons[faceID].layerSpriteB;
        faceLayerImageC.sprite = raceInfo.faceIcons[faceID].layerSpriteC;

        faceLayerImageA.color = colorA;
        faceLayerImageB.color = colorB;
        faceLayerImageC.color = colorC;

        // The effect layer reuses the base face sprite and is never tinted or moved by this class.
        faceEffectLayer.sprite = raceInfo.faceIcons[faceID].faceSprite;

        // A race flagged to move its portrait up is raised 8 units only when the half mask is in
        // use; every other case resets the offset to zero, so an offset left by an earlier face
        // does not linger.
        if (raceInfo.moveFacePortaitUp && halfFaceMask)
        {
            ChangeFaceOffset(new Vector2(0f, 8f));
        }
        else
        {
            ChangeFaceOffset(new Vector2(0f, 0f));
        }

        // A custom face wins over everything above: overlay layers get an empty sprite and the
        // offset returns to zero even for races flagged to move up.
        if(customFaceID != null && customFaceID.Length > 0 && customFaceID != "")
        {
            faceImage.sprite = Singleton<ModdingManager>.Instance.GetCustomFace(customFaceID);
            faceEffectLayer.sprite = Singleton<ModdingManager>.Instance.GetCustomFace(customFaceID);

            faceLayerImageA.sprite = Singleton<MenuManager>.Instance.emptySprite;
            faceLayerImageB.sprite = Singleton<MenuManager>.Instance.emptySprite;
            faceLayerImageC.sprite = Singleton<MenuManager>.Instance.emptySprite;

            ChangeFaceOffset(new Vector2(0, 0));
        }
    }

    public void GetCharactersFace(Character character)
    {
        UpdateFace(character.characterRaceID, character.characterFaceNumber, character.faceColorA, character.faceColorB, character.faceColorC, character.customFaceID);
    }

    public void SetFaceMask(bool half)
    {
        faceMaskImage.sprite = half ? halfMask : fullMask;
        this.halfFaceMask = half;
    }

    /// <summary>
    /// Only the base face and the three overlays turn grey; the effect layer and mask keep their
    /// colours. The next UpdateFace sets the base back to white and the overlays to the colours
    /// passed in.
    /// </summary>
    public void SetAsDead()
    {
        faceImage.color = Color.grey;
        faceLayerImageA.color = Color.grey;
        faceLayerImageB.color = Color.grey;
        faceLayerImageC.color = Color.grey;
    }

    /// <summary>
    /// Moves the base and the three overlays together so they stay aligned; the effect layer and
    /// the mask stay where they are.
    /// </summary>
    private void ChangeFaceOffset(Vector2 position)
    {
        faceImage.rectTransform.anchoredPosition = position;

        faceLayerImageA.rectTransform.anchoredPosition = position;
        faceLayerImageB.rectTransform.anchoredPosition = position;
        faceLayerImageC.rectTransform.anchoredPosition = position;
    }
}
