// NOTE: Switches between the game's scenes behind the loading screen. Leaving the market ends a running special event
// without result and saves the game first (unless a new game starts) and keeps a picture of it for the barcode game;
// the new scene hides the loader when it is ready (the home scene has nobody to do so, the loader hides itself there).
public static class Scenes
{
    public static Scene Current { get; set; }

    public static Scene Previous { get; private set; }

    // NOTE: showSplash: the loader shows the splash picture; newGame: the game starts anew (first start, reset), so
    // nothing of the current market is saved.
    public static void Load(Scene scene, bool showSplash, bool newGame)
    {
        SceneLoader loader = Singleton<SceneLoader>.GetInstance();
        bool leavesMarket = Current == Scene.MARKET;
        if (leavesMarket)
        {
            Singleton<SpecialEventManager>.GetInstance().CancelEvent();
        }
        if (leavesMarket && !newGame)
        {
            Singleton<GameManager>.GetInstance().Save();
        }
        Previous = Current;
        Current = scene;
        loader.Load(GetName(scene), showSplash, leavesMarket, scene == Scene.HOME);
    }

    public static void ShowLoader()
    {
        Singleton<SceneLoader>.GetInstance().Show();
    }

    public static void HideLoader(float delay = 0f)
    {
        Singleton<SceneLoader>.GetInstance().Hide(delay);
    }

    // NOTE: The scene names of the build.
    public static string GetName(Scene scene)
    {
        switch (scene)
        {
            case Scene.INTRO: return "Intro";
            case Scene.MARKET: return "Market";
            case Scene.HOME: return "Home";
            case Scene.BARCODEGAME: return "BarcodeGame";
        }
        return null;
    }
}
