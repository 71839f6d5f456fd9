// NOTE: The action of an icon button; ICON_BACK is the close button's click id (0) of the scanner scene's panels.
public enum IconAction
{
    ICON_BACK = 0
}
