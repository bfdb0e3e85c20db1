// Stand-in for Unity (UnityEngine): AudioSource, holds its clip and settings; it plays from Play until
// Stop (or until it is disabled) when it has a clip. No sound is made.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool playing;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public float spatialBlend { get; set; }

        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;

        public float minDistance { get; set; } = 1f;

        public float maxDistance { get; set; } = 500f;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = clip != null;
        }

        public void Stop()
        {
            playing = false;
        }

        private void OnDisable()
        {
            playing = false;
        }
    }
}
