using System.Collections.Generic;
using Rewired;
using Rewired.Data;

/// <summary>
/// The scene's Rewired data store: keeps the player's keyboard maps in InputSettings, one map's XML
/// a category and layout, saved to its file, and puts them back on the player when it loads.
/// </summary>
public class InputSettingsDataStore : UserDataStore
{
    public override void Save()
    {
        foreach (ControllerMap map in Player.controllers.maps.GetAllMaps(ControllerType.Keyboard))
        {
            InputSettings.InputData.SetString(map.categoryName + "/" + map.layoutName, map.ToXmlString());
        }
        InputSettings.SaveInput();
    }

    public override void Load()
    {
        InputSettings.LoadInput();
        foreach (KeyValuePair<string, string> map in InputSettings.InputData.GetData())
        {
            Player.controllers.maps.AddMapFromXml(ControllerType.Keyboard, Player.controllers.Keyboard.id, map.Value);
        }
    }

    static Player Player
    {
        get { return ReInput.players.GetPlayer(0); }
    }
}
