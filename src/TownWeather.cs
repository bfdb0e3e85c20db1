/// <summary>
/// Declares no named values, so only its default zero value exists.
/// </summary>
public enum TownWeather
{
}
