/*
 * Shows and runs one god shrine favor: changing race, recording kills for every known monster, or
 * raising world monster strength. UpdateButton picks the favor's god, label and cost, and stores
 * the requirement result and cost in fields that ButtonPress later reads as its gates. A
 * successful press applies the favor, subtracts the cost, then reruns UpdateButton and refreshes
 * the shrine menu and currency panel so the display matches the new state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GodShrinesFavorButton : MonoBehaviour
{
    public Image godIcon;
    public TextMeshProUGUI godRequirementText;
    public TextMeshProUGUI favorText;
    public TextMeshProUGUI currencyNeededText;
    [Space]
    public WorldSettingsMenu WorldSettingsMenu;


    /// <summary>
    /// Every favor needs its god at this level; the same value is shown in the requirement text.
    /// </summary>
    private int godLevelRequired = 100;
    private bool meetsGodRequirement;
    private int favorCurrencyCost;

    GodShrinesFavor favor;

    /// <summary>
    /// Set by UpdateButton when gameplay ignores god requirements; ButtonPress then skips the
    /// currency check.
    /// </summary>
    bool isindebugmode;


    public void UpdateButton(GodShrinesFavor newFavor)
    {
        favor = newFavor;

        GodInfo godinfo = null;

        // Reactivated first so a button hidden earlier at maximum monster strength shows again
        // when reused for another favor.
        gameObject.SetActive(true);

        // Switch for each type of favor
        switch (favor)
        {

            // Change Race
            case GodShrinesFavor.ChangeRace:
                godinfo = GodsManager.Instance.GetGodInfo("godlife");
                favorText.text = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("GodShrinesMenuChangeRaceButton");
                favorCurrencyCost = 1_000_000;
                break;

            case GodShrinesFavor.GainBeastiaryKills:
                godinfo = GodsManager.Instance.GetGodInfo("goddeath");
                favorText.text = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("GodShrinesMenuGainBeastiaryKillButton");
                favorCurrencyCost = 100_000;
                break;

            case GodShrinesFavor.IncreaseMonsterStrength:
                godinfo = GodsManager.Instance.GetGodInfo("godwarfare");
                string beginning = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("GodShrinesMenuMonsterStrengthUpButton");
                // The localized text's "{x}" token gets the current strength, e.g. strength 2
                // gives "x2".
                favorText.text = beginning.Replace("{x}", string.Format("x{0}", SaveFile.Instance.worldMonsterStrength));
                favorCurrencyCost = 1_000_000;
                // Hidden when the current strength matches the last entry of the settings list,
                // since there is no higher step to buy.
                if (Mathf.Approximately(SaveFile.Instance.worldMonsterStrength, WorldSettingsMenu.monsterStrengthSettings[WorldSettingsMenu.monsterStrengthSettings.Count - 1]))
                {
                    gameObject.SetActive(false);
                }
                break;
        }

        // Check God requirement
        meetsGodRequirement = GodsManager.Instance.GetGodLevel(godinfo.godID) >= godLevelRequired;
        // The gameplay override counts the requirement as met whatever the god's level.
        if (GameplayManager.Instance.ignoreGodRequirements)
        {
            meetsGodRequirement = true;
            isindebugmode = true;
        }

        // Update Display Stuff
        godIcon.sprite = godinfo.iconLong;
        // The icon is greyed out while the level requirement is unmet.
        godIcon.color = meetsGodRequirement ? godinfo.mainColor : Color.grey;

        godRequirementText.text = $"{godinfo.GetDisplayName()} Lv {godLevelRequired}";
        godRequirementText.color = meetsGodRequirement ? Color.white : Color.red;

        currencyNeededText.text = favorCurrencyCost.ToString("0");
        // Only colors the cost; the real affordability gate is in ButtonPress.
        currencyNeededText.color = SaveFile.Instance.inventory.HasEnoughCurrency(favorCurrencyCost) ? Color.yellow : Color.red;
    }

    public void ButtonPress()
    {
        // Don't do any if player does not have requirements
        if (!meetsGodRequirement) return;
        // Both gates use values cached by the last UpdateButton call, so UpdateButton must have
        // run for this favor before a press.
        if (!isindebugmode && !SaveFile.Instance.inventory.HasEnoughCurrency(favorCurrencyCost)) return;


        // Do favor stuff
        switch (favor)
        {

            // Change Race
            case GodShrinesFavor.ChangeRace:
                // Only opens the race menu; the currency is spent here on the press, not when the
                // change is completed.
                MenuManager.Instance.GoToMenu("CharacterChangeRaceMenu", 0);
                break;


            case GodShrinesFavor.GainBeastiaryKills:
                GuildManager.Instance.ReportAllKnownMonstersDefeat();
                break;


            case GodShrinesFavor.IncreaseMonsterStrength:
                float monsterStrength = SaveFile.Instance.worldMonsterStrength;
                // Steps one entry up the settings list and clamps so the last entry stays put,
                // e.g. list [1, 2, 3] with strength 2 moves to 3. A strength not in the list gives
                // IndexOf -1, which becomes 0, the first setting.
                int index = WorldSettingsMenu.monsterStrengthSettings.IndexOf(monsterStrength);
                index++;
                index = Mathf.Clamp(index, 0, WorldSettingsMenu.monsterStrengthSettings.Count - 1);
                SaveFile.Instance.worldMonsterStrength = WorldSettingsMenu.monsterStrengthSettings[index];
                break;
        }


        // Spend currency
        SaveFile.Instance.inventory.ChangeCurrencyAmount(-favorCurrencyCost);
        AudioManager.Instance.PlaySound("buy", 1);

        // Update stuff
        UpdateButton(favor);
        // The UpdateButton call above refreshes this button's label, cost color and visibility;
        // the menu and currency panel follow so the spent currency shows.
        MenuManager.Instance.godsShrineMenu.UpdateMenu();
        MenuManager.Instance.currencyPanel.UpdatePanel(false);
    }
}
