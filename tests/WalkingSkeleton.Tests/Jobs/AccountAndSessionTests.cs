using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace WalkingSkeleton.Tests.Jobs
{
    [Collection("Unity statics")]
    public class AccountAndSessionTests
    {
        [Fact]
        public void RegisterRestartVerifySignOutResetAndSignInAgain()
        {
            // Access tokens live 2 s, so every call after the restart meets an expired one.
            using var game = new Game("--access-token-seconds", "2");
            // A1 boot to the sign-in screen
            game.WaitFor("Waking the realm");
            game.WaitFor("[Forgot Password]");

            // A3 register (provisioned on the first entry); B2 without a fix: the default spot
            Assert.Contains("in world as ann", game.Register("ann"));
            Account ann = game.Account("ann");
            Assert.True(ann.Provisioned);
            Assert.Equal((40.758, -73.9855), (System.Math.Round(ann.AnchorLat, 4), System.Math.Round(ann.AnchorLon, 4)));

            // A2 stored session: a new run on the same data folder is still signed in
            game.Restart();
            game.WaitFor("Welcome Back");
            string stored = AccountSteps.StoredRefreshToken;

            // A4 verify email with the mailed code; A7 the expired access token is refreshed once, then resent
            game.Do("click Verify Email", "type Verification code " + ann.VerifyCode, "click Verify");
            game.WaitFor("Your email is verified.");
            Assert.True(ann.EmailVerified);
            Assert.NotEqual(stored, AccountSteps.StoredRefreshToken);
            lock (game.State.Gate)
            {
                Assert.DoesNotContain(stored, game.State.RefreshTokens.Keys);
                Assert.Contains(AccountSteps.StoredRefreshToken, game.State.RefreshTokens.Keys);
            }
            game.Do("click Continue");
            game.WaitFor("in world as ann");

            // A6 sign out: the device forgets the tokens and the server revokes the refresh token
            game.Restart();
            game.WaitFor("Welcome Back");
            stored = AccountSteps.StoredRefreshToken;
            game.Do("click Sign Out");
            game.WaitFor("You are signed out.");
            Assert.Equal("", AccountSteps.StoredRefreshToken);
            lock (game.State.Gate) Assert.DoesNotContain(stored, game.State.RefreshTokens.Keys);

            // A4 forgot / reset password with the mailed code
            game.Do("click Forgot Password", "type Email ann@example.com", "click Send Code");
            game.WaitFor("A code is on its way to ann@example.com.");
            game.Do("type Reset code " + ann.ResetCode, "type New password better2", "click Reset Password");
            game.WaitFor("Your password was reset.");

            // A2 password sign-in, with the new password
            game.Do("type Username or email ann", "type Password better2", "click Sign In");
            game.WaitFor("in world as ann");

            // A5 the realm now wants a newer client: entering stops at the update screen, and nothing reconnects
            game.State.Options.MinClientVersion = "999.0";
            game.Restart();
            game.WaitFor("Welcome Back");
            game.Do("click Continue");
            game.WaitFor("Update Required");
            game.Do("wait 3");
            Assert.DoesNotContain("Reconnect", game.Screen());
        }

        [Fact]
        public void SignInRefusalsTellWhy()
        {
            using var game = new Game();
            game.WaitFor("[Forgot Password]");
            // An empty required field is refused before any request
            game.Do("click Sign In");
            game.WaitFor("A username or email and a password are required.");

            // A7 a 429 on every attempt: given up after three with the busy sentence
            GameServerHost.Operate("busy 3", game.State.Options);
            game.Do("type Username or email bob", "type Password wrong12", "click Sign In");
            game.WaitFor("The realm is busy — try again in a moment (about 1s).");
            Assert.Equal(0, game.State.Options.ShedNext);

            // A7 a 429 once is retried; the answer then shows the server's own message (wrong password)
            GameServerHost.Operate("busy 1", game.State.Options);
            game.Do("click Sign In");
            game.WaitFor("Wrong username or password.");
            Assert.Equal(0, game.State.Options.ShedNext);

            // A7 no answer at all
            game.Do("type Server (Development) http://127.0.0.1:9", "click Sign In");
            game.WaitFor("Can't reach the server. Check your connection and try again.");
        }

        [Fact]
        public void UpdateRequiredStopsAtTheUpdateScreen()
        {
            // A5 the server refuses this client's version (426)
            using var game = new Game("--min-client-version", "999.0");
            game.WaitFor("[Create Account]");
            game.Do("click Create Account", "type Email old@example.com", "type Username old", "type Password secret1", "click Register");
            game.WaitFor("Update Required");
            Assert.Contains("Installed version: " + Application.version, game.Screen());
            Assert.Null(game.Account("old"));
            game.Do("wait 3");
            Assert.Contains("Update Required", game.Screen());
        }

        [Fact]
        public void EnterWithAFixRevealAtTheDeadlineAndStayInSync()
        {
            using var game = new Game();
            game.WaitFor("[Create Account]");
            // B2 first spawn at the device's fix
            game.Do("location 40.7527 -73.9772", "click Create Account", "type Email cal@example.com", "type Username cal",
                "type Password secret1", "click Register");
            // B1 enter the live world
            game.WaitFor("in world as cal — LIVE on the Rallavik platform");
            Account cal = game.Account("cal");
            Assert.Equal((40.7527, -73.9772), (System.Math.Round(cal.AnchorLat, 4), System.Math.Round(cal.AnchorLon, 4)));

            // B3 object syncs that never go quiet keep the loading screen up until the 20 s deadline
            Thing node;
            lock (game.State.Gate) node = game.State.Things.Values.First(t => t.Kind.ToString() == "ResourceNode");
            // The syncs come from a timer, as a server's would: a stalled test thread can't make them go quiet.
            var since = System.Diagnostics.Stopwatch.StartNew();
            using (new System.Threading.Timer(_ => { lock (game.State.Gate) game.State.SyncThing(node); }, null, 0, 200))
                while (game.Screen().Contains("Claim the world.") && since.Elapsed.TotalSeconds < 30)
                    game.Player.Wait(0.4);
            Assert.InRange(since.Elapsed.TotalSeconds, 15, 26);

            // B6 keep-alive: a ping every 5 s reaches the gateway
            Assert.True(game.Sessions().Single().Pings >= 3);

            // B8 a wallet change on the server reaches the HUD
            game.State.AddCurrency(cal, "crowns", 1000);
            game.State.RaiseInventoryChanged(cal);
            game.WaitFor("1,250", 5);

            // B7 a content deploy (new version) is picked up by the 20 s poll
            try
            {
                GameServerHost.Operate("deploy", game.State.Options);
                game.WaitFor("content updated to v2", 25);
            }
            finally { Catalog.Version = 1; }
        }

        [Fact]
        public void ReconnectsAfterTheGatewayClosesAndAfterAPauseAndClosesOnQuit()
        {
            using var game = new Game();
            game.Register("dee");
            // B4 the gateway closes the socket: a new ticket and socket follow
            GatewaySession first = game.Sessions().Single();
            first.Close();
            Assert.Contains("Claim the world.", game.WaitFor("connection lost (The gateway closed the connection.) — reconnecting…", 5));
            game.Until(() => game.Sessions().Any(s => s != first));
            GatewaySession second = game.Sessions().Single();
            game.WaitGone("Claim the world.");

            // B5 pause suspends the world; resume returns to it on a new connection
            game.Do("pause", "wait 1", "resume");
            Assert.Contains("Claim the world.", game.WaitFor("Reconnecting…", 5));
            game.Until(() => game.Sessions().Any(s => s != second));
            game.WaitGone("Claim the world.");

            // B5 quit closes the socket
            game.Do("quit");
            Assert.True(AccountSteps.Eventually(() => game.Sessions().Length == 0 && !game.Account("dee").Online));
        }
    }
}
