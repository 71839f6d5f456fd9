/*
 * Plays each special event through cheats, taps, holds, drags and waits, and checks how it ends
 * and what it pays. Each event is opened by the "event start" cheat and started with ButtonStart.
 * Most tests then repeat a command until the event manager's current event becomes null, collect
 * the reward dialog and compare the currency before and after. The failure tests end the event by
 * its clock or by the "event end" cheat. They check that nothing is paid and that the event's
 * objects leave the market.
 */
using System;
using System.Linq;
using GarderenHost;
using Xunit;

namespace Garderen.Tests
{
    // Special events: started by the cheat or the timer, run through the HUD bar, ended by the player's play or the
    // clock, paid by the reward dialog (or a present).
    public class SpecialEventTests : GameTest
    {
        /// <summary>
        /// The event tags as the "event start" cheat takes them, numbered 0 to 7.
        /// </summary>
        private const int PUG_HUNT = 0, TREASURE_HUNT = 1, CLEANING_DAY = 2, SCREEN_POLLUTION = 3, RUSH_HOUR = 4,
            SHOPPING_SPREE = 5, TOMBOLA = 6, CARNEVAL = 7;

        // NOTE: The first start played into the market, its first quest dialog dismissed.
        private void OpenMarket(bool demo = false)
        {
            StartBareMarket();
            if (demo)
            {
                Cheat("demo market");
                Run("wait 2");
            }
        }

        /// <summary>
        /// The answer to ButtonStart holds the event's HUD bar, which the tests read for its timer
        /// and progress texts.
        /// </summary>
        private string StartEvent(int tag)
        {
            Cheat("event start " + tag);
            return Run("tap ButtonStart");
        }

        /// <summary>
        /// Null whenever no event is running; every loop that waits for an event's end checks this.
        /// </summary>
        private static SpecialEvent Current
        {
            get { return SpecialEventManager.GetInstance().CurrentEvent; }
        }

        // NOTE: Plays the command once a second until the event is over; what came back meanwhile.
        private string PlayUntilEnd(Func<string> step, int seconds)
        {
            var answers = "";
            // The check comes before each step, so an event already over returns an empty answer;
            // otherwise at most one step per second for the given count.
            for (int i = 0; i < seconds && Current != null; i++)
            {
                answers += step() + Run("wait 1");
            }
            return answers;
        }

        // NOTE: The reward dialog's Collect pays what it shows.
        private void AssertPaid(string answer, string title, Currency currency, int amount)
        {
            Assert.Contains("mastered the event \"" + title + "\"", answer);
            // The currency is read after the message has shown and before Collect, so a reward of
            // 10 on 30 must give exactly 40.
            int before = Value(currency);
            Run("tap UIDialogReward/ButtonCollect");
            Assert.Equal(before + amount, Value(currency));
        }

        [Fact]
        public void CleaningDayCleanedInTimeShowsProgressAndPaysTheLargePresent()
        {
            OpenMarket();
            var bar = StartEvent(CLEANING_DAY);
            // A freshly started cleaning day shows 0:59 on its timer and 0 of 5 cleaned.
            Assert.Contains("SpecialEventBar/Timer/Text \"0:59\"", bar);
            Assert.Contains("SpecialEventBar/Progress/Text \"0/5\"", bar);

            // NOTE: The cheat stops early when a random free cell is (0, 0), the map's "no cell"; top it up as needed. Help
            // off: the rubbish's bubble would hold the taps.
            Cheat("help off");
            Cheat("rubbish 5");
            // Cleaning one piece and collecting its reward moves the bar to 1/5.
            Assert.Contains("Progress/Text \"1/5\"", Run("tap Rubbish_1") + Run("tap ButtonCollect"));
            var answer = "";
            // Taps the first rubbish found until the event is over, spawning one more whenever the
            // map holds none; the loop ends only when the event ends.
            while (Current != null)
            {
                var rubbish = UnityEngine.Object.FindObjectsOfType<Rubbish>();
                if (rubbish.Length == 0)
                {
                    Cheat("rubbish 1");
                    continue;
                }
                answer += Run("tap " + rubbish[0].name);
            }
            Assert.Contains("mastered the event \"Cleaning day\"", answer);

            // Collecting an event's reward opens a present dialog.
            Assert.Contains("UIDialogPresent", Run("tap UIDialogReward/ButtonCollect"));
            Run("tap Present");
            Run("wait 2");
            // A cleaning day won in time gives a present with three active rewards, against one
            // for a failed event.
            Assert.Equal(3, PresentRewards());
        }

