// Stand-in for Unity (UnityEngine): AnimationClip, known here only by name.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }
}
