using System;
using System.Linq;
using GameServer;
using Rallavik.Contracts.Protobuf.World.V1;

namespace WalkingSkeleton.Tests.Jobs
{
    /// <summary>Spots around the default spawn; a second player, flags and their actions arranged in the server's state.</summary>
    static class FlagAndFightSteps
    {
        public const double SpawnLat = 40.758, SpawnLon = -73.9855;

        public static (double Lat, double Lon) At(double north, double east) => ServerState.Offset(SpawnLat, SpawnLon, north, east);

        /// <summary>The typed line that taps the map <paramref name="north"/> / <paramref name="east"/> metres from the spawn.</summary>
        public static string Tap(double north, double east) => TapAt(At(north, east));

        public static string TapAt((double Lat, double Lon) p) => FormattableString.Invariant($"tap {p.Lat} {p.Lon}");

        /// <summary>Runs the lines, then taps the spot and returns the screen with the menu it opens.</summary>
        public static string Menu(this Game g, string tap, params string[] first)
        {
            g.Do(first.Concat(new[] { "wait 1", tap, "wait 1" }).ToArray());
            return g.Screen();
        }


        public static Avatar Self(this Game g) => g.State.Avatars.Values.First(a => a.Name == "ann");

        public static double Meters(double lat, double lon, Thing t) => ServerState.Meters(lat, lon, t.Lat, t.Lon);

        /// <summary>A provisioned player standing in the world at the spot (as if signed in elsewhere).</summary>
        public static Avatar AddPlayer(this Game g, string name, double north, double east)
        {
            var s = g.State;
            lock (s.Gate)
            {
                var account = s.CreateAccount(name + "@example.com", name, "secret1", "");
                s.Provision(account);
                var (lat, lon) = At(north, east);
                return s.Avatars[account.Id] = new Avatar { AccountId = account.Id, Name = name, Lat = lat, Lon = lon, RoamLat = lat, RoamLon = lon, Sessions = 1 };
            }
        }

        public static Thing AddFlag(this Game g, string ownerName, double north, double east, string policy = "normal", long fee = 0, int health = 100)
        {
            var s = g.State;
            lock (s.Gate)
            {
                var owner = s.FindByUsername(ownerName);
                var (lat, lon) = At(north, east);
                var flag = new Thing
                {
                    Id = ServerState.NewId("flag"), Kind = ObjectKind.Flag, Lat = lat, Lon = lon, Owner = owner.Id, OwnerName = owner.Username,
                    ClaimRadius = ServerState.ClaimRadius, Health = health, MaxHealth = ServerState.FlagHealth, Policy = policy, Fee = fee,
                };
                s.AddThing(flag);
                return flag;
            }
        }

        /// <summary>The other player strikes the flag from beside it, then steps back to where he stood.</summary>
        public static void Attack(this Game g, Avatar a, Thing flag)
        {
            lock (g.State.Gate)
            {
                var (lat, lon) = (a.Lat, a.Lon);
                (a.Lat, a.Lon) = (flag.Lat, flag.Lon);
                var r = g.State.Interact(a, new InteractCommand { InteractionId = ServerState.NewId(), AttackFlag = new AttackFlagAction { FlagId = flag.Id } });
                (a.Lat, a.Lon) = (lat, lon);
                if (!r.Accepted) throw new InvalidOperationException(r.Error.ToString());
            }
        }
    }
}
