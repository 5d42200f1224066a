using System.Linq;
using GameServer;
using Xunit;

namespace WalkingSkeleton.Tests.Jobs
{
    [Collection("Unity statics")]
    public class BeingsAndItemsTests
    {
        [Fact]
        public void DeployCommandCollectStockAndRecallOwnBeings()
        {
            using var game = new Game();
            game.Register("dee");
            var me = game.Account("dee");

            // E19 deploy: Items ▸ Guard Contract ▸ Deploy ▸ tap a spot → a guard of mine on the map
            var guard = game.Deploy("dee", "Guard Contract");
            Assert.Equal("guard", guard.Behavior);

            // E11 command the guard (its "Your Guard" marker shows E19's result): the three stances, then equip and unequip a weapon
            foreach (var (button, stance) in new[] { ("Follow Me", "defensive"), ("Assist Me", "assist"), ("Guard Here", "guard") })
            {
                game.OpenBeing(guard, "Your Guard");
                game.Do("click " + button);
                game.Until(_ => guard.Stance == stance, button);
            }
            game.OpenBeing(guard, "Your Guard");
            game.Do("click Equip Weapon");
            game.Until(_ => guard.Weapon != "", "Equip Weapon");
            game.OpenBeing(guard, "Your Guard");
            game.Do("click Unequip");
            game.Until(_ => guard.Weapon == "", "Unequip");

            // E12 recall: the guard leaves the world and its contract is back in the inventory
            game.OpenBeing(guard, "Your Guard");
            game.Do("click Recall");
            game.Until(s => !s.Beings.ContainsKey(guard.Id) && me.Items.First(i => i.Id == guard.ItemInstanceId).State == "owned", "Recall");

            // E13 collect: the worker gathers from the trees nearby; "Collect (N)" brings it home
            var worker = game.Deploy("dee", "Worker Contract");
            game.Until(_ => worker.Carrying > 0, "worker yield", 20);
            long wood = game.Read(s => s.StackCount(me, "wood"));
            game.OpenBeing(worker, "Your Worker");
            game.Do("click Collect (");
            game.WaitFor("from your worker");
            Assert.True(game.Read(s => s.StackCount(me, "wood")) > wood);

            // E18 stock an own shop: "Stock Weapon (100 cr)" lists my best weapon at this shopkeeper
            var shop = game.Deploy("dee", "Shopkeeper Contract");
            game.OpenBeing(shop, "Your Shopkeeper");
            game.Do("click Stock Weapon (100 cr)");
            game.Until(s => s.Listings.Any(l => l.ShopRef == shop.Id && l.Price == 100 && l.SellerAccountId == me.Id), "Stock Weapon");
        }

