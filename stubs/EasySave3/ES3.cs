// Stand-in for Easy Save 3 (ES3): keyed values saved to and loaded from one file per name in
// Application.persistentDataPath (a relative path resolves there, an absolute path is used as is).
// A file holds a JSON object, key -> value. With Location.Cache the file is held in memory until
// StoreCachedFile writes it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES3
{
    /// <summary>
    /// Where a call reads and writes: the file on disk, or its copy in the in-memory cache.
    /// </summary>
    public enum Location
    {
        File,
        Cache
    }

    /// <summary>
    /// Full path -> the cached file's key -> value map.
    /// </summary>
    static readonly Dictionary<string, Dictionary<string, JsonNode>> cache = new Dictionary<string, Dictionary<string, JsonNode>>();

    static readonly JsonSerializerOptions writeOptions = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static void Save<T>(string key, T value, string filePath, ES3Settings settings)
    {
        string fullPath = GetFullPath(filePath);
        JsonNode node = JsonSerializer.SerializeToNode(value);
        if (settings.location == Location.Cache)
        {
            Dictionary<string, JsonNode> cached;
            if (!cache.TryGetValue(fullPath, out cached))
            {
                cached = new Dictionary<string, JsonNode>();
                cache[fullPath] = cached;
            }
            cached[key] = node;
        }
        else
        {
            Dictionary<string, JsonNode> values = File.Exists(fullPath) ? ReadFile(fullPath) : new Dictionary<string, JsonNode>();
            values[key] = node;
            WriteFile(fullPath, values);
        }
    }

    /// <summary>
    /// Loads the key from the file; a missing file or key throws.
    /// </summary>
    public static T Load<T>(string key, string filePath)
    {
        return Load<T>(key, filePath, new ES3Settings());
    }

    /// <summary>
    /// Loads the key from the file or the cache; a missing file or key throws.
    /// </summary>
    public static T Load<T>(string key, string filePath, ES3Settings settings)
    {
        Dictionary<string, JsonNode> values = GetValues(GetFullPath(filePath), settings);
        if (values == null)
        {
            throw new FileNotFoundException("File \"" + filePath + "\" could not be found.");
        }
        JsonNode node;
        if (!values.TryGetValue(key, out node))
        {
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + filePath + "\".");
        }
        return ToValue<T>(node);
    }

    /// <summary>
    /// Loads the key from the file or the cache; a missing file or key gives defaultValue.
    /// </summary>
    public static T Load<T>(string key, string filePath, T defaultValue, ES3Settings settings)
    {
        Dictionary<string, JsonNode> values = GetValues(GetFullPath(filePath), settings);
        JsonNode node;
        if (values == null || !values.TryGetValue(key, out node))
        {
            return defaultValue;
        }
        return ToValue<T>(node);
    }

    public static bool FileExists(string filePath, ES3Settings settings)
    {
        string fullPath = GetFullPath(filePath);
        if (settings.location == Location.Cache)
        {
            return cache.ContainsKey(fullPath);
        }
        return File.Exists(fullPath);
    }

    /// <summary>
    /// Deletes the file on disk (a cached copy is left as it is).
    /// </summary>
    public static void DeleteFile(string filePath)
    {
        string fullPath = GetFullPath(filePath);
        if (File.Exists(fullPath))
        {
            File.Delete(fullPath);
        }
    }

    /// <summary>
    /// Makes the cache hold the file as it is on disk; a file not on disk leaves nothing cached.
    /// </summary>
    public static void CacheFile(string filePath)
    {
        string fullPath = GetFullPath(filePath);
        if (File.Exists(fullPath))
        {
            cache[fullPath] = ReadFile(fullPath);
        }
        else
        {
            cache.Remove(fullPath);
        }
    }

    /// <summary>
    /// Writes the cached file to disk; a file not in the cache throws.
    /// </summary>
    public static void StoreCachedFile(string filePath, ES3Settings settings)
    {
        string fullPath = GetFullPath(filePath);
        Dictionary<string, JsonNode> cached;
        if (!cache.TryGetValue(fullPath, out cached))
        {
            throw new FileNotFoundException("File \"" + filePath + "\" is not in the cache.");
        }
        WriteFile(fullPath, cached);
    }

    static string GetFullPath(string filePath)
    {
        if (Path.IsPathRooted(filePath))
        {
            return Path.GetFullPath(filePath);
        }
        return Path.GetFullPath(Path.Combine(Application.persistentDataPath, filePath));
    }

    /// <summary>
    /// The file's values from the cache (cached from disk first if not there yet) or from disk;
    /// null when there is no such file.
    /// </summary>
    static Dictionary<string, JsonNode> GetValues(string fullPath, ES3Settings settings)
    {
        if (settings.location == Location.Cache)
        {
            Dictionary<string, JsonNode> cached;
            if (!cache.TryGetValue(fullPath, out cached) && File.Exists(fullPath))
            {
                cached = ReadFile(fullPath);
                cache[fullPath] = cached;
            }
            return cached;
        }
        return File.Exists(fullPath) ? ReadFile(fullPath) : null;
    }

    static T ToValue<T>(JsonNode node)
    {
        if (node == null)
        {
            return default(T);
        }
        return node.Deserialize<T>();
    }

    static Dictionary<string, JsonNode> ReadFile(string fullPath)
    {
        Dictionary<string, JsonNode> values = new Dictionary<string, JsonNode>();
        string text = File.ReadAllText(fullPath);
        if (text.Trim().Length == 0)
        {
            return values;
        }
        JsonObject root = JsonNode.Parse(text).AsObject();
        foreach (KeyValuePair<string, JsonNode> pair in root)
        {
            values[pair.Key] = pair.Value == null ? null : pair.Value.DeepClone();
        }
        return values;
    }

    static void WriteFile(string fullPath, Dictionary<string, JsonNode> values)
    {
        JsonObject root = new JsonObject();
        foreach (KeyValuePair<string, JsonNode> pair in values)
        {
            root[pair.Key] = pair.Value == null ? null : pair.Value.DeepClone();
        }
        string directory = Path.GetDirectoryName(fullPath);
        if (!string.IsNullOrEmpty(directory))
        {
            Directory.CreateDirectory(directory);
        }
        File.WriteAllText(fullPath, root.ToJsonString(writeOptions));
    }
}
