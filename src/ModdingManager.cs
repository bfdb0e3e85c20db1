/*
 * Finds the Steam Workshop items the player subscribes to and downloads and unpacks new or changed
 * ones into per-item folders under the persistent data path. It then loads every PNG from the
 * built-in streaming-assets folders and from those workshop folders into two sprite dictionaries.
 * LoadMods drives this as one coroutine: HandleWorkshop syncs the folders and the WorkshopDatabase
 * record of update times, then LoadFaces and LoadEmblems fill the dictionaries that GetCustomFace
 * and GetCustomEmblem read. Progress text goes to the ModLoader pane, with a frame yielded so it
 * can be drawn. Awake must run first, because it creates the dictionaries and builds every folder
 * path.
 */
using System;
using System.IO;
using System.Linq;
using System.IO.Compression;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Steamworks;

using Debug = UnityEngine.Debug;
using Path = System.IO.Path;
using Directory = System.IO.Directory;
using I18n = Assets.SimpleLocalization.Scripts.LocalizationManager;

public class ModdingManager : Singleton<ModdingManager> {
    /// <summary>
    /// Threshold on the number of PNGs in one folder; LoadFaceFolder opens the progress pane only
    /// when a folder, or any of its subfolders, holds more than this.
    /// </summary>
    public int NumDefaultFaces = 6;
    public int NumDefaultEmblems = 3;
    /// <summary>
    /// About 0.0167 seconds. LoadModTexture keeps loading textures back to back until this much
    /// time has passed since the last frame yield.
    /// </summary>
    private float _maxallowedtime = (1f / 60f); // 60 fps

    [Space]
    public Sprite fileNotFoundSprite;

    // for spam preventing
    private DateTime _starttime = new DateTime();

    private string _workshoppath;
    private string _databasepath;
    /// <summary>
    /// One scratch archive path is shared by every download, and UpdateMod deletes it before and
    /// after each item, so items must be processed one at a time.
    /// </summary>
    private string _zippath;
    private string _outputroot;
    private string _faceoutput;
    private string _emblemoutput;

    /// <summary>
    /// Filled by LoadModTexture. Each key is the file's directory, a slash and the file name
    /// without its extension, so Faces/12345/smile.png gives a key ending in "Faces/12345/smile".
    /// </summary>
    public Dictionary<string, Sprite> customSpritesDictionary { get; private set; }
    public Dictionary<string, Sprite> customEmblemsDictionary { get; private set; }

    protected override void Awake() {
        base.Awake();

        // A duplicate instance stops here, so its paths and dictionaries stay unset.
        if (Instance != this)
            return;

        // DontDestroyOnLoad only acts on root objects, so the object is detached from any parent
        // first.
        transform.SetParent(null);
        DontDestroyOnLoad(this);
        customSpritesDictionary = new Dictionary<string, Sprite>();
        customEmblemsDictionary = new Dictionary<string, Sprite>();

        _workshoppath = Application.persistentDataPath + "/Workshop";
        _databasepath = Application.persistentDataPath + "/Workshop/database.xml";
        _zippath = Application.persistentDataPath + "/Workshop/temp.zip";
        _outputroot = Application.persistentDataPath + "/Workshop/";
        _faceoutput = _outputroot + "Faces/";
        _emblemoutput = _outputroot + "Emblems/";
    }

    public IEnumerator LoadMods() {
        // On mobile and console platforms nothing is loaded and both dictionaries stay empty.
        if (IsCustomContentDisabled())
            yield break;

        yield return HandleWorkshop();

        // The frame-time budget that LoadModTexture checks is measured from here, not from before
        // the workshop sync.
        _starttime = DateTime.Now;
        yield return LoadFaces();
        yield return LoadEmblems();
    }

