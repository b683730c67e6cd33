/// <summary>
/// The swipe direction a parent gate asks for; None is what an unclear gesture gives.
/// </summary>
public enum GateInstructionType
{
    Up,
    Down,
    Left,
    Right,
    None
}
