// Stand-in for Rewired (Rewired.UI.ControlMapper.ControlMapper): the screen where the player remaps
// controls. Open shows it and Close hides it; the maps it shows are the player's live maps.
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        public bool isOpen { get; private set; }

        public void Open()
        {
            isOpen = true;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides the screen. The maps are changed in place, so save has nothing more to keep.
        /// </summary>
        public void Close(bool save)
        {
            isOpen = false;
            gameObject.SetActive(false);
        }
    }
}
