// Stand-in for Unity (UnityEngine.UI): ScrollRect, its scroll position (0 to 1 on each axis) as a plain value.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public Vector2 normalizedPosition { get; set; }
    }
}
