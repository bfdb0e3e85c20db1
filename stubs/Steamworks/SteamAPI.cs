// Stand-in for Steamworks.NET and the Steam client (Steamworks.SteamAPI): the "client" is a folder
// named by the environment variable STEAM_STANDIN_DIR. Init succeeds only when it names an existing
// folder. Asynchronous calls complete at once but their results are delivered by RunCallbacks, as
// the Steam client delivers them on the next pump.
using System;
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>
        /// The stand-in's folder while initialized, else null.
        /// </summary>
        internal static string standInDirectory;

        static ulong nextCallHandle = 1;

        /// <summary>
        /// Completed asynchronous calls not yet delivered: call handle -> result struct.
        /// </summary>
        static readonly Dictionary<ulong, object> completedCalls = new Dictionary<ulong, object>();

        /// <summary>
        /// CallResults waiting for their call's result.
        /// </summary>
        static readonly List<IPendingCallResult> waitingCallResults = new List<IPendingCallResult>();

        public static bool Init()
        {
            string directory = Environment.GetEnvironmentVariable("STEAM_STANDIN_DIR");
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
            {
                standInDirectory = null;
                return false;
            }
            standInDirectory = Path.GetFullPath(directory);
            return true;
        }

        /// <summary>
        /// Delivers every completed call result to the CallResult set for it.
        /// </summary>
        public static void RunCallbacks()
        {
            foreach (IPendingCallResult callResult in waitingCallResults.ToArray())
            {
                object result;
                if (completedCalls.TryGetValue(callResult.Handle.m_SteamAPICall, out result))
                {
                    completedCalls.Remove(callResult.Handle.m_SteamAPICall);
                    waitingCallResults.Remove(callResult);
                    callResult.Deliver(result);
                }
            }
        }

        internal static bool IsInitialized
        {
            get { return standInDirectory != null; }
        }

        /// <summary>
        /// Records a finished asynchronous call and returns its handle.
        /// </summary>
        internal static SteamAPICall_t CompleteCall(object result)
        {
            SteamAPICall_t handle = new SteamAPICall_t(nextCallHandle++);
            completedCalls[handle.m_SteamAPICall] = result;
            return handle;
        }

        internal static void WaitForCall(IPendingCallResult callResult)
        {
            if (!waitingCallResults.Contains(callResult))
            {
                waitingCallResults.Add(callResult);
            }
        }
    }
}
