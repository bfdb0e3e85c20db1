using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on-screen pointer: it wears the sprite chosen in the options and may leave a trail; its
/// position is where its object stands on the screen.
/// </summary>
public class SelectionCursor : Singleton<SelectionCursor>
{
    public Image cursorImage;
    public GameObject cursorTrail;

    /// <summary>
    /// In the order of the cursor choose buttons; the index is what the save file stores.
    /// </summary>
    public List<Sprite> cursorSprites;

    /// <summary>
    /// Puts on the saved cursor and trail a frame in, once GameplayManager's Start has loaded the
    /// options.
    /// </summary>
    private IEnumerator Start()
    {
        yield return null;
        ChangeCursor(Singleton<SaveFile>.Instance.cursorChoiceOption);
        EnableCursorTrail(Singleton<SaveFile>.Instance.cursorTrailOption);
    }

    public void ChangeCursor(int cursorNumber)
    {
        cursorImage.sprite = cursorSprites[cursorNumber];
    }

    public void EnableCursorTrail(bool enable)
    {
        cursorTrail.SetActive(enable);
    }

    /// <summary>
    /// Screen position of the pointer, origin bottom left.
    /// </summary>
    public Vector2 GetPosition()
    {
        return transform.position;
    }
}
