// Stand-in for Steamworks.NET (Steamworks.SteamUtils): the stand-in client is never a Steam Deck and
// has no Big Picture overlay, so the gamepad text input never opens.
namespace Steamworks
{
    public static class SteamUtils
    {
        public static bool IsSteamRunningOnSteamDeck()
        {
            return false;
        }

        /// <summary>
        /// Opens Steam's on-screen keyboard; there is none here, so it returns false.
        /// </summary>
        public static bool ShowGamepadTextInput(EGamepadTextInputMode eInputMode, EGamepadTextInputLineMode eLineInputMode, string pchDescription, uint unCharMax, string pchExistingText)
        {
            return false;
        }

        public static uint GetEnteredGamepadTextLength()
        {
            return 0;
        }

        /// <summary>
        /// The text entered in the on-screen keyboard; with none ever opened there is no text.
        /// </summary>
        public static bool GetEnteredGamepadTextInput(out string pchText, uint cchText)
        {
            pchText = "";
            return false;
        }
    }
}
