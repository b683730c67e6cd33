/// <summary>
/// The Android store the bookshelf links to.
/// </summary>
public enum AndroidPlatforms
{
    GooglePlay,
    Amazon
}
