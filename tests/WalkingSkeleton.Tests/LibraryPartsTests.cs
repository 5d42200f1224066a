/*
 * Unit tests for client library pieces that need no server: travel distance and fare, chat and
 * mail stores, inventory composition, session lifecycle guards, map projection, tile cache policy
 * and the disk tile cache. Each test builds its object directly and checks return values and
 * change events; the disk cache test moves time through a clock delegate it owns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WalkingSkeleton.Chat;
using WalkingSkeleton.Inventory;
using WalkingSkeleton.Lifecycle;
using WalkingSkeleton.Mail;
using WalkingSkeleton.Map;
using WalkingSkeleton.Travel;
using Xunit;

namespace WalkingSkeleton.Tests
{
    public class TravelMathTests
    {
        [Fact]
        public void DistanceAndFare()
        {
            // One degree of longitude on the equator comes to about 111,195 m, the arc of a sphere
            // of roughly 6,371 km radius; antipodal points must still give a number, not NaN.
            Assert.InRange(TravelMath.DistanceMeters(0, 0, 0, 1), 111194, 111196);
            Assert.False(double.IsNaN(TravelMath.DistanceMeters(0, 0, 0, 180)));
            // A distance of 500 costs 0, 755 costs 35, and a very long trip costs 110, which
            // equals the fourth argument.
            Assert.Equal(0, TravelMath.Cost(500, 500, 10, 110, 1500));
            Assert.Equal(35, TravelMath.Cost(755, 500, 10, 110, 1500));
            Assert.Equal(110, TravelMath.Cost(99999, 500, 10, 110, 1500));
        }
    }

    public class ChatStateTests
    {
        static ChatEntry E(long seq, string ch = "general") => new ChatEntry(seq, ch, "a", "ann", "hi " + seq, seq);

        [Fact]
        public void DedupesOrdersAndCaps()
        {
            var s = new ChatState();
            var changed = new List<string>();
            s.Changed += changed.Add;
            // The first upsert of sequence 5 is new; repeating it is rejected, an older 3 is still
            // accepted and sorted before 5, and sequence 0 or an empty channel name is refused, so
            // Changed fires only twice.
            Assert.True(s.Upsert(E(5)));
            Assert.False(s.Upsert(E(5)));
            Assert.True(s.Upsert(E(3)));
            Assert.False(s.Upsert(E(0)));
            Assert.False(s.Upsert(E(7, "")));
            Assert.Equal(new long[] { 3, 5 }, s.Messages("general").Select(m => m.Seq));
            Assert.Equal(2, changed.Count);
            // Adding sequences 10 to 109 gives 102 entries; the oldest, 3 and 5, are dropped, so
            // the first left is 10 and the count equal to MaxPerChannel makes that cap 100.
            s.UpsertRange(Enumerable.Range(10, 100).Select(i => E(i)));
            Assert.Equal(ChatState.MaxPerChannel, s.Messages("general").Count);
            Assert.Equal(10, s.Messages("general")[0].Seq);
            Assert.Equal(109, s.Latest("general").Value.Seq);
            s.ActiveChannel = "  ";
            Assert.Equal("general", s.ActiveChannel);
        }
    }

    public class MailStateTests
    {
        static MailEntry M(long id, bool read = false) => new MailEntry(id, "m" + id, "direct", "bob", "body", "", read, id);

        [Fact]
        public void UpsertResetMarkReadRemove()
        {
            var s = new MailState();
            int changed = 0;
            s.Changed += () => changed++;
            Assert.True(s.Upsert(M(2)));
            Assert.False(s.Upsert(M(2)));
            Assert.True(s.Upsert(M(1)));
            Assert.Equal(new long[] { 1, 2 }, s.Messages.Select(m => m.Id));
            // Unknown id 99 is ignored while 2 is marked read; index 1 holds id 2 because messages
            // are kept in ascending id order.
            s.MarkRead(new long[] { 2, 99 });
            Assert.True(s.Messages[1].Read);
            Assert.False(s.Messages[0].Read);
            Assert.True(s.Remove(1));
            Assert.False(s.Remove(1));
            // Reset replaces the whole list and sorts it, so 9 and 4 come back as 4, 9.
            s.Reset(new List<MailEntry> { M(9), M(4, true) });
            Assert.Equal(new long[] { 4, 9 }, s.Messages.Select(m => m.Id));
            // Five events: two new upserts, MarkRead, the successful Remove and Reset; the
            // duplicate upsert and the failed Remove raised none.
            Assert.Equal(5, changed);
            Assert.False(s.Upsert(M(9)));
        }
    }

    public class InventoryComposerTests
    {
        [Fact]
        public void WeightStates()
        {
            WeightState State(long carried, long capacity) =>
                InventoryComposer.Compose(new InventoryInput { CarriedGrams = carried, CapacityGrams = capacity }, null).Weight.State;
            // With a 10,000 g capacity, 8,499 g is Normal and 8,500 g, 85 percent, is Near;
            // reaching or exceeding capacity is Full, and a zero capacity yields Unknown.
            Assert.Equal(WeightState.Normal, State(8499, 10000));
            Assert.Equal(WeightState.Near, State(8500, 10000));
            Assert.Equal(WeightState.Full, State(10000, 10000));
            Assert.Equal(WeightState.Full, State(12000, 10000));
            Assert.Equal(WeightState.Unknown, State(100, 0));
        }

        [Fact]
        public void SectionsSortSearchAndActions()
        {
            var input = new InventoryInput
            {
                Wallets = { new WalletInput { Currency = "gems", Balance = 3, Droppable = false } },
                Items =
                {
                    new GearInput { ItemInstanceId = "i2", DefinitionId = "sword", Droppable = true, Facts = new ItemFacts { DisplayName = "Sword", Category = "weapon", Rarity = "common" } },
                    new GearInput { ItemInstanceId = "i1", DefinitionId = "axe", Droppable = true, EquippedSlot = "main_hand", Facts = new ItemFacts { DisplayName = "Axe", Category = "weapon", Rarity = "common" } },
                },
                Stacks =
                {
                    new StackInput { DefinitionId = "wood", Quantity = 5, Droppable = true, Facts = new ItemFacts { DisplayName = "Wood", Category = "material", Description = "Logs" } },
                    new StackInput { DefinitionId = "coin", Quantity = 5, Facts = new ItemFacts { DisplayName = "Coin", Category = "currency" } },
                    new StackInput { DefinitionId = "potion", Quantity = 2, Facts = new ItemFacts { DisplayName = "Potion", Category = "consumable", ConsumableEffect = "heal" } },
                }
            };
            // Sections follow a fixed category order rather than input order, and the gems wallet,
            // marked not droppable, carries the premium currency note.
            var view = InventoryComposer.Compose(input, null);
            Assert.Equal("Premium currency cannot be dropped.", view.Currencies[0].Note);
            Assert.Equal(new[] { InventoryCategory.Weapons, InventoryCategory.Consumables, InventoryCategory.Materials, InventoryCategory.Currencies },
                view.Sections.Select(s => s.Category));
            Assert.Equal(new[] { "i1", "i2" }, view.Sections[0].Entries.Select(e => e.Id));
            Assert.Equal(EntryKind.Gear, view.Sections[0].Entries[0].Kind);
            // The coin stack, left non-droppable, offers no actions; the potion, which has a
            // consumable effect, offers Use.
            Assert.Equal(EntryActions.None, view.Sections[3].Entries[0].Actions);
            Assert.True(view.Sections[1].Entries[0].Actions.HasFlag(EntryActions.Use));
            // The search text is trimmed and matched against the wood stack's description Logs
            // regardless of case; of 5 entries, two gear and three stacks, only that one stays
            // visible, and the wallet is not counted.
            var searched = InventoryComposer.Compose(input, new InventoryFilter { SearchText = " logs " });
            Assert.Equal(5, searched.TotalEntries);
            Assert.Equal(1, searched.VisibleEntries);
            Assert.Equal(EntryKind.Stack, searched.Sections[0].Entries[0].Kind);
        }

        [Fact]
        public void Quantities()
        {
            // Group separators are rejected even when the value fits, as are zero and anything
            // above the maximum; exactly the maximum is accepted, and halving 7 rounds down to 3.
            Assert.False(InventoryComposer.TryParseQuantity("1,000", 5000, out _));
            Assert.False(InventoryComposer.TryParseQuantity("0", 5, out _));
            Assert.False(InventoryComposer.TryParseQuantity("6", 5, out _));
            Assert.True(InventoryComposer.TryParseQuantity("5", 5, out long q));
            Assert.Equal(5, q);
            Assert.Equal(3, InventoryComposer.Half(7));
        }
    }

    public class LifecycleTests
    {
        [Fact]
        public void GenerationsSuspendResumeShutdown()
        {
            // Each BeginConnect starts a new generation and cancels the previous one's token, so
            // the first generation can no longer be online once the second begins.
            var life = new WorldSessionLifecycle();
            var first = life.BeginConnect();
            Assert.True(life.TryMarkOnline(first.Generation));
            var second = life.BeginConnect();
            Assert.True(first.Token.IsCancellationRequested);
            Assert.False(life.IsOnline(first.Generation));
            Assert.True(life.TryMarkOnline(second.Generation));
            // Suspend makes the running generation stale and refuses connects until Resume, which
            // succeeds only once; after Shutdown connects stay invalid and Resume fails.
            Assert.True(life.Suspend());
            Assert.False(life.IsCurrent(second.Generation));
            Assert.False(life.BeginConnect().IsValid);
            Assert.True(life.Resume());
            Assert.False(life.Resume());
            Assert.True(life.BeginConnect().IsValid);
            life.Shutdown();
            Assert.False(life.BeginConnect().IsValid);
            Assert.False(life.Resume());
        }

        [Fact]
        public void SingleFlightAndReceipts()
        {
            var flight = new AsyncSingleFlight();
            // Only one lease exists at a time; a second TryEnter returns null until the lease is
            // disposed, and a repeated Dispose still leaves the flight free to enter.
            var lease = flight.TryEnter();
            Assert.NotNull(lease);
            Assert.Null(flight.TryEnter());
            lease.Dispose();
            lease.Dispose();
            Assert.NotNull(flight.TryEnter());

            // Remembers at most two receipt ids: a repeat is refused, while an empty id is
            // accepted every time.
            var receipts = new RewardReceiptTracker(2);
            Assert.True(receipts.TryAccept("r1"));
            Assert.False(receipts.TryAccept("r1"));
            Assert.True(receipts.TryAccept(""));
            Assert.True(receipts.TryAccept(""));
            // After r2 and r3 fill the two slots, r1 has been forgotten, so it is accepted again.
            receipts.TryAccept("r2");
            receipts.TryAccept("r3");
            Assert.True(receipts.TryAccept("r1"));
        }
    }

    public class MapLibraryTests
    {
        [Fact]
        public void WebMercatorRoundTrip()
        {
            var p = new WebMercatorProjection();
            // At zoom 0 the point 0, 0 projects to 0.5, 0.5, the centre of the single tile; at
            // zoom 19 a round trip keeps six decimals and each axis has 2^19 tiles.
            var centre = p.Project(new GeoCoordinate(0, 0), 0);
            Assert.Equal(0.5, centre.X, 9);
            Assert.Equal(0.5, centre.Y, 9);
            var back = p.Unproject(p.Project(new GeoCoordinate(40.758, -73.9855), 19), 19);
            Assert.Equal(40.758, back.Latitude, 6);
            Assert.Equal(-73.9855, back.Longitude, 6);
            Assert.Equal(1 << 19, p.TileCount(19));
            Assert.Throws<ArgumentOutOfRangeException>(() => p.MetersToProjectedUnits(double.NaN, 0, 1));
        }

        [Fact]
        public void CachePolicyFromHeaders()
        {
            var now = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // max-age takes priority over Expires: 60 seconds wins over the five hours the Expires
            // header would give.
            var maxAge = TileHttpCachePolicy.FromHeaders("public, max-age=60", "Thu, 01 Jan 2026 05:00:00 GMT", now);
            Assert.True(maxAge.CanStore);
            Assert.Equal(now.AddSeconds(60), maxAge.ExpiresUtc);
            Assert.False(TileHttpCachePolicy.FromHeaders("no-store", null, now).CanStore);
            Assert.Equal(now.AddHours(5), TileHttpCachePolicy.FromHeaders(null, "Thu, 01 Jan 2026 05:00:00 GMT", now).ExpiresUtc);
            Assert.Equal(now + TileHttpCachePolicy.FallbackFreshness, TileHttpCachePolicy.FromHeaders(null, null, now).ExpiresUtc);
            // A max-age of 99,999,999 seconds, over three years, is clamped to seven days.
            Assert.Equal(now.AddDays(7), TileHttpCachePolicy.FromHeaders("max-age=99999999", null, now).ExpiresUtc);
        }

        [Fact]
        public void DiskCacheStoreReadExpiryTrimAndCorruption()
        {
            string root = Path.Combine(Path.GetTempPath(), "tiles-" + Guid.NewGuid().ToString("N"));
            var now = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            try
            {
                // A 2,400-byte budget fits two 1,000-byte tiles but not three; the clock delegate
                // reads now, so reassigning it moves the cache's time.
                var cache = new TileDiskCache(root, "style-a", 2400, () => now);
                var a = new MapTileId(19, 1, 1);
                var b = new MapTileId(19, 2, 2);
                var c = new MapTileId(19, 3, 3);
                cache.Store(a, new byte[1000], now.AddMinutes(1), "\"e1\"", "lm");
                Assert.True(cache.TryRead(a, out var entry));
                Assert.True(entry.IsFresh);
                Assert.Equal("\"e1\"", entry.EntityTag);
                Assert.Equal(1000, entry.Data.Length);

                // Two minutes past a one-minute expiry the entry is still returned but stale;
                // Refresh then renews expiry and entity tag without rewriting the data.
                now = now.AddMinutes(2);
                Assert.True(cache.TryRead(a, out entry));
                Assert.False(entry.IsFresh);
                cache.Refresh(a, now.AddHours(1), "\"e2\"", "lm2");
                Assert.True(cache.TryRead(a, out entry));
                Assert.True(entry.IsFresh);
                Assert.Equal("\"e2\"", entry.EntityTag);

                now = now.AddMinutes(1);
                cache.Store(b, new byte[1000], now.AddHours(1), null, null);
                now = now.AddMinutes(1);
                // Reading a after b is stored leaves b as the tile touched longest ago, and
                // storing c then evicts b instead of a to stay within 2,400 bytes.
                Assert.True(cache.TryRead(a, out _));
                now = now.AddMinutes(1);
                cache.Store(c, new byte[1000], now.AddHours(1), null, null);
                Assert.False(cache.TryRead(b, out _));
                Assert.True(cache.TryRead(a, out _));
                Assert.True(cache.CurrentBytes <= 2400);

                // Overwriting every metadata file with broken JSON turns reads of c into misses,
                // the second one too.
                foreach (string meta in Directory.GetFiles(root, "*.json", SearchOption.AllDirectories)) File.WriteAllText(meta, "{not json");
                Assert.False(cache.TryRead(c, out _));
                Assert.False(cache.TryRead(c, out _));

                // Eight days on, even a freshly stored tile with a one-hour expiry is no longer
                // returned, unlike the stale tile read minutes after expiry.
                cache.Store(b, new byte[5], now.AddHours(1), null, null);
                now = now.AddDays(8);
                Assert.False(cache.TryRead(b, out _));
            }
            finally { if (Directory.Exists(root)) Directory.Delete(root, true); }
        }
    }
}
