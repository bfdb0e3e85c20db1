// Stand-in for Steamworks.NET (Steamworks.RemoteStorageDownloadUGCResult_t): the result of a
// content download.
namespace Steamworks
{
    public struct RemoteStorageDownloadUGCResult_t
    {
        public EResult m_eResult;
        public UGCHandle_t m_hFile;
        public int m_nSizeInBytes;
    }
}
