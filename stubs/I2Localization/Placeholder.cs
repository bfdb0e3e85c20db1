// Stand-in for I2 Localization (I2.Loc): the namespace is only named in a using.
namespace I2.Loc
{
    internal static class Placeholder
    {
    }
}
