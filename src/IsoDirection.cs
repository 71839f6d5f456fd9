// NOTE: Directions of the isometric view, see IsoDirectionExtensions.
public enum IsoDirection
{
    NORTH,
    EAST,
    SOUTH,
    WEST
}
