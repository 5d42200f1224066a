using Xunit;

namespace WalkingSkeleton.Tests.Jobs
{
    [Collection("Unity statics")]
    public class MapCreditsTests
    {
        [Fact]
        public void CreditsPanelOpensTheLinkAndHidesUnderTheMenu()
        {
            using var game = new Game();
            Assert.Contains("[© MapTiler © OpenStreetMap contributors]", game.WaitFor("[Create Account]"));
            string screen = game.Register("cara");

            // D3 map credits: the compact toggle opens the panel, one link per attribution, a link opens its URL.
            Assert.Contains("[© MapTiler © OpenStreetMap contributors]", screen);
            game.Do("click © MapTiler © OpenStreetMap contributors");
            screen = game.WaitFor("Map credits");
            Assert.Contains("[© MapTiler]", screen);
            game.Do("click © OpenStreetMap contributors");
            game.WaitFor("[OpenURL] https://www.openstreetmap.org/copyright");

            // D3 hidden while the menu is open.
            game.Do("click Menu");
            screen = game.WaitGone("Map credits");
            Assert.DoesNotContain("© MapTiler", screen);
        }
    }
}
