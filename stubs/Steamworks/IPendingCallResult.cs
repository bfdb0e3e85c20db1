// Stand-in for Steamworks.NET (Steamworks): what SteamAPI.RunCallbacks needs of a CallResult<T>.
namespace Steamworks
{
    internal interface IPendingCallResult
    {
        SteamAPICall_t Handle { get; }

        void Deliver(object result);
    }
}
