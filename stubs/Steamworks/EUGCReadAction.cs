// Stand-in for Steamworks.NET (Steamworks.EUGCReadAction): how UGCRead treats the downloaded content.
namespace Steamworks
{
    public enum EUGCReadAction
    {
        k_EUGCRead_ContinueReadingUntilFinished = 0,
        k_EUGCRead_Close = 2
    }
}
