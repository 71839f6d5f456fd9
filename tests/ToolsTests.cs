/*
 * Exercises the cheat console, the debug overlay and the push reminder through key presses, taps
 * and typed text. The tests check the screen text, money, Time.timeScale and the scheduled
 * notifications.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Garderen.Tests
{
    // The cheat console, the debug overlay, the push reminder.
    public class ToolsTests : GameTest
    {
        /// <summary>
        /// Sends each key in turn and joins every key's screen output with newlines, so one
        /// assertion can cover the whole sequence.
        /// </summary>
        private string Keys(params string[] keys)
        {
            return string.Join("\n", keys.Select(k => Run("key " + k)));
        }

        [Fact]
        public void TheConsoleAppliesACheatTypedAfterReturn()
        {
            StartBareMarket();
            // Return opens the console input, and typing a cheat applies it, adding exactly 500 to
            // the seed money.
            Assert.Contains("UIConsole/Input", Run("key Return"));
            Run("type cash 500");
            Assert.Equal(GameManager.MARKET_SEED_MONEY + 500, Money);
        }

        [Fact]
        public void TheConsoleReportsAndIgnoresAnUnknownCheat()
        {
            StartBareMarket();
            var log = new StringWriter();
            // The log is captured so that the unknown-cheat message can be read back.
            Headless.LogWriter = log;
            Cheat("nonsense 500");
            Assert.Contains("Cheat not found: nonsense", log.ToString());
            Assert.Equal(GameManager.MARKET_SEED_MONEY, Money);
            Assert.DoesNotContain("UIConsole/Input", Run("screen"));

            // Cash with no amount adds 100.
            Cheat("cash");
            Assert.Equal(GameManager.MARKET_SEED_MONEY + 100, Money);
        }

        [Fact]
        public void TheConsoleRecallsHistoryAndCompletesWithTab()
        {
            StartBareMarket();
            Cheat("speed 2");
            Cheat("speed 3");
            Run("key Return");
            // Up recalls the latest entry first and then the older one, while Down steps forward
            // again; Return applies speed 3.
            Assert.Contains("\"speed 3\"", Run("key UpArrow"));
            Assert.Contains("\"speed 2\"", Run("key UpArrow"));
            Assert.Contains("\"speed 3\"", Run("key DownArrow"));
            Run("key Return");
            Assert.Equal(3f, Time.timeScale);

            Run("key Return");
            // S, P and Tab complete to "speed ", a second Tab gives "speed 10", and Backspace
            // trims it to "speed 1".
            Assert.Contains("\"speed \"", Keys("S", "P", "Tab"));
            Assert.Contains("\"speed 10\"", Run("key Tab"));
            Assert.Contains("\"speed 1\"", Run("key Backspace"));
            Run("key Return");
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void TheDebugOverlayShowsElementInfoGameSpeedAndFps()
        {
            StartBareMarket(true);
            Assert.Contains("Hide Console", Run("tap FoldButton"));
            Assert.Contains("Canvas/Info/Text", Run("tap InfoToggle"));
            // Speed 3 is shown as x3.0, the fast button sets x10.0, and pause shows Resume and
            // stops time.
            Assert.Contains("UISpeed/Value \"x3.0\"", Cheat("speed 3"));
            Assert.Contains("\"x10.0\"", Run("tap FastButton"));
            Assert.Equal(10f, Time.timeScale);
            Assert.Contains("Resume", Run("tap PauseButton"));
            Assert.Equal(0f, Time.timeScale);
            Run("tap NormalButton");
            // FPS is shown with one decimal place.
            Assert.Matches("FPS \"\\d+\\.\\d\"", Run("screen"));
        }

        [Fact]
        public void TheMarketSchedulesOnePushReminderUnlessPushIsSwitchedOff()
        {
            StartBareMarket();
            Restart();
            var reminder = NotificationManager.Scheduled.Single();
            Assert.Equal(1, reminder.Id);
            Assert.Contains(reminder.Message, Enumerable.Range(0, 5).Select(i => LanguageManager.GetInstance().GetString("push_reminder_" + i)));
            // Exactly one reminder, id 1, with one of the five push_reminder texts, is due within
            // the five minutes before two days from now.
            Assert.InRange(reminder.Date, DateTime.Now.AddDays(2).AddMinutes(-5), DateTime.Now.AddDays(2));

            Run("tap MainMenuButton");
            Run("tap ToggleMore");
            Run("tap Push/Switch");
            // With push switched off, the restart schedules nothing.
            Restart();
            Assert.Empty(NotificationManager.Scheduled);
        }
    }
}
