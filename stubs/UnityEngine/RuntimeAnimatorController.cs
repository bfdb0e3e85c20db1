// Stand-in for Unity (UnityEngine): RuntimeAnimatorController, the clips an Animator plays, one a state
// of the same name (set up as the asset's inspector would), and the states a bool's value enters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];

        // The state an Animator enters when it is enabled (the first layer's default state); none when empty.
        public string defaultState { get; set; } = "";

        // The state that a bool's value enters from any other state, as the controller's
        // transitions on that parameter: ("Move", true) -> "Walk".
        public Dictionary<(string, bool), string> boolStates { get; set; } = new Dictionary<(string, bool), string>();
    }
}
