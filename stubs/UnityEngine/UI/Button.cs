// Stand-in for Unity (UnityEngine.UI): Button, a selectable; the console's `call` stands in for its click.
namespace UnityEngine.UI
{
    public class Button : Selectable
    {
    }
}
