/*
 * Converts each of the four iso directions to a world unit vector, and snaps any world vector to
 * an iso direction by splitting the plane along its two diagonals.
 */
using UnityEngine;

// World system = (1,0): WestNorth, (0,-1): NorthEast, (-1,0): EastSouth, (0,1): SouthWest
// Iso system = NORTH: WestNorth, EAST: NorthEast, SOUTH: EastSouth, WEST: SouthWest

public static class IsoDirectionExtensions
{
    public static Vector2 ToWorld(this IsoDirection direction)
    {
        switch (direction)
        {
            case IsoDirection.NORTH:
            // Any unlisted value falls through to NORTH's vector.
            default:
                return new Vector2(1, 0);
            case IsoDirection.EAST:
                return new Vector2(0, -1);
            case IsoDirection.SOUTH:
                return new Vector2(-1, 0);
            case IsoDirection.WEST:
                return new Vector2(0, 1);

        }
    }

    public static IsoDirection ToIso(this Vector2 direction)
    {
        // For (0.2, 0.9), x < y and the sum 1.1 is not negative, so the result is WEST. Points on
        // a diagonal such as (0, 0) resolve to NORTH, and each vector from ToWorld maps back to
        // its own direction.
        if (direction.x >= direction.y)
        {
            return direction.x + direction.y >= 0 ? IsoDirection.NORTH : IsoDirection.EAST;
        }
        else
        {
            return direction.x + direction.y >= 0 ? IsoDirection.WEST : IsoDirection.SOUTH;
        }
    }
}
