/// <summary>
/// The game's languages. The names are the LocalisationService locale ids; INVALID is what an
/// unknown language code maps to.
/// </summary>
public enum Locale
{
    EN,
    FR,
    DE,
    ES,
    INVALID
}
