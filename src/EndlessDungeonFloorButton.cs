/*
 * Floor picker that unlocks only floors up to the saved highest endless dungeon floor.
 * UpdateButton must run first, because ButtonPress reuses the floor and lock state it stores.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;

public class EndlessDungeonFloorButton : MonoBehaviour
{
    [Required] public TextMeshProUGUI floorText;
    [Required] public Image buttonImage;
    
    private int floorOnButton;
    private bool canGoToFloor;

    public void UpdateButton(int floor)
    {
        floorText.text = floor.ToString("0");
        floorOnButton = floor;

        // With a best of 10, floors 1 to 10 are usable and floor 11 stays grey.
        canGoToFloor = Singleton<SaveFile>.Instance.highestEndlessDungeonFloor >= floor;

        buttonImage.color = canGoToFloor ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonGreyColor;
        floorText.color = canGoToFloor ? Color.white : Color.grey;
    }

    public void ButtonPress()
    {
        if (!canGoToFloor)
            return;

        Singleton<MenuManager>.Instance.dungeonViewMenu.SetDungeonFloor(floorOnButton);
    }
}
