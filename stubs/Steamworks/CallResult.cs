// Stand-in for Steamworks.NET (Steamworks.CallResult<T>): receives the result of one asynchronous
// Steam call, delivered by SteamAPI.RunCallbacks.
namespace Steamworks
{
    public sealed class CallResult<T> : IPendingCallResult
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate func;

        SteamAPICall_t handle;

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            CallResult<T> callResult = new CallResult<T>();
            callResult.func = func;
            return callResult;
        }

        /// <summary>
        /// Waits for the call's result; func, when given, replaces the delegate.
        /// </summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
            {
                this.func = func;
            }
            handle = hAPICall;
            SteamAPI.WaitForCall(this);
        }

        SteamAPICall_t IPendingCallResult.Handle
        {
            get { return handle; }
        }

        void IPendingCallResult.Deliver(object result)
        {
            if (func != null)
            {
                func((T)result, false);
            }
        }
    }
}
