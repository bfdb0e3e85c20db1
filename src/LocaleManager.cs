using Assets.SimpleLocalization.Scripts;

/// <summary>
/// Reads and switches the game's language, by the language IDs the language buttons carry.
/// </summary>
public class LocaleManager : Singleton<LocaleManager>
{
    public string GetLocalization()
    {
        return LocalizationManager.Language;
    }

    public void SetLocalization(string languageID)
    {
        LocalizationManager.Language = languageID;
    }
}
