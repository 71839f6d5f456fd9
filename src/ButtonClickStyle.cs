// NOTE: The dialog button ids a dual dialog reports (UIDialogDual.BUTTON_POSITIVE, BUTTON_NEGATIVE).
public enum ButtonClickStyle
{
    POSITIVE_BUTTON = 1,
    NEGATIVE_BUTTON = 2
}
