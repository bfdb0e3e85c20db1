// Stand-in for Odin Inspector (Sirenix.OdinInspector): the namespace is only named in a using.
namespace Sirenix.OdinInspector
{
    internal static class Placeholder
    {
    }
}
