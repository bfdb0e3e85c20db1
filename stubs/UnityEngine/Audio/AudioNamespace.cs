// Stand-in for Unity (UnityEngine.Audio): the namespace, which the game only names in a using.
namespace UnityEngine.Audio
{
    internal static class AudioNamespace
    {
    }
}
