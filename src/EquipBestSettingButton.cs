/*
 * Shows a stat's name and passes that stat to the equipment menu when pressed. UpdateButton must
 * run before any press.
 */
using UnityEngine;
using TMPro;

[System.Serializable]
public class EquipBestSettingButton : MonoBehaviour
{
    public TextMeshProUGUI statName;

    private StatInfo statOnButton;

    public void UpdateButton(StatInfo statInfo)
    {
        statOnButton = statInfo;
        statName.text = statInfo.GetName();
    }

    public void ButtonPress()
    {
        Singleton<MenuManager>.Instance.equipmentMenu.ButtonSetEquipBestStat(statOnButton);
    }
}
