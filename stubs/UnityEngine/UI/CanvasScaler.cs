// Stand-in for Unity (UnityEngine.UI): CanvasScaler, the UI's reference size as a plain value.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }
}
