// Stand-in for Unity (UnityEngine): Resolution, a screen size with its refresh rate.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }

        public RefreshRate refreshRateRatio { get; set; }
    }
}
