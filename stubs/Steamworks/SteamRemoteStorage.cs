// Stand-in for Steamworks.NET (Steamworks.SteamRemoteStorage): a Workshop item's details and the
// download of its content, from the stand-in's workshop folder (see StandInWorkshop). The
// asynchronous calls complete at once; their results arrive through CallResult<T> on the next
// SteamAPI.RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamRemoteStorage
    {
        /// <summary>
        /// Downloaded content not yet closed: content handle -> bytes.
        /// </summary>
        static readonly Dictionary<ulong, byte[]> downloads = new Dictionary<ulong, byte[]>();

        /// <summary>
        /// Result: RemoteStorageGetPublishedFileDetailsResult_t.
        /// </summary>
        public static SteamAPICall_t GetPublishedFileDetails(PublishedFileId_t unPublishedFileId, uint unMaxSecondsOld)
        {
            return SteamAPI.CompleteCall(StandInWorkshop.GetDetails(unPublishedFileId.m_PublishedFileId));
        }

        /// <summary>
        /// Result: RemoteStorageDownloadUGCResult_t; the bytes are then read with UGCRead.
        /// </summary>
        public static SteamAPICall_t UGCDownload(UGCHandle_t hContent, uint unPriority)
        {
            RemoteStorageDownloadUGCResult_t result = new RemoteStorageDownloadUGCResult_t();
            result.m_hFile = hContent;
            byte[] content = StandInWorkshop.GetContent(hContent.m_UGCHandle);
            if (content == null)
            {
                result.m_eResult = EResult.k_EResultFileNotFound;
            }
            else
            {
                downloads[hContent.m_UGCHandle] = content;
                result.m_eResult = EResult.k_EResultOK;
                result.m_nSizeInBytes = content.Length;
            }
            return SteamAPI.CompleteCall(result);
        }

        /// <summary>
        /// Copies up to cubDataToRead bytes of the downloaded content, from cOffset, into pvData and
        /// returns how many it copied. k_EUGCRead_Close releases the content after this read.
        /// </summary>
        public static int UGCRead(UGCHandle_t hContent, byte[] pvData, int cubDataToRead, uint cOffset, EUGCReadAction eAction)
        {
            byte[] content;
            if (!downloads.TryGetValue(hContent.m_UGCHandle, out content))
            {
                return 0;
            }
            int count = 0;
            if (cOffset < content.Length)
            {
                count = Math.Min(Math.Min(cubDataToRead, pvData.Length), content.Length - (int)cOffset);
                Array.Copy(content, (int)cOffset, pvData, 0, count);
            }
            if (eAction == EUGCReadAction.k_EUGCRead_Close)
            {
                downloads.Remove(hContent.m_UGCHandle);
            }
            return count;
        }
    }
}
