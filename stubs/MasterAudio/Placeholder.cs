// Stand-in for Master Audio (DarkTonic.MasterAudio): the namespace is only named in a using.
namespace DarkTonic.MasterAudio
{
    internal static class Placeholder
    {
    }
}
