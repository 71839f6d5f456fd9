/*
 * Drives the game through scripted commands (tap, key, wait) and checks both the screen text each
 * command returns and game state such as the scene, market level and money. Most tests start a
 * bare market, shape it through Setup, and then restart to see what survived. Elements takes an
 * order-independent snapshot of the market, so two snapshots can be compared directly with
 * Assert.Equal.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Garderen.Tests
{
    // First and later start, saving, the home scene, resetting the game, the back key.
    public class StartTests : GameTest
    {
        // NOTE: Every element of the market: what it is, where, and its stock.
        private static string[] Elements()
        {
            // Each entry is ID@position, with xAmount added for shelves; sorting the strings makes
            // equal markets give equal arrays whatever order the manager returns them in.
            return ElementManager.GetInstance().GetElements<Element>()
                .Select(e => e.Entity.ID + "@" + e.Entity.Position + (e is Shelf ? "x" + ((Shelf)e).Amount : ""))
                .OrderBy(e => e).ToArray();
        }

        // NOTE: Sets up the market as a developer would, through the cheats' own call (a dialog in front of the HUD
        // would take the console's Return key); the dialogs it opens (credit trophies, market upgrade) are closed.
        private void Setup(global::Cheat cheat, params string[] args)
        {
            CheatManager.GetInstance().OnCheat(cheat, args);
            // Upgrade and home wait 3 seconds, any other cheat 0.2 seconds, before the open dialog
            // is cancelled.
            Run(cheat == global::Cheat.UPGRADE || cheat == global::Cheat.HOME ? "wait 3" : "wait 0.2");
            DialogManager.GetInstance().Cancel();
        }

        [Fact]
        public void FirstStartRunsTheThreeIntroSlidesIntoTheMarket()
        {
            Assert.Contains("Garderen needs a supermarket", Boot());
            Run("tap NextButton");
            Assert.Contains("PreviousButton", Run("screen"));
            // Going back from the second slide returns the first slide's text again.
            Assert.Contains("Garderen needs a supermarket", Run("tap PreviousButton"));
            Run("tap NextButton");
            Run("tap NextButton");
            // The third Next leaves the intro; joining its output with a 2-second wait catches the
            // welcome whether it shows at once or after the scene loads.
            Assert.Contains("WELCOME TO GARDEREN", Run("tap NextButton") + Run("wait 2"));
            Assert.Equal(Scene.MARKET, Scenes.Current);
            Assert.Equal(1, Market.Level);
            Assert.Equal(GameManager.MARKET_SEED_MONEY, Money);
            // OK on the welcome dialog leads on to the profile dialog.
            Assert.Contains("UIDialogProfile", Run("tap ButtonOk"));
        }

        [Fact]
        public void SecondStartRestoresTheSavedMarketWithAWelcomeBack()
        {
            StartBareMarket();
            Setup(global::Cheat.CASH, "5000");
            Setup(global::Cheat.RUBBISH, "3");
            Setup(global::Cheat.SHELF, "clear");
            Setup(global::Cheat.UPGRADE, "market");
            // Money and the element snapshot are taken after every cheat, so the restart is
            // compared against the final state.
            int money = Money;
            var elements = Elements();
            Assert.Equal(2, Market.Level);

            Assert.Contains("WELCOME BACK", Restart());
            Assert.Equal(money, Money);
            Assert.Equal(2, Market.Level);
            // The snapshot covers the rubbish, the cleared shelves and their positions, not just
            // the money.
            Assert.Equal(elements, Elements());
        }

        [Fact]
        public void TheAutoSaveIntervalSavesWithoutAQuit()
        {
            StartBareMarket();
            Setup(global::Cheat.CASH, "500");
            Run("wait 5");
            // With no auto-save interval set, five seconds of play save nothing, and the 500 is
            // gone after this restart.
            Restart(false);
            Assert.Equal(GameManager.MARKET_SEED_MONEY, Money);

            // With a 10-second interval, the 15-second wait spans at least one save, so the cash
            // survives the restart.
            Setup(global::Cheat.SAVE, "auto", "10");
            Setup(global::Cheat.CASH, "500");
            int money = Money;
            Run("wait 15");
            Restart(false);
            Assert.Equal(money, Money);
        }

        [Fact]
        public void APauseSavesAndStopsTheGameTime()
        {
            StartBareMarket();
            Setup(global::Cheat.CASH, "500");
            int money = Money;
            Headless.Pause(true);
            Assert.Equal(0f, Time.timeScale);
            Headless.Pause(false);
            Assert.Equal(1f, Time.timeScale);
            // The restart brings back the cash, which shows the pause saved it.
            Restart(false);
            Assert.Equal(money, Money);
        }

        [Fact]
        public void TheHomeScenePicksOneOfThreeMarkets()
        {
            StartBareMarket();
            Setup(global::Cheat.CASH, "5000");
            Setup(global::Cheat.UPGRADE, "market");
            // The level-2 market lets the home scene offer Market3.
            Assert.Contains("Market3", Cheat("home"));

            // Market2 is new, so it opens with the first-start welcome at level 1.
            Assert.Contains("WELCOME TO GARDEREN", Run("tap Market2") + Run("wait 2"));
            Assert.Equal(1, Market.Level);
            Setup(global::Cheat.HOME);
            Run("tap Market1");
            Run("wait 2");
            // Market1 comes back at level 2, and its save is a file named market_1.json under the
            // saves folder.
            Assert.Equal(2, Market.Level);
            Assert.True(File.Exists(Path.Combine(DataPath, "saves", "market_1.json")));
        }

        [Fact]
        public void ResetInTheMoreTabAsksThenReturnsToTheFirstStart()
        {
            StartBareMarket();
            Setup(global::Cheat.CASH, "500");
            int money = Money;
            Run("tap MainMenuButton");
            Run("tap ToggleMore");
            Assert.Contains("Reset the game?", Run("tap Reset"));
            // Cancel keeps both the scene and the money.
            Run("tap ButtonCancel");
            Assert.Equal(Scene.MARKET, Scenes.Current);
            Assert.Equal(money, Money);

            Run("tap Reset");
            // OK wipes the game back to the intro, and the three slides lead again to seed money.
            Assert.Contains("Garderen needs a supermarket", Run("tap ButtonOk") + Run("wait 2"));
            Assert.Equal(Scene.INTRO, Scenes.Current);
            Run("tap NextButton");
            Run("tap NextButton");
            Assert.Contains("WELCOME TO GARDEREN", Run("tap NextButton") + Run("wait 2"));
            Assert.Equal(GameManager.MARKET_SEED_MONEY, Money);
        }

        [Fact]
        public void TheBackKeyClosesMenusAndDialogsThenAsksToExit()
        {
            StartBareMarket();
            Run("tap MainMenuButton");
            // The first Escape closes the open main menu, the second asks to leave, and the third
            // closes that dialog without quitting.
            Assert.Contains("- CanvasScreen/UIMainMenu/Window/Close", Run("key Escape"));
            Assert.Contains("Leave the game?", Run("key Escape"));
            Assert.Contains("- CanvasScreen/UIDialogDual", Run("key Escape"));
            Assert.False(Host.HasQuit);

            Run("key Escape");
            Run("tap ButtonOk");
            Assert.True(Host.HasQuit);
            // After quitting with OK, the next start welcomes back, so the quit kept the save.
            Assert.Contains("WELCOME BACK", Restart(false));
        }
    }
}
