/// <summary>
/// Chooses whether a sound plays a single time or keeps looping.
/// </summary>
public enum SoundMakerMode
{
    SingleShot,
    Looping
}