    IEnumerator HandleWorkshop() {
        ShowText("Checking Steam Workshop folders.");
        yield return new WaitForEndOfFrame();

        // The output folders are created even without Steam, so LoadFaces and LoadEmblems can scan
        // them on every run.
        if (!Directory.Exists(_workshoppath))
            Directory.CreateDirectory(_workshoppath);
        if (!Directory.Exists(_faceoutput))
            Directory.CreateDirectory(_faceoutput);
        if (!Directory.Exists(_emblemoutput))
            Directory.CreateDirectory(_emblemoutput);

        // Without Steam the database and downloads are skipped, but items unpacked on earlier runs
        // are still loaded afterwards.
        if (!SteamWrapper.IsSteamOK())
            yield break;

        ShowText("Loading database.");
        yield return new WaitForEndOfFrame();
        WorkshopDatabase.LoadFromFile(_databasepath);

        ShowText("Checking Steam Workshop subscriptions.");
        yield return new WaitForEndOfFrame();
        WorkshopHelper.instance.GetSubscribedItems();

        // GetSubscribedItems only starts the request, so the result is polled once per frame until
        // it has a value.
        while (!WorkshopHelper.instance.GetSubscribedItemsResult.HasValue)
            yield return new WaitForEndOfFrame();

        var modlist = WorkshopHelper.instance.subscribedItemList.ToList();
        // With no subscriptions the cleanup and save below are skipped, so database entries and
        // folders from earlier runs stay as they are.
        if (modlist.Count > 0) {
            ModLoader.Instance.Pane.ShowPane();

            foreach (var modid in modlist) {
                ShowText("Get File Details\n" + modid.ToString());
                yield return new WaitForEndOfFrame();

                WorkshopHelper.instance.GetPublishedFileDetails(modid);

                while (!WorkshopHelper.instance.GetPublishedFileDetailsResult.HasValue)
                    yield return new WaitForEndOfFrame();

                // A failed lookup is logged and the loop moves on, leaving that item's folder and
                // database entry unchanged.
                if (WorkshopHelper.instance.GetPublishedFileDetailsResult.Value != EResult.k_EResultOK) {
                    ShowText("Error");
                    yield return new WaitForEndOfFrame();

                    Debug.Log(modid.ToString() + ":" + WorkshopHelper.instance.GetPublishedFileDetailsResult.Value.ToString());
                } else {
                    RemoteStorageGetPublishedFileDetailsResult_t details = WorkshopHelper.instance.fileDetails;
                    ShowText("Details Found\n" + modid.ToString());
                    yield return new WaitForEndOfFrame();

                    if (WorkshopDatabase.ContainsEntry(modid.m_PublishedFileId)) {
                        // An item is downloaded again only when Steam's update time differs from
                        // the stored one. For example, a stored 1000 against a reported 1200 calls
                        // UpdateMod, while equal times skip the download.
                        if (WorkshopDatabase.GetEntry(modid.m_PublishedFileId).TimeLastUpdated != details.m_rtimeUpdated)
                            yield return UpdateMod(details);
                        else {
                            ShowText("No changes found. Ignoring.");
                            yield return new WaitForEndOfFrame();
                        }
                    } else {
                        yield return UpdateMod(details);
                    }
                }
            }

            // cleanup unsubscribed items
            var ids = new List<ulong>();
            foreach (var id in modlist)
                ids.Add(id.m_PublishedFileId);

            // Entries whose ids are not in the current subscription list are removed, along with
            // their folders.
            var unsub = WorkshopDatabase.GetUnsubcribedItems(ids);
            foreach (var id in unsub)
                RemoveMod(id);

            ShowText("Saving database.");
            yield return new WaitForEndOfFrame();
            // The save comes after updates and removals, so the recorded times and removed entries
            // carry over to the next run.
            WorkshopDatabase.SaveToFile(_databasepath);
        }
    }

