// NOTE: What covers the screen in the screen-pollution event: snow flakes, confetti or leaves.
public enum ScreenPollutionMode
{
    FLAKES = 0,
    CONFETTI = 1,
    LEAFES = 2
}
