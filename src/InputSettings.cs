/*
 * Loads and saves a Databank of input settings through Easy Save's cache, stored together with a
 * version number. A file whose version does not match is deleted, and both the Databank and
 * Rewired input are reset.
 */
using System.Collections.Generic;
using Rewired;

public static class InputSettings
{
	private static readonly ES3Settings Settings = new ES3Settings(ES3.Location.Cache);

	public static Databank InputData = new Databank();

	private const string SaveName = "Input.es3";

	private const int Version = 0;

	public static void LoadInput()
	{
		ES3.CacheFile(SaveName);

		if (!ES3.FileExists(SaveName, Settings))
		{
			return;
		}

		var loadedData = ES3.Load<Dictionary<string, string>>("Data", SaveName, Settings);
		// A file without a Version key yields -1, which never equals Version 0, so VerifyInput
		// discards such a file.
		var loadedVersion = ES3.Load<int>("Version", SaveName, -1, Settings);

		InputData.SetData(loadedData);
		VerifyInput(loadedVersion);
	}

	private static void VerifyInput(int version)
	{
		if (!ValidateInput(version))
		{
			ES3.DeleteFile(SaveName);
			InputData = new Databank();
			ReInput.Reset();
		}
	}

	private static bool ValidateInput(int version)
	{
		return version == Version;
	}

	public static void SaveInput()
	{
		var dataBankInput = InputData.GetData();
		ES3.CacheFile(SaveName);
		ES3.Save("Version", Version, SaveName, Settings);
		ES3.Save("Data", dataBankInput, SaveName, Settings);
		// The values are saved into the cached file first; StoreCachedFile then writes that cached
		// file out.
		ES3.StoreCachedFile(SaveName, Settings);
	}
}
