// NOTE: Where Lukas stands in a help dialog, left to right (LukasPositionExtention).
public enum LukasPosition
{
    FAR_LEFT,
    LEFT,
    CENTER,
    RIGHT,
    FAR_RIGHT
}
