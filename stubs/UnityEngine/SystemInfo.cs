// Stand-in for Unity (UnityEngine): SystemInfo; this machine reports no battery (-1), as a desktop does.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static float batteryLevel { get { return -1f; } }
    }
}
