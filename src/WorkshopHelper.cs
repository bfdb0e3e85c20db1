using Steamworks;

/// <summary>
/// The Steam Workshop calls that ModdingManager waits on. Each request clears its result and sets
/// it when Steam answers, so the caller polls the result once a frame; the answers arrive through
/// the Steam callbacks that SteamManager pumps.
/// </summary>
public class WorkshopHelper
{
    public static readonly WorkshopHelper instance = new WorkshopHelper();

    public PublishedFileId_t[] subscribedItemList = new PublishedFileId_t[0];
    public EResult? GetSubscribedItemsResult;

    public RemoteStorageGetPublishedFileDetailsResult_t fileDetails;
    public EResult? GetPublishedFileDetailsResult;

    public byte[] itemContent;
    public EResult? DownloadResult;

    private CallResult<RemoteStorageGetPublishedFileDetailsResult_t> fileDetailsCallResult;
    private CallResult<RemoteStorageDownloadUGCResult_t> downloadCallResult;
    private UGCHandle_t downloadingFile;

    /// <summary>
    /// The subscription list is kept by the client, so the answer is there at once.
    /// </summary>
    public void GetSubscribedItems()
    {
        GetSubscribedItemsResult = null;

        uint count = SteamUGC.GetNumSubscribedItems();
        subscribedItemList = new PublishedFileId_t[count];
        if (count > 0)
        {
            uint received = SteamUGC.GetSubscribedItems(subscribedItemList, count);
            if (received < count)
            {
                System.Array.Resize(ref subscribedItemList, (int)received);
            }
        }

        GetSubscribedItemsResult = EResult.k_EResultOK;
    }

    public void GetPublishedFileDetails(PublishedFileId_t publishedFileId)
    {
        GetPublishedFileDetailsResult = null;

        if (fileDetailsCallResult == null)
        {
            fileDetailsCallResult = CallResult<RemoteStorageGetPublishedFileDetailsResult_t>.Create(OnPublishedFileDetails);
        }
        fileDetailsCallResult.Set(SteamRemoteStorage.GetPublishedFileDetails(publishedFileId, 0));
    }

    void OnPublishedFileDetails(RemoteStorageGetPublishedFileDetailsResult_t result, bool ioFailure)
    {
        fileDetails = result;
        GetPublishedFileDetailsResult = ioFailure ? EResult.k_EResultFail : result.m_eResult;
    }

    /// <summary>
    /// Downloads an item's content file and reads it whole into itemContent.
    /// </summary>
    public void DownloadFile(UGCHandle_t file)
    {
        DownloadResult = null;
        itemContent = null;
        downloadingFile = file;

        if (downloadCallResult == null)
        {
            downloadCallResult = CallResult<RemoteStorageDownloadUGCResult_t>.Create(OnDownloaded);
        }
        downloadCallResult.Set(SteamRemoteStorage.UGCDownload(file, 0));
    }

    void OnDownloaded(RemoteStorageDownloadUGCResult_t result, bool ioFailure)
    {
        if (ioFailure || result.m_eResult != EResult.k_EResultOK)
        {
            DownloadResult = ioFailure ? EResult.k_EResultFail : result.m_eResult;
            return;
        }

        byte[] content = new byte[result.m_nSizeInBytes];
        int read = SteamRemoteStorage.UGCRead(downloadingFile, content, result.m_nSizeInBytes, 0, EUGCReadAction.k_EUGCRead_Close);
        if (read != result.m_nSizeInBytes)
        {
            DownloadResult = EResult.k_EResultFail;
            return;
        }

        itemContent = content;
        DownloadResult = EResult.k_EResultOK;
    }
}
