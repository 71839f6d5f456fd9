// Building: the inventory and construction mode, the element menu of a shelf, structure, supplier and
// market upgrades, boosters and the premium goods exchange, driven through the host's commands.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Garderen.Tests
{
    /// <summary>
    /// Each test drives the game by tapping, dragging and holding named screen objects, then checks
    /// money, levels and goods; tests that start quiet count from the 200 money the bare market
    /// holds.
    /// </summary>
    public class BuildingTests : GameTest
    {
        /// <summary>
        /// Single throws unless exactly one shelf exists, so this is only read after one shelf has
        /// been placed.
        /// </summary>
        private static Shelf TheShelf
        {
            get { return ElementManager.GetInstance().GetElements<Shelf>().Single(); }
        }

        // NOTE: The bare market without help bubbles and customers, who would buy, pay and drop rubbish meanwhile.
        private void StartQuietMarket()
        {
            StartBareMarket();
            Quiet();
        }

        private void StartMarketLevel2()
        {
            StartQuietMarket();
            // The cheat starts the level-2 upgrade, the three-second wait lets it finish before
            // its dialog is confirmed, and Quiet is repeated so the level-2 tests begin as quiet
            // as the others.
            Cheat("upgrade market");
            Run("wait 3");
            Run("tap ButtonOk");
            Quiet();
        }

        private void Quiet()
        {
            Cheat("help off");
            // Spawning is switched off before the removal, so no new customer arrives to replace
            // those removed.
            Cheat("customer spawn false");
            Cheat("customer remove 99");
        }

        // NOTE: Money that reaches a coin trophy's target wins it; its reward dialog hides the HUD until collected.
        private void Give(Currency currency, int amount)
        {
            // Without a third argument the amount is added; the tests pass true to take money away
            // instead, as the drop from 200 to 50 in the cancel test shows.
            CashManager.GetInstance().DoTransaction(currency, amount);
            Run("tap ButtonCollect");
        }

        private void BuyShelf()
        {
            // Opens the inventory, places its first item (a shelf) and applies it; this leaves the
            // new shelf's product wheel open and costs 50, so a quiet market drops from 200 to
            // 150.
            Run("tap InventoryButton");
            Run("tap Items/Item/Button");
            Run("tap ApplyButton");
            Run("tap ButtonCollect");
        }

        [Fact]
        public void AShelfTappedInTheInventoryIsMovedTurnedAndPaidOnApply()
        {
            StartQuietMarket();
            Run("tap InventoryButton");
            Assert.Contains("ApplyButton", Run("tap Items/Item/Button"));
            var shelf = TheShelf;
            var start = shelf.Position;
            Assert.True(shelf.IsPendingConstruction);
            // Tapping the item only places a pending shelf; nothing is charged until Apply.
            Assert.Equal(200, Money);

            // A drag of 200 along x ends 2 units further along x, and the rotate button flips the
            // shelf.
            Run("drag Shelf_1 200 0");
            Run("tap RotateButton");
            Assert.Contains("ProductWheel", Run("tap ApplyButton"));

            Assert.Equal(start + new Vector3(2f, 0f, 0f), shelf.Position);
            Assert.True(shelf.IsFlipped);
            Assert.False(shelf.IsPendingConstruction);
            Assert.Equal(150, Money);

            Run("tap ButtonCollect");
            // Collecting and cancelling clear the dialogs left by Apply before the inventory is
            // reopened.
            Run("tap CancelButton");
            Assert.Contains("Count \"X 1\"", Run("tap InventoryButton"));
            Assert.Empty(Headless.Errors);
        }

        [Fact]
        public void DecorDraggedOutOfItsTabIsBuiltAndSoldForHalfItsPrice()
        {
            StartQuietMarket();
            Run("tap InventoryButton");
            // Tab(Clone) is the second tab, the decor list; dragging its first item 1000 along x
            // takes it out of the inventory into construction mode.
            Assert.Contains("Flower pot", Run("tap Tab(Clone)"));
            Assert.Contains("ApplyButton", Run("drag Items(Clone)/Item/Button 1000 0"));
            Run("tap ApplyButton");
            Run("tap ButtonCollect");
            // The flower pot costs 100: 200 - 100 = 100.
            Assert.Equal(100, Money);

            // Holding the decor for 1.5 opens its construction menu, which, unlike that of the
            // only shelf, offers SellButton.
            Assert.Contains("SellButton", Run("hold Decor_1 1.5"));
            Assert.Contains("sell this for 50", Run("tap SellButton"));
            Run("tap ButtonOk");

            Assert.Empty(ElementManager.GetInstance().GetElements<Decor>());
            // Selling refunds half: 100 + 50 = 150.
            Assert.Equal(150, Money);
            Assert.Empty(Headless.Errors);
        }

        [Fact]
        public void LockedOrUnaffordableItemsAreNotBuiltAndACancelledOneIsNotPaid()
        {
            StartQuietMarket();
            Run("tap InventoryButton");
            Run("tap Tab(Clone)");
            // Item #4 of the decor tab is tapped while locked, and no decor appears.
            Run("tap Items(Clone)/Item(Clone)#4/Button");
            Assert.Empty(ElementManager.GetInstance().GetElements<Decor>());

            // Taking 150 leaves 50, less than the first decor's 100, so that purchase is refused
            // with a dialog.
            CashManager.GetInstance().DoTransaction(Currency.MONEY, 150, true);
            Assert.Contains("Not enough money", Run("tap Items(Clone)/Item/Button"));
            Assert.Empty(ElementManager.GetInstance().GetElements<Decor>());

            Run("tap ButtonOk");
            // Back on the first tab the shelf, at 50, is affordable; UICancel drops it before
            // Apply, so the 50 stays.
            Run("tap Tab");
            Assert.Contains("ApplyButton", Run("tap Items/Item/Button"));
            Run("tap UICancel");

            Assert.Empty(ElementManager.GetInstance().GetElements<Shelf>());
            Assert.Equal(50, Money);
            Assert.Empty(Headless.Errors);
        }

        [Fact]
        public void APlacedShelfMovedAndCancelledGoesBackAndTheLastShelfIsNotForSale()
        {
            StartQuietMarket();
            BuyShelf();
            // CancelButton closes the product wheel, so the shelf stands placed and its position
            // can be recorded.
            Run("tap CancelButton");
            var start = TheShelf.Position;

            var construction = Run("hold Shelf_1 1.5");
            Assert.Contains("ApplyButton", construction);
            // The only shelf in the market is offered no SellButton.
            Assert.DoesNotContain("SellButton", construction);
            Run("drag Shelf_1 0 200");
            Assert.NotEqual(start, TheShelf.Position);
            // UICancel undoes the drag; moving costs nothing, so money stays at 150.
            Run("tap UICancel");

            Assert.Equal(start, TheShelf.Position);
            Assert.Equal(150, Money);
            Assert.Empty(Headless.Errors);
        }

        [Fact]
        public void TheShelfMenuFillsUpUpgradesDonatesAndMoves()
        {
            StartQuietMarket();
            BuyShelf();
            // Filling the empty shelf stocks 10 items for 9: 150 - 9 = 141.
            Run("tap ProductWheel/Product/Button");
            Assert.Equal(10, TheShelf.Amount);
            Assert.Equal(141, Money);

            Run("tap Shelf_1");
            // The third action is the upgrade; at 100 it leaves 41 and brings level 2 with
            // capacity 15.
            Assert.Contains("for 100?", Run("tap ActionWheel/Action(Clone)#2/Button"));
            Run("tap ButtonOk");
            Assert.Equal(2, TheShelf.Level);
            Assert.Equal(15, TheShelf.Entity.Capacity);
            Assert.Equal(41, Money);

            Run("tap Shelf_1");
            // The first action donates the stock: the amount goes to 0 and 1 point comes in.
            Run("tap ActionWheel/Action/Button");
            Assert.Equal(0, TheShelf.Amount);
            Assert.Equal(1, Value(Currency.GARDEREN_POINTS));

            // The same first button tapped again now starts construction mode.
            Assert.Contains("ApplyButton", Run("tap ActionWheel/Action/Button"));
            Assert.True(TheShelf.IsInConstructionMode());
            Assert.Empty(Headless.Errors);
        }

        [Fact]
        public void ShelfFillUpAndUpgradeWithoutMoneyAreRefused()
        {
            StartQuietMarket();
            BuyShelf();
            // Taking 150 from 150 leaves nothing, so both the fill and the upgrade (second action,
            // confirmed with ButtonOk) are refused with Not enough money.
            CashManager.GetInstance().DoTransaction(Currency.MONEY, 150, true);

            Assert.Contains("Not enough money", Run("tap ProductWheel/Product/Button"));
            Run("tap ButtonOk");
            Run("tap ActionWheel/Action(Clone)/Button");
            Assert.Contains("Not enough money", Run("tap ButtonOk"));

            Assert.Equal(0, TheShelf.Amount);
            Assert.Equal(1, TheShelf.Level);
            Assert.Equal(0, Money);
            Assert.Empty(Headless.Errors);
        }

        [Fact]
        public void ChangingTheProductSellsOrDonatesTheOldStock()
        {
            StartMarketLevel2();
            // Money is read after the first fill, so only the two product switches count.
            Give(Currency.MONEY, 1000);
            BuyShelf();
            Run("tap ProductWheel/Product/Button");
            int money = Money;

            Run("tap Shelf_1");
            Run("tap ProductWheel/Product(Clone)/Button");
            // The second tap asks what to do with the old stock; choice 1 sells it for 14.
            Assert.Contains("Choice_1/Tag/Text \"14\"", Run("tap ProductWheel/Product(Clone)/Button"));
            Run("tap Choice_1/Button");
            Assert.Equal(2, TheShelf.Product.Index);
            // Selling brings 14 and the new product's fill costs 19, a net loss of 5.
            Assert.Equal(money + 14 - 19, Money);

            Run("wait 1");
            Run("tap Shelf_1");
            Run("tap ProductWheel/Product/Button");
            // Switching back, choice 2 donates the stock for 2 points, and the new fill costs 14,
            // so the total loss becomes 5 + 14.
            Assert.Contains("Choice_2/Tag/Text \"2\"", Run("tap ProductWheel/Product/Button"));
            Run("tap Choice_2/Button");
            Assert.Equal(1, TheShelf.Product.Index);
            Assert.Equal(2, Value(Currency.GARDEREN_POINTS));
            Assert.Equal(money - 5 - 14, Money);
            Assert.Empty(Headless.Errors);
        }

        [Fact]
        public void ACheckoutUpgradeIsCharged()
        {
            StartQuietMarket();
            Run("tap Checkout_1");
            // The checkout upgrade costs 150: 200 - 150 = 50.
            Assert.Contains("for 150?", Run("tap ActionWheel/Action(Clone)/Button"));
            Run("tap ButtonOk");

            Assert.Equal(2, ElementManager.GetInstance().GetElements<Checkout>().Single().Level);
            Assert.Equal(50, Money);
            Assert.Empty(Headless.Errors);
        }

        [Fact]
        public void CartStationParkingAndStaffRoomUpgradesArePaid()
        {
            StartMarketLevel2();
            // 2000 money and 10 points cover the three upgrades and the hire below.
            Give(Currency.MONEY, 2000);
            Give(Currency.GARDEREN_POINTS, 10);
            int money = Money;
            int staff = ActorManager.GetInstance().Staff.Count;

            Run("tap CartStation_1");
            Run("tap ActionWheel/Action/Button");
            Run("tap ButtonOk");
            Run("tap Parking_1");
            Run("tap ActionWheel/Action/Button");
            Run("tap ButtonOk");
            Run("tap StaffRoom_1");
            // Hiring in the staff room adds one staff member and raises the room to level 2.
            Run("tap ButtonHire");

            Assert.Equal(2, Market.Environment.CartStation.Level);
            Assert.Equal(2, Market.Environment.Parking.Level);
            Assert.Equal(2, Market.Environment.StaffRoom.Level);
            Assert.Equal(staff + 1, ActorManager.GetInstance().Staff.Count);
            // Together the upgrades cost 500 + 400 + 500 = 1400 money, and all 10 points are
            // spent.
            Assert.Equal(money - 500 - 400 - 500, Money);
            Assert.Equal(0, Value(Currency.GARDEREN_POINTS));
            Assert.Empty(Headless.Errors);
        }

        [Fact]
        public void TheSupplierUpgradeIsPaidAndBringsNewProducts()
        {
            StartMarketLevel2();
            // The snacks shelf looked up here stays locked until the supplier reaches level 2.
            var snacks = EntityLoader.GetInstance().TryGetShelf(ProductGroup.SNACKS, 2, 1);
            Assert.True(snacks.IsLocked());
            Run("tap Supplier_1");
            // Without the goods the upgrade button is disabled, and tapping it leaves level 1.
            Assert.Contains("UpgradeButton [button, disabled]", Run("screen"));
            Run("tap UpgradeButton");
            Assert.Equal(1, ElementManager.GetInstance().Supplier.Level);

            Give(Currency.MONEY, 1000);
            Give(Currency.WOOD, 1);
            int money = Money;
            // With the goods, the upgrade costs 600 money and the one wood, and it unlocks the
            // snacks shelf.
            Assert.Contains("Luigi delivers everything", Run("tap UpgradeButton"));

            Assert.Equal(2, ElementManager.GetInstance().Supplier.Level);
            Assert.Equal(money - 600, Money);
            Assert.Equal(0, Value(Currency.WOOD));
            Assert.False(snacks.IsLocked());
            Assert.Empty(Headless.Errors);
        }

        [Fact]
        public void TheMarketTabShowsTheRequirementsAndUpgradesOnceTheyAreMet()
        {
            StartQuietMarket();
            Run("tap MainMenuButton");
            var tab = Run("tap ToggleMarket");
            // The tab shows the money target, 200 of 1500, and a goods target, 0 of 1; while these
            // are unmet the upgrade leaves level 1.
            Assert.Contains("Amount \"200/1500\"", tab);
            Assert.Contains("Amount \"0/1\"", tab);
            Run("tap UpgradeButton");
            Assert.Equal(1, Market.Level);

            Run("tap Close");
            // 2100 more lifts the money to 2300, past the 1500 shown, and the one wood is spent by
            // the upgrade.
            Give(Currency.MONEY, 2100);
            Give(Currency.WOOD, 1);
            Cheat("upgrade shelves");
            Cheat("upgrade checkout");
            int money = Money;
            Run("tap MainMenuButton");
            Run("tap ToggleMarket");
            // The wait lets the upgrade's dialog appear, so its text about new customers is
            // captured too.
            var upgrade = Run("tap UpgradeButton") + Run("wait 3");

            Assert.Contains("New customers", upgrade);
            Assert.Contains("Teenagers", upgrade);
            Assert.Equal(2, Market.Level);
            Assert.Equal(money - 1500, Money);
            Assert.Equal(0, Value(Currency.WOOD));
            Assert.Empty(Headless.Errors);
        }

        [Fact]
        public void BoostersBoughtWithPointsCleanUpFillUpAndCheerUpTheMarket()
        {
            StartQuietMarket();
            BuyShelf();
            Run("tap ProductWheel/Product/Button");
            // The shelf is emptied and three rubbish items are created for the boosters to act on;
            // Tab(Clone)#2 is the third tab, the boosters.
            Cheat("shelf clear");
            Cheat("rubbish 3");
            Give(Currency.GARDEREN_POINTS, 22);
            Run("tap InventoryButton");
            Run("tap Tab(Clone)#2");
            Run("tap Items(Clone)/Item/UIUpgradeButton");
            Run("tap Items(Clone)/Item(Clone)/UIUpgradeButton");
            Run("tap Items(Clone)/Item(Clone)#2/UIUpgradeButton");
            Run("tap Items(Clone)/Item/UIUpgradeButton");
            // The four UIUpgradeButton taps spend 20 of the 22 points and leave one clean-up
            // booster.
            Assert.Contains("Count \"X 1\"", Run("screen"));
            Assert.Equal(1, Value(Currency.BOOSTER_CLEAN_UP));
            Assert.Equal(2, Value(Currency.GARDEREN_POINTS));

            // Tapping a booster asks to activate it; after the wait the rubbish is gone and the
            // booster is used up.
            Assert.Contains("activate the booster Clean up", Run("tap Items(Clone)/Item/Button"));
            Run("tap ButtonOk");
            Run("wait 3");
            Assert.Empty(ElementManager.GetInstance().GetElements<Rubbish>());
            Assert.Equal(0, Value(Currency.BOOSTER_CLEAN_UP));

            Run("tap InventoryButton");
            // The fill-up booster dragged out of the inventory refills the cleared shelf to 10.
            Run("drag Items(Clone)/Item(Clone)/Button 1000 0");
            Run("wait 3");
            Assert.Equal(10, TheShelf.Amount);

            Run("tap InventoryButton");
            Run("tap Items(Clone)/Item(Clone)#2/Button");
            Run("tap ButtonOk");
            Run("wait 3");
            // The happiness booster lifts Market.Happiness to 1, and neither booster is left
            // afterwards.
            Assert.Equal(1f, Market.Happiness);
            Assert.Equal(0, Value(Currency.BOOSTER_FILL_UP) + Value(Currency.BOOSTER_HAPPINESS));
            Assert.Empty(Headless.Errors);
        }

        [Fact]
        public void TheSupplierMenuTradesThreePremiumGoodsForOne()
        {
            StartMarketLevel2();
            Give(Currency.WOOD, 4);
            Run("tap Supplier_1");
            Assert.Contains("Your goods", Run("tap ChangeGoodsButton"));
            // Dragging Get up by 200 picks the goods that the trade turns into glas.
            Run("drag Get 0 -200");
            var trade = Run("tap ButtonChange") + Run("wait 3");

            Assert.Contains("Not enough goods", trade);
            // One trade takes 3 of the 4 wood for 1 glas; the 1 wood left is too little for
            // another, so the dialog reports it and a second Change changes nothing.
            Assert.Equal(1, Value(Currency.WOOD));
            Assert.Equal(1, Value(Currency.GLAS));

            Run("tap ButtonChange");
            Run("wait 3");
            Assert.Equal(1, Value(Currency.WOOD));
            Assert.Equal(1, Value(Currency.GLAS));
            Assert.Empty(Headless.Errors);
        }

        // NOTE: The exchange is animated for two seconds; it trades what was chosen when Change was tapped, and a dialog
        // closed meanwhile trades again when opened again.
        [Fact]
        public void TheExchangeTradesWhatWasChosenAndWorksAfterTheDialogWasClosedDuringIt()
        {
            StartMarketLevel2();
            Give(Currency.WOOD, 7);
            Run("tap Supplier_1");
            Run("tap ChangeGoodsButton");
            Run("drag Get 0 -200");
            Run("tap ButtonChange");
            // The choice changed during the animation does not count: the trade still gives glas,
            // leaving 7 - 3 = 4 wood.
            Run("drag Get 0 -600");
            Run("wait 3");
            Assert.Equal(4, Value(Currency.WOOD));
            Assert.Equal(1, Value(Currency.GLAS));

            Run("drag Get 0 200");
            Run("tap ButtonChange");
            Run("tap ButtonClose");
            Run("tap ChangeGoodsButton");
            Run("tap ButtonChange");
            Run("wait 3");
            // Across the close and the reopen only one trade of 3 lands: 4 - 3 = 1 wood and 1 ice.
            Assert.Equal(1, Value(Currency.WOOD));
            Assert.Equal(1, Value(Currency.ICE));
        }
    }
}
