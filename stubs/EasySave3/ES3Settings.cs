// Stand-in for Easy Save 3 (ES3Settings): the settings of a save or load call; only the location
// (file on disk, or the in-memory cache) is used.
using System;

public class ES3Settings
{
    public ES3.Location location = ES3.Location.File;

    /// <summary>
    /// Settings from enum values; an ES3.Location among them sets the location.
    /// </summary>
    public ES3Settings(params Enum[] enums)
    {
        foreach (Enum setting in enums)
        {
            if (setting is ES3.Location)
            {
                location = (ES3.Location)setting;
            }
        }
    }
}
