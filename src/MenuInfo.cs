/*
 * Settings for one menu screen: song and setting IDs, the menu Back leads to, transition, controls
 * guide, currency display, background, saving and town-location flags.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MenuInfo", menuName = "ScriptableObjects/MenuInfo")]
public class MenuInfo : ScriptableObject
{
    public string menuSongID;
    public string menuSettingID = "normal";
    public MenuInfo backMenu;
    public bool playMenuTransition = true;
    public ControlsGuideType controlsGuideType;
    public bool viewCurrencyAmount;
    public bool turnOffMenuBackground;
    public bool canSaveInMenu;
    public LocationInfo locationInfo;

    [Space(20)]
    public bool indoorTownLocation;
    public bool outdoorTownLocation;
}
