// Stand-in for Rewired (Rewired.UI.ControlMapper.ControlMapper): the screen where the player remaps
// controls. Open shows it and Close hides it; the maps it shows are the player's live maps.
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        public void Open()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The player's choice on the screen: the action's first key on the keyboard map becomes
        /// the key named (for example "Space").
        /// </summary>
        public void AssignKey(string actionName, string elementIdentifierName)
        {
            foreach (ControllerMap map in ReInput.players.GetPlayer(0).controllers.maps.GetAllMaps(ControllerType.Keyboard))
            {
                map.ReplaceFirstElementMap(actionName, elementIdentifierName);
            }
        }

        /// <summary>
        /// Hides the screen. The maps are changed in place; with save, the scene's data store
        /// keeps them.
        /// </summary>
        public void Close(bool save)
        {
            gameObject.SetActive(false);
            if (save && ReInput.userDataStore != null)
            {
                ReInput.userDataStore.Save();
            }
        }
    }
}
