// Stand-in for the Android permission plugin: records each permission asked for; grants nothing.
using System.Collections.Generic;

public static class AndroidPermissionGranter
{
    public enum AndroidPermission
    {
        WRITE_EXTERNAL_STORAGE
    }

    private static readonly List<AndroidPermission> requested = new List<AndroidPermission>();

    // Record, read by tests.
    public static IReadOnlyList<AndroidPermission> Requested { get { return requested; } }

    public static void GrantPermission(AndroidPermission permission)
    {
        requested.Add(permission);
    }

    public static void ClearForTest()
    {
        requested.Clear();
    }
}
