// Stand-in for Easy Save 3 (ES3Internal): the namespace is only named in a using.
namespace ES3Internal
{
    internal static class Placeholder
    {
    }
}
