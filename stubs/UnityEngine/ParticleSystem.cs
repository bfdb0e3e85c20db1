// Stand-in for Unity (UnityEngine): ParticleSystem. No particles are simulated, so none collide.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Fills the list with this frame's collisions with other and returns how many there are.
        public int GetCollisionEvents(GameObject other, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            return 0;
        }
    }
}
