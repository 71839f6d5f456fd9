// NOTE: The shapes of the compactor game's blocks: the seven tetrominoes, then the packs (2, 3, 4 and 6 blocks)
// and the 3-block corner.
public enum BlockShape
{
    I,
    J,
    L,
    O,
    S,
    T,
    Z,
    TWO_PACK,
    THREE_PACK,
    FOUR_PACK,
    SIX_PACK,
    CORNER
}
