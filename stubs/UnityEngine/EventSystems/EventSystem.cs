// Stand-in for Unity (UnityEngine.EventSystems): EventSystem; nothing is selected on the console
// (its `call` presses no UI object); current is the one most recently enabled.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        public GameObject currentSelectedGameObject { get { return null; } }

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
