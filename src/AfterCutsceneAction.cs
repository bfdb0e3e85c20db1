/// <summary>
/// Three actions for when a cutscene ends; Close, value 0, is the default.
/// </summary>
public enum AfterCutsceneAction
{
    Close,
    BackToMainMenu,
    FinishQuestCutscene
}
