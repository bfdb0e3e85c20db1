// Stand-in for Unity (UnityEngine): RuntimeAnimatorController, the clips an Animator plays, one a state
// of the same name (set up as the asset's inspector would).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];

        // The state an Animator enters when it is enabled (the first layer's default state); none when empty.
        public string defaultState { get; set; } = "";
    }
}
