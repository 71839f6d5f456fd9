// NOTE: SCREEN must be 0 and WORLD 1: the UI compares them with selection levels (0 tap, 1 long press).
public enum CanvasTag
{
    SCREEN = 0,
    WORLD = 1
}
