/// <summary>
/// Two values of a key event: DOWN is 0 and UP is 1.
/// </summary>
public enum KeyEvent
{
    DOWN,
    UP,
}
