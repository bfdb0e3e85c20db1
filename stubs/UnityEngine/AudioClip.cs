// Stand-in for Unity (UnityEngine): AudioClip, a sound known by name; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
