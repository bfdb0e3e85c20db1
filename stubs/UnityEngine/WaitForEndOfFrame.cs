// Stand-in for Unity (UnityEngine): WaitForEndOfFrame, a coroutine wait until the end of the current frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
