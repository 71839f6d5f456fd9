/*
 * Sets a Button's normal, highlighted, pressed and disabled tints through extension overloads that
 * all end in the private four-colour method. The three-colour overload keeps the button's current
 * disabled colour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class UIExtensions
{
    public static void SetStateColors(this Button button, ColorSet colors)
    {
        SetStateColors(button, colors.Normal, colors.Highlighted, colors.Pressed, colors.Disabled);
    }

    public static void SetStateColors(this Button button, Color normal, Color highlighted, Color pressed)
    {
        SetStateColors(button, normal, highlighted, pressed, button.colors.disabledColor);
    }

    // NOTE: How far the pointer moved since the last drag event.
    public static Vector2 GetDragDelta(this PointerEventData eventData)
    {
        return eventData.delta;
    }

    private static void SetStateColors(Button button, Color normal, Color highlighted, Color pressed, Color disabled)
    {
        // ColorBlock is a struct, so this is a copy; the edits only reach the button when the
        // whole block is assigned back below.
        ColorBlock block = button.colors;
        block.normalColor = normal;
        block.highlightedColor = highlighted;
        block.pressedColor = pressed;
        block.disabledColor = disabled;
        button.colors = block;
    }
}
