/*
 * Passes the credits animation's end event to the menu, which shows the thanks message.
 */
using UnityEngine;

public class CreditsMenuAnimListener : MonoBehaviour
{
    public CreditsMenu creditsMenu;

    // Called from Animation ONLY
    public void EndOfAnim()
    {
        creditsMenu.EnableThanksForPlayingMessage();
    }
}
