/// <summary>
/// The battle tutorials. TutorialProgress indexes its saved arrays by (int)type, so the order must not change.
/// </summary>
public enum TutorialType
{
    TUT_QTE,
    TUT_MULTITAP,
    TUT_TAP,
    TUT_SWIPE,
    TUT_RECOVER,
    TUT_GUARD,
    TUT_TARGET_SELECT,
    TUT_COMBO
}
