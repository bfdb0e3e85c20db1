/*
 * Stores string values under string keys. A missing key reads as an empty string, and the whole
 * dictionary can be handed out or replaced, for example when saving or loading.
 */
using System.Collections.Generic;
using UnityEngine;

public class Databank
{
    Dictionary<string, string> _data;

    public Databank()
    {
        _data = new Dictionary<string, string>();
    }

    public string GetString(string id)
    {
        if (HasString(id) == false)
        {
            return "";
        }

        return _data[id];
    }

    public void SetString(string id, string value)
    {
        // Removing the key first lets SetString overwrite an existing entry; Add on its own would
        // throw for a duplicate key.
        _data.Remove(id);
        _data.Add(id, value);
    }

    public bool HasString(string id)
    {
        return _data.ContainsKey(id);
    }

    public Dictionary<string, string> GetData()
	{
        return _data;
	}

    public void SetData(Dictionary<string, string> data)
	{
        // A null dictionary becomes a new empty one, so the other methods never meet a null _data.
        if(data == null)
		{
            _data = new Dictionary<string, string>();
        }
        else
		{
            _data = data;
		}
	}
}
