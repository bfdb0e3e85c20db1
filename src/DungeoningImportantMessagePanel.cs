using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;

/// <summary>
/// Banner across the dungeon screen for what just happened (an encounter, a trap, a shrine...). A
/// new message replaces the one shown; the banner hides itself after a few seconds of real time,
/// whatever the dungeon speed, and the dungeon then goes on from what it announced.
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

    private ImportantDungeonMessageType shownMessageType;

    /// <summary>
    /// The text is the localization key "DungeoningImportantMessage" plus the type's name, with
    /// {x} replaced by the amount (for example the number of events revealed).
    /// </summary>
    public void DisplayImportantMessage(ImportantDungeonMessageType messageType, int amount = 0)
    {
        messageText.text = LocalizationManager.Localize("DungeoningImportantMessage" + messageType.ToString()).Replace("{x}", amount.ToString("0"));
        timer = secondsShown;
        shownMessageType = messageType;
        gameObject.SetActive(true);
    }

    void Update()
    {
        timer -= Time.unscaledDeltaTime;
        if (timer <= 0f)
        {
            gameObject.SetActive(false);
            FinishMessage();
        }
    }

    /// <summary>
    /// What follows the message: an announced encounter starts, a won or lost battle closes, a
    /// trap or lock is tried, a checkpoint is kept, a wiped party leaves, and after the rest the
    /// party walks on. A hidden event goes on by itself once revealed.
    /// </summary>
    private void FinishMessage()
    {
        DungeonManager dungeonManager = Singleton<DungeonManager>.Instance;
        switch (shownMessageType)
        {
            case ImportantDungeonMessageType.BattleEncounter:
                dungeonManager.StartEncounter(BattleManager.BattleType.Normal);
                break;
            case ImportantDungeonMessageType.BattleEncounterAdvantage:
                dungeonManager.StartEncounter(BattleManager.BattleType.Advantage);
                break;
            case ImportantDungeonMessageType.BattleEncounterAmbushed:
                dungeonManager.StartEncounter(BattleManager.BattleType.Ambush);
                break;
            case ImportantDungeonMessageType.BattleEncounterWon:
            case ImportantDungeonMessageType.BattleEncounterLost:
                Singleton<BattleManager>.Instance.CloseMenu();
                break;
            case ImportantDungeonMessageType.BossEncounter:
                dungeonManager.StartBossEncounter();
                break;
            case ImportantDungeonMessageType.MimicEncounter:
                dungeonManager.StartMimicEncounter();
                break;
            case ImportantDungeonMessageType.TrapDisarming:
                dungeonManager.AttemptTrapDisarming();
                break;
            case ImportantDungeonMessageType.TrapDisarmed:
                dungeonManager.TrapDisarmed();
                break;
            case ImportantDungeonMessageType.LockedEventHasTools:
                dungeonManager.AttemptLockpickChance();
                break;
            case ImportantDungeonMessageType.LockedEventUnlockSuccess:
                dungeonManager.TriggerUnlockedCurrentDungeonEventObject();
                break;
            case ImportantDungeonMessageType.AbyssCheckpoint:
                Singleton<SaveFile>.Instance.SetHighestAbyssCheckpoint();
                dungeonManager.dungeonRoamer.ResumeRoamer();
                break;
            case ImportantDungeonMessageType.PartyWipedOut:
                Singleton<MenuManager>.Instance.dungeoningMenu.OnEndDungeon();
                dungeonManager.EndDungeon(true, false);
                break;
            case ImportantDungeonMessageType.InvisibleEvent:
            case ImportantDungeonMessageType.RevealAllHiddenEventsOnFloor:
                break;
            default:
                dungeonManager.dungeonRoamer.ResumeRoamer();
                break;
        }
    }
}
