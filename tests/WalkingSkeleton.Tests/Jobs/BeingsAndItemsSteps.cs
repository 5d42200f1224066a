using System;
using System.Globalization;
using System.Linq;
using GameServer;
using Xunit;

namespace WalkingSkeleton.Tests.Jobs
{
    /// <summary>Steps of the being, item and shop jobs: taps at what the server holds, and reads of its state.</summary>
    public static class BeingsAndItemsSteps
    {
        public static T Read<T>(this Game game, Func<ServerState, T> read)
        {
            lock (game.State.Gate) return read(game.State);
        }


        public static Avatar Self(this Game game, string username) => game.Read(s => s.Avatars[game.Account(username).Id]);

        /// <summary>Taps the map where the server holds the thing, waits out the tap window, and returns the screen.</summary>
        public static string TapAt(this Game game, double lat, double lon)
        {
            game.Do(string.Format(CultureInfo.InvariantCulture, "tap {0:R} {1:R}", lat, lon), "wait 1");
            return game.Screen();
        }

        /// <summary>Taps a being and opens its menu from the "What's here?" list (or its own menu when it is alone there).</summary>
        public static string OpenBeing(this Game game, Being being, string entry, string title = null)
        {
            var (lat, lon) = game.Read(_ => (being.Lat, being.Lon));
            if (game.TapAt(lat, lon).Contains("What's here?")) game.Do("click " + entry);
            return game.WaitFor(title ?? entry);
        }

        /// <summary>Menu ▸ Items ▸ the row (tapped open unless it is) ▸ the row's action button.</summary>
        public static void ItemAction(this Game game, string row, string action)
        {
            if (!game.Screen().Contains("Inventory Weight")) game.Do("click Menu", "click Items");
            game.WaitFor(row);
            if (game.Do($"click {row} {action}") != "") Assert.Equal("", game.Do("click " + row, $"click {row} {action}"));
        }

        /// <summary>Items ▸ row ▸ Deploy, then taps a spot a few metres from the player; returns the new being.</summary>
        public static Being Deploy(this Game game, string username, string item)
        {
            game.ItemAction(item + " +0", "Deploy");
            game.WaitFor("tap a spot to deploy " + item);
            var self = game.Self(username);
            var (lat, lon) = game.Read(_ => ServerState.Offset(self.Lat, self.Lon, -4, 4));
            string owner = game.Account(username).Id;
            var before = game.Read(s => s.Beings.Keys.ToHashSet());
            game.TapAt(lat, lon);
            game.Until(s => s.Beings.Values.Any(b => b.Owner == owner && !before.Contains(b.Id)), item + " deployed");
            game.Do("wait 1");
            return game.Read(s => s.Beings.Values.First(b => b.Owner == owner && !before.Contains(b.Id)));
        }

        /// <summary>Runs frames until the server state satisfies the condition.</summary>
        public static void Until(this Game game, Func<ServerState, bool> condition, string what, double seconds = 15) =>
            game.Until(() => game.Read(condition), what + " on the server", seconds);
    }
}
