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
            Run("tap NextButton");
            Run("wait 2");
            Assert.Equal(Scene.MARKET, Scenes.Current);
        }
    }
}
