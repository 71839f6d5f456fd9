// NOTE: 0 is the normal (summer) look; the number names the colour "season_<n>_primary".
public enum SeasonTag
{
    NONE = 0,
    WINTER = 1
}
