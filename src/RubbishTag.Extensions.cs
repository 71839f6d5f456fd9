/// <summary>
/// Describes rubbish kinds. No kind counts as an obstacle. EGGS, FOOTPRINTS, JUICE, PILE and BOXES
/// weigh 1, and every other kind weighs 0.5. FOOTPRINTS, PILE, MUD, BOXES and the four PUG_ kinds
/// cannot be dropped, while all other kinds can.
/// </summary>
public static class RubbishTagExtensions
{
    public static bool IsObstacle(this RubbishTag type)
    {
        return false;
    }

    public static float RubbishWeight(this RubbishTag type)
    {
        switch (type)
        {
            case RubbishTag.EGGS:
            case RubbishTag.FOOTPRINTS:
            case RubbishTag.JUICE:
            case RubbishTag.PILE:
            case RubbishTag.BOXES:
                return 1;
        }

        return 0.5f;
    }

    public static bool IsDropable(this RubbishTag type)
    {
        switch (type)
        {
            case RubbishTag.FOOTPRINTS:
            case RubbishTag.PILE:
            case RubbishTag.MUD:
            case RubbishTag.PUG_PEE:
            case RubbishTag.PUG_PRINTS:
            case RubbishTag.PUG_BONES:
            case RubbishTag.PUG_POO:
            case RubbishTag.BOXES:
                return false;
        }

        return true;
    }
}
