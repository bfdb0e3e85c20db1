// Stand-in for Unity (UnityEngine): RenderSettings, the scene's lighting colours as plain values.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);

        public static Color fogColor { get; set; } = Color.grey;
    }
}
