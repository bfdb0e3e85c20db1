/*
 * Passes the end of the open animation to the dungeon select menu, which clears the mists.
 */
using UnityEngine;

public class MistLockPanelAnimatorListener : MonoBehaviour
{
    public DungeonSelectMenu dungeonSelectMenu;
    
    public void EndOpenAnimation()
    {
        dungeonSelectMenu.ClearTheMists();
    }
}
