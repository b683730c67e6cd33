/// <summary>
/// Which asset bundle config to consult: the local one, the remote one, the remote one falling back
/// to local, or either.
/// </summary>
public enum ConfigLocation
{
    LOCAL,
    REMOTE,
    PREFER_REMOTE,
    ANY
}