        [Fact]
        public void GatherUseDropAndPickUp()
        {
            using var game = new Game();
            game.Register("gil");
            var me = game.Account("gil");
            var self = game.Self("gil");

            // E14 gather: Oak Tree ▸ Gather → wood added, the tree shows one gather less
            var tree = game.Read(s => s.Things.Values.Where(t => t.Code == "oak_tree")
                .OrderBy(t => ServerState.Meters(t.Lat, t.Lon, self.Lat, self.Lon)).First());
            game.TapAt(tree.Lat, tree.Lon);
            game.Do("click Oak Tree (6/6)", "click Gather");
            game.Until(s => s.StackCount(me, "wood") == 155, "gathered wood");
            Assert.Contains("[Oak Tree (5/6)]", game.TapAt(tree.Lat, tree.Lon));
            game.Do("click Cancel");

            // F5 use a consumable: a hurt player drinks a potion
            game.Read(s => s.Avatars[me.Id].Hp = 50);
            game.ItemAction("Healing Potion", "Use");
            game.WaitFor("restored 30 HP");
            Assert.Equal(2, game.Read(s => s.StackCount(me, "healing_potion")));

            // F6 drop: gear, part of a stack through the quantity dialog, and currency (the pinned header's Drop)
            game.ItemAction("Hunting Bow +0", "Drop");
            game.WaitFor("dropped Hunting Bow");
            game.ItemAction("Arrows", "Drop");
            game.WaitFor("Drop Arrows");
            game.Do("click Half", "click Confirm");
            game.WaitFor("Drop 10 Arrows?");
            game.Do("click Drop");
            game.WaitFor("dropped 10 Arrows");
            game.Do("click 250 Crowns Drop", "click Half", "click Confirm");
            game.WaitFor("dropped 125 Crowns");
            Assert.Equal(125, game.Read(s => s.Balance(me, "crowns")));
            game.Do("click Map");
            var pile = game.Read(s => s.Things.Values.First(t => t.PileKind != ""));
            string here = game.TapAt(pile.Lat, pile.Lon);
            Assert.Contains("[125 Crowns]", here);
            Assert.Contains("[10 Arrows]", here);
            Assert.Contains("[Hunting Bow]", here);

            // E15 pick up: the crowns come back and their pile is gone
            game.Do("click 125 Crowns", "click Pick up 125 Crowns");
            game.WaitFor("picked up");
            Assert.Equal(250, game.Read(s => s.Balance(me, "crowns")));
            Assert.DoesNotContain("[125 Crowns]", game.TapAt(pile.Lat, pile.Lon));
        }

        [Fact]
        public void TradeAtNpcAndPlayerShops()
        {
            using var game = new Game();
            game.Register("hal");
            var me = game.Account("hal");
            var self = game.Self("hal");
            // Another player's shopkeeper near by, with sam's bow listed at 40 crowns.
            var sam = game.State.CreateAccount("sam@example.com", "sam", "secret1", "");
            game.State.Provision(sam);
            var samShop = game.Read(s =>
            {
                var bow = sam.Items.First(i => i.DefinitionId == "hunting_bow");
                bow.State = "listed";
                var (lat, lon) = ServerState.Offset(self.Lat, self.Lon, -15, -15);
                var b = new Being { Id = "being_samshop", Code = "shopkeeper", Owner = sam.Id, Behavior = "shopkeeper", ShopCode = "player_shop", Lat = lat, Lon = lon, HomeLat = lat, HomeLon = lon, Hp = 50, MaxHp = 50 };
                s.Beings[b.Id] = b;
                s.Listings.Add(new ShopListing { ListingId = "listing_bow", ShopRef = b.Id, SellerAccountId = sam.Id, ItemInstanceId = bow.Id, DefinitionId = "hunting_bow", Price = 40 });
                return b;
            });

            // E16 NPC shop: buy a potion, sell an arrow
            var npc = game.Read(s => s.Beings.Values.First(b => b.Owner == "" && b.Behavior == "shopkeeper"));
            game.OpenBeing(npc, "Shopkeeper");
            game.Do("click Buy Healing Potion (25 cr)");
            game.WaitFor("received 1 Healing Potion");
            Assert.Equal(225, game.Read(s => s.Balance(me, "crowns")));
            Assert.Equal(4, game.Read(s => s.StackCount(me, "healing_potion")));
            game.OpenBeing(npc, "Shopkeeper");
            game.Do("click Sell Arrows (1 cr)");
            game.Until(s => s.Balance(me, "crowns") == 226 && s.StackCount(me, "arrows") == 19, "Sell Arrows");

            // E17 player shop: Browse Wares lists sam's bow; buying it moves the bow and the crowns
            game.OpenBeing(samShop, "Shopkeeper", "Player Shop");
            game.Do("click Browse Wares");
            game.WaitFor("Buy Hunting Bow (40 cr)");
            game.Do("click Buy Hunting Bow (40 cr)");
            game.Until(s => me.Items.Count(i => i.DefinitionId == "hunting_bow") == 2 && s.Balance(sam, "crowns") == 290, "Buy from the player shop");
        }
    }
}
