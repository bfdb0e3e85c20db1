// Stand-in for Unity (UnityEngine.UI): Button; onClick calls its listeners when invoked.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        private readonly ButtonClickedEvent clickedEvent = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return clickedEvent; } }

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}
