using System.Linq;
using System.Net.WebSockets;
using System.Text.RegularExpressions;
using System.Threading;
using Rallavik.Contracts.Protobuf.World.V1;
using Xunit;

namespace WalkingSkeleton.Tests.Jobs
{
    [Collection("Unity statics")]
    public class HudAndMapTests
    {
        [Fact]
        public void HudStatsFeedAndToasts()
        {
            using var game = new Game();
            string screen = game.Register("ann");
            var ann = game.Account("ann");

            // C1 HUD stat strip: hp, crowns, carried weight and the equipped weapon from the server's starting kit.
            Assert.Contains("100/100", screen);
            Assert.Contains("\n250\n", screen);
            Assert.Contains("18.70 / 50.00 kg", screen);
            Assert.Contains("Iron Sword +0", screen);
            Assert.Contains("in world as ann", screen);

            // C3 friend presence: a friend entering the world toasts at once; leaving toasts after the debounce.
            var bob = game.State.CreateAccount("bob@example.com", "bob", "secret1", "");
            game.State.Provision(bob);
            lock (game.State.Gate) { ann.Friends.Add(bob.Id); bob.Friends.Add(ann.Id); }
            var socket = game.Join(bob);
            game.WaitFor("bob is online.");
            socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "bye", CancellationToken.None).Wait();

            // C3 mail toast: a mail pushed live shows its body as a toast.
            game.State.PostMail(ann, "direct", "bob", "Meet me at the old mill.");
            game.WaitFor("Meet me at the old mill.");

            // C2 outcome & reward feed: server outcomes reach the HUD feed; a repeated receipt id adds no line.
            var reward = new WorldEventFrame { RewardGranted = new RewardGrantedEvent { ReceiptId = "rcpt_1", Kind = "currency", Currency = "gold", Amount = 1250 } };
            lock (game.State.Gate) game.State.EventTo(ann.Id, reward);
            game.WaitFor("received 1,250 gold");
            lock (game.State.Gate) game.State.Notice(ann.Id, "The bridge is open.");
            game.WaitFor("The bridge is open.");
            lock (game.State.Gate) game.State.EventTo(ann.Id, reward);
            game.Do("wait 1");
            Assert.Single(Regex.Matches(game.Screen(), "received 1,250 gold"));

            game.WaitFor("bob went offline.", 25);
        }
    }
}
