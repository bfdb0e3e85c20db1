// Stand-in for Steamworks.NET (Steamworks.UGCHandle_t): a handle to a Workshop item's content file.
namespace Steamworks
{
    public struct UGCHandle_t
    {
        public ulong m_UGCHandle;

        public UGCHandle_t(ulong value)
        {
            m_UGCHandle = value;
        }

        public override string ToString()
        {
            return m_UGCHandle.ToString();
        }
    }
}
