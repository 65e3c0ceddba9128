/// <summary>
/// Kinds of ad the ad network reports when an ad shows or is removed.
/// </summary>
public enum AdType
{
    Interstitial,
    MemoryGame,
}
