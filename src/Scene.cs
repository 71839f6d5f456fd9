/// <summary>
/// Names the game's scenes; Scenes.GetName maps each to its build name.
/// </summary>
public enum Scene
{
    INTRO,
    MARKET,
    HOME,
    BARCODEGAME
}
