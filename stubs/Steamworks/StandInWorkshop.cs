// Stand-in for the Steam client's Workshop (Steamworks): the subscribed items are the folders under
// <STEAM_STANDIN_DIR>/workshop/ whose names are numbers, each name a published file id. An item's
// optional item.txt holds "title=...", "tags=..." (comma-separated) and "updated=<Unix seconds>"
// lines; without them the title is the folder's name, the tags are empty and the update time is the
// latest write time of the folder and its files. The item's content is every other file in the
// folder, downloaded as one zip archive.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Steamworks
{
    internal static class StandInWorkshop
    {
        const string ItemFileName = "item.txt";

        static string WorkshopDirectory
        {
            get { return Path.Combine(SteamAPI.standInDirectory, "workshop"); }
        }

        /// <summary>
        /// The subscribed items' ids in ascending order; none when the folder is missing.
        /// </summary>
        internal static List<ulong> GetSubscribedIds()
        {
            List<ulong> ids = new List<ulong>();
            if (!SteamAPI.IsInitialized || !Directory.Exists(WorkshopDirectory))
            {
                return ids;
            }
            foreach (string directory in Directory.GetDirectories(WorkshopDirectory))
            {
                ulong id;
                if (ulong.TryParse(Path.GetFileName(directory), out id))
                {
                    ids.Add(id);
                }
            }
            ids.Sort();
            return ids;
        }

        /// <summary>
        /// The item's folder, or null when it is not subscribed.
        /// </summary>
        internal static string GetItemDirectory(ulong id)
        {
            if (!SteamAPI.IsInitialized)
            {
                return null;
            }
            string directory = Path.Combine(WorkshopDirectory, id.ToString());
            return Directory.Exists(directory) ? directory : null;
        }

        internal static RemoteStorageGetPublishedFileDetailsResult_t GetDetails(ulong id)
        {
            RemoteStorageGetPublishedFileDetailsResult_t details = new RemoteStorageGetPublishedFileDetailsResult_t();
            details.m_nPublishedFileId = new PublishedFileId_t(id);
            string directory = GetItemDirectory(id);
            if (directory == null)
            {
                details.m_eResult = EResult.k_EResultFileNotFound;
                return details;
            }

            details.m_eResult = EResult.k_EResultOK;
            // The content handle is the item's id: one content file an item.
            details.m_hFile = new UGCHandle_t(id);
            details.m_rgchTitle = Path.GetFileName(directory);
            details.m_rgchTags = "";
            details.m_rtimeUpdated = GetLatestWriteTime(directory);

            string itemFile = Path.Combine(directory, ItemFileName);
            if (File.Exists(itemFile))
            {
                foreach (string line in File.ReadAllLines(itemFile))
                {
                    int separator = line.IndexOf('=');
                    if (separator < 0)
                    {
                        continue;
                    }
                    string name = line.Substring(0, separator).Trim().ToLowerInvariant();
                    string value = line.Substring(separator + 1).Trim();
                    uint updated;
                    if (name == "title")
                    {
                        details.m_rgchTitle = value;
                    }
                    else if (name == "tags")
                    {
                        details.m_rgchTags = value;
                    }
                    else if (name == "updated" && uint.TryParse(value, out updated))
                    {
                        details.m_rtimeUpdated = updated;
                    }
                }
            }
            return details;
        }

        /// <summary>
        /// The item's content as a zip archive of its files (item.txt left out), paths relative to
        /// the item's folder; null when the item is not subscribed.
        /// </summary>
        internal static byte[] GetContent(ulong id)
        {
            string directory = GetItemDirectory(id);
            if (directory == null)
            {
                return null;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    foreach (string file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
                    {
                        string relative = Path.GetRelativePath(directory, file).Replace('\\', '/');
                        if (relative == ItemFileName)
                        {
                            continue;
                        }
                        archive.CreateEntryFromFile(file, relative);
                    }
                }
                return stream.ToArray();
            }
        }

        static uint GetLatestWriteTime(string directory)
        {
            DateTime latest = Directory.GetLastWriteTimeUtc(directory);
            foreach (string file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
            {
                DateTime written = File.GetLastWriteTimeUtc(file);
                if (written > latest)
                {
                    latest = written;
                }
            }
            return (uint)new DateTimeOffset(latest).ToUnixTimeSeconds();
        }
    }
}
