using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;

/// <summary>
/// Banner across the dungeon screen for what just happened (an encounter, a trap, a shrine...). A
/// new message replaces the one shown; the banner hides itself after a few seconds of real time,
/// whatever the dungeon speed.
/// </summary>
public class DungeoningImportantMessagePanel : MonoBehaviour
{
    public enum ImportantDungeonMessageType
    {
        BattleEncounter,
        BattleEncounterAdvantage,
        BattleEncounterAmbushed,
        BattleEncounterWon,
        BattleEncounterLost,
        BossEncounter,
        MimicEncounter,
        FountainHeal,
        Shrine,
        TrapDisarming,
        TrapDisarmed,
        TrapSprung,
        TrapDidNotSpring,
        InvisibleEvent,
        RevealAllHiddenEventsOnFloor,
        LockedEventHasTools,
        LockedEventNoTools,
        LockedEventUnlockSuccess,
        LockedEventUnlockFail,
        AbyssCheckpoint,
        PartyWipedOut
    }

    public TextMeshProUGUI messageText;
    public float secondsShown = 2f;

    private float timer;

    /// <summary>
    /// The text is the localization key "DungeoningImportantMessage" plus the type's name, with
    /// {x} replaced by the amount (for example the number of events revealed).
    /// </summary>
    public void DisplayImportantMessage(ImportantDungeonMessageType messageType, int amount = 0)
    {
        messageText.text = LocalizationManager.Localize("DungeoningImportantMessage" + messageType.ToString()).Replace("{x}", amount.ToString("0"));
        timer = secondsShown;
        gameObject.SetActive(true);
    }

    void Update()
    {
        timer -= Time.unscaledDeltaTime;
        if (timer <= 0f)
        {
            gameObject.SetActive(false);
        }
    }
}
