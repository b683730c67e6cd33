// Stand-in for the Android permission plugin: not on Android here, so a request grants nothing and the code goes on.
public static class AndroidPermissionGranter
{
    public enum AndroidPermission
    {
        WRITE_EXTERNAL_STORAGE
    }

    public static void GrantPermission(AndroidPermission permission)
    {
    }
}
