/// <summary>
/// Rubbish kinds; values 6 to 9 are the marks left by pugs.
/// </summary>
public enum RubbishTag
{
    FOOTPRINTS = 0,
    MUD = 1,
    PILE = 2,
    EGGS = 3,
    JUICE = 4,
    BOXES = 5,
    PUG_BONES = 6,
    PUG_PEE = 7,
    PUG_POO = 8,
    PUG_PRINTS = 9
}
