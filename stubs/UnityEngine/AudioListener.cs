// Stand-in for Unity (UnityEngine): AudioListener, the ears; volume is the master volume, held as a value.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        private static float masterVolume = 1f;

        public static float volume
        {
            get { return masterVolume; }
            set { masterVolume = value; }
        }
    }
}