    /// <summary>
    /// Downloads one item's archive and extracts it into Faces/&lt;id&gt; or Emblems/&lt;id&gt;,
    /// depending on the tag in the item's database entry.
    /// </summary>
    IEnumerator UpdateMod(RemoteStorageGetPublishedFileDetailsResult_t details) {
        // A new entry starts with time 0, and the tag passed here decides the output folder below.
        if (!WorkshopDatabase.ContainsEntry(details.m_nPublishedFileId.m_PublishedFileId))
            WorkshopDatabase.AddEntry(details.m_nPublishedFileId.m_PublishedFileId, details.m_rgchTags, 0);

        var entry = WorkshopDatabase.GetEntry(details.m_nPublishedFileId.m_PublishedFileId);

        ShowText("Downloading Mod\n" + details.m_rgchTitle);
        yield return new WaitForEndOfFrame();
        // A leftover archive from an earlier item is removed so it can't be extracted in place of
        // this item's content.
        if (File.Exists(_zippath))
            File.Delete(_zippath);

        WorkshopHelper.instance.DownloadFile(details.m_hFile);

        while(WorkshopHelper.instance.DownloadResult == null) {
            yield return new WaitForEndOfFrame();
        }

        // If the download fails, nothing is written or extracted and the stored time is left as it
        // was.
        if (WorkshopHelper.instance.DownloadResult.Value == EResult.k_EResultOK) {
            ShowText("Unzipping Mod\n" + details.m_rgchTitle);
            yield return new WaitForEndOfFrame();

            var bytes = WorkshopHelper.instance.itemContent;
            File.WriteAllBytes(_zippath, bytes);

            string finaldir = "";
            // Any tag other than Faces or GuildEmblems throws, which ends this coroutine before
            // anything is extracted.
            switch(entry.Tag) {
                case WorkshopTag.Faces:
                    finaldir += _faceoutput;
                    break;
                case WorkshopTag.GuildEmblems:
                    finaldir += _emblemoutput;
                    break;
                default:
                    throw new Exception("Wot in tarnation?");
            }

            finaldir += details.m_nPublishedFileId.m_PublishedFileId.ToString();

            // The old folder is wiped so files removed from the item don't linger. For example, id
            // 12345 with the Faces tag ends up in Workshop/Faces/12345.
            if (Directory.Exists(finaldir))
                Directory.Delete(finaldir, true);
            Directory.CreateDirectory(finaldir);

            ZipFile.ExtractToDirectory(_zippath, finaldir);
            File.Delete(_zippath);
            // The update time is recorded only after the item has been unpacked, so a failed
            // download is retried on the next run.
            entry.TimeLastUpdated = details.m_rtimeUpdated;
        }
    }

    /// <summary>
    /// The tag isn't consulted here, so the item's folder is deleted under both Faces and Emblems.
    /// </summary>
    void RemoveMod(ulong id) {
        WorkshopDatabase.RemoveEntry(id);

        string dir = _faceoutput + id.ToString();
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);

