// Stand-in for Rewired (Rewired.Integration.UnityUI): the namespace is only named in a using.
namespace Rewired.Integration.UnityUI
{
    internal static class Placeholder
    {
    }
}
