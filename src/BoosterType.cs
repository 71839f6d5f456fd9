// NOTE: 1..N without a zero member; Currency of a booster = 100 + type.
public enum BoosterType
{
    CLEAN_UP = 1,
    FILL_UP = 2,
    HAPPINESS = 3
}
