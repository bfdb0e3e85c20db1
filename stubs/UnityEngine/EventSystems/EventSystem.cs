// Stand-in for Unity (UnityEngine.EventSystems): EventSystem, holds which UI object is selected;
// current is the one most recently enabled.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private GameObject selected;

        public static EventSystem current { get; private set; }

        public GameObject currentSelectedGameObject { get { return selected; } }

        private void OnEnable()
        {
            current = this;
        }

        private void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }
}
