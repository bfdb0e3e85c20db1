// Stand-in for Unity (UnityEngine): Display, the monitor; a plain 1920x1080 one.
namespace UnityEngine
{
    public class Display
    {
        private static readonly Display mainDisplay = new Display();

        public static Display main { get { return mainDisplay; } }

        public int systemWidth { get { return 1920; } }

        public int systemHeight { get { return 1080; } }
    }
}
