/*
 * Checks a hidden reaction in the bare market: three taps on lukas_cart in a row tell the cart's
 * story, while taps separated by a one-second wait or by a tap elsewhere never add up to it.
 */
using UnityEngine;
using Xunit;

namespace Garderen.Tests
{
    public class EasterEggTests : GameTest
    {
        [Fact]
        public void ThreeQuickTapsOnLukasCartTellItsStory()
        {
            StartBareMarket();
            Run("tap lukas_cart");
            Run("tap lukas_cart");
            string answer = Run("tap lukas_cart");
            Assert.Contains("You found Lukas' old cart!", answer);
            Assert.Empty(Headless.Errors);
        }

        [Fact]
        public void SlowTapsAndOtherToysFindNothing()
        {
            StartBareMarket();
            for (int i = 0; i < 3; i++)
            {
                Assert.DoesNotContain("Lukas' old cart", Run("tap lukas_cart") + Run("wait 1"));
                Assert.DoesNotContain("Lukas' old cart", Run("tap grass_1"));
            }
            // After the loop, three back-to-back taps still find the story, so the slow taps above
            // left nothing blocking it.
            Run("tap lukas_cart");
            Assert.Contains("Lukas' old cart", Run("tap lukas_cart") + Run("tap lukas_cart"));
        }
    }
}
