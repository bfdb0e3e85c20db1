// Stand-in for Unity (UnityEngine): AnimationEvent, a method a clip calls by name at a time into the clip.
namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName { get; set; }

        public float time { get; set; }
    }
}
