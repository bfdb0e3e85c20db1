// Stand-in for Unity (UnityEngine.Rendering): the namespace, which the game only names in a using.
namespace UnityEngine.Rendering
{
    internal static class RenderingNamespace
    {
    }
}
