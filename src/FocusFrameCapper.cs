/*
 * Sets the target frame rate from the save file's limit, and lowers it to UnfocusedFPS while the
 * window lacks focus if the reduce option is on.
 */
using UnityEngine;

public class FocusFrameCapper : MonoBehaviour
{
    public int UnfocusedFPS = 5;

    /// <summary>
    /// Starts false, so the first focused frame applies the saved limit.
    /// </summary>
    private bool _lastfocused;

    private void Update()
    {
        if (Singleton<SaveFile>.Instance == null) return;

        if (!Singleton<SaveFile>.Instance.reduceFPSUnfocusedOption)
        {
            SetFPS(Singleton<SaveFile>.Instance.fpsLimitOption);
            return;
        }

        // Only a change in focus triggers a switch, not every frame.
        if (Application.isFocused && !_lastfocused)
        {
            SetFPS(Singleton<SaveFile>.Instance.fpsLimitOption);
        }
        else if (!Application.isFocused && _lastfocused)
        {
            SetFPS(UnfocusedFPS);
        }

        _lastfocused = Application.isFocused;
    }

    void SetFPS(int fps)
    {
        // Skips the assignment when the target is already equal, since the option-off branch calls
        // this every frame.
        if (Application.targetFrameRate == fps)
            return;

        Application.targetFrameRate = fps;
    }
}
