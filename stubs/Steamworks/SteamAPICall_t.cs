// Stand-in for Steamworks.NET (Steamworks.SteamAPICall_t): a handle to an asynchronous Steam call.
namespace Steamworks
{
    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }

        public override string ToString()
        {
            return m_SteamAPICall.ToString();
        }
    }
}