        // NOTE: The clock runs out (game speed up, as the debug overlay sets it): a failed event pays only its present.
        [Fact]
        public void CleaningDayTimeUpFailsAndPaysTheSmallPresentOnly()
        {
            OpenMarket();
            StartEvent(CLEANING_DAY);
            Cheat("speed 10");
            int happiness = Value(Currency.HAPPINESS);

            // The test relies on six waited seconds at speed 10 passing the 0:59 clock.
            Assert.Contains("Time is up", Run("wait 6"));
            Assert.Null(Current);
            Assert.Null(GameHost.Find("RAIN"));
            Assert.Equal(happiness, Value(Currency.HAPPINESS));

            Run("tap ButtonOk");
            Run("tap Present");
            Run("wait 2");
            Assert.Equal(1, PresentRewards());
        }

        // NOTE: An event's reward dialog of a present size, shown on the dialog a trophy used before.
        [Fact]
        public void APresentRewardAfterATrophyShowsTheEventsMessage()
        {
            OpenMarket();
            // Brings the money to exactly 1000: with 250 the cheat adds 750.
            Cheat("cash " + (1000 - Money));
            Run("tap ButtonCollect");
            StartEvent(CLEANING_DAY);
            // Builds the reward dialog directly for a large present and the running event.
            DialogManager.GetInstance().CreateRewardDialog(PresentTag.LARGE, Current);
            Assert.Contains("Message \"You have mastered the event \"Cleaning day\"", Run("screen"));
        }

        [Fact]
        public void TombolaPaysForTappedWinnersOnlyAndACoinForAll()
        {
            OpenMarket(true);
            Cheat("customer spawn 3");
            Run("wait 3");
            StartEvent(TOMBOLA);
            Cheat("speed 3");
            int points = Value(Currency.GARDEREN_POINTS), coins = Value(Currency.COINS);
            string answer = "";
            // Two rounds. Each reads the ticket's name, taps every customer without that name and
            // checks the progress has not moved. Only then does it tap the matching customers.
            // Progress goes 0, then 1, and the second round's winner ends the event.
            for (int winner = 0; winner < 2; winner++)
            {
                Run("wait 1");
                var ticket = GameHost.Find("UITombola/Ticket/Name").GetComponent<UnityEngine.UI.Text>().text;
                Run("tap UITombola/Close");
                var customers = ActorManager.GetInstance().Customers;
                foreach (var loser in customers.Where(c => c.Name != ticket))
                {
                    Run("tap " + loser.name);
                }
                Assert.Equal(winner, Current.Progress);
                // The answer is replaced, not added to, so it holds the last round, where the end
                // dialog shows.
                answer = string.Join("", customers.Where(c => c.Name == ticket).ToList().Select(c => Run("tap " + c.name)));
                answer += Run("wait 1");
            }

            Assert.Contains("mastered the event \"Tombola\"", answer);
            Assert.Contains("Reward_1/Amount \"20\"", answer);
            Run("tap UIDialogReward/ButtonCollect");
            // The points must rise by at least the reward of 20; coins must rise by exactly one.
            Assert.True(Value(Currency.GARDEREN_POINTS) >= points + 20);
            Assert.Equal(coins + 1, Value(Currency.COINS));
        }

