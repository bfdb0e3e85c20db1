using Rewired;

/// <summary>
/// Holds the Rewired player the menus read buttons from, and brings back the input mapping last
/// saved through InputSettings when a panel closes.
/// </summary>
public class ButtonMappingManager : Singleton<ButtonMappingManager>
{
    private Player _player;

    public Player Player
    {
        get
        {
            if (_player == null)
            {
                _player = ReInput.players.GetPlayer(0);
            }
            return _player;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if (Instance != this)
            return;

        InputSettings.LoadInput();
    }

    public void RestoreLastMapping()
    {
        InputSettings.LoadInput();
    }
}
