/*
 * Switches the market between summer and winter with the season cheat and checks, by the scene
 * objects' active state, that the winter look appears, outlasts a restart and goes again.
 */
using GarderenHost;
using Xunit;

namespace Garderen.Tests
{
    public class SeasonTests : GameTest
    {
        /// <summary>
        /// False both when the path finds no object and when the object or any parent is inactive.
        /// </summary>
        private static bool Shown(string path)
        {
            var found = GameHost.Find(path);
            return found != null && found.activeInHierarchy;
        }

        // NOTE: The winter look (snowy tree, snowman, snowfall, winter sky) is kept over a restart, and summer takes it away.
        [Fact]
        public void WinterLookComesOnStaysAndGoesOff()
        {
            StartMarket();
            Assert.True(Shown("Tree_1/None"));
            Assert.False(Shown("Snowman"));

            Cheat("season winter");
            // Gives the season switch time to show before checking.
            Run("wait 2");
            Assert.True(Shown("Tree_1/Winter") && Shown("Snowman") && Shown("CanvasScreen/SNOW"));
            Assert.False(Shown("Tree_1/None"));
            // The winter sky is the camera background taking the color stored as season_1_primary.
            Assert.Equal(ResourceManager.GetInstance().GetColor("season_1_primary"), UnityEngine.Camera.main.backgroundColor);

            Restart();
            Assert.True(Shown("Tree_1/Winter") && Shown("Snowman"));

            Cheat("season summer");
            Run("wait 2");
            Assert.True(Shown("Tree_1/None"));
            Assert.False(Shown("Tree_1/Winter") || Shown("Snowman") || Shown("CanvasScreen/SNOW"));
        }
    }
}
