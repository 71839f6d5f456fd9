// NOTE: KeyDown is the name the console uses for DOWN.
public enum KeyEvent
{
    DOWN,
    UP,
    KeyDown = DOWN
}
