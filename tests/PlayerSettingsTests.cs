/*
 * Drives the game through text commands given to Run, whose string answer the asserts search. The
 * profile tests play the first start up to the profile dialog. They then read the player back from
 * the web service through the game's own leaderboard call. The language tests start from a bare
 * market and change the language in the More tab. They check the texts and LanguageManager's
 * settings after confirming, after a restart and after leaving with Escape.
 */
using System.Linq;
using Xunit;

namespace Garderen.Tests
{
    // The profile (player created on the web service) and the language choice.
    public class PlayerSettingsTests : GameTest
    {
        // NOTE: The first start played up to the profile dialog.
        private void StartToProfile()
        {
            Boot();
            for (int i = 0; i < 3; i++)
            {
                Run("tap NextButton");
            }
            Run("wait 3");
            Run("tap ButtonOk");
        }

        // NOTE: The player as the web service keeps it, asked through the game's own service.
        private PlayerEntity ServicePlayer()
        {
            string id = PlayerManager.GetInstance().GetPlayerId();
            PlayerListEntity players = null;
            // The callback sets players; the wait after it gives that callback time to run, and if
            // it has not, players is still null and the next line throws.
            new GarderenService().GetLeaderboard(1, id, "", list => players = list);
            Run("wait 0.1");
            // Single fails the test unless the leaderboard holds exactly one entry with this
            // player's id.
            return players.Data.Single(p => p.Id == id);
        }

        [Fact]
        public void TheProfileCreatesThePlayerOnTheWebService()
        {
            StartToProfile();
            Run("tap MarketName");
            Run("type Annas Markt");
            Run("tap PlayerName");
            Run("type Anna");
            // Right, Right, Left moves one step on from the first avatar, which is why AvatarId 1
            // is expected below.
            Run("tap ButtonRight");
            Run("tap ButtonRight");
            Run("tap ButtonLeft");
            // Confirming puts the market name on the canvas, and the answer shows it as a line
            // starting with "+".
            Assert.Contains("+ Canvas/Text \"Annas Markt\"", Run("tap ButtonOk"));

            var player = ServicePlayer();
            Assert.Equal("Anna", player.Name);
            Assert.Equal(1, player.AvatarId);
            Assert.Equal("GB", player.CountryCode);
        }

        [Fact]
        public void AnEmptyPlayerNameIsNotTakenAndTheAvatarsEndAtTheFirst()
        {
            StartToProfile();
            // On the first avatar the left button is not active, so the tap finds nothing; the
            // avatars do not wrap round to the last.
            Assert.Contains("no active object", Run("tap ButtonLeft"));
            Run("tap PlayerName");
            // Types nothing, leaving the name empty, yet the service's name is checked to be
            // non-empty below.
            Run("type ");
            Run("tap ButtonOk");

            var player = ServicePlayer();
            Assert.False(string.IsNullOrEmpty(player.Name));
            Assert.Equal(0, player.AvatarId);
        }

        [Fact]
        public void TheLanguageChosenInTheMoreTabChangesTheTexts()
        {
            StartBareMarket();
            Run("tap MainMenuButton");
            Run("tap ToggleMore");
            Assert.Contains("Germany", Run("tap LanguageSelect"));
            Run("tap DE");
            // Once confirmed, the quests tab reads in German at once, not only after a restart.
            Assert.Contains("\"Aufgaben\"", Run("tap ButtonOk"));
            Assert.Equal(Language.DE, LanguageManager.GetInstance().Language);
            Assert.Equal(CountryCode.DE, LanguageManager.GetInstance().CountryCode);

            // The choice is kept over a restart: the welcome-back text comes up in German.
            Assert.Contains("WILLKOMMEN ZURÜCK", Restart());
        }

        [Fact]
        public void TheBackKeyLeavesTheLanguageAsItWas()
        {
            StartBareMarket();
            Run("tap MainMenuButton");
            Run("tap ToggleMore");
            Run("tap LanguageSelect");
            Run("tap DE");
            // Escape closes the language dialog, shown with "-" in the answer, and the tapped DE
            // is not applied.
            Assert.Contains("- CanvasScreen/UIDialogLanguageSelect", Run("key Escape"));
            Assert.Equal(Language.EN, LanguageManager.GetInstance().Language);
            Assert.Contains("\"Quests\"", Run("screen"));
        }
    }
}
