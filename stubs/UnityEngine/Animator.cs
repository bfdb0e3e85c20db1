// Stand-in for Unity (UnityEngine): Animator without pictures. It remembers the state last played
// on each layer and its start time, the last trigger, the bools and the speed. Without a controller
// there are no transitions: a trigger or bool does not change the state, and a clip is named after
// the state that plays it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, string> stateOnLayer = new Dictionary<int, string>();
        private readonly Dictionary<int, float> normalizedTimeOnLayer = new Dictionary<int, float>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private string lastTrigger;
        private bool playbackStopped;

        public float speed { get; set; } = 1f;

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        // A layer of -1 means the first layer; a time of -infinity keeps the current time if the
        // state is already playing.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (layer < 0)
            {
                layer = 0;
            }
            string current;
            bool samestate = stateOnLayer.TryGetValue(layer, out current) && current == stateName;
            stateOnLayer[layer] = stateName;
            if (!float.IsNegativeInfinity(normalizedTime))
            {
                normalizedTimeOnLayer[layer] = normalizedTime;
            }
            else if (!samestate)
            {
                normalizedTimeOnLayer[layer] = 0f;
            }
            playbackStopped = false;
        }

        public void SetTrigger(string name)
        {
            lastTrigger = name;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public void StopPlayback()
        {
            playbackStopped = true;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            string state;
            if (!stateOnLayer.TryGetValue(layerIndex, out state))
            {
                state = "";
            }
            AnimationClip clip = new AnimationClip();
            clip.name = state;
            return new AnimatorClipInfo[] { new AnimatorClipInfo(clip) };
        }
    }
}
