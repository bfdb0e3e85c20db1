using System.Collections;

/// <summary>
/// Loads the mods (Workshop sync, then custom faces and emblems) when the game starts, showing
/// its pane while ModdingManager works and hiding it when done.
/// </summary>
public class ModLoader : Singleton<ModLoader>
{
    public ModLoaderPane Pane;

    void Start()
    {
        StartCoroutine(LoadMods());
    }

    IEnumerator LoadMods()
    {
        yield return Singleton<ModdingManager>.Instance.LoadMods();
        Pane.HidePane();
    }
}
