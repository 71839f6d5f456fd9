using Xunit;

namespace Garderen.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void FirstStartRunsTheThreeIntroSlidesIntoTheMarket()
        {
            Assert.Contains("Garderen needs a supermarket", Boot());
            Run("tap NextButton");
            Assert.Contains("PreviousButton", Run("screen"));
            Run("tap NextButton");
            Assert.Contains("WELCOME TO GARDEREN", Run("tap NextButton") + Run("wait 2"));
            Assert.Equal(Scene.MARKET, Scenes.Current);
            Assert.Contains("UIDialogProfile", Run("tap ButtonOk"));
        }
    }
}