        // NOTE: At the end of its time the tombola is won with any winner found (game speed up, the dialogs still seen).
        [Fact]
        public void TombolaTimeUpIsWonWithASingleWinner()
        {
            OpenMarket(true);
            Cheat("customer spawn 2");
            Run("wait 3");
            StartEvent(TOMBOLA);
            Run("wait 2");
            var ticket = GameHost.Find("UITombola/Ticket/Name").GetComponent<UnityEngine.UI.Text>().text;
            Run("tap UITombola/Close");
            ActorManager.GetInstance().Customers.Where(c => c.Name == ticket).ToList().ForEach(c => Run("tap " + c.name));
            Run("wait 2");
            // One winner found so far, with the event still running.
            Assert.Equal(1, Current.Progress);

            int coins = Value(Currency.COINS);
            Cheat("speed 5");
            // No taps, only waiting at speed 5 until the clock ends the event.
            var answer = PlayUntilEnd(() => "", 60);
            Assert.Contains("Reward_1/Amount \"10\"", answer);
            AssertPaid(answer, "Tombola", Currency.GARDEREN_POINTS, 10);
            // With a single winner the reward is 10 and no coin is added.
            Assert.Equal(coins, Value(Currency.COINS));
        }

        [Fact]
        public void TreasureHuntLiftingShelvesCollectsTreasuresAndPaysTheBonus()
        {
            OpenMarket(true);
            StartEvent(TREASURE_HUNT);
            int money = Value(Currency.MONEY), coins = Value(Currency.COINS);
            var answer = "";
            // Holds each of Shelf_1 to Shelf_8 for one second and applies, stopping as soon as the
            // event ends.
            for (int i = 1; i <= 8 && Current != null; i++)
            {
                answer += Run("hold Shelf_" + i + " 1") + Run("tap ApplyButton");
            }

            // Lifting the shelves must bring at least 50 money or some coins.
            Assert.True(Value(Currency.MONEY) >= money + 50 || Value(Currency.COINS) > coins);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<Treasure>());
            AssertPaid(answer, "Treasure hunt", Currency.GARDEREN_POINTS, 20);
        }

        [Fact]
        public void PugHuntCatchingThePugPays()
        {
            OpenMarket();
            StartEvent(PUG_HUNT);
            // Gives the pug time before it is tapped.
            Run("wait 2");
            AssertPaid(Run("tap Pug_1"), "Pug hunt", Currency.GARDEREN_POINTS, 10);
        }

        [Fact]
        public void ScreenPollutionSwipedAwayPays()
        {
            OpenMarket();
            var bar = StartEvent(SCREEN_POLLUTION);
            // Unlike the other events here, this bar has no progress text.
            Assert.DoesNotContain("SpecialEventBar/Progress", bar);
            var pieces = GameHost.Find("UIScreenPollution").GetComponentsInChildren<UIPollutionObject>().Select(p => p.name).ToList();
            Assert.NotEmpty(pieces);

            // Drags every piece of the overlay by 0, -300; the last drag's answer holds the reward
            // dialog.
            var answer = string.Join("", pieces.Select(p => Run("drag " + p + " 0 -300")));
            AssertPaid(answer, "Screen pollution", Currency.GARDEREN_POINTS, 10);
            Assert.Null(GameHost.Find("UIScreenPollution"));
        }

        [Fact]
        public void RushHourServingTheCrowdPays()
        {
            OpenMarket(true);
            StartEvent(RUSH_HOUR);
            var answer = PlayUntilEnd(() => "", 120);
            AssertPaid(answer, "Rush hour", Currency.GARDEREN_POINTS, 20);
        }

        [Fact]
        public void ShoppingSpreeSellingTheProductPays()
        {
            OpenMarket(true);
            StartEvent(SHOPPING_SPREE);
            Cheat("customer spawn 5");
            var answer = PlayUntilEnd(() => "", 200);
            AssertPaid(answer, "Shopping spree", Currency.GARDEREN_POINTS, 10);
        }

