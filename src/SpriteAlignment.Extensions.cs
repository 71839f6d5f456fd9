/*
 * Converts a sprite alignment into a 2D offset on a fixed grid.
 */
using UnityEngine;

public static class SpriteAlignmentExtensions
{
    /// <summary>
    /// Left and right shift x by -0.75 and 0.75, and the bottom, center and top rows sit at y 0,
    /// 0.75 and 1.5. Alignments outside the nine named ones, such as Custom, fall through to zero.
    /// </summary>
    public static Vector2 GetOffset(this SpriteAlignment alignement)
    {
        switch (alignement)
        {
            case SpriteAlignment.TopCenter:
                return new Vector2(0, 1.5f);
            case SpriteAlignment.TopLeft:
                return new Vector2(-0.75f, 1.5f);
            case SpriteAlignment.TopRight:
                return new Vector2(0.75f, 1.5f);
            case SpriteAlignment.Center:
                return new Vector2(0, 0.75f);
            case SpriteAlignment.LeftCenter:
                return new Vector2(-0.75f, 0.75f);
            case SpriteAlignment.RightCenter:
                return new Vector2(0.75f, 0.75f);
            case SpriteAlignment.BottomCenter:
                return new Vector2(0, 0);
            case SpriteAlignment.BottomLeft:
                return new Vector2(-0.75f, 0);
            case SpriteAlignment.BottomRight:
                return new Vector2(0.75f, 0);
        }

        return Vector2.zero;
    }
}
