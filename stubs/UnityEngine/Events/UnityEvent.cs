// Stand-in for Unity (UnityEngine.Events): UnityEvent, listeners called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            // A copy, so a listener may add listeners while the event runs.
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}
