// Stand-in for Unity (UnityEngine): AnimatorClipInfo, the clip an Animator layer is playing.
namespace UnityEngine
{
    public struct AnimatorClipInfo
    {
        private readonly AnimationClip playingClip;

        public AnimatorClipInfo(AnimationClip clip)
        {
            playingClip = clip;
        }

        public AnimationClip clip { get { return playingClip; } }
    }
}
