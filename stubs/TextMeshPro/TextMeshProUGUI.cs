// Stand-in for TextMesh Pro (TMPro): TextMeshProUGUI, the text component of the UI.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
