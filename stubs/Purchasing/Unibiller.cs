// Stand-in for Unibill's Unibiller (billing): never initialised, so nothing can be bought or priced.
public static class Unibiller
{
    public static bool Initialised
    {
        get { return false; }
    }
}
