// Stand-in for Unity (UnityEngine): Collider, a physics shape; no physics runs, so trigger calls come only from the console.
namespace UnityEngine
{
    public class Collider : Component
    {
    }
}
