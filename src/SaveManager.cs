/*
 * Turns the SaveFile singleton into one XML element and back. SaveGame builds the element with
 * SaveToXml, copies the old file to the backup, then stores the text under the data key of the
 * slot's file; LoadGame reads that text, parses it and hands the root to LoadFromXml. Both wrap
 * the work in SetEnglishLocale and RestorePreviousLocale, which share previousCulture, so text is
 * formatted and parsed under the same culture. saveFileNumber starts at 1, is changed by
 * SetSaveFileNumber, and picks the slot for both. Options go key by key to their own file, and
 * exports copy the stored text, optionally passed through RunCompression.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Writes the save file of the chosen slot and reads it back, keeps the options in their own
/// file, and moves saves to and from the clipboard.
/// Slot N is "SaveFileN.es3" (a backup "SaveFileN.bak.es3" beside it) and the options are
/// "Options.es3", all under Application.persistentDataPath. A save file holds the whole SaveFile
/// as XML text under the "data" key; the text is written and read in English number and date
/// formats whatever the player's culture.
/// </summary>
public class SaveManager : Singleton<SaveManager>
{
    /// <summary>
    /// Written into each save; the title screen shows saves of a lower version as empty slots.
    /// </summary>
    public int versionNumber = 1;

    /// <summary>
    /// Kept apart from the slot files, so no SaveGame, LoadGame or DeleteSave call touches the
    /// options.
    /// </summary>
    private const string OptionsFile = "Options.es3";
    /// <summary>
    /// Every slot and backup name ends with this; GetBackupSaveFile strips it and then adds it back
    /// after BackupSuffix.
    /// </summary>
    private const string SaveFileExtension = ".es3";
    private const string BackupSuffix = ".bak";

    /// <summary>
    /// The slot that SaveGame and LoadGame use; it starts at 1 and is not range-checked, so 0 gives
    /// SaveFile0.es3.
    /// </summary>
    private int saveFileNumber = 1;

    /// <summary>
    /// Null except between SetEnglishLocale and RestorePreviousLocale; while it holds a value, a
    /// culture is waiting to be restored.
    /// </summary>
    private CultureInfo previousCulture;

    public void SetSaveFileNumber(int saveFileNumber)
    {
        // Only picks the slot; nothing is read or written until SaveGame or LoadGame runs.
        this.saveFileNumber = saveFileNumber;
    }

    /// <summary>
    /// The file name of a slot, relative to the data folder: slot 3 is "SaveFile3.es3".
    /// </summary>
    public string GetSpecificSaveFile(int saveFileNumber)
    {
        // For example, slot 12 gives SaveFile12.es3, a bare name that is resolved under the data
        // folder.
        return "SaveFile" + saveFileNumber.ToString() + SaveFileExtension;
    }

    /// <summary>
    /// The backup beside a save file: "SaveFile3.es3" has "SaveFile3.bak.es3".
    /// </summary>
    public string GetBackupSaveFile(string saveFile)
    {
        // ChangeExtension with null removes the last extension and its dot: SaveFile3.es3 becomes
        // SaveFile3, then .bak and .es3 are appended, giving SaveFile3.bak.es3.
        return Path.ChangeExtension(saveFile, null) + BackupSuffix + SaveFileExtension;
    }

    public string GetFullPath(string fileName)
    {
        // Needed for the System.IO calls, which take real paths; the ES3 calls here are given the
        // bare file name.
        return Path.Combine(Application.persistentDataPath, fileName);
    }

    /// <summary>
    /// The slot's previous save becomes its backup before the new one is written.
    /// </summary>
    public void SaveGame()
    {
        // A bare name such as SaveFile2.es3; GetFullPath is added only where File methods need a
        // real path.
        string path = GetSpecificSaveFile(saveFileNumber);

        // Set before SaveToXml, which formats every attribute and the timeSaved stamp, so the text
        // comes out in en-US form; the finally restores the culture even if saving throws.
        SetEnglishLocale();
        try
        {
            // The XML is built before the backup copy is made, so an exception while building
            // leaves the old save and its backup untouched.
            string data = SaveToXml(Singleton<SaveFile>.Instance).ToString();

            // A slot's first save has nothing to back up. Overwrite is true, so each save replaces
            // the previous backup and only one older copy is kept.
            if (File.Exists(GetFullPath(path)))
            {
                File.Copy(GetFullPath(path), GetFullPath(GetBackupSaveFile(path)), true);
            }

            // With the Cache location, ES3.Save changes only the cached copy that CacheFile
            // loaded; StoreCachedFile then writes that copy to disk in one step.
            ES3Settings settings = new ES3Settings(ES3.Location.Cache);
            ES3.CacheFile(path);
            ES3.Save<string>("data", data, path, settings);
            ES3.StoreCachedFile(path, settings);
        }
        finally
        {
            // Runs whether or not saving threw, so a failed save does not leave the game in en-US
            // formats.
            RestorePreviousLocale();
        }
    }

    /// <summary>
    /// Reads the slot's save, or its backup when the save itself is missing, into SaveFile; the
    /// expeditions catch up on the time away, and the first of the roster is the current character,
    /// as after a new game.
    /// </summary>
    public void LoadGame()
    {
        // The backup is used only when the main file is absent; a main file that exists but is
        // damaged is still the one read.
        string path = GetSaveOrBackup(GetSpecificSaveFile(saveFileNumber));

        // Uses the same en-US culture that SaveGame used, so numbers and the timeSaved text are
        // parsed in the format they were written in.
        SetEnglishLocale();
        try
        {
            // No default is given, so a missing file or a missing data key throws, and the finally
            // below still restores the culture.
            string data = ES3.Load<string>("data", path);
            // Parse throws on text that is not well-formed XML before any SaveFile field changes.
            LoadFromXml(Singleton<SaveFile>.Instance, XDocument.Parse(data).Root);
            // Must come after LoadFromXml, which fills in both the expeditions and the timeSaved
            // stamp they catch up from.
            Singleton<SaveFile>.Instance.UpdateExpeditionsAfterLoad();
            // Needs at least one character in the loaded roster; with an empty roster, this
            // indexing throws.
            Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[0]);
        }
        finally
        {
            RestorePreviousLocale();
        }
    }

    /// <summary>
    /// The save file, or its backup when the save itself is missing.
    /// </summary>
    private string GetSaveOrBackup(string saveFile)
    {
        // Only existence is checked: if neither file exists, the backup name is returned and the
        // caller's ES3 load throws on it.
        return File.Exists(GetFullPath(saveFile)) ? saveFile : GetBackupSaveFile(saveFile);
    }

    /// <summary>
    /// Deletes the slot's save and its backup.
    /// </summary>
    public void DeleteSave(int saveFileNumber)
    {
        string path = GetSpecificSaveFile(saveFileNumber);
        // Takes a slot number rather than saveFileNumber, so any slot can be deleted while another
        // is selected.
        ES3.DeleteFile(path);
        // The backup is deleted as well; otherwise GetSaveOrBackup would fall back to it and the
        // deleted slot would load again.
        ES3.DeleteFile(GetBackupSaveFile(path));
    }

    /// <summary>
    /// Each key string here must match LoadOptions exactly, with the same type; a renamed key reads
    /// as missing there and keeps the option's current value.
    /// </summary>
    public void SaveOptions()
    {
        SaveFile saveFile = Singleton<SaveFile>.Instance;
        ES3Settings settings = new ES3Settings(ES3.Location.Cache);
        // Loads the file into the cache so the Save calls below update that copy; nothing reaches
        // disk until StoreCachedFile runs.
        ES3.CacheFile(OptionsFile);
        ES3.Save<bool>("pauseInLootBagOption", saveFile.pauseInLootBagOption, OptionsFile, settings);
        ES3.Save<bool>("cameraBobInDungeonOption", saveFile.cameraBobInDungeonOption, OptionsFile, settings);
        ES3.Save<bool>("flashingEffectsOption", saveFile.flashingEffectsOption, OptionsFile, settings);
        ES3.Save<bool>("autoLockLegendariesOption", saveFile.autoLockLegendariesOption, OptionsFile, settings);
        ES3.Save<bool>("playEncounterMusicOption", saveFile.playEncounterMusicOption, OptionsFile, settings);
        ES3.Save<bool>("seeDamageNumbersOption", saveFile.seeDamageNumbersOption, OptionsFile, settings);
        ES3.Save<int>("totalEffectsOption", saveFile.totalEffectsOption, OptionsFile, settings);
        ES3.Save<bool>("soundEffectAudioOption", saveFile.soundEffectAudioOption, OptionsFile, settings);
        ES3.Save<int>("soundEffectVolumeOption", saveFile.soundEffectVolumeOption, OptionsFile, settings);
        ES3.Save<bool>("musicAudioOption", saveFile.musicAudioOption, OptionsFile, settings);
        ES3.Save<int>("musicVolumeOption", saveFile.musicVolumeOption, OptionsFile, settings);
        ES3.Save<int>("textTypeSpeedOption", saveFile.textTypeSpeedOption, OptionsFile, settings);
        ES3.Save<bool>("fullscreenModeOption", saveFile.fullscreenModeOption, OptionsFile, settings);
        ES3.Save<int>("fpsLimitOption", saveFile.fpsLimitOption, OptionsFile, settings);
        ES3.Save<int>("partyTargetAiOption", saveFile.partyTargetAiOption, OptionsFile, settings);
        ES3.Save<bool>("autosaveOption", saveFile.autosaveOption, OptionsFile, settings);
        ES3.Save<bool>("showTooltipsOption", saveFile.showTooltipsOption, OptionsFile, settings);
        ES3.Save<bool>("characterDungeonAnimationsOption", saveFile.characterDungeonAnimationsOption, OptionsFile, settings);
        ES3.Save<float>("controllerCursorSpeedOption", saveFile.controllerCursorSpeedOption, OptionsFile, settings);
        ES3.Save<bool>("seeBonusStatRangesOption", saveFile.seeBonusStatRangesOption, OptionsFile, settings);
        ES3.Save<bool>("showFPSOption", saveFile.showFPSOption, OptionsFile, settings);
        ES3.Save<bool>("reduceFPSUnfocusedOption", saveFile.reduceFPSUnfocusedOption, OptionsFile, settings);
        ES3.Save<bool>("muteWhileUnfocusedOption", saveFile.muteWhileUnfocusedOption, OptionsFile, settings);
        ES3.Save<int>("resolutionWidthOption", saveFile.resolutionWidthOption, OptionsFile, settings);
        ES3.Save<int>("resolutionHeightOption", saveFile.resolutionHeightOption, OptionsFile, settings);
        ES3.Save<int>("cursorChoiceOption", saveFile.cursorChoiceOption, OptionsFile, settings);
        ES3.Save<bool>("cursorTrailOption", saveFile.cursorTrailOption, OptionsFile, settings);
        ES3.Save<bool>("instantWorldCameraOption", saveFile.instantWorldCameraOption, OptionsFile, settings);
        ES3.Save<bool>("flipScreenOption", saveFile.flipScreenOption, OptionsFile, settings);
        ES3.Save<bool>("autoLoseStalematesOption", saveFile.autoLoseStalematesOption, OptionsFile, settings);
        ES3.Save<int>("uiScaleOption", saveFile.uiScaleOption, OptionsFile, settings);
        ES3.Save<int>("internalOptionsVersionNumber", saveFile.internalOptionsVersionNumber, OptionsFile, settings);
        // Writes every cached key to disk at once rather than once per option.
        ES3.StoreCachedFile(OptionsFile, settings);
    }

    /// <summary>
    /// Options missing from the file keep their current values.
    /// </summary>
    public void LoadOptions()
    {
        SaveFile saveFile = Singleton<SaveFile>.Instance;
        ES3Settings settings = new ES3Settings(ES3.Location.Cache);
        // Cached before the check, so the Load calls below read from memory using the same Cache
        // settings.
        ES3.CacheFile(OptionsFile);
        // With no options file yet, every option keeps the value it already has in SaveFile.
        if (!ES3.FileExists(OptionsFile, settings))
        {
            return;
        }
        // Each Load passes the current value as its default, so a key the file lacks leaves that
        // option unchanged; for example, a file with no uiScaleOption keeps the present
        // uiScaleOption.
        saveFile.pauseInLootBagOption = ES3.Load<bool>("pauseInLootBagOption", OptionsFile, saveFile.pauseInLootBagOption, settings);
        saveFile.cameraBobInDungeonOption = ES3.Load<bool>("cameraBobInDungeonOption", OptionsFile, saveFile.cameraBobInDungeonOption, settings);
        saveFile.flashingEffectsOption = ES3.Load<bool>("flashingEffectsOption", OptionsFile, saveFile.flashingEffectsOption, settings);
        saveFile.autoLockLegendariesOption = ES3.Load<bool>("autoLockLegendariesOption", OptionsFile, saveFile.autoLockLegendariesOption, settings);
        saveFile.playEncounterMusicOption = ES3.Load<bool>("playEncounterMusicOption", OptionsFile, saveFile.playEncounterMusicOption, settings);
        saveFile.seeDamageNumbersOption = ES3.Load<bool>("seeDamageNumbersOption", OptionsFile, saveFile.seeDamageNumbersOption, settings);
        saveFile.totalEffectsOption = ES3.Load<int>("totalEffectsOption", OptionsFile, saveFile.totalEffectsOption, settings);
        saveFile.soundEffectAudioOption = ES3.Load<bool>("soundEffectAudioOption", OptionsFile, saveFile.soundEffectAudioOption, settings);
        saveFile.soundEffectVolumeOption = ES3.Load<int>("soundEffectVolumeOption", OptionsFile, saveFile.soundEffectVolumeOption, settings);
        saveFile.musicAudioOption = ES3.Load<bool>("musicAudioOption", OptionsFile, saveFile.musicAudioOption, settings);
        saveFile.musicVolumeOption = ES3.Load<int>("musicVolumeOption", OptionsFile, saveFile.musicVolumeOption, settings);
        saveFile.textTypeSpeedOption = ES3.Load<int>("textTypeSpeedOption", OptionsFile, saveFile.textTypeSpeedOption, settings);
        saveFile.fullscreenModeOption = ES3.Load<bool>("fullscreenModeOption", OptionsFile, saveFile.fullscreenModeOption, settings);
        saveFile.fpsLimitOption = ES3.Load<int>("fpsLimitOption", OptionsFile, saveFile.fpsLimitOption, settings);
        saveFile.partyTargetAiOption = ES3.Load<int>("partyTargetAiOption", OptionsFile, saveFile.partyTargetAiOption, settings);
        saveFile.autosaveOption = ES3.Load<bool>("autosaveOption", OptionsFile, saveFile.autosaveOption, settings);
        saveFile.showTooltipsOption = ES3.Load<bool>("showTooltipsOption", OptionsFile, saveFile.showTooltipsOption, settings);
        saveFile.characterDungeonAnimationsOption = ES3.Load<bool>("characterDungeonAnimationsOption", OptionsFile, saveFile.characterDungeonAnimationsOption, settings);
        // The only float option; its type must match the Save<float> call in SaveOptions.
        saveFile.controllerCursorSpeedOption = ES3.Load<float>("controllerCursorSpeedOption", OptionsFile, saveFile.controllerCursorSpeedOption, settings);
        saveFile.seeBonusStatRangesOption = ES3.Load<bool>("seeBonusStatRangesOption", OptionsFile, saveFile.seeBonusStatRangesOption, settings);
        saveFile.showFPSOption = ES3.Load<bool>("showFPSOption", OptionsFile, saveFile.showFPSOption, settings);
        saveFile.reduceFPSUnfocusedOption = ES3.Load<bool>("reduceFPSUnfocusedOption", OptionsFile, saveFile.reduceFPSUnfocusedOption, settings);
        saveFile.muteWhileUnfocusedOption = ES3.Load<bool>("muteWhileUnfocusedOption", OptionsFile, saveFile.muteWhileUnfocusedOption, settings);
        saveFile.resolutionWidthOption = ES3.Load<int>("resolutionWidthOption", OptionsFile, saveFile.resolutionWidthOption, settings);
        saveFile.resolutionHeightOption = ES3.Load<int>("resolutionHeightOption", OptionsFile, saveFile.resolutionHeightOption, settings);
        saveFile.cursorChoiceOption = ES3.Load<int>("cursorChoiceOption", OptionsFile, saveFile.cursorChoiceOption, settings);
        saveFile.cursorTrailOption = ES3.Load<bool>("cursorTrailOption", OptionsFile, saveFile.cursorTrailOption, settings);
        saveFile.instantWorldCameraOption = ES3.Load<bool>("instantWorldCameraOption", OptionsFile, saveFile.instantWorldCameraOption, settings);
        saveFile.flipScreenOption = ES3.Load<bool>("flipScreenOption", OptionsFile, saveFile.flipScreenOption, settings);
        saveFile.autoLoseStalematesOption = ES3.Load<bool>("autoLoseStalematesOption", OptionsFile, saveFile.autoLoseStalematesOption, settings);
        saveFile.uiScaleOption = ES3.Load<int>("uiScaleOption", OptionsFile, saveFile.uiScaleOption, settings);
        saveFile.internalOptionsVersionNumber = ES3.Load<int>("internalOptionsVersionNumber", OptionsFile, saveFile.internalOptionsVersionNumber, settings);
    }

    /// <summary>
    /// Puts the save's XML (its backup's when the save is missing, as LoadGame reads it) on the
    /// clipboard, compressed (GZip, then Base64) when compress is true.
    /// </summary>
    public void ExportToClipboard(string saveFile, bool compress)
    {
        // Reads the text as stored on disk, so the export holds the last save and not unsaved
        // progress; no locale switch is needed because nothing is formatted or parsed here.
        string data = ES3.Load<string>("data", GetSaveOrBackup(saveFile));
        // Uncompressed, the clipboard gets the raw XML; compressed, it gets the Base64 text from
        // RunCompression.
        GUIUtility.systemCopyBuffer = compress ? RunCompression(data) : data;
    }

    public string GetClipboard()
    {
        // Returned as is; a compressed export must still go through RunDecompression before it is
        // XML.
        return GUIUtility.systemCopyBuffer;
    }

    /// <summary>
    /// GZip then Base64 of the UTF-8 text.
    /// </summary>
    private string RunCompression(string text)
    {
        // UTF-8 must match the StreamReader encoding in RunDecompression, or non-ASCII text such
        // as a guild name would not survive the round trip.
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        using (MemoryStream output = new MemoryStream())
        {
            // The GZip stream must be closed before ToArray so it writes its last block and
            // footer; closing it also closes output, but ToArray still works on a closed
            // MemoryStream.
            using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
            {
                gzip.Write(bytes, 0, bytes.Length);
            }
            // Base64 turns the binary into clipboard text at 4 characters per 3 bytes; for
            // example, 300 compressed bytes become 400 characters.
            return Convert.ToBase64String(output.ToArray());
        }
    }

    /// <summary>
    /// Undoes RunCompression: Base64, then GZip, to UTF-8 text. Text that is not such an export
    /// throws.
    /// </summary>
    public string RunDecompression(string compressed)
    {
        // Trim drops spaces or line breaks picked up around pasted text. Text that is not Base64
        // throws FormatException here; Base64 that is not GZip data throws when it is read.
        byte[] bytes = Convert.FromBase64String(compressed.Trim());
        using (MemoryStream input = new MemoryStream(bytes))
        using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
        using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
        {
            // Reads the whole decompressed stream as text; the usings then close the reader, the
            // GZip stream and the memory stream, in that order.
            return reader.ReadToEnd();
        }
    }

    /// <summary>
    /// Switches number and date formats to English (en-US) until RestorePreviousLocale; the
    /// culture in use before the first call is the one restored.
    /// </summary>
    public void SetEnglishLocale()
    {
        // Only the first call records the culture, so a second call before a restore cannot store
        // en-US as the culture to return to.
        if (previousCulture == null)
        {
            previousCulture = CultureInfo.CurrentCulture;
        }
        // CurrentCulture is set per thread, so only this thread's formatting changes.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
    }

    public void RestorePreviousLocale()
    {
        // A restore with no pending SetEnglishLocale does nothing.
        if (previousCulture == null)
        {
            return;
        }
        CultureInfo.CurrentCulture = previousCulture;
        // Cleared so the next SetEnglishLocale records the culture afresh; one restore undoes any
        // number of earlier SetEnglishLocale calls, because they are not counted.
        previousCulture = null;
    }

    /// <summary>
    /// The attribute and element names here are the contract with LoadFromXml, which looks each one
    /// up by the same name; a name changed on only one side loses that value.
    /// </summary>
    private XElement SaveToXml(SaveFile saveFile)
    {
        // The time of saving is stamped here, so expeditions can catch up on the time away.
        saveFile.timeSaved = DateTime.Now.ToString();

        // The root element; LoadGame parses the text back and passes this root to LoadFromXml.
        XElement root = new XElement("savefile");
        // Comes from this manager's versionNumber rather than from SaveFile, and LoadFromXml does
        // not read it back.
        root.AddNewAttribute(versionNumber, "versionnumber");

        root.AddNewAttribute(saveFile.highestEndlessDungeonFloor, "highestendlessdungeonfloor");
        root.AddNewAttribute(saveFile.highestAbyssFloor, "highestabyssfloor");
        root.AddNewAttribute(saveFile.godAbilityEquipped, "godabilityequipped");
        root.AddNewAttribute(saveFile.godAbilityPower, "godabilitypower");
        root.AddNewAttribute(saveFile.timeSaved, "timesaved");
        root.AddNewAttribute(saveFile.skipTutorials, "skiptutorials");
        root.AddNewAttribute(saveFile.sawEndCredits, "sawendcredits");
        root.AddNewAttribute(saveFile.clearedTheMists, "clearedthemists");

        // XML names are case-sensitive, so these mixed-case names must be matched exactly on load.
        root.AddNewAttribute(saveFile.worldExperienceRate, "worldExperienceRate");
        root.AddNewAttribute(saveFile.worldMonsterStrength, "worldMonsterStrength");
        root.AddNewAttribute(saveFile.worldCurrencyRate, "worldCurrencyRate");
        root.AddNewAttribute(saveFile.worldDropRate, "worldDropRate");
        root.AddNewAttribute(saveFile.worldGuildPoints, "worldGuildPoints");

        root.AddNewAttribute(saveFile.guildName, "guildname");
        root.AddNewAttribute(saveFile.guildQuestLevel, "guildquestlevel");
        root.AddNewAttribute(saveFile.guildQuestExp, "guildquestexp");
        root.AddNewAttribute(saveFile.guildEmblemSymbolA, "guildemblemsymbola");
        root.AddNewAttribute(saveFile.guildEmblemSymbolB, "guildemblemsymbolb");
        root.AddNewAttribute(saveFile.guildEmblemSymbolC, "guildemblemsymbolc");
        root.AddNewAttribute(saveFile.guildEmblemFlip, "guildemblemflip");
        // Each color becomes four attributes by suffix; for example, guildemblemcolora gives
        // guildemblemcolorar, guildemblemcolorag, guildemblemcolorab and guildemblemcoloraa.
        SaveColor(root, saveFile.guildEmblemColorA, "guildemblemcolora");
        SaveColor(root, saveFile.guildEmblemColorB, "guildemblemcolorb");
        SaveColor(root, saveFile.guildEmblemColorC, "guildemblemcolorc");
        root.AddNewAttribute(saveFile.guildEmblemCustomID, "guildemblemcustomid");

        // Play time is split into hours, minutes and seconds, and LoadFromXml reads the seconds
        // back as a float.
        root.AddNewAttribute(saveFile.totalPlayTimeHours, "totalplaytimehours");
        root.AddNewAttribute(saveFile.totalPlayTimeMinutes, "totalplaytimeminutes");
        root.AddNewAttribute(saveFile.totalPlayTimeSeconds, "totalplaytimeseconds");

        // Each of these totals is read back in LoadFromXml as a long.
        root.AddNewAttribute(saveFile.guildDataTotalDungeonTime, "guilddatatotaldungeontime");
        root.AddNewAttribute(saveFile.guildDataTotalDungeonRuns, "guilddatatotaldungeonruns");
        root.AddNewAttribute(saveFile.guildDataTotalDungeonFloors, "guilddatatotaldungeonfloors");
        root.AddNewAttribute(saveFile.guildDataTotalDungeonSuccesses, "guilddatatotaldungeonsuccesses");
        root.AddNewAttribute(saveFile.guildDataTotalDungeonFailures, "guilddatatotaldungeonfailures");
        root.AddNewAttribute(saveFile.guildDataTotalDungeonLevelUps, "guilddatatotaldungeonlevelups");
        root.AddNewAttribute(saveFile.guildDataTotalDungeonExp, "guilddatatotaldungeonexp");
        root.AddNewAttribute(saveFile.guildDataTotalDungeonEvents, "guilddatatotaldungeonevents");
        root.AddNewAttribute(saveFile.guildDataTotalSecretEvents, "guilddatatotalsecretevents");
        root.AddNewAttribute(saveFile.guildDataTotalEncounters, "guilddatatotalencounters");
        root.AddNewAttribute(saveFile.guildDataTotalAmbushes, "guilddatatotalambushes");
        root.AddNewAttribute(saveFile.guildDataTotalAdvantages, "guilddatatotaladvantages");
        root.AddNewAttribute(saveFile.guildDataTotalChestsOpened, "guilddatatotalchestsopened");
        root.AddNewAttribute(saveFile.guildDataTotalChestsUnlocked, "guilddatatotalchestsunlocked");
        root.AddNewAttribute(saveFile.guildDataTotalMimicsFound, "guilddatatotalmimicsfound");
        root.AddNewAttribute(saveFile.guildDataTotalTrapsDisarmed, "guilddatatotaltrapsdisarmed");
        root.AddNewAttribute(saveFile.guildDataTotalTrapsSprung, "guilddatatotaltrapssprung");
        root.AddNewAttribute(saveFile.guildDataTotalTreasureFloors, "guilddatatotaltreasurefloors");
        root.AddNewAttribute(saveFile.guildDataTotalItemsGained, "guilddatatotalitemsgained");
        root.AddNewAttribute(saveFile.guildDataTotalLegendariesFound, "guilddatatotallegendariesfound");
        root.AddNewAttribute(saveFile.guildDataTotalBossKills, "guilddatatotalbosskills");
        root.AddNewAttribute(saveFile.guildDataTotalEliteKills, "guilddatatotalelitekills");
        root.AddNewAttribute(saveFile.guildDataTotalKills, "guilddatatotalkills");
        root.AddNewAttribute(saveFile.guildDataTotalDeaths, "guilddatatotaldeaths");
        root.AddNewAttribute(saveFile.guildDataTotalRevives, "guilddatatotalrevives");
        root.AddNewAttribute(saveFile.guildDataTotalDamageDealt, "guilddatatotaldamagedealt");
        root.AddNewAttribute(saveFile.guildDataTotalDamageTaken, "guilddatatotaldamagetaken");
        root.AddNewAttribute(saveFile.guildDataTotalHealing, "guilddatatotalhealing");
        root.AddNewAttribute(saveFile.guildDataTotalCrits, "guilddatatotalcrits");
        root.AddNewAttribute(saveFile.guildDataTotalAbilityUses, "guilddatatotalabilityuses");
        root.AddNewAttribute(saveFile.guildDataTotalBlocks, "guilddatatotalblocks");
        root.AddNewAttribute(saveFile.guildDataTotalDodges, "guilddatatotaldodges");
        root.AddNewAttribute(saveFile.guildDataTotalMisses, "guilddatatotalmisses");
        root.AddNewAttribute(saveFile.guildDataTotalStatusesGained, "guilddatatotalstatusesgained");
        root.AddNewAttribute(saveFile.guildDataTotalSkillLevelUps, "guilddatatotalskilllevelups");
        root.AddNewAttribute(saveFile.guildDataTotalSkillExpGained, "guilddatatotalskillexpgained");
        root.AddNewAttribute(saveFile.guildDataTotalCurrencyGained, "guilddatatotalcurrencygained");
        root.AddNewAttribute(saveFile.guildDataTotalCurrencySpent, "guilddatatotalcurrencyspent");
        root.AddNewAttribute(saveFile.guildDataTotalEquipmentUpgrades, "guilddatatotalequipmentupgrades");
        root.AddNewAttribute(saveFile.guildDataTotalUtilityUses, "guilddatatotalutilityuses");

        // The inventory writes its own child element, which LoadFromXml finds by the name
        // inventory.
        root.Add(saveFile.inventory.SaveToXml());
        // Lists saved with AddIXmlList are read back with LoadIXmlList; those saved with
        // AddBuiltInList are read back with LoadIntList or LoadStringList.
        root.AddIXmlList(saveFile.characterRoster, "roster");
        root.AddIXmlList(saveFile.partyLoadouts, "partyloadoutlist");
        root.AddIXmlList(saveFile.utilityLoadouts, "utilityloadoutlist");
        // Read back with LoadIXmlDictionary into the same SaveFile fields.
        root.SaveIXmlDictionary(saveFile.dungeonSaveDatas, "dungeonsavedatas");
        root.SaveIXmlDictionary(saveFile.godSaveDatas, "godsavedatas");
        root.AddIXmlList(saveFile.expeditions, "expeditions");
        root.AddBuiltInList(saveFile.currentPartyIndices, "currentpartyindices");
        root.AddBuiltInList(saveFile.tutorialsSeen, "tutorialsseen");
        // Read back with LoadStringIntDictionary, so keys are strings and values are ints.
        root.SaveDictionaryToXml(saveFile.questProgress, "questprogress");
        root.AddBuiltInList(saveFile.questsAccepted, "questsaccepted");
        root.AddBuiltInList(saveFile.questsCompleted, "questscompleted");
        root.AddBuiltInList(saveFile.achievementsCompleted, "achievementscompleted");
        root.AddBuiltInList(saveFile.achievementsRewardsClaimed, "achievementsrewardsclaimed");
        root.SaveDictionaryToXml(saveFile.townLocationLevels, "townlocationlevels");
        root.SaveDictionaryToXml(saveFile.guildUpgradePoints, "guildupgradepoints");
        root.SaveDictionaryToXml(saveFile.totalMonsterKills, "totalmonsterkills");
        root.AddBuiltInList(saveFile.uniqueLegendaryCollection, "uniquelegendarycollection");

        // Each filter option set is written under the element name passed here, which LoadFromXml
        // looks up with root.Element.
        root.Add(saveFile.lootFilterOptions.SaveToXml("lootfilteroptions"));
        root.Add(saveFile.barteringFilterOptions.SaveToXml("barteringfilteroptions"));
        root.Add(saveFile.dismantlingFilterOptions.SaveToXml("dismantlingfilteroptions"));
        root.Add(saveFile.equipmentFilterOptions.SaveToXml("equipmentfilteroptions"));
        root.Add(saveFile.inventoryFilterOptions.SaveToXml("inventoryfilteroptions"));
        root.Add(saveFile.sellItemsFilterOptions.SaveToXml("sellitemsfilteroptions"));
        root.Add(saveFile.bulkDismantleFilterOptions.SaveToXml("bulkdismantlefilteroptions"));
        root.Add(saveFile.upgradingFilterOptions.SaveToXml("upgradingfilteroptions"));

        return root;
    }

    /// <summary>
    /// The roster is read after the town, guild and god data that rebuilding a character's stats
    /// looks at. The dungeon run's inventory is not saved, so it starts empty.
    /// </summary>
    private void LoadFromXml(SaveFile saveFile, XElement root)
    {
        // The second arguments are the fallbacks for saves without these attributes: floors start
        // at 1, world rates at 1, world guild points at 5 and the god ability at none.
        saveFile.highestEndlessDungeonFloor = root.LoadIntAttribute("highestendlessdungeonfloor", 1);
        saveFile.highestAbyssFloor = root.LoadIntAttribute("highestabyssfloor", 1);
        saveFile.godAbilityEquipped = root.LoadStringAttribute("godabilityequipped", "none");
        saveFile.godAbilityPower = root.LoadIntAttribute("godabilitypower");
        // The fallback is the current time, formatted under en-US just like a saved stamp.
        saveFile.timeSaved = root.LoadStringAttribute("timesaved", DateTime.Now.ToString());
        saveFile.skipTutorials = root.LoadBoolAttribute("skiptutorials");
        saveFile.sawEndCredits = root.LoadBoolAttribute("sawendcredits");
        saveFile.clearedTheMists = root.LoadBoolAttribute("clearedthemists");

        saveFile.worldExperienceRate = root.LoadFloatAttribute("worldExperienceRate", 1f);
        saveFile.worldMonsterStrength = root.LoadFloatAttribute("worldMonsterStrength", 1f);
        saveFile.worldCurrencyRate = root.LoadFloatAttribute("worldCurrencyRate", 1f);
        saveFile.worldDropRate = root.LoadFloatAttribute("worldDropRate", 1f);
        saveFile.worldGuildPoints = root.LoadIntAttribute("worldGuildPoints", 5);

        saveFile.guildName = root.LoadStringAttribute("guildname");
        saveFile.guildQuestLevel = root.LoadIntAttribute("guildquestlevel");
        saveFile.guildQuestExp = root.LoadIntAttribute("guildquestexp");
        saveFile.guildEmblemSymbolA = root.LoadIntAttribute("guildemblemsymbola");
        saveFile.guildEmblemSymbolB = root.LoadIntAttribute("guildemblemsymbolb");
        saveFile.guildEmblemSymbolC = root.LoadIntAttribute("guildemblemsymbolc");
        saveFile.guildEmblemFlip = root.LoadBoolAttribute("guildemblemflip");
        // Each color is rebuilt from four attributes, with alpha falling back to 1.
        saveFile.guildEmblemColorA = LoadColor(root, "guildemblemcolora");
        saveFile.guildEmblemColorB = LoadColor(root, "guildemblemcolorb");
        saveFile.guildEmblemColorC = LoadColor(root, "guildemblemcolorc");
        saveFile.guildEmblemCustomID = root.LoadStringAttribute("guildemblemcustomid");

        saveFile.totalPlayTimeHours = root.LoadIntAttribute("totalplaytimehours");
        saveFile.totalPlayTimeMinutes = root.LoadIntAttribute("totalplaytimeminutes");
        // A float, matching the seconds saved; hours and minutes are ints.
        saveFile.totalPlayTimeSeconds = root.LoadFloatAttribute("totalplaytimeseconds");

        // Every guild total is read as a long.
        saveFile.guildDataTotalDungeonTime = root.LoadLongAttribute("guilddatatotaldungeontime");
        saveFile.guildDataTotalDungeonRuns = root.LoadLongAttribute("guilddatatotaldungeonruns");
        saveFile.guildDataTotalDungeonFloors = root.LoadLongAttribute("guilddatatotaldungeonfloors");
        saveFile.guildDataTotalDungeonSuccesses = root.LoadLongAttribute("guilddatatotaldungeonsuccesses");
        saveFile.guildDataTotalDungeonFailures = root.LoadLongAttribute("guilddatatotaldungeonfailures");
        saveFile.guildDataTotalDungeonLevelUps = root.LoadLongAttribute("guilddatatotaldungeonlevelups");
        saveFile.guildDataTotalDungeonExp = root.LoadLongAttribute("guilddatatotaldungeonexp");
        saveFile.guildDataTotalDungeonEvents = root.LoadLongAttribute("guilddatatotaldungeonevents");
        saveFile.guildDataTotalSecretEvents = root.LoadLongAttribute("guilddatatotalsecretevents");
        saveFile.guildDataTotalEncounters = root.LoadLongAttribute("guilddatatotalencounters");
        saveFile.guildDataTotalAmbushes = root.LoadLongAttribute("guilddatatotalambushes");
        saveFile.guildDataTotalAdvantages = root.LoadLongAttribute("guilddatatotaladvantages");
        saveFile.guildDataTotalChestsOpened = root.LoadLongAttribute("guilddatatotalchestsopened");
        saveFile.guildDataTotalChestsUnlocked = root.LoadLongAttribute("guilddatatotalchestsunlocked");
        saveFile.guildDataTotalMimicsFound = root.LoadLongAttribute("guilddatatotalmimicsfound");
        saveFile.guildDataTotalTrapsDisarmed = root.LoadLongAttribute("guilddatatotaltrapsdisarmed");
        saveFile.guildDataTotalTrapsSprung = root.LoadLongAttribute("guilddatatotaltrapssprung");
        saveFile.guildDataTotalTreasureFloors = root.LoadLongAttribute("guilddatatotaltreasurefloors");
        saveFile.guildDataTotalItemsGained = root.LoadLongAttribute("guilddatatotalitemsgained");
        saveFile.guildDataTotalLegendariesFound = root.LoadLongAttribute("guilddatatotallegendariesfound");
        saveFile.guildDataTotalBossKills = root.LoadLongAttribute("guilddatatotalbosskills");
        saveFile.guildDataTotalEliteKills = root.LoadLongAttribute("guilddatatotalelitekills");
        saveFile.guildDataTotalKills = root.LoadLongAttribute("guilddatatotalkills");
        saveFile.guildDataTotalDeaths = root.LoadLongAttribute("guilddatatotaldeaths");
        saveFile.guildDataTotalRevives = root.LoadLongAttribute("guilddatatotalrevives");
        saveFile.guildDataTotalDamageDealt = root.LoadLongAttribute("guilddatatotaldamagedealt");
        saveFile.guildDataTotalDamageTaken = root.LoadLongAttribute("guilddatatotaldamagetaken");
        saveFile.guildDataTotalHealing = root.LoadLongAttribute("guilddatatotalhealing");
        saveFile.guildDataTotalCrits = root.LoadLongAttribute("guilddatatotalcrits");
        saveFile.guildDataTotalAbilityUses = root.LoadLongAttribute("guilddatatotalabilityuses");
        saveFile.guildDataTotalBlocks = root.LoadLongAttribute("guilddatatotalblocks");
        saveFile.guildDataTotalDodges = root.LoadLongAttribute("guilddatatotaldodges");
        saveFile.guildDataTotalMisses = root.LoadLongAttribute("guilddatatotalmisses");
        saveFile.guildDataTotalStatusesGained = root.LoadLongAttribute("guilddatatotalstatusesgained");
        saveFile.guildDataTotalSkillLevelUps = root.LoadLongAttribute("guilddatatotalskilllevelups");
        saveFile.guildDataTotalSkillExpGained = root.LoadLongAttribute("guilddatatotalskillexpgained");
        saveFile.guildDataTotalCurrencyGained = root.LoadLongAttribute("guilddatatotalcurrencygained");
        saveFile.guildDataTotalCurrencySpent = root.LoadLongAttribute("guilddatatotalcurrencyspent");
        saveFile.guildDataTotalEquipmentUpgrades = root.LoadLongAttribute("guilddatatotalequipmentupgrades");
        saveFile.guildDataTotalUtilityUses = root.LoadLongAttribute("guilddatatotalutilityuses");

        // If a save has no inventory element, root.Element returns null, and that null is passed
        // on as is.
        saveFile.inventory.LoadFromXml(root.Element("inventory"));
        saveFile.dungeonInventory.ResetInventory();

        // These helpers receive SaveFile's own collections and fill them in place; the fields
        // themselves are not reassigned.
        root.LoadIntList(saveFile.currentPartyIndices, "currentpartyindices");
        root.LoadStringList(saveFile.tutorialsSeen, "tutorialsseen");
        root.LoadStringIntDictionary(saveFile.questProgress, "questprogress");
        root.LoadStringList(saveFile.questsAccepted, "questsaccepted");
        root.LoadStringList(saveFile.questsCompleted, "questscompleted");
        root.LoadStringList(saveFile.achievementsCompleted, "achievementscompleted");
        root.LoadStringList(saveFile.achievementsRewardsClaimed, "achievementsrewardsclaimed");
        root.LoadStringIntDictionary(saveFile.townLocationLevels, "townlocationlevels");
        root.LoadStringIntDictionary(saveFile.guildUpgradePoints, "guildupgradepoints");
        root.LoadStringIntDictionary(saveFile.totalMonsterKills, "totalmonsterkills");
        root.LoadStringList(saveFile.uniqueLegendaryCollection, "uniquelegendarycollection");
        root.LoadIXmlDictionary(saveFile.dungeonSaveDatas, "dungeonsavedatas");
        root.LoadIXmlDictionary(saveFile.godSaveDatas, "godsavedatas");

        // Filter options load into their existing objects, each from its named element.
        saveFile.lootFilterOptions.LoadFromXml(root.Element("lootfilteroptions"));
        saveFile.barteringFilterOptions.LoadFromXml(root.Element("barteringfilteroptions"));
        saveFile.dismantlingFilterOptions.LoadFromXml(root.Element("dismantlingfilteroptions"));
        saveFile.equipmentFilterOptions.LoadFromXml(root.Element("equipmentfilteroptions"));
        saveFile.inventoryFilterOptions.LoadFromXml(root.Element("inventoryfilteroptions"));
        saveFile.sellItemsFilterOptions.LoadFromXml(root.Element("sellitemsfilteroptions"));
        saveFile.bulkDismantleFilterOptions.LoadFromXml(root.Element("bulkdismantlefilteroptions"));
        saveFile.upgradingFilterOptions.LoadFromXml(root.Element("upgradingfilteroptions"));

        // Loadouts and expeditions load before the roster; characterRoster stays last because its
        // characters look at data loaded above.
        root.LoadIXmlList(saveFile.partyLoadouts, "partyloadoutlist");
        root.LoadIXmlList(saveFile.utilityLoadouts, "utilityloadoutlist");
        root.LoadIXmlList(saveFile.expeditions, "expeditions");
        root.LoadIXmlList(saveFile.characterRoster, "roster");
    }

    /// <summary>
    /// Writes the four channels as floats under the name plus r, g, b and a; LoadColor reads the
    /// same names.
    /// </summary>
    private void SaveColor(XElement element, Color color, string name)
    {
        element.AddNewAttribute(color.r, name + "r");
        element.AddNewAttribute(color.g, name + "g");
        element.AddNewAttribute(color.b, name + "b");
        element.AddNewAttribute(color.a, name + "a");
    }

    private Color LoadColor(XElement element, string name)
    {
        // Only alpha falls back to 1, so a color saved without an a attribute loads opaque; for
        // example, r 0.5, g 0.2, b 0.1 loads as (0.5, 0.2, 0.1, 1).
        return new Color(element.LoadFloatAttribute(name + "r"), element.LoadFloatAttribute(name + "g"), element.LoadFloatAttribute(name + "b"), element.LoadFloatAttribute(name + "a", 1f));
    }
}
