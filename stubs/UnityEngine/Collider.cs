// Stand-in for Unity (UnityEngine): Collider, a physics shape; a trigger sends its messages when shapes overlap (TriggerContacts).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }
}
