/*
 * Plays through tutorial and achievement steps by taps and cheats, checking dialog and bubble
 * texts, rewards and quest state. The first test follows the opening quest from its hint arrow
 * through the inventory, the shelf and the product wheel to its 50-coin collect. The other tests
 * cover the rubbish bubble, the first coin trophy and its decoration, a reward dialog shown after
 * a trophy, and the barcode step's slide show.
 */
using UnityEngine;
using Xunit;

namespace Garderen.Tests
{
    public class TutorialTests : GameTest
    {
        [Fact]
        public void FirstStepLeadsWithArrowAndBubblesAndPaysItsRewardOnCollect()
        {
            StartMarket();
            // Unlike the bare market, this start opens the first quest after a second.
            Assert.Contains("Open the shelf menu and fill up a shelf with products.", Run("wait 1"));
            Run("tap ButtonOk");
            UIHintArrow arrow = UI.GetInstance().Find<UIHintArrow>();
            Assert.True(arrow.IsActive);
            // After OK, the arrow points at the inventory menu button.
            Assert.Equal(HintTag.INVENTORY_MENU, arrow.LatestTag);

            Assert.Contains("In the inventory you buy shelves", Run("tap InventoryButton"));
            Assert.Contains("New product groups are waiting for you", Run("tap Bubble"));
            Run("tap Item/Button");
            Assert.Contains("Choose the product of this shelf in the wheel.", Run("tap ApplyButton"));
            Run("tap Bubble");

            // Picking a product on the wheel completes the quest.
            Assert.Contains("You have completed the quest \"Fill up a shelf\"", Run("tap ProductWheel/Product/Button"));
            int money = Money;
            Assert.Contains("Tap a customer and look at the customer menu.", Run("tap ButtonCollect"));
            // Collecting pays 50 and moves on to the customer quest, with no errors logged along
            // the way.
            Assert.Equal(money + 50, Money);
            Assert.Equal(AchievableTag.TUTORIAL_QUEST_CUSTOMER, AchievableManager.GetInstance().CurrentQuest.Tag);
            Assert.Empty(Headless.Errors);
        }

        [Fact]
        public void NewRubbishShowsItsHelpBubble()
        {
            StartBareMarket();
            Assert.Contains("Bubble/Body/Text \"Rubbish! Tap it to clean it up.", Cheat("rubbish 1"));
        }

        [Fact]
        public void TheFirstCoinTrophyWaitsForItsMoneyAndUnlocksADecoration()
        {
            StartMarket();
            AchievableEntity trophy = AchievableManager.GetInstance().GetTrophy(AchievableTag.TROPHY_TOTAL_CREDIT_A);
            Assert.True(trophy.IsPending);
            // The trophy stays pending and its decoration locked until the total reaches 1000.
            Assert.True(EntityLoader.GetInstance().TryGetDecor(AchievableTag.TROPHY_TOTAL_CREDIT_A).IsLocked());

            // The cash tops money up exactly to 1000, so 300 in hand means cash 700.
            string won = Cheat("cash " + (1000 - Money));
            Assert.Contains("You have won the trophy \"Coin collector\"", won);
            Assert.Contains("Trophy/Decor/Hint \"Your reward\"", won);
            Assert.False(trophy.IsPending);
            // Winning A unlocks its decoration and makes trophy B the pending one.
            Assert.True(AchievableManager.GetInstance().GetTrophy(AchievableTag.TROPHY_TOTAL_CREDIT_B).IsPending);
            Assert.False(EntityLoader.GetInstance().TryGetDecor(AchievableTag.TROPHY_TOTAL_CREDIT_A).IsLocked());
        }

        // NOTE: The reward dialog of plain quantities (as the code hunter's), shown on the dialog a trophy used before.
        [Fact]
        public void ARewardAfterATrophyShowsItsMessageAndPaysOnCollect()
        {
            StartBareMarket();
            // The trophy is won and collected first, so the reward uses the dialog the trophy had.
            Cheat("cash " + (1000 - Money));
            Run("tap ButtonCollect");
            int points = Value(Currency.GARDEREN_POINTS);
            DialogManager.GetInstance().CreateRewardDialog(new[] { new Quantity(Currency.GARDEREN_POINTS, 5) });
            Assert.Contains("Message \"Well done! Here is your reward.\"", Run("screen"));
            Run("tap ButtonCollect");
            // Collecting adds the 5 points.
            Assert.Equal(points + 5, Value(Currency.GARDEREN_POINTS));
        }

        [Fact]
        public void TheBarcodeStepOpensTheScannerWithItsSlideShow()
        {
            StartBareMarket();
            // The tutorial 8 cheat, its dialog dismissed, leads through the market menu bubble to
            // the scan button.
            Cheat("tutorial 8");
            Run("wait 1");
            Run("tap ButtonOk");
            Run("tap MarketMenuButton");
            Run("tap Bubble");
            Assert.Contains("UIDialogSlideShow/Window/Pager/Pages/Page_1/Text \"Find the product shown at home", Run("tap ScanButton"));
        }
    }
}
