// Stand-in for TextMesh Pro (TMPro): TMP_Dropdown, the index of the chosen option (-1 for none).
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        public int value { get; set; }
    }
}
