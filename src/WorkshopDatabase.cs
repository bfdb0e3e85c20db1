using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

/// <summary>
/// The Workshop items already unpacked on this machine, by published file id, with the Steam
/// update time of the version unpacked and its kind (faces or guild emblems). Kept in
/// Workshop/database.xml so an unchanged item is not fetched again.
/// </summary>
public static class WorkshopDatabase
{
    public class Entry
    {
        public ulong PublishedFileId;
        public WorkshopTag Tag;
        public uint TimeLastUpdated;
    }

    static readonly Dictionary<ulong, Entry> entries = new Dictionary<ulong, Entry>();

    /// <summary>
    /// Replaces the entries with the file's; a missing file gives an empty database.
    /// </summary>
    public static void LoadFromFile(string path)
    {
        entries.Clear();
        if (!File.Exists(path))
        {
            return;
        }

        XElement root = XDocument.Load(path).Root;
        foreach (XElement element in root.Elements("item"))
        {
            Entry entry = new Entry();
            entry.PublishedFileId = ulong.Parse(element.Attribute("id").Value);
            entry.TimeLastUpdated = uint.Parse(element.Attribute("timeupdated").Value);
            Enum.TryParse(element.Attribute("tag").Value, out entry.Tag);
            entries[entry.PublishedFileId] = entry;
        }
    }

    public static void SaveToFile(string path)
    {
        XElement root = new XElement("workshop");
        foreach (Entry entry in entries.Values)
        {
            XElement element = new XElement("item");
            element.SetAttributeValue("id", entry.PublishedFileId.ToString());
            element.SetAttributeValue("tag", entry.Tag.ToString());
            element.SetAttributeValue("timeupdated", entry.TimeLastUpdated.ToString());
            root.Add(element);
        }

        new XDocument(root).Save(path);
    }

    public static bool ContainsEntry(ulong publishedFileId)
    {
        return entries.ContainsKey(publishedFileId);
    }

    public static Entry GetEntry(ulong publishedFileId)
    {
        return entries[publishedFileId];
    }

    /// <summary>
    /// The kind comes from the item's Workshop tags (comma separated, e.g. "Faces" or
    /// "Guild Emblems"): the first that names a WorkshopTag, spaces ignored.
    /// </summary>
    public static void AddEntry(ulong publishedFileId, string tags, uint timeUpdated)
    {
        Entry entry = new Entry();
        entry.PublishedFileId = publishedFileId;
        entry.TimeLastUpdated = timeUpdated;

        foreach (string tag in tags.Split(','))
        {
            WorkshopTag workshopTag;
            if (Enum.TryParse(tag.Replace(" ", ""), true, out workshopTag))
            {
                entry.Tag = workshopTag;
                break;
            }
        }

        entries[publishedFileId] = entry;
    }

    public static void RemoveEntry(ulong publishedFileId)
    {
        entries.Remove(publishedFileId);
    }

    /// <summary>
    /// The recorded items that are no longer among the subscribed ones, as a new list.
    /// </summary>
    public static List<ulong> GetUnsubcribedItems(List<ulong> subscribedIds)
    {
        List<ulong> unsubscribed = new List<ulong>();
        foreach (ulong id in entries.Keys)
        {
            if (!subscribedIds.Contains(id))
            {
                unsubscribed.Add(id);
            }
        }
        return unsubscribed;
    }
}
