/*
 * Opens the Steam gamepad text overlay when its TMP input field is selected on a Steam Deck, and
 * copies submitted text back into the field. The dismissal callback field doubles as an open flag:
 * it is set when the overlay opens and cleared when it closes.
 */
using UnityEngine;
using Steamworks;
using TMPro;
using Assets.SimpleLocalization.Scripts;

public class SteamdeckKeyboardHandler : MonoBehaviour
{
    public string TitleLocalizationID;

    protected TMP_InputField InputField;
    protected Callback<GamepadTextInputDismissed_t> m_GamepadTextInputDismissed;

    void Start()
    {
        InputField = GetComponent<TMP_InputField>();

        if (!SteamWrapper.IsSteamOK())
        {
            return;
        }

        if (!SteamWrapper.IsSteamRunningOnSteamDeck())
        {
            return;
        }

        // The select listener is registered only when Steam is initialized and running on a Steam
        // Deck.
        InputField.onSelect.AddListener(EnableKeyboard);
    }

    void EnableKeyboard(string call)
    {
        if (m_GamepadTextInputDismissed != null)
        {
            return;
        }
        EGamepadTextInputMode eGamepadTextInputModeNormal = EGamepadTextInputMode.k_EGamepadTextInputModeNormal;
        EGamepadTextInputLineMode eGamepadTextInputLineMode = EGamepadTextInputLineMode.k_EGamepadTextInputLineModeSingleLine;
        string title = LocalizationManager.Localize(TitleLocalizationID);
        uint characterLimit = (uint)InputField.characterLimit;

        if (InputField.lineType != TMP_InputField.LineType.SingleLine)
        {
            eGamepadTextInputLineMode = EGamepadTextInputLineMode.k_EGamepadTextInputLineModeMultipleLines;
        }

        if (SteamUtils.ShowGamepadTextInput(eGamepadTextInputModeNormal, eGamepadTextInputLineMode, title, characterLimit, InputField.text))
        {
            m_GamepadTextInputDismissed = Callback<GamepadTextInputDismissed_t>.Create(DisableKeyboard);
        }
    }

    void DisableKeyboard(GamepadTextInputDismissed_t pCallback)
    {
        // Cleared before the text is read, so the next selection can reopen the overlay whether
        // the input was submitted or cancelled.
        m_GamepadTextInputDismissed = null;
        if (pCallback.m_bSubmitted)
        {
            string text = "";
            // The field keeps its old text unless the input was submitted and reading it succeeds.
            if (SteamUtils.GetEnteredGamepadTextInput(out text, SteamUtils.GetEnteredGamepadTextLength()))
            {
                InputField.text = text;
            }
        }
    }
}
