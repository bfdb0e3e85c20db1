/*
 * Shows either the player's or the dungeon's currency amount, never both, and grants the Rich
 * achievement when the player's total reaches one million.
 */
using UnityEngine;
using TMPro;
using Assets.SimpleLocalization.Scripts;

public class CurrencyPanel : MonoBehaviour
{
    public GameObject playerPanel;
    public GameObject dungeonPanel;

    public TextMeshProUGUI playerCurrencyAmountText;
    public TextMeshProUGUI dungeonCurrencyAmountText;

    public Color currencyNameAbbrevColor;

    public void TurnOnMenu(bool activate = true, bool showDungeonCurrency = false)
    {
        // When activate is false, the panel is hidden but its texts are still updated.
        gameObject.SetActive(activate);
        UpdatePanel(showDungeonCurrency);
    }

    public void UpdatePanel(bool showDungeonCurrency = false)
    {
        dungeonPanel.SetActive(false);
        playerPanel.SetActive(false);

        if (showDungeonCurrency)
        {
            dungeonPanel.SetActive(true);
            // The dungeon amount comes from the separate dungeon inventory.
            dungeonCurrencyAmountText.text = Singleton<SaveFile>.Instance.dungeonInventory.GetCurrencyAmount().ToString("0");
        }
        else
        {
            playerPanel.SetActive(true);
            playerCurrencyAmountText.text = Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount().ToString("0");

            // Checked on every player-panel update, so it runs each time the total is 1,000,000 or
            // more.
            if (Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() >= 1000000)
            {
                Singleton<AchievementManager>.Instance.CompleteAchievement("Rich");
            }
        }
    }
}
