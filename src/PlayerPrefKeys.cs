/// <summary>
/// Empty holder with region markers only; it declares no keys.
/// </summary>
public class PlayerPrefKeys
{
    #region Class Members

    #region Game Wide
    #endregion

    #region Per Episode
    #endregion

    #region Per Puzzle
    #endregion

    #endregion
}
