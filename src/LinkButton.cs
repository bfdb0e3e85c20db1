/*
 * A button that opens its configured linkUrl through Application.OpenURL when pressed.
 */
using UnityEngine;

public class LinkButton : MonoBehaviour
{
    public string linkUrl;

    public void ButtonPress()
    {
        Application.OpenURL(linkUrl);
    }
}
