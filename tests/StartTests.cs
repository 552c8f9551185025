/*
 * Runs the app twice on one data folder: the first run logs a new install and reaches the cover
 * page, and the second run logs that it is not new.
 */
using TabTale.Zenmenia;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstRunIsANewInstallAndTheNextIsNot()
        {
            Play first = new Play().Do("wait 3", "scene");
            Assert.True(first.Logged("Is App New Installed ? True"));
            Assert.True(first.Logged("scene: CoverPage"));
            Assert.NotNull(first.Get<GameMainController>());

            Play second = new Play(first.DataFolder).Do("wait 1");
            Assert.True(second.Logged("Is App New Installed ? False"));
        }
    }
}
