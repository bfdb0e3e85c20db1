// Stand-in for Unity (UnityEngine): GUIUtility, the clipboard as a string the console can set and print.
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
