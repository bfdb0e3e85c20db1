// Stand-in for Unity (UnityEngine): ParticleCollisionEvent, where a particle hit something.
namespace UnityEngine
{
    public struct ParticleCollisionEvent
    {
        private readonly Vector3 point;

        public ParticleCollisionEvent(Vector3 intersection)
        {
            point = intersection;
        }

        public Vector3 intersection { get { return point; } }
    }
}
