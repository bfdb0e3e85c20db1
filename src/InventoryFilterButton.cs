/*
 * A filter toggle that serves one of three owners: the inventory filter settings menu, the loot
 * filter menu or the sell panel. Each InitializeButton overload stores one owner and nulls the
 * other two, so ButtonPress forwards to a single owner. The button's colour shows either an on/off
 * state or a group's filter status.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryFilterButton : MonoBehaviour
{
    public InventoryFilterButtonMode mode;
    public List<SubItemType> subItemTypes;
    public SubItemTypeGroup group;
    public Image iconImage;
    public Image buttonBackground;
    private InventoryFilterSettingsMenu filterSettingsMenu;
    private ChangeLootFilterMenu changeLootFilterMenu;
    private SellItemsPanel sellItemsPanel;
    /// <summary>
    /// The state a press asks to flip. Manual presses send its negation as the requested new state.
    /// </summary>
    private bool isButtonActive;

    public void InitializeButton(InventoryFilterSettingsMenu filterSettingsMenu, bool setAsActive)
    {
        SetAsActive(setAsActive);
        this.filterSettingsMenu = filterSettingsMenu;
        this.changeLootFilterMenu = null;
        this.sellItemsPanel = null;
    }

    public void InitializeButton(ChangeLootFilterMenu changeLootFilterMenu, bool setAsActive)
    {
        SetAsActive(setAsActive);
        this.filterSettingsMenu = null;
        this.changeLootFilterMenu = changeLootFilterMenu;
        this.sellItemsPanel = null;
    }

    public void InitializeButton(SellItemsPanel sellItemsPanel, bool setAsActive)
    {
        SetAsActive(setAsActive);
        this.filterSettingsMenu = null;
        this.changeLootFilterMenu = null;
        this.sellItemsPanel = sellItemsPanel;
    }

    /// <summary>
    /// When on, the background is green and the icon white. When off, the background is blue, or
    /// red while a loot filter menu is attached, and the icon is grey.
    /// </summary>
    public void SetAsActive(bool active)
    {
        isButtonActive = active;
        Color backgroundFalseColor = MenuManager.Instance.buttonBlueColor;
        if (changeLootFilterMenu != null)
        {
            backgroundFalseColor = MenuManager.Instance.buttonRedColor;
        }
           
        buttonBackground.color = active ? MenuManager.Instance.buttonGreenColor : backgroundFalseColor;
        iconImage.color = active ? Color.white : Color.grey;
    }

    /// <summary>
    /// Only Unfiltered counts as active. PartiallyFiltered shows yellow and Filtered shows red,
    /// both with a grey icon; any other status value throws.
    /// </summary>
    public void SetAsActive(GroupFilterStatus status)
    {
        isButtonActive = status == GroupFilterStatus.Unfiltered ? true : false;
        Color backgroundColor = Color.white;
        switch (status)
        {
            case GroupFilterStatus.Unfiltered:
                backgroundColor = MenuManager.Instance.buttonBlueColor;
                break;
            case GroupFilterStatus.PartiallyFiltered:
                backgroundColor = MenuManager.Instance.buttonYellowColor;
                break;
            case GroupFilterStatus.Filtered:
                backgroundColor = MenuManager.Instance.buttonRedColor;
                break;
            default:
                throw new System.Exception("Wot in tarnation?");
        }

        buttonBackground.color = backgroundColor;
        iconImage.color = isButtonActive ? Color.white : Color.grey;
    }

    /// <summary>
    /// Manual mode sends the sub-item types with the requested state to the settings menu or the
    /// sell panel, but only the types to the loot filter menu. Groups mode works only with a loot
    /// filter menu, and any other mode throws.
    /// </summary>
    public void ButtonPress()
    {
        switch (mode)
        {
            case InventoryFilterButtonMode.Manual:
                if (filterSettingsMenu != null)
                {
                    filterSettingsMenu.FilterPress(this.subItemTypes, !isButtonActive);
                }
                if (changeLootFilterMenu != null)
                {
                    changeLootFilterMenu.FilterPress(this.subItemTypes);
                }
                if(sellItemsPanel != null)
                {
                    sellItemsPanel.FilterPress(this.subItemTypes, !isButtonActive);
                }
                break;
            case InventoryFilterButtonMode.Groups:
                if(changeLootFilterMenu != null)
                {
                    changeLootFilterMenu.GroupPress(this.group);
                }
                break;
            default:
                throw new System.Exception("Wot in tarnation?");
        }
    }
}
