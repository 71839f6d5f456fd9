using UnityEngine;

// NOTE: The colours of a button's states (UIComponent's ColorSetPrimary, ColorSetSecondary), for SetStateColors.
public struct ColorSet
{
    public Color Normal { get; private set; }

    public Color Highlighted { get; private set; }

    public Color Pressed { get; private set; }

    public Color Disabled { get; private set; }

    public ColorSet(Color normal, Color highlighted, Color pressed, Color disabled) : this()
    {
        Normal = normal;
        Highlighted = highlighted;
        Pressed = pressed;
        Disabled = disabled;
    }

    // NOTE: From the game's colours "<name>_normal", "<name>_light" (highlighted, disabled) and "<name>_pressed",
    // e.g. "primary", "secondary".
    public static ColorSet FromColors(string name)
    {
        ResourceManager resources = ResourceManager.GetInstance();
        Color light = resources.GetColor(name + "_light");
        return new ColorSet(resources.GetColor(name + "_normal"), light, resources.GetColor(name + "_pressed"), light);
    }
}
