// Stand-in for Unity (UnityEngine.Events): UnityAction, a callback with no arguments.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
