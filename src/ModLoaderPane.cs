using TMPro;
using UnityEngine;

/// <summary>
/// The mod loading panel: shown while many mods load, with a line saying what is being done.
/// </summary>
public class ModLoaderPane : MonoBehaviour
{
    public GameObject panel;
    public TextMeshProUGUI loadingText;

    public void ShowPane()
    {
        panel.SetActive(true);
    }

    public void HidePane()
    {
        panel.SetActive(false);
    }

    public void ShowText(string text)
    {
        loadingText.text = text;
    }
}
