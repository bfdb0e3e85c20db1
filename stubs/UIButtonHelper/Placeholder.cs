// Stand-in for UIButtonHelper (namespace UIButtonHelper): the namespace is only named in a using.
namespace UIButtonHelper
{
    internal static class Placeholder
    {
    }
}
