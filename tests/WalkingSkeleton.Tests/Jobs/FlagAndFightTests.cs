using System.Linq;
using GameServer;
using Rallavik.Contracts.Protobuf.World.V1;
using Xunit;
using static WalkingSkeleton.Tests.Jobs.FlagAndFightSteps;

namespace WalkingSkeleton.Tests.Jobs
{
    [Collection("Unity statics")]
    public class FlagAndFightTests
    {
        [Fact]
        public void OwnFlagIsBuiltKeptRenamedTravelledToAndDeleted()
        {
            using var game = new Game("--staff", "ann");
            game.Register("ann");
            string fort = Tap(22, 0);

            // E1 build a flag: the tapped open ground offers it; the server plants it and the claim is reported.
            Assert.Contains("Requires 100 Wood · 60s build", game.Do(fort, "wait 1", "show"));
            game.Do("click Build Flag");
            game.WaitFor("flag planted — claimed 40 m");
            Thing flag;
            lock (game.State.Gate) flag = game.State.Things.Values.Single(t => t.Kind == ObjectKind.Flag);
            Assert.Equal("ann", flag.OwnerName);
            Assert.Contains("Your Flag", game.Menu(fort));

            // E4 upgrade: the title turns hardened and the upgrade is no longer offered.
            string menu = game.Menu(fort, "click Upgrade to Hardened");
            Assert.Contains("Your Hardened Flag", menu);
            Assert.DoesNotContain("Upgrade to Hardened", menu);

            // E5 access & toll: Public with a typed toll shows in the menu subtitle.
            game.Do("click Set Access…", "wait 0.5", "click Public", "wait 0.5", "type Travel toll (crowns) 250");
            Assert.Contains("Public - 250 Crowns", game.Menu(fort, "click Set Public"));

            // E6 rename (DoRename): the dialog closes and the menu title is the new name.
            game.Do("click Rename Flag", "wait 0.5", "type Rename Flag Fort");
            menu = game.Menu(fort, "click Save");
            Assert.DoesNotContain("Leave empty to clear", menu);
            Assert.Contains("Fort\nPublic - 250 Crowns", menu);

            // E4 repair: another player hurts the flag (and an outpost far away); Repair refills it.
            var bob = game.AddPlayer("bob", 0, 60);
            Thing outpost = game.AddFlag("ann", 2000, 0);
            game.Attack(bob, flag);
            game.Attack(bob, outpost);
            lock (game.State.Gate) game.State.AddStack(game.State.FindByUsername("ann"), "wood", 10);
            Assert.Contains("[Repair]", game.Menu(fort, "click Cancel"));
            game.Do("click Repair");
            game.Until(() => flag.Health == flag.MaxHealth);

            // E2 teleport from the own flag's menu: the roam centre moves to the flag.
            game.Menu(fort, "click Cancel");
            game.Do("click Teleport");
            game.WaitFor("teleported");
            Assert.True(Meters(game.Self().RoamLat, game.Self().RoamLon, flag) < 10);

            // E7 delete (staff permission delete_flag): confirmed, the flag is gone and the land is open again.
            game.Do(fort, "wait 1", "click Delete Flag", "wait 0.5", "click Delete");
            game.WaitFor("flag deleted");
            Assert.False(game.State.Things.ContainsKey(flag.Id));
            Assert.Contains("Open Ground", game.Menu(fort));

            // E2 from a flag_attacked mail: Messages ▸ the alert ▸ Teleport to Flag takes the player to the outpost.
            game.Do("click Cancel", "wait 0.5", "click Menu", "wait 0.5", "click Messages", "wait 1");
            game.Do("click near 40.7760", "wait 0.5", "click Teleport to Flag");
            game.Until(() => Meters(game.Self().RoamLat, game.Self().RoamLon, outpost) < 10);
        }

        [Fact]
        public void OthersFlagsCreaturesAndPlayers()
        {
            using var game = new Game();
            var bob = game.AddPlayer("bob", -15, 30);
            Thing toll = game.AddFlag("bob", 0, -40, "public", 100), keep = game.AddFlag("bob", -60, 0, health: 50);
            game.Register("ann");
            string atBob = Tap(-15, 30), atToll = Tap(0, -40), atKeep = Tap(-60, 0);

            // E10 tap another player: Attack Target only says PvP is not open; View Profile opens the profile.
            game.Do(atBob, "wait 1", "click bob", "wait 0.5", "click Attack Target");
            game.WaitFor("PvP isn't open yet — coming soon.");
            game.Do(atBob, "wait 1", "click bob", "wait 0.5", "click View Profile");
            Assert.Contains("bob\n[More]\n[Add Friend]", game.WaitFor("Last Active"));
            game.Do("click < Back", "wait 0.5");

            // E3 a normal flag: Request Access mails its owner.
            game.Do(atKeep, "wait 1", "click Request Access");
            game.WaitFor("Passage requested — bob has been asked.");
            lock (game.State.Gate) Assert.Contains(game.State.Mail, m => m.ToAccountId == bob.AccountId && m.Kind == "passage_request" && m.SenderUsername == "ann");

            // E3 a public flag with a toll: confirmed, the toll is paid and the player travels there.
            game.Do(atToll, "wait 1", "click Travel - 100 Crowns", "wait 0.5");
            game.WaitFor("Travel here?");
            game.Do("click Pay & Travel");
            game.Until(() => Meters(game.Self().RoamLat, game.Self().RoamLon, toll) < 10);
            game.WaitFor("150\n");

            // E8 attack, then burn, a weakened enemy flag: its owner is mailed each time.
            game.Do(atKeep, "wait 1", "click Attack");
            game.Until(() => keep.Health == 40);
            lock (game.State.Gate) Assert.Contains(game.State.Mail, m => m.ToAccountId == bob.AccountId && m.Kind == "flag_attacked");
            game.Do(atKeep, "wait 1", "click Burn");
            game.Until(() => keep.BurnEnd > 0);
            lock (game.State.Gate) Assert.Contains(game.State.Mail, m => m.ToAccountId == bob.AccountId && m.Kind == "flag_burning");
            Assert.DoesNotContain("[Burn]", game.Menu(atKeep));

            // E9 fight a wolf: its swings are reported, the wolf falls and pays its reward.
            Being wolf;
            lock (game.State.Gate) wolf = game.State.Beings.Values.Single(b => b.Code == "wolf" && ServerState.Meters(b.Lat, b.Lon, At(45, 20).Lat, At(45, 20).Lon) < 1);
            game.Do("click Cancel", "wait 1", Tap(45, 20), "wait 1", "click Wolf L2", "wait 0.5", "click Attack");
            game.WaitFor(Game.OwnSwingAtWolf);
            game.Until(() => wolf.Dead, seconds: 40);
            game.WaitFor("combat XP");
            game.WaitFor("\n161\n");
            Assert.DoesNotContain("Wolf", game.Menu(TapAt((wolf.Lat, wolf.Lon))));
        }
    }
}
