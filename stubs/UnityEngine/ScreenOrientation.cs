// Stand-in for Unity (UnityEngine): ScreenOrientation, which way up a handheld screen is.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        LandscapeLeft = 3,
        LandscapeRight = 4
    }
}
