// Stand-in for TextMesh Pro (TMPro): TMP_Text, holds the text and its colour (in Graphic); nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string m_text = "";

        // Null is kept as the empty string.
        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }
    }
}
