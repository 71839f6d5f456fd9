/// <summary>
/// Names five states, from idle through waiting, moving and interacting to unreachable.
/// </summary>
public enum State
{
    IDLE,
    WAITING,
    MOVING,
    INTERACTING,
    UNREACHABLE
}
