/// <summary>
/// Decor kinds: DECOR is 0 and therefore the default, and BUBBLE_MACHINE is 1.
/// </summary>
public enum DecorType
{
    DECOR = 0,
    BUBBLE_MACHINE = 1
}
