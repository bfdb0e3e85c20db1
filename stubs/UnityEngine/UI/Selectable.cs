// Stand-in for Unity (UnityEngine.UI): Selectable, a UI element that can be selected and turned off.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }
}
