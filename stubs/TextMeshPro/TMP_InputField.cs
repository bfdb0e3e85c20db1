// Stand-in for TextMesh Pro (TMPro): TMP_InputField, an editable text box. The text is cut to the
// character limit when one is set; ActivateInputField focuses it and raises onSelect with the text.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        private string m_Text = "";
        private int m_CharacterLimit;
        private bool focused;
        private readonly SelectionEvent m_OnSelect = new SelectionEvent();

        public enum LineType
        {
            SingleLine,
            MultiLineSubmit,
            MultiLineNewline
        }

        [Serializable]
        public class SelectionEvent : UnityEvent<string>
        {
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? "";
                if (m_CharacterLimit > 0 && newText.Length > m_CharacterLimit)
                {
                    newText = newText.Substring(0, m_CharacterLimit);
                }
                m_Text = newText;
            }
        }

        // 0 means no limit; the limit applies to text set after it.
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Math.Max(0, value); }
        }

        public LineType lineType { get; set; } = LineType.SingleLine;

        public bool isFocused { get { return focused; } }

        public SelectionEvent onSelect { get { return m_OnSelect; } }

        public void ActivateInputField()
        {
            if (!focused)
            {
                focused = true;
                m_OnSelect.Invoke(m_Text);
            }
        }

        private void OnDisable()
        {
            focused = false;
        }
    }
}
