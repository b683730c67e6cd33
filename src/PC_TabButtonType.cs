/// <summary>
/// The parents' centre tabs a PC_TabButtonScript can open.
/// </summary>
public enum PC_TabButtonType
{
    PC_TAB_BUTTON_INVALID,
    PC_TAB_BUTTON_HOME,
    PC_TAB_BUTTON_SETTINGS,
    PC_TAB_BUTTON_STORE,
    PC_TAB_BUTTON_COPYRIGHT
}
