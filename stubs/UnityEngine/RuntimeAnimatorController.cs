// Stand-in for Unity (UnityEngine): RuntimeAnimatorController, the clips an Animator plays, one a state
// of the same name (set up as the asset's inspector would).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
}
