// Stand-in for Unity (UnityEngine): what a running coroutine waits on (the engine core's bookkeeping).
namespace UnityEngine
{
    internal enum CoroutineWait
    {
        NextFrame,
        ScaledSeconds,
        RealtimeSeconds,
        EndOfFrame,
        OtherCoroutine
    }
}
