// The market at work: customers, checkouts, shelves, rubbish, staff, the customer menu, vehicles and toys.
using System.Linq;
using GarderenHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Garderen.Tests
{
    public class MarketAtWorkTests : GameTest
    {
        // NOTE: The first start played into the market, its first quest taken, help bubbles off, the level 1 demo layout
        // (a checkout and eight stocked shelves) built by the developer's cheat.
        private void OpenMarket(int level = 1)
        {
            // All of these tests begin at 200 money, which later asserts subtract from or add to.
            StartBareMarket();
            Cheat("help off");
            // Each extra level is one upgrade cheat, a wait for it to finish and two dialogs
            // closed; OpenMarket(2) runs this once.
            for (int i = 1; i < level; i++)
            {
                Cheat("upgrade market");
                Run("wait 5");
                Run("tap ButtonOk");
                Run("tap ButtonOk");
            }
            Cheat("demo market");
            Run("wait 3");
        }

        // NOTE: Collects whatever reward dialog a change of money brought up (the credit trophies).
        private string Collect(string answer)
        {
            return answer + (Run("screen").Contains("ButtonCollect") ? Run("tap ButtonCollect") : "");
        }

        private static int Counter(string name)
        {
            // Reads the text a HUD counter under UIMarketMain shows and parses it, so the test
            // checks what the player sees rather than the manager's value.
            return int.Parse(GameHost.Shown(GameHost.Find("UIMarketMain/" + name).GetComponent<UICounterBar>()));
        }

        private static T Element<T>(string name) where T : Element
        {
            // Single throws when no element has the name or when several do.
            return ElementManager.GetInstance().GetElements<T>().Single(e => e.name == name);
        }

        // NOTE: A staff member's job picked in the staff menu: the job wheel lists cash, clean, fill (compact from level 3,
        // bake from 4); a tap selects a job, a tap on the selected one applies it.
        private void PickJob(Staff staff, int index)
        {
            Run("tap " + staff.name);
            // The first job button keeps the name "Job"; the others are clones named
            // "Job(Clone)#n" by their index.
            string job = index == 0 ? "Job" : "Job(Clone)#" + index;
            // Jobs past index 2, compact and bake, are reached only after the entry at index 2 has
            // been tapped.
            if (index > 2)
            {
                Run("tap JobWheel/Job(Clone)#2/Button");
            }
            Run("tap JobWheel/" + job + "/Button");
            Run("tap JobWheel/" + job + "/Button");
        }

        [Fact]
        public void CustomersArriveShopPayAtTheCheckoutAndLeaveWhileTheHudFollows()
        {
            OpenMarket();
            var checkout = Element<Checkout>("Checkout_1");
            // The total stock is read before any customer arrives, so a purchase shows up as a
            // smaller sum.
            int stock = ElementManager.GetInstance().GetElements<Shelf>().Sum(s => s.Amount);
            Cheat("customer spawn true");

            // A customer holding a shopping cart has started to shop.
            Assert.True(RunUntil(() => ActorManager.GetInstance().Customers.Any(c => c.ShoppingCart != null), 30));
            Customer first = ActorManager.GetInstance().Customers.First();
            // Unity's bool conversion on a destroyed object is false, so !first turns true once
            // the customer has left and been destroyed.
            Assert.True(RunUntil(() => !first, 120));

            Assert.True(checkout.Amount > 0);
            Assert.True(ElementManager.GetInstance().GetElements<Shelf>().Sum(s => s.Amount) < stock);
            Assert.True(GameHost.Find("Happiness/Fill").GetComponent<Image>().fillAmount > 0f);
            Assert.Empty(Headless.Errors);
        }

        [Fact]
        public void CustomersFindingNoStockLeaveUnhappyWithoutPaying()
        {
            OpenMarket();
            Cheat("shelf clear");
            Cheat("customer spawn 2");
            Run("wait 2");
            var customers = ActorManager.GetInstance().Customers;
            // The happiness of each customer is recorded after two seconds in the market; by
            // index, each must end lower.
            var happiness = customers.Select(c => c.Happiness).ToList();

            // Waits until every customer object is destroyed, that is, all have left.
            Assert.True(RunUntil(() => customers.All(c => !c), 150));
            Assert.Equal(0, Element<Checkout>("Checkout_1").Amount);
            Assert.All(customers.Select((c, i) => c.Happiness < happiness[i]), Assert.True);
        }

        [Fact]
        public void ACustomerGoneFromTheMapNoLongerBlocksTheShelfQueue()
        {
            OpenMarket();
            Cheat("customer spawn 2");
            var shelf = Element<Shelf>("Shelf_1");
            var customers = ActorManager.GetInstance().Customers;
            Assert.True(RunUntil(() => customers.All(c => c.ShoppingList != null), 5));

            // GetWaitingIndex puts customer 0 in Shelf_1's queue; the customer is then removed
            // from the map while still in it, and customer 1 must still be allowed to interact.
            shelf.GetWaitingIndex(customers[0]);
            ActorManager.GetInstance().RemoveCustomer(customers[0]);
            Run("wait 1");

            Assert.True(shelf.CanInteract(customers[1]));
        }

        [Fact]
        public void AFullCheckoutShowsItsCashIndicatorAndATapCollectsTheCash()
        {
            OpenMarket();
            var checkout = Element<Checkout>("Checkout_1");
            Cheat("checkout fill");
            Assert.True(checkout.IsFull);
            // The tree answer lists Indicator as a button only while the indicator is active.
            Assert.Contains("    Indicator [button]", Run("tree Checkout_1"));

            Collect(Run("tap Checkout_1/Canvas/Indicator"));

            Assert.Equal(0, checkout.Amount);
            Assert.False(checkout.IsIndicatorActive);
            // A full checkout holds Capacity in money, so collecting adds that to the starting
            // 200.
            Assert.Equal(200 + checkout.Capacity, Counter("Money"));
        }

        [Fact]
        public void CustomersWaitAtAFullCheckoutUntilItsCashIsCollected()
        {
            OpenMarket();
            var checkout = Element<Checkout>("Checkout_1");
            Cheat("checkout fill");
            Cheat("customer spawn 1");
            var customer = ActorManager.GetInstance().Customers.Single();

            // Waits until the customer stands at the checkout waiting to pay.
            Assert.True(RunUntil(() => customer.CurrentIntent == Intent.CHECKOUT && customer.CurrentState == State.WAITING, 90));
            Run("wait 10");
            // Ten more seconds pass and the checkout still holds just its capacity: nothing was
            // paid into the full checkout.
            Assert.Equal(checkout.Capacity, checkout.Amount);
            Assert.False(customer.IsDoneShopping);

            Collect(Run("tap Checkout_1/Canvas/Indicator"));

            Assert.True(RunUntil(() => customer.IsDoneShopping, 10));
            // Once emptied, the checkout takes the waiting customer's money.
            Assert.True(checkout.Amount > 0);
        }

        [Fact]
        public void AnEmptyCheckoutHasNoCashToCollect()
        {
            OpenMarket();
            Cheat("checkout clear");

            // The hidden indicator cannot be tapped, so the host answers that there is no active
            // object, and the money stays at 200.
            Assert.StartsWith("no active object", Run("tap Checkout_1/Canvas/Indicator"));
            Assert.Equal(200, Counter("Money"));
        }

        [Fact]
        public void AnEmptiedShelfIsFilledUpFromTheElementMenuAndTheCostsArePaid()
        {
            OpenMarket();
            var shelf = Element<Shelf>("Shelf_3");
            Cheat("shelf clear 1");
            Assert.True(shelf.IsEmpty);
            Assert.Equal(IndicatorTag.FILL_UP, shelf.IndicatorTag);
            // The price is read while the shelf is still empty, before the refill changes it.
            int price = shelf.GetFillUpValue(shelf.Product.Index);

            Run("tap Shelf_3");
            Run("tap ProductWheel/Product/Button");

            Assert.Equal(shelf.Capacity, shelf.Amount);
            Assert.False(shelf.IsIndicatorActive);
            Assert.Equal(200 - price, Money);
        }

        [Fact]
        public void FillingUpWithoutEnoughMoneyIsRefusedAndNothingPaid()
        {
            OpenMarket();
            var shelf = Element<Shelf>("Shelf_3");
            Cheat("shelf clear 1");
            // Takes 195 of the 200, leaving 5, which is less than the fill-up price.
            Cheat("cash -195");

            Run("tap Shelf_3");
            Assert.Contains("Not enough money", Run("tap ProductWheel/Product/Button"));

            Assert.True(shelf.IsEmpty);
            Assert.Equal(5, Money);
        }

        [Fact]
        public void ProductsLoseFreshnessAndASpoiledShelfIsRefilledFreshAtTheFullPrice()
        {
            OpenMarket();
            var shelf = Element<Shelf>("Shelf_3");
            Run("wait 60");
            // After 60 seconds the products have lost some freshness but are not yet down to half.
            Assert.InRange(shelf.Health, 0.5f, 0.99f);

            // After the cheat the shelf counts as spoiled while still full, and it still shows the
            // fill-up indicator.
            Cheat("shelf health 1 10");
            Assert.True(shelf.IsSpoiled);
            Assert.True(shelf.IsFull);
            Assert.Equal(IndicatorTag.FILL_UP, shelf.IndicatorTag);

            Run("tap Shelf_3");
            Run("tap ProductWheel/Product/Button");

            Assert.Equal(1f, shelf.Health);
            // A spoiled shelf is paid at the full price, Capacity × PurchasePrice rounded up; for
            // example, 20 × 0.75 = 15 leaves 185.
            Assert.Equal(200 - Mathf.CeilToInt(shelf.Capacity * shelf.Product.PurchasePrice), Money);
        }

        // NOTE: The customer is kept fully happy until the first grab, so that only its spoiled products can move the value.
        [Fact]
        public void ACustomerTakingSpoiledProductsLosesHappiness()
        {
            OpenMarket();
            Cheat("shelf health 0 10");
            Cheat("customer spawn 1");
            var customer = ActorManager.GetInstance().Customers.Single();
            Assert.True(RunUntil(() => customer.ShoppingList != null, 5));

            // Frame by frame, for up to 3000 frames, happiness is topped up to full until the
            // first product lands on the list, so any drop afterwards comes from the spoiled
            // goods.
            for (int i = 0; i < 3000 && customer.ShoppingList.Amount == 0; i++)
            {
                customer.AddHappiness(1f);
                Headless.Run(Headless.FRAME_TIME);
            }

            Assert.True(customer.ShoppingList.Amount > 0);
            Assert.True(customer.Happiness < 1f);
        }

        [Fact]
        public void TappedRubbishIsCleanedAndRewarded()
        {
            OpenMarket();
            Cheat("rubbish 1");
            var rubbish = ElementManager.GetInstance().GetElements<Rubbish>().Single();
            // The reward is the rubbish's price cut to a whole number.
            int reward = (int)rubbish.Entity.Price;
            Assert.True(reward > 0);

            Run("tap " + rubbish.name);

            Assert.Empty(ElementManager.GetInstance().GetElements<Rubbish>());
            Assert.Equal(200 + reward, Counter("Money"));
        }

        [Fact]
        public void AStaffMemberHiredInTheStaffRoomDoesTheJobPickedInTheStaffMenu()
        {
            OpenMarket(2);
            // Collect closes a trophy dialog that the credit of 1000 may bring up; money is now
            // 1200.
            Collect(Cheat("cash 1000"));
            // This cheat gives the Garderen points the hire needs; after its cost of 10, 10 are
            // left.
            Cheat("cash 1 20");
            int staff = ActorManager.GetInstance().Staff.Count;

            string dialog = Run("tap StaffRoom_1");
            Assert.Contains("Cost_1/Amount \"500\"", dialog);
            Assert.Contains("Cost_2/Amount \"10\"", dialog);
            Run("tap ButtonHire");

            Assert.Equal(staff + 1, ActorManager.GetInstance().Staff.Count);
            // 1200 minus the hire cost of 500.
            Assert.Equal(700, Money);
            Assert.Equal(10, Value(Currency.GARDEREN_POINTS));

            var hired = ActorManager.GetInstance().Staff.Last();
            PickJob(hired, 1);
            Assert.Equal(Intent.CLEAN_UP, hired.JobConstraint);
            Cheat("rubbish 2");
            Assert.True(RunUntil(() => ElementManager.GetInstance().GetElements<Rubbish>().Length == 0, 60));
            // Rubbish cleaned by staff brings no money, unlike a tapped piece.
            Assert.Equal(700, Money);
        }

        [Fact]
        public void HiringWithoutEnoughGarderenPointsIsRefusedAndNothingPaid()
        {
            OpenMarket(2);
            Collect(Cheat("cash 1000"));
            int staff = ActorManager.GetInstance().Staff.Count;

            Run("tap StaffRoom_1");
            Assert.Contains("You do not have enough Garderen points", Run("tap ButtonHire"));

            Assert.Equal(staff, ActorManager.GetInstance().Staff.Count);
            // The refused hire leaves the 1200 untouched.
            Assert.Equal(1200, Money);
        }

        [Fact]
        public void AtLevelTwoOnlyAStaffedCheckoutTakesTheCustomersMoney()
        {
            OpenMarket(2);
            // At level 2 the market has exactly one checkout.
            var checkout = ElementManager.GetInstance().GetElements<Checkout>().Single();
            Cheat("customer spawn 1");
            var customer = ActorManager.GetInstance().Customers.Single();

            Assert.True(RunUntil(() => customer.CurrentIntent == Intent.CHECKOUT && customer.CurrentState == State.WAITING, 90));
            Run("wait 10");
            // Without staff at the checkout, the waiting customer pays nothing even after ten more
            // seconds.
            Assert.False(checkout.IsStaffed);
            Assert.Equal(0, checkout.Amount);

            // Job 0 is the cash job; it sends the existing staff member to the checkout.
            PickJob(ActorManager.GetInstance().Staff.First(), 0);

            Assert.True(RunUntil(() => checkout.Amount > 0, 30));
            Assert.True(checkout.IsStaffed);
        }

        [Fact]
        public void StaffOnTheFillJobFillsEmptiedShelvesAndPaysForThem()
        {
            OpenMarket(2);
            var staff = ActorManager.GetInstance().Staff.First();
            PickJob(staff, 2);
            Assert.Equal(Intent.FILL_UP, staff.JobConstraint);

            Cheat("shelf clear 1");
            var shelves = ElementManager.GetInstance().GetElements<Shelf>().Where(s => s.IsEmpty).ToList();
            // The fill-up prices are summed while the shelves are still empty, before the staff
            // refill them.
            int price = shelves.Sum(s => s.GetFillUpValue(s.Product.Index));

            Assert.True(RunUntil(() => shelves.All(s => s.IsFull), 60));
            Assert.Equal(200 - price, Money);
        }

        // NOTE: Half-full shelves to fill while customers shop at them: the staff member queues behind a customer, and waits
        // until the turn comes or the job's target moves.
        [Fact]
        public void StaffWaitingInAShelfQueueKeepWaitingUntilTheirTurn()
        {
            OpenMarket(2);
            var staff = ActorManager.GetInstance().Staff.First();
            PickJob(staff, 2);
            Cheat("shelf fill 0 50");
            Cheat("customer spawn 6");

            // The frame counter carries over into the second loop, so reaching the wait and the
            // wait itself share 10000 frames.
            int frames = 0;
            for (; frames < 5000 && staff.CurrentState != State.WAITING; frames++)
            {
                Headless.Run(Headless.FRAME_TIME);
            }
            Assert.Equal(State.WAITING, staff.CurrentState);
            for (; frames < 10000 && staff.CurrentState == State.WAITING; frames++)
            {
                Headless.Run(Headless.FRAME_TIME);
            }
            // Leaving the wait must lead into work, not back to idle.
            Assert.NotEqual(State.IDLE, staff.CurrentState);
        }

        [Fact]
        public void StaffOnTheBakeAndCompactJobsBakePackagesAndEmptyTheCompactor()
        {
            // Level 4 has the two staff members that the two jobs below need.
            OpenMarket(4);
            var staff = ActorManager.GetInstance().Staff;
            PickJob(staff[0], 4);
            PickJob(staff[1], 3);
            Assert.Equal(Intent.BAKE_UP, staff[0].JobConstraint);
            Assert.Equal(Intent.COMPACT_UP, staff[1].JobConstraint);
            Cheat("compactor fill 50");

            // A bakery package appears once the baking staff have baked.
            Assert.True(RunUntil(() => Value(Currency.PACKAGES_BACKERY_1) > 0, 60));
            // The compactor, filled to 50, drops below half once the compact job empties it.
            Assert.True(RunUntil(() => Market.WasteProgress < 0.5f, 60));
        }

        [Fact]
        public void ATappedCustomerShowsTheCustomerMenu()
        {
            OpenMarket();
            Cheat("customer spawn 1");
            var customer = ActorManager.GetInstance().Customers.Single();
            Assert.True(RunUntil(() => customer.ShoppingList != null, 5));

            string menu = Run("tap " + customer.name);

            Assert.Contains("Body/Name \"" + customer.Name + "\"", menu);
            Assert.Contains("\"HAPPINESS\"", menu);
            Assert.Contains("\"PREFERENCES\"", menu);
            // The customer menu shows four preference entries.
            Assert.Equal(4, GameHost.Find("UICustomerMenu/Panel/Window/Body/Preferences").transform.childCount);
            // Only active rows count; rows that are switched off are not items on the list.
            Assert.Equal(customer.ShoppingList.Count, GameHost.Find("UICustomerMenu/Panel/Window/Body/ScrollView/ShoppingList").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
            // Nothing on the list has been collected yet.
            Assert.Contains("Amount \"0 / ", menu);
            // There is no pin button at level 1; the pin test below opens a level-3 market.
            Assert.DoesNotContain("PinButton", menu);
        }

        [Fact]
        public void APinnedShoppingListIsFollowedByAddingItsProductsFromTheShelves()
        {
            OpenMarket(3);
            Cheat("customer spawn 1");
            var customer = ActorManager.GetInstance().Customers.Single();
            // Waits until the customer is working on a shopping list, which the pin needs.
            Assert.True(RunUntil(() => customer.IsWorkingOnShoppingList, 60));

            Run("tap " + customer.name);
            Assert.Contains("StickyShoppingList/Name \"" + customer.Name + "\"", Run("tap PinButton"));
            Run("wait 2");

            // With the list pinned, the shelves holding its products show the add-to-cart
            // indicator.
            var shelves = ElementManager.GetInstance().GetElements<Shelf>().Where(s => s.IndicatorTag == IndicatorTag.ADD_TO_CART).ToList();
            Assert.NotEmpty(shelves);
            shelves.ForEach(s => Run("tap " + s.name + "/Canvas/Indicator"));
            Run("wait 2");

            // Tapping every such indicator completes the list, and the customer heads for the
            // checkout.
            Assert.True(customer.ShoppingList.IsComplete);
            Assert.Equal(Intent.CHECKOUT, customer.CurrentIntent);
        }

        [Fact]
        public void VehiclesComeAndParkAndTappedCarsAndToysReact()
        {
            OpenMarket();
            // A vehicle already stands in the first parking spot when the market opens.
            var parked = GameHost.Find("ParkingSpot_1/Spot").GetComponentInChildren<Vehicle>();
            Assert.True(parked.IsParking);
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<Vehicle>().Any(v => !v.IsParking), 15));
            var moving = UnityEngine.Object.FindObjectsOfType<Vehicle>().First(v => !v.IsParking);

            Run("tap ParkingSpot_1/Spot/" + parked.name);
            Assert.True(parked.GetComponent<Animator>().GetBool("Click"));
            // The moving car has no fixed path to name in a command, so it is tapped through its
            // game object.
            Headless.Tap(moving.gameObject);
            Assert.True(moving.IsSpeedUp);
            // A tapped moving car speeds up and drives off the map within 30 seconds.
            Assert.True(RunUntil(() => !moving, 30));

            Run("tap tree_2");
            // A tapped tree shows its LEAVES object in its tree listing.
            Assert.Contains("LEAVES", Run("tree tree_2"));
            Run("tap bench_1");
            // One tap on the bench sets its animator's Index to 1.
            Assert.Equal(1, GameHost.Find("bench_1").GetComponent<Animator>().GetInteger("Index"));
        }
    }
}
