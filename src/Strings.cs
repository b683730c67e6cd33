using PriveTec.Localisation.Services;

/// <summary>
/// The game's string table: the text for an id in the current language, from LocalisationService.
/// </summary>
public class Strings
{
    public static readonly Strings Instance = new Strings();

    public string GetString(string id)
    {
        return LocalisationService.Instance.GetText(id);
    }
}
