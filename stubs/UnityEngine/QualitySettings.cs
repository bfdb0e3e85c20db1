// Stand-in for Unity (UnityEngine): QualitySettings, held as plain values.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
