/// <summary>
/// The bookshelf's text and localised file names, in the game's current language.
/// </summary>
public static class TextLocalization
{
    public static string currentLanguage
    {
        get { return LocalisationManager.Instance.GetCurrentLocaleAsString(); }
    }

    public static string GetString(string id)
    {
        return Strings.Instance.GetString(id);
    }

    /// <summary>
    /// "cover" becomes "cover_fr" in French.
    /// </summary>
    public static string GetLocalisedName(string name)
    {
        return st.Utils.LocaliseFilePath(name, currentLanguage);
    }
}
