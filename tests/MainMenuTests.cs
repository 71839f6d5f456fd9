/*
 * Drives the main menu's tabs through host commands and checks each tab's screen text against the
 * game's managers. QuestMarket gets past the tutorial to a quest paying money. The quest tests
 * then read CurrentQuest before and after a collect or skip to see whether it was replaced. Other
 * tests change a setting or feed statistics, open a tab and look for element paths with their
 * quoted text in the answer. Settings are checked again after a Restart.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Garderen.Tests
{
    public class MainMenuTests : GameTest
    {
        private static QuestEntity CurrentQuest
        {
            get { return AchievableManager.GetInstance().CurrentQuest; }
        }

        // NOTE: The tutorial ended, with a current quest that pays money (not a present).
        private void QuestMarket()
        {
            StartBareMarket();
            Cheat("tutorial skip");
            // Draws new quests by cheat until one without a present comes up, so its Reward can
            // later be compared with Money.
            while (CurrentQuest.PresentSize != PresentTag.NONE)
            {
                Cheat("quest new");
            }
        }

        [Fact]
        public void QuestsTabShowsTheDailyAndCurrentQuestAndPaysACollectedOne()
        {
            QuestMarket();
            // Marks the current quest as reached, which gives its Collect button something to pay.
            Cheat("quest trigger current");
            QuestEntity quest = CurrentQuest;
            int money = Money;

            string tab = Run("tap MainMenuButton");
            Assert.Contains("DailyQuest/Message \"" + AchievableManager.GetInstance().DailyQuest.GetMessage() + "\"", tab);
            Assert.Contains("CurrentQuest/Message \"" + quest.GetMessage() + "\"", tab);

            Assert.Contains("You have completed the quest \"" + quest.GetTitle() + "\"", Run("tap CurrentQuest/Statusbar/Collect"));
            // The current quest is replaced as soon as Collect is tapped; the money only arrives
            // once ButtonCollect closes the reward dialog, as the next lines check.
            Assert.NotSame(quest, CurrentQuest);
            Run("tap ButtonCollect");
            Assert.Equal(money + quest.Reward, Money);
        }

        [Fact]
        public void APendingQuestCannotBeCollected()
        {
            QuestMarket();
            QuestEntity quest = CurrentQuest;
            int money = Money;
            Run("tap MainMenuButton");
            // The one-second wait gives a late reward dialog time to appear before the answer is
            // searched.
            Assert.DoesNotContain("UIDialogReward", Run("tap CurrentQuest/Statusbar/Collect") + Run("wait 1"));
            Assert.Same(quest, CurrentQuest);
            Assert.Equal(money, Money);
        }

        [Fact]
        public void SkipGivesANewQuestOnceADayAndNeverDuringTheTutorial()
        {
            StartBareMarket();
            // The quests tab offers no skip while the tutorial runs.
            Assert.DoesNotContain("Skip quest", Run("tap MainMenuButton"));
            Run("tap ToggleHelp");
            Cheat("tutorial skip");
            QuestEntity quest = CurrentQuest;
            // The later screen text is appended, so the skip button is found in either answer.
            Assert.Contains("Skip quest", Run("tap ToggleQuests") + Run("screen"));

            Run("tap Skip");
            Assert.NotEqual(quest.Tag, CurrentQuest.Tag);
            // After one skip the button is gone, and switching to Help and back does not bring it
            // back on the same day.
            Assert.DoesNotContain("Skip quest", Run("screen"));
            Run("tap ToggleHelp");
            Assert.DoesNotContain("Skip quest", Run("tap ToggleQuests") + Run("screen"));
        }

        [Fact]
        public void MarketTabRenamesTheMarketAndShowsWhatTheUpgradeNeeds()
        {
            StartBareMarket();
            Run("tap MainMenuButton");
            string tab = Run("tap ToggleMarket");
            // 200 is the starting money the other tests also assume, shown against the upgrade's
            // price.
            Assert.Contains("UpgradePrice/Resources/Resource/Amount \"200/1500\"", tab);
            Assert.Contains("Structures/Items/Checkout/Name \"Checkout\"", tab);

            Run("tap MarketName");
            Assert.Contains("Canvas/Text \"Kwik-E-Mart\"", Run("type Kwik-E-Mart"));
            Assert.Equal("Kwik-E-Mart", Market.Name);

            Run("tap MarketName");
            // Typing an empty name gives back the default "Market name" instead of leaving the
            // name blank.
            Run("type ");
            Assert.Equal("Market name", Market.Name);
        }

        [Fact]
        public void TrophiesHelpAndStatisticsTabsShowTheirContent()
        {
            StartBareMarket();
            StatisticsManager statistics = StatisticsManager.GetInstance();
            // Two customers with happiness values and one purchase of 4 units are fed in directly,
            // which is where the counts 2 and 4 below come from.
            statistics.AddHappinessValue(1, 0.8f, GameClock.GetInstance().Days);
            statistics.AddHappinessValue(2, 0.6f, GameClock.GetInstance().Days);
            statistics.AddProductPurchase(1, EntityLoader.GetInstance().TryGetProduct(ProductGroup.FRUITS_AND_VEGETABLES, 1), 4);

            Run("tap MainMenuButton");
            string trophies = Run("tap ToggleTrophies");
            // Counts screen lines that are a trophy's Title, expecting exactly one per trophy the
            // manager holds.
            Assert.Equal(AchievableManager.GetInstance().Trophies.Count, trophies.Split('\n').Count(l => l.Contains("/Trophies/") && l.Contains("/Title ")));
            Assert.Contains("Title \"Banana king\"", trophies);
            Assert.Contains("Page1/Title \"Your market\"", Run("tap ToggleHelp"));

            string tab = Run("tap ToggleStatistics");
            Assert.Contains("UIStatisticsCustomers/Count \"2\"", tab);
            Assert.Contains("UIStatisticsTopProductGroups/First/Count \"4\"", tab);
            Assert.Contains("List/Column/Product/Sold \"4\"", tab);
        }

        [Fact]
        public void MoreTabSwitchesAreKeptAcrossARestart()
        {
            StartBareMarket();
            Run("tap MainMenuButton");
            Run("tap ToggleMore");
            foreach (string option in new[] { "Music", "Sound", "Push", "Tracking" })
            {
                // One tap on each switch turns it to Off, and the managers below follow the
                // switches.
                Assert.Contains(option + "/Switch/Off/Label \"Off\"", Run("tap " + option + "/Switch"));
            }
            Assert.False(SoundManager.GetInstance().MusicEnabled);
            Assert.False(SoundManager.GetInstance().SoundEnabled);
            Assert.False(TrackingManager.GetInstance().CanSend);
            Assert.Empty(NotificationManager.Scheduled);

            Restart();
            Run("tap MainMenuButton");
            string tab = Run("tap ToggleMore");
            // All four switches still read Off after a quit and restart, so they were saved.
            Assert.Equal(4, tab.Split('\n').Count(l => l.EndsWith("/Switch/Off/Label \"Off\"")));
        }

        [Fact]
        public void LeaderboardShowsTopPlayersOfTheWorldOrOfTheCountry()
        {
            StartBareMarket();
            // A random suffix keeps the rival's name unique among players created on the service
            // by earlier runs.
            string rival = "Rival" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The rival is created through the web service with a far higher score, in country DE;
            // the wait gives the request time to finish.
            new GarderenService().CreateUser(new PlayerEntity().SetName(rival).SetAvatarId(1).SetMarketLevel(1).SetCountryCode("DE").SetScore(100000), null);
            Run("wait 1");

            Run("tap MainMenuButton");
            Assert.Contains("Bubble/Body/Text \"Compare your market with the other players.\"", Run("tap ToggleLeaderboard"));
            Assert.Contains("Order/Top \"Top players\"", Run("tap OrderButton"));
            string world = Run("screen");
            Assert.Contains("Name \"" + rival + "\"", world);
            // In the world list the rival, with the higher score, comes before the player.
            Assert.True(world.IndexOf(rival) < world.IndexOf("Name \"" + PlayerManager.GetInstance().GetPlayerName() + "\""));

            Run("tap Local");
            string country = Run("screen");
            // Local lists only the player's own country, which leaves out the DE rival.
            Assert.DoesNotContain(rival, country);
            Assert.Contains("Name \"" + PlayerManager.GetInstance().GetPlayerName() + "\"", country);
            Assert.Contains("Order/Me \"Around me\"", Run("tap OrderButton"));
        }
    }
}
