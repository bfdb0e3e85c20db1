// Stand-in for Rewired (Rewired.PlayerMouse): the component that moves a player's on-screen cursor
// from the cursor actions. The console player has no cursor to move, so it carries no state.
using UnityEngine;

namespace Rewired
{
    public class PlayerMouse : MonoBehaviour
    {
    }
}
