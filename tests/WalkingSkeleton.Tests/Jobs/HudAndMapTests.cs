using System;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text.RegularExpressions;
using System.Threading;
using GameServer;
using Rallavik.Contracts.Protobuf.World.V1;
using UnityEngine;
using WalkingSkeleton.Map;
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

        [Fact]
        public void MapTapsWalkActAndWorldView()
        {
            using var game = new Game();
            game.Register("ann");
            Avatar ann = game.State.Avatars[game.Account("ann").Id];
            Being wolf, shopkeeper;
            Thing node;
            lock (game.State.Gate)
            {
                wolf = game.State.Beings.Values.First(b => b.Behavior == "wild");
                shopkeeper = game.State.Beings.Values.First(b => b.Behavior == "shopkeeper");
                node = game.State.Things.Values.First(t => t.Kind == ObjectKind.ResourceNode);
            }

            // D7 live world view: markers for self, a wolf, the shopkeeper and the nodes stand where the server has them.
            Assert.True(game.DrawnAt("PlayerMarker", ann.Lat, ann.Lon), "self marker");
            Assert.True(game.DrawnAt("PlayerMarker", wolf.Lat, wolf.Lon), "wolf marker");
            Assert.True(game.DrawnAt("PlayerMarker", shopkeeper.Lat, shopkeeper.Lon), "shopkeeper marker");
            lock (game.State.Gate)
                Assert.All(game.State.Things.Values, t => Assert.True(game.DrawnAt("PlayerMarker", t.Lat, t.Lon), "node marker"));
            Assert.Single(game.Objects("WalkRing"));

            // D5 "What's here?": a single tap on a node lists it and the open land under it.
            game.Do($"tap {node.Lat} {node.Lon}", "wait 0.8");
            string screen = game.WaitFor("What's here?");
            Assert.Contains("[Oak Tree (6/6)]", screen);
            Assert.Contains("[Unclaimed Land]", screen);

            // D6 walk into range, then act (D8: the gather's timer bar shows over the marker).
            game.Do("click Oak Tree", "click Gather");
            game.WaitFor("walking over to gather");
            game.Until(() => game.Objects("TimerBar").Any(), "a gather timer bar");
            Assert.True(ServerState.Meters(ann.Lat, ann.Lon, node.Lat, node.Lon) <= 30, "in reach of the node");
            game.WaitFor("woodcutting XP");

            // D4 walk by double tap: the move reaches the server and the own marker follows.
            var (lat, lon) = ServerState.Offset(ann.RoamLat, ann.RoamLon, -50, 40);
            game.Do($"tap {lat} {lon}", $"tap {lat} {lon}");
            game.Until(() => ServerState.Meters(ann.Lat, ann.Lon, lat, lon) < 1 && game.DrawnAt("PlayerMarker", lat, lon), "the walk");

            // D9 territory overlay: a flag planted on open ground tints the overlay under it in the own colour.
            game.Do($"tap {lat} {lon}", "wait 0.8");
            game.WaitFor("Open Ground");
            game.Do("click Build Flag");
            game.WaitFor("flag planted");
            var overlay = game.Objects("TerritoryOverlay").Single().transform;
            var texture = overlay.GetComponent<SpriteRenderer>().sprite.texture;
            Vector3 flag = game.World(lat, lon);
            Color32 Overlay(Vector3 at)
            {
                Vector3 corner = overlay.position - overlay.localScale / 2;
                int x = (int)((at.x - corner.x) / overlay.localScale.x * texture.width), y = (int)((at.y - corner.y) / overlay.localScale.y * texture.height);
                return x < 0 || y < 0 || x >= texture.width || y >= texture.height ? default : HudAndMapSteps.Pixel(texture, x, y);
            }
            game.Until(() => Overlay(flag).a > 0 && Overlay(flag).b > Overlay(flag).r, "a blue claim under the flag");

            // D9 after a teleport far away (F9) the map re-roots under the player: the claim is no longer painted there.
            game.Do("click Menu", "click Travel", "wait 1", "click Travel to Central Park");
            game.WaitFor("teleported");
            game.Until(() => Overlay(flag).a == 0, "the old claim gone from around the player");
            game.Do("click Travel to Times Square");
            game.Until(() => ServerState.Meters(ann.Lat, ann.Lon, 40.758, -73.9855) < 1, "the trip back");
            game.Do("key escape", "wait 2");

            // D6 + D8 + C1 combat pip: attacking the wolf walks over, swings land, numbers float, the wolf's bar shows.
            game.Do($"tap {wolf.Lat} {wolf.Lon}", "wait 0.8", "click Wolf", "click Attack");
            game.WaitFor("walking over to attack");
            game.WaitFor(Game.OwnSwingAtWolf);
            game.WaitFor("In combat");
            game.Until(() => game.Objects("CombatNumber").Any(), "a floating number");
            game.Until(() => game.Objects("HealthBar").Any(), "a health bar");

            // D1 pan: a drag line moves the camera; long drags stop at the 600 m leash around the roam centre.
            var camera = Camera.main.transform;
            string DragSouth(double meters)
            {
                GeoCoordinate c = game.Player.Map.WorldToGeoCoordinate(camera.position);
                var (fromLat, fromLon) = ServerState.Offset(c.Latitude, c.Longitude, meters / 2, 0);
                var (toLat, toLon) = ServerState.Offset(c.Latitude, c.Longitude, -meters / 2, 0);
                return game.Do(FormattableString.Invariant($"drag {fromLat} {fromLon} {toLat} {toLon}"));
            }
            Vector3 before = camera.position;
            Assert.Equal("", DragSouth(60));
            float sixty = (float)game.Player.Map.MetersToWorldUnits(60, ann.RoamLat);
            Assert.InRange(camera.position.y - before.y, sixty * 0.9f, sixty * 1.1f);
            for (int i = 0; i < 3; i++) Assert.Equal("", DragSouth(260));
            float leash = (float)game.Player.Map.MetersToWorldUnits(600, ann.RoamLat);
            Assert.InRange(Vector2.Distance(camera.position, game.World(ann.RoamLat, ann.RoamLon)), leash - 0.05f, leash + 0.05f);
        }

        [Fact]
        public void MapTilesAreCachedOnDiskAndRevalidated()
        {
            using var game = new Game();
            game.WaitFor("[Create Account]");
            string data = Application.persistentDataPath, cache = Path.Combine(data, "tilecache");

            // D2 map tiles: the sign-in screen's viewport settles; every tile is stored as a PNG with its metadata.
            game.Until(() => game.Player.Map.ViewportSettled, "a settled viewport");
            string[] metas = Directory.GetFiles(cache, "*.png.meta.json", SearchOption.AllDirectories);
            Assert.NotEmpty(metas);
            Assert.All(metas, m => Assert.Matches(@"tilecache/[0-9a-f]{24}/19/\d+_\d+\.png\.meta\.json$", m.Replace('\\', '/')));
            Assert.All(metas, m => Assert.True(File.Exists(m[..^".meta.json".Length])));

            // D2 revalidation: the game restarted after the entries expired asks again with their validators; the 304
            // renews their expiry and keeps their stored time (a 200 would store them anew).
            game.Player.Quit();
            string Expiry(string m) => Regex.Match(File.ReadAllText(m), "\"expiresUtcTicks\":(\\d+)").Groups[1].Value;
            string Stored() => string.Join(",", metas.Select(m => Regex.Match(File.ReadAllText(m), "\"storedUtcTicks\":\\d+").Value));
            string stored = Stored();
            foreach (string m in metas) File.WriteAllText(m, File.ReadAllText(m).Replace(Expiry(m), DateTime.UtcNow.AddHours(-1).Ticks.ToString()));
            var again = new UnityPlayer.PlayerHost(data, Path.Combine(Path.GetDirectoryName(data), "res"));
            try
            {
                game.Until(() => again.Map.ViewportSettled && metas.All(m => long.Parse(Expiry(m)) > DateTime.UtcNow.AddHours(20).Ticks), "renewed tiles", player: again);
            }
            finally { again.Quit(); }
            Assert.Equal(stored, Stored());
        }
    }
}
