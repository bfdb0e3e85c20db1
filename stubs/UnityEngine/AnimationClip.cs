// Stand-in for Unity (UnityEngine): AnimationClip, a named clip with its length in seconds, the
// events it sends to its object's behaviours as it plays, and whether it starts again at its end.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }

        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];

        public bool isLooping { get; set; }
    }
}