        // NOTE: A customer of group 3 wants no flowers, the market's only product: the spree's product is all the list has.
        [Fact]
        public void AShoppingSpreeCustomerWhoWantsNothingOnTheShelvesShopsTheSpreeProduct()
        {
            OpenMarket();
            Cheat("help off");
            Cheat("tutorial off");
            Cheat("customer spawn false");
            Run("tap InventoryButton");
            Run("tap Items/Item(Clone)/Button");
            Run("tap ApplyButton");
            Run("tap ProductWheel/Product/Button");
            Run("tap ButtonCollect");
            StartEvent(SHOPPING_SPREE);
            // One customer of group 3, the group the note above describes.
            Cheat("customer spawn 1 3");
            Run("wait 2");

            var customer = ActorManager.GetInstance().Customers.Single();
            Assert.Contains(customer.ShoppingList.Items, i => i.Product.Equals(SpecialEventManager.GetInstance().GetEventProduct().Product));
            // The customer's list must be built without the headless engine logging an error.
            Assert.Empty(UnityEngine.Headless.Errors);
        }

        [Fact]
        public void CarnivalTappingTheClownUntilItLeavesPays()
        {
            OpenMarket(true);
            // Seeds Unity's random numbers so the clown behaves the same on every run.
            UnityEngine.Random.InitState(7);
            StartEvent(CARNEVAL);
            var answer = PlayUntilEnd(() => Run("tap Clown_1"), 200);
            AssertPaid(answer, "Carnival", Currency.GARDEREN_POINTS, 10);
        }

        // NOTE: Ended early (the cheat's "event end"): nothing is paid, and what the event brought leaves the market.
        [Fact]
        public void FailedEventsPayNothingAndClearUp()
        {
            OpenMarket(true);
            int points = Value(Currency.GARDEREN_POINTS);
            // Cleaning day, rush hour and shopping spree are not ended this way here.
            foreach (var tag in new[] { PUG_HUNT, TREASURE_HUNT, SCREEN_POLLUTION, TOMBOLA, CARNEVAL })
            {
                StartEvent(tag);
                Assert.Contains("Time is up", Cheat("event end"));
                Run("tap ButtonOk");
            }

            Assert.Equal(points, Value(Currency.GARDEREN_POINTS));
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<Treasure>());
            Assert.Null(GameHost.Find("UIScreenPollution"));
            Assert.Null(GameHost.Find("UITombola"));
            // Ended events send their pugs off the map and their clowns out of the market rather
            // than removing them at once.
            Assert.All(UnityEngine.Object.FindObjectsOfType<Pug>(), p => Assert.Equal(Intent.LEAVE_MAP, p.CurrentIntent));
            Assert.All(UnityEngine.Object.FindObjectsOfType<Clown>(), c => Assert.Equal(Intent.LEAVE_MARKET, c.CurrentIntent));
        }

        [Fact]
        public void EventTimerStartsAnEventFromMarketLevelTwo()
        {
            OpenMarket();
            Cheat("help off");
            Cheat("tutorial off");
            Cheat("event timer 5");
            // At market level one the timer brings no event dialog in ten seconds.
            Assert.DoesNotContain("UIDialogSpecialEvent", Run("wait 10"));

            Cheat("upgrade market");
            Run("wait 5");
            // After the upgrade, ButtonOk and a wait of ten seconds bring the timer's event
            // dialog.
            Assert.Contains("UIDialogSpecialEvent/Window/ButtonStart", Run("tap ButtonOk") + Run("wait 10"));
            Assert.Contains("SpecialEventBar/Timer", Run("tap ButtonStart"));
            Assert.True(Current.IsRunning);
        }

        private static int PresentRewards()
        {
            // Counts only the present's reward slots that are active themselves.
            return GameHost.Find("UIDialogPresent/Reward/Rewards").transform.Cast<UnityEngine.Transform>().Count(t => t.gameObject.activeSelf);
        }
    }
}
