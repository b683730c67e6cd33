// Stand-in for the Google Play expansion-file (OBB) downloader plugin: not on Android here, so the splash skips the OBB wait.
public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid()
    {
        return false;
    }

    public static string GetExpansionFilePath()
    {
        return null;
    }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        return null;
    }

    public static void FetchOBB()
    {
    }
}
