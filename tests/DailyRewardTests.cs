/*
 * Checks the daily present calendar through the host's commands: a claim credits exactly the goods
 * the present shows, a claimed day stays claimed across a restart, the next day carries the streak
 * on, and a missed day restarts it. Goods snapshots every currency so that a claim can be compared
 * before and after. ClaimToday and OpenPresent share the same tap, wait and tap sequence, which
 * opens a present, lets its two-second opening play and then collects it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Garderen.Tests
{
    public class DailyRewardTests : GameTest
    {
        /// <summary>
        /// Values come in the enum's order, so two snapshots line up currency by currency for Zip.
        /// </summary>
        private static int[] Goods()
        {
            return Enum.GetValues(typeof(Currency)).Cast<Currency>().Select(Value).ToArray();
        }

        // NOTE: Opens today's present of the calendar and collects it; the present's answer when opened.
        private string ClaimToday()
        {
            Run("tap ButtonOpen");
            string opened = Run("tap Present") + Run("wait 2");
            Run("tap Present");
            return opened;
        }

        // NOTE: Opens the present dialog shown and collects it, and a trophy's reward dialog that its goods brought.
        private void OpenPresent()
        {
            Run("tap Present");
            Run("wait 2");
            Run("tap Present");
            Run("tap ButtonCollect");
        }

        [Fact]
        public void ClaimingTodayOpensThePresentAndCreditsItsGoods()
        {
            StartBareMarket();
            int[] before = Goods();
            string calendar = Run("tap DailyRewardButton");
            Assert.Contains("Day_1/Title \"Today\"", calendar);
            Assert.Contains("Day_1/ButtonOpen [button]", calendar);
            Run("tap Bubble");

            Assert.Contains("UIDialogPresent/Present [button]", Run("tap ButtonOpen"));
            string opened = Run("tap Present") + Run("wait 2");
            int amount = int.Parse(Regex.Match(opened, "Reward_1/Amount \"(\\d+)\"").Groups[1].Value);
            int[] after = Goods();
            // Only non-zero differences remain, so a present of 5 of one currency must give
            // exactly [5]: one currency changed, by the amount shown.
            Assert.Equal(new[] { amount }, after.Zip(before, (a, b) => a - b).Where(d => d != 0));

            Assert.Contains("- CanvasScreen/UIDialogPresent/Present [button]", Run("tap Present"));
            // Once the present is collected, the calendar button is gone for the day.
            Assert.DoesNotContain("DailyRewardButton", Run("screen"));
        }

        // NOTE: Presents hold no bakery packages below market level 4; one opened there leaves them in later presents.
        [Fact]
        public void APresentOpenedBelowLevelFourLeavesBakeryPackagesInLaterPresents()
        {
            StartBareMarket();
            Cheat("help off");
            Cheat("gift large");
            OpenPresent();
            // Three upgrades take the market from level 1 to 4; each confirms two dialogs after a
            // five-second wait.
            for (int i = 0; i < 3; i++)
            {
                Cheat("upgrade market");
                Run("wait 5");
                Run("tap ButtonOk");
                Run("tap ButtonOk");
            }
            Assert.Equal(4, Market.Level);

            Currency[] bakery = { Currency.PACKAGES_BACKERY_1, Currency.PACKAGES_BACKERY_2, Currency.PACKAGES_BACKERY_3, Currency.PACKAGES_BACKERY_4 };
            int packages = bakery.Sum(Value);
            // Five large gifts at level 4 must add at least one bakery package to the sum.
            for (int i = 0; i < 5; i++)
            {
                Cheat("gift large");
                OpenPresent();
            }
            Assert.True(bakery.Sum(Value) > packages);
        }

        [Fact]
        public void TodaysPresentIsClaimedOnceAndTheStreakGrowsDayByDay()
        {
            StartBareMarket();
            Cheat("tutorial skip");
            Run("tap DailyRewardButton");
            Run("tap Bubble");
            ClaimToday();

            // After the restart the claim is remembered: neither the calendar nor its button
            // appears.
            Restart();
            Run("wait 2");
            string screen = Run("screen");
            Assert.DoesNotContain("UIDialogDailyReward", screen);
            Assert.DoesNotContain("DailyRewardButton", screen);

            // After daily next, Day_2 is today and Day_1 is no longer offered.
            string calendar = Cheat("daily next");
            Assert.Contains("Day_2/Title \"Today\"", calendar);
            Assert.Contains("Day_2/ButtonOpen [button]", calendar);
            Assert.DoesNotContain("Day_1/ButtonOpen", calendar);
        }

        [Fact]
        public void AMissedDayStartsTheStreakAgain()
        {
            StartBareMarket();
            Options.GetInstance().SetInt(Option.DAILY_REWARD_DAYS, 3);
            Options.GetInstance().SetBool(Option.DAILY_REWARD_CLAIMED, true);
            // A streak of 3 whose last claim was two days ago misses yesterday, so the calendar
            // starts again at Day_1.
            Options.GetInstance().SetLong(Option.DAILY_REWARD_LAST_CLAIM_DATE, DateTime.Today.GetTotalDays() - 2);
            string calendar = Cheat("daily");
            Assert.Contains("Day_1/Title \"Today\"", calendar);
            Assert.Contains("Day_1/ButtonOpen [button]", calendar);
        }
    }
}
