// Stand-in for Steamworks.NET (Steamworks.RemoteStorageGetPublishedFileDetailsResult_t): a Workshop
// item's details.
namespace Steamworks
{
    public struct RemoteStorageGetPublishedFileDetailsResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
        /// <summary>
        /// The item's content file, for SteamRemoteStorage.UGCDownload.
        /// </summary>
        public UGCHandle_t m_hFile;
        public string m_rgchTitle;
        /// <summary>
        /// Comma-separated tags.
        /// </summary>
        public string m_rgchTags;
        /// <summary>
        /// Last update, in Unix seconds.
        /// </summary>
        public uint m_rtimeUpdated;
    }
}
