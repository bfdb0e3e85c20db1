// Stand-in for Steamworks.NET (Steamworks.EResult): the results the stand-in client gives.
namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2,
        k_EResultFileNotFound = 9
    }
}
