/*
 * Registers ann in a fresh game once its loading text appears and expects the in-world screen; the
 * Unity statics collection keeps it from running in parallel with tests sharing that state.
 */
using Xunit;

namespace WalkingSkeleton.Tests.Jobs
{
    [Collection("Unity statics")]
    public class StartTests
    {
        [Fact]
        public void RegisterEntersTheWorld()
        {
            using var game = new Game();
            game.WaitFor("Waking the realm");
            string screen = game.Register("ann");
            Assert.Contains("in world as ann", screen);
            Assert.Contains("[Menu]", screen);
        }
    }
}
