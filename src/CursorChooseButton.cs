/*
 * A button's sibling index selects the cursor sprite; pressing it applies that cursor, stores the
 * choice and saves the options.
 */
using UnityEngine;

public class CursorChooseButton : MonoBehaviour
{
    public UnityEngine.UI.Image cursorImage;

    public void ButtonPress()
    {
        Singleton<MenuManager>.Instance.selectionCursor.ChangeCursor(transform.GetSiblingIndex());

        Singleton<SaveFile>.Instance.cursorChoiceOption = transform.GetSiblingIndex();
        Singleton<SaveManager>.Instance.SaveOptions();

    }

    public void UpdateButton()
    {
        // The sibling order must match the order of cursorSprites.
        cursorImage.sprite = Singleton<MenuManager>.Instance.selectionCursor.cursorSprites[transform.GetSiblingIndex()];
    }
}
