// Stand-in for Unity (UnityEngine): SphereCollider, a ball-shaped collider around its object's position.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }
}
