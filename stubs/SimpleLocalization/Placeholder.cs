// Stand-in for Simple Localization (Assets.SimpleLocalization): the namespace is only named in a
// using.
namespace Assets.SimpleLocalization
{
    internal static class Placeholder
    {
    }
}
