// Stand-in for Unity (UnityEngine): Animator without pictures. It remembers the state last played
// on each layer and its start time, the last trigger, the bools and the speed. Without a controller
// there are no transitions: a trigger or bool does not change the state, and a clip is named after
// the state that plays it. With a controller, the clip of the state played on the first layer runs
// in scaled time and sends its events to the behaviours on the Animator's object, a looping clip
// again from its start; enabling the Animator enters the controller's default state from its start,
// and each frame a bool's value enters the state the controller gives it.
using System.Collections.Generic;
using System.Reflection;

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

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // The clip playing on the first layer, its time, and whether its events from that time on
        // are still to be sent.
        private AnimationClip playingClip;
        private float clipTime;
        private bool clipStarted;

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
            if (layer == 0)
            {
                StartClip(stateName, samestate && float.IsNegativeInfinity(normalizedTime));
            }
        }

        // A state asked again without a time goes on with its clip.
        private void StartClip(string stateName, bool goOn)
        {
            if (goOn && playingClip != null)
            {
                return;
            }
            playingClip = null;
            if (runtimeAnimatorController == null)
            {
                return;
            }
            foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
            {
                if (clip.name == stateName)
                {
                    playingClip = clip;
                }
            }
            clipTime = playingClip == null ? 0f : normalizedTimeOnLayer[0] * playingClip.length;
            clipStarted = false;
        }

        private void OnEnable()
        {
            if (runtimeAnimatorController != null && runtimeAnimatorController.defaultState != "")
            {
                Play(runtimeAnimatorController.defaultState, 0, 0f);
            }
        }

        // Enters the state of each bool's value, then runs the playing clip on by the frame's scaled
        // time and sends the events it passes; a looping clip goes on from its start.
        private void Update()
        {
            if (runtimeAnimatorController != null)
            {
                foreach (KeyValuePair<string, bool> parameter in bools)
                {
                    string state;
                    if (runtimeAnimatorController.boolStates.TryGetValue((parameter.Key, parameter.Value), out state) && stateOnLayer.GetValueOrDefault(0) != state)
                    {
                        Play(state, 0, 0f);
                    }
                }
            }
            if (playingClip == null || playbackStopped)
            {
                return;
            }
            AnimationClip clip = playingClip;
            float from = clipTime;
            float to = clipTime + Time.deltaTime * speed;
            bool first = !clipStarted;
            clipStarted = true;
            SendEvents(clip, from, to, first);
            while (clip.isLooping && clip.length > 0f && to >= clip.length)
            {
                to -= clip.length;
                SendEvents(clip, 0f, to, true);
            }
            clipTime = to;
            if (to >= clip.length)
            {
                playingClip = null;
            }
        }

        private void SendEvents(AnimationClip clip, float from, float to, bool fromIncluded)
        {
            foreach (AnimationEvent animationEvent in clip.events)
            {
                if ((animationEvent.time > from || (fromIncluded && animationEvent.time >= from)) && animationEvent.time <= to)
                {
                    SendEvent(animationEvent.functionName);
                }
            }
        }

        private void SendEvent(string functionName)
        {
            foreach (Component component in gameObject.GetComponents<Component>())
            {
                if (!(component is MonoBehaviour))
                {
                    continue;
                }
                MethodInfo method = component.GetType().GetMethod(functionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
                    }
                    catch (System.Exception e)
                    {
                        ConsolePlayer.ReportException(e, EngineLoop.Describe(component) + "." + functionName);
                    }
                }
            }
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
