/// <summary>
/// The shopping district: the map buttons of the market locations and the window of the location
/// selected among them, with its menus and its upgrade, as on the home screen.
/// </summary>
public class ShoppingDistrictMenu : HomeMenu
{
    public override void TurnOnMenu()
    {
        StartMenu();
    }
}
