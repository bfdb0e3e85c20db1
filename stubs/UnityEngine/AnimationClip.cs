// Stand-in for Unity (UnityEngine): AnimationClip, a named clip with its length in seconds and the
// events it sends to its object's behaviours as it plays.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }

        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }
}
