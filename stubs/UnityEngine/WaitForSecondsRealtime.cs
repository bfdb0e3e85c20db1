// Stand-in for Unity (UnityEngine): WaitForSecondsRealtime, a coroutine wait in unscaled time.
namespace UnityEngine
{
    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }
}
