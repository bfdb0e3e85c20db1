// Stand-in for Steamworks.NET (Steamworks.SteamUGC): the subscribed Workshop items, read from the
// stand-in's workshop folder (see StandInWorkshop).
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUGC
    {
        public static uint GetNumSubscribedItems()
        {
            return (uint)StandInWorkshop.GetSubscribedIds().Count;
        }

        /// <summary>
        /// Fills the array with up to cMaxEntries subscribed ids and returns how many it wrote.
        /// </summary>
        public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
        {
            List<ulong> ids = StandInWorkshop.GetSubscribedIds();
            uint count = 0;
            while (count < ids.Count && count < cMaxEntries && count < pvecPublishedFileID.Length)
            {
                pvecPublishedFileID[count] = new PublishedFileId_t(ids[(int)count]);
                count++;
            }
            return count;
        }
    }
}
