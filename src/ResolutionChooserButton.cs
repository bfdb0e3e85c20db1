/*
 * UpdateButton stores a resolution and labels the button with it. ButtonPress applies that
 * resolution and saves its width and height to the options.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResolutionChooserButton : MonoBehaviour
{
    public TextMeshProUGUI resText;

    int resWidth;
    int resHeight;
    RefreshRate refreshRate;

    public void UpdateButton(Resolution resolution)
    {
        this.gameObject.SetActive(true);

        resWidth = resolution.width;
        resHeight = resolution.height;
        refreshRate = resolution.refreshRateRatio;

        // The refresh rate is rounded to two decimals; for example, 143.856 shows as "143.86 Hz"
        // under "2560x1440".
        resText.text = string.Format("{0}x{1}\n{2} Hz", resolution.width, resolution.height, System.Math.Round(resolution.refreshRateRatio.value, 2));
    }

    public void ButtonPress()
    {
        // The fullscreen option selects borderless full-screen window, otherwise windowed. The
        // refresh rate is applied but not saved.
        Screen.SetResolution(resWidth, resHeight, Singleton<SaveFile>.Instance.fullscreenModeOption == true ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed, refreshRate);

        Singleton<SaveFile>.Instance.resolutionWidthOption = resWidth;
        Singleton<SaveFile>.Instance.resolutionHeightOption = resHeight;

        Singleton<SaveManager>.Instance.SaveOptions();
    }
}