        dir = _emblemoutput + id.ToString();
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
    }

    IEnumerator CheckFolder(string path) {
        ShowText("Checking directories.");
        yield return new WaitForEndOfFrame();

        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
    }

    /// <summary>
    /// Built-in faces from streaming assets load first, then unpacked workshop items.
    /// </summary>
    IEnumerator LoadFaces() {
        string path = Application.streamingAssetsPath + "//faces";
        yield return CheckFolder(path);

        yield return LoadFaceFolder(path);
        yield return LoadFaceFolder(_faceoutput);
    }

    IEnumerator LoadEmblems() {
        string path = Application.streamingAssetsPath + "//emblems";
        yield return CheckFolder(path);

        yield return LoadEmblemsFolder(path);
        yield return LoadEmblemsFolder(_emblemoutput);
    }

    IEnumerator LoadFaceFolder(string path) {
        ShowText("Loading faces in " + path + ".");
        yield return new WaitForEndOfFrame();

        if (!Directory.Exists(path))
            yield break;

        List<string> filedirectory = Directory.EnumerateFiles(path, "*.png").ToList();
        // Only a folder with more PNGs than the default count opens the pane; progress text is
        // sent to the pane either way.
        if (filedirectory.Count > this.NumDefaultFaces) {
            ModLoader.Instance.Pane.ShowPane();
        }

        foreach(string file in filedirectory) {
            yield return LoadModTexture(file, customSpritesDictionary);
        }

        // Recursing into every subfolder is what reaches each workshop item's Faces/<id> folder
        // and any folders nested inside its archive.
        foreach(string dir in Directory.EnumerateDirectories(path)) {
            yield return LoadFaceFolder(dir);
        }
    }

    IEnumerator LoadEmblemsFolder(string path) {
        ShowText("Loading emblems in " + path + ".");
        yield return new WaitForEndOfFrame();

        if (!Directory.Exists(path))
            yield break;

        List<string> filedirectory = Directory.EnumerateFiles(path, "*.png").ToList();
        if (filedirectory.Count > this.NumDefaultEmblems) {
            ModLoader.Instance.Pane.ShowPane();
        }

        foreach(string file in filedirectory) {
            yield return LoadModTexture(file, customEmblemsDictionary);
        }

        foreach(string dir in Directory.EnumerateDirectories(path)) {
            yield return LoadEmblemsFolder(dir);
        }
    }

    IEnumerator LoadModTexture(string filepath, Dictionary<string, Sprite> spritedictionary) {
        ShowText("Loading texture:" + filepath);

        // spam protection
        if (((DateTime.Now) - _starttime).TotalSeconds > _maxallowedtime) {
            // Yields only once the budget is used up. For example, at 5 ms per texture the checks
            // see 0, 5, 10 and 15 ms, then 20 ms before the fifth, so about four textures load per
            // frame.
            yield return new WaitForEndOfFrame();

            _starttime = DateTime.Now;
        }

        try {
            Sprite sprite = LoadTexture(filepath);
            // Two files with the same directory and name make Add throw; the error is logged and
            // the first sprite is kept. A file that can't be read is logged the same way, and
            // loading continues.
            string key = Path.GetDirectoryName(filepath) + "/" + Path.GetFileNameWithoutExtension(filepath);
            spritedictionary.Add(key, sprite);
        } catch (Exception e) {
            Debug.LogError(e);
        }
    }

    Sprite LoadTexture(string filepath) {
        // The 2x2 size is a placeholder, because LoadImage resizes the texture to the decoded PNG.
        var tex = new Texture2D(2, 2);
        byte[] filedata = File.ReadAllBytes(filepath);
        tex.LoadImage(filedata);

        // The sprite covers the whole texture with its pivot at the centre, and point filtering
        // keeps pixel edges hard when scaled.
        var newsprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        newsprite.texture.filterMode = FilterMode.Point;
        return newsprite;
    }

    // functions for checking stuff

    public Sprite GetCustomFace(string customSpriteID) {
        // A face is looked up by its exact key first. An id containing ".png" then falls back to
        // the emblem dictionary with every ".png" removed, so ".../crest.png" becomes ".../crest".
        if (customSpritesDictionary.ContainsKey(customSpriteID))
            return customSpritesDictionary[customSpriteID];

        // a hack to fix when we're trying to find an emblem image instead of a face
        if (customSpriteID.Contains(".png")) {
            customSpriteID = customSpriteID.Replace(".png", "");
            if (customEmblemsDictionary.ContainsKey(customSpriteID))
                return customEmblemsDictionary[customSpriteID];
        }

        return fileNotFoundSprite;
    }

    public Sprite GetCustomEmblem(string customEmblemID) {
        // Same two-step lookup as GetCustomFace, but both steps search the emblem dictionary.
        if (customEmblemsDictionary.ContainsKey(customEmblemID))
            return customEmblemsDictionary[customEmblemID];

        if (customEmblemID.Contains(".png")) {
            customEmblemID = customEmblemID.Replace(".png", "");
            if (customEmblemsDictionary.ContainsKey(customEmblemID))
                return customEmblemsDictionary[customEmblemID];
        }

        return fileNotFoundSprite;
    }

    void ShowText(string text) {
        ModLoader.Instance.Pane.ShowText(text);
    }

    public static bool IsCustomContentDisabled() {
        // Custom content is off only on mobile and console platforms.
        if (Application.isMobilePlatform || Application.isConsolePlatform)
            return true;

        return false;
    }
}
