// Stand-in for Unity (UnityEngine): Time, the player's clock (each frame is 1/60 s of unscaled time).
namespace UnityEngine
{
    public static class Time
    {
        private static float s_TimeScale = 1f;

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        public static float deltaTime
        {
            // Unlike Unity, which measures the real time between frames, this is the engine loop's
            // frame length times timeScale.
            get { return (float)(EngineLoop.FrameSeconds * s_TimeScale); }
        }

        public static float unscaledDeltaTime
        {
            get { return (float)EngineLoop.FrameSeconds; }
        }

        public static float time
        {
            get { return (float)EngineLoop.time; }
        }

        public static float unscaledTime
        {
            get { return (float)EngineLoop.unscaledTime; }
        }

        public static int frameCount
        {
            get { return EngineLoop.frameCount; }
        }
    }
}
