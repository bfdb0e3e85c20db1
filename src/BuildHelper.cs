using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds helper methods for build operations.
/// </summary>
public static class BuildHelper
{
    private static BuildSettings _cachedsystemdata;
    public static BuildSettings GetBuildSettings()
    {
        // Resources.Load returns null when the asset is missing, so a missing asset is looked up
        // again on every call rather than cached.
        if (_cachedsystemdata == null)
        {
            LoadBuildSettings();
        }
        return _cachedsystemdata;
    }
    private static void LoadBuildSettings()
    {
        _cachedsystemdata = Resources.Load<BuildSettings>("BuildSettings/BuildSettings");
    }

    /// <summary>
    /// Gets the BuildVersion from BuildSettings.
    /// </summary>
    public static BuildVersion GetVersion()
    {
        return BuildHelper.GetBuildSettings().GetVersion();
    }

    /// <summary>
    /// Get the actual path of the build database.
    /// </summary>
    public static string GetBuildDatabasePath()
    {
        return string.Format(@"");
    }

    public static string StripAbsoluteAssetPath(string path)
    {
        // The match is case-insensitive and uses the first "Assets/". For example,
        // "C:/Proj/Assets/Art/a.png" becomes "Assets/Art/a.png". A path without "Assets/" makes
        // IndexOf return -1, and Substring then throws.
        return path.Substring(path.IndexOf("Assets/", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Create the given folders if they don't already exist.
    /// </summary>
    public static void CreateFolders(string path, bool debuglogpath = false)
    {
        if (debuglogpath)
        {
            Debug.Log(path);
        }

        // CreateDirectory also creates any missing parent folders.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }
}
