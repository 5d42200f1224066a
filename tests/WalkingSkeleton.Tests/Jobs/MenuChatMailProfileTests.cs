using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace WalkingSkeleton.Tests.Jobs
{
    [Collection("Unity statics")]
    public class MenuChatMailProfileTests
    {
        // Typed lines that must all be taken (a click on a missing button prints why).
        static void Do(Game game, params string[] lines) => Assert.Equal("", game.Do(lines));

        // Runs frames until the server's state shows the effect.
        static void Until(Game game, System.Func<bool> reached)
        {
            for (int i = 0; i < 80 && !reached(); i++) game.Player.Wait(0.25);
            Assert.True(reached());
        }

        [Fact]
        public void MenuItemsGearEnhanceCraftAndSkills()
        {
            using var game = new Game();
            game.Register("ann");
            Account ann = game.Account("ann");
            ItemInstance sword = ann.Items.Single(i => i.DefinitionId == "iron_sword");

            // F1 the Menu button opens the grid (its label flips to Map), no Staff button without permissions; Esc closes it
            Do(game, "click Menu");
            string menu = game.WaitFor("[Skills]");
            Assert.Contains("[Map]", menu);
            Assert.DoesNotContain("[Staff]", menu);
            Do(game, "key escape");
            Assert.Contains("[Menu]", game.WaitGone("[Skills]"));

            // F2 inventory: weight bar, sections, search
            Do(game, "click Menu", "click Items");
            string items = game.WaitFor("WEAPONS");
            Assert.Contains("Inventory Weight: 18.70 / 50.00 kg", items);
            Assert.Contains("MATERIALS", items);
            Do(game, "type Search items… bow");
            Assert.Contains("Hunting Bow +0", game.WaitGone("CONSUMABLES"));
            Do(game, "type Search items… zzz");
            game.WaitFor("No items match.");
            Do(game, "type Search items…");
            game.WaitFor("CONSUMABLES");

            // F3 unequip and equip the sword from its row
            Do(game, "click Iron Sword +0", "click Unequip");
            game.WaitFor("unequipped Iron Sword");
            game.WaitFor("unarmed");
            Assert.Equal("", sword.EquippedSlot);
            game.WaitFor("[Equip]\n");
            Do(game, "click Equip");
            game.WaitFor("\nequipped Iron Sword");
            Assert.Equal("weapon", sword.EquippedSlot);

            // F4 enhance the equipped sword: wood is spent, the next cost shows
            game.WaitFor("[Enhance (10w, 100%)]\n");
            Do(game, "click Enhance (10w, 100%)");
            game.WaitFor("enhancement SUCCESS — now +1 (-10 wood)");
            game.WaitFor("[Enhance (20w, 90%)]");
            Assert.Equal(1, sword.EnhancementStep);
            Assert.Equal(140, game.State.StackCount(ann, "wood"));

            // F7 craft: a confirmed recipe, and one short of materials
            Do(game, "click Back", "click Crafting");
            game.WaitFor("Bundle of Arrows ×10");
            Do(game, "click Bundle of Arrows ×10 Craft", "click Craft");
            game.WaitFor("Crafted Arrows ×10.");
            Assert.Equal(30, game.State.StackCount(ann, "arrows"));
            Do(game, "wait 1");
            Do(game, "click Healing Potion Craft");
            game.WaitFor("You need 1 more Wolf Pelt.");
            Do(game, "click OK");

            // F8 skills, opened while the Items panel just left is still loading: its late listing stays out of it
            Do(game, "click Back");
            lock (game.State.Gate) Do(game, "click Items", "click Back", "click Skills");
            Assert.Contains("Woodcutting\nLevel 1 of 99 · 0 / 50 XP", game.WaitFor("Woodcutting"));
            game.Player.Wait(1);
            Assert.DoesNotContain("Inventory Weight", game.Screen());
        }

        [Fact]
        public void TravelRelocateAndMailToastsOff()
        {
            using var game = new Game();
            game.Register("cara");
            Account cara = game.Account("cara");
            string bob = game.OtherPlayer("bob");

            // F9 travel to a named location: distance and fare per row, then teleported there
            Do(game, "click Menu", "click Travel");
            Assert.Contains("Central Park\n3.2 km · 3 wayfeathers", game.WaitFor("[Travel to Central Park]"));
            Do(game, "click Travel to Central Park");
            game.WaitFor("Travelled to Central Park.");
            game.WaitFor("teleported");
            Until(game, () => ServerState.DistanceMeters(cara.Lat, cara.Lon, 40.7829, -73.9654) < 50);

            // F10 relocate: with no device fix the desktop falls back to the default spot, the old anchor here, and the
            // world is entered again there
            Do(game, "click Back", "click Settings", "click Relocate");
            game.WaitFor("Relocated to your location.", 40);
            Avatar avatar = game.State.Avatars[cara.Id];
            Until(game, () => ServerState.DistanceMeters(avatar.Lat, avatar.Lon, 40.758, -73.9855) < 1);
            // F10 the device fix becomes the anchor
            Do(game, "location 40.7484 -73.9857", "click Relocate");
            Until(game, () => ServerState.DistanceMeters(avatar.Lat, avatar.Lon, 40.7484, -73.9857) < 1);
            Assert.True(ServerState.DistanceMeters(cara.AnchorLat, cara.AnchorLon, 40.7484, -73.9857) < 1);

            // F11 mail toasts off: the pref flips and a new mail raises no toast
            Do(game, "click Mail Toasts On");
            game.WaitFor("[Off]");
            Assert.Equal(0, PlayerPrefs.GetInt("cf_toast_mail", 1));
            game.Rest(bob, "POST", "/v1/mail/messages", new { toUsername = "cara", body = "Quiet mail.", clientMessageId = "m1" });
            Do(game, "key escape", "click Menu", "click Messages");
            string inbox = game.WaitFor("[bob Quiet mail.");
            Assert.DoesNotContain("\nQuiet mail.\n", inbox);
        }

        [Fact]
        public void StaffModeratesAnotherPlayer()
        {
            using var game = new Game("--staff", "sam");
            game.Register("sam");
            game.OtherPlayer("bob");
            Account sam = game.Account("sam"), bob = game.Account("bob");
            lock (game.State.Gate) (bob.Lat, bob.Lon) = (40.7527, -73.9772);

            // F1 the Staff button shows for a player with permissions; F12 search, inspect, rename, grant, ban/unban, role, go to
            Do(game, "click Menu");
            game.WaitFor("[Staff]");
            Do(game, "click Staff", "type Player name bob", "click Search");
            game.WaitFor("[Select bob]");
            Do(game, "click Select bob", "click Inspect");
            game.WaitFor("Not banned.");
            Do(game, "type New display name Bobby", "click Rename");
            game.WaitFor("Renamed bob to Bobby.");
            Do(game, "type Wood amount 40", "click Grant Wood");
            game.WaitFor("Granted 40 wood to bob.");
            Do(game, "type Ban reason spam", "type Ban hours 2", "click Ban");
            game.WaitFor("Banned bob for 2 hours.");
            Assert.True(bob.IsBanned(System.DateTimeOffset.UtcNow));
            Do(game, "click Unban");
            game.WaitFor("Unbanned bob.");
            Do(game, "type Role moderator", "click Set Role");
            game.WaitFor("bob is now moderator.");
            Assert.Equal(("Bobby", 190L, false, "moderator"),
                (bob.DisplayName, game.State.StackCount(bob, "wood"), bob.IsBanned(System.DateTimeOffset.UtcNow), bob.Role));
            Do(game, "click Go To Player");
            game.WaitFor("Moved you to bob.");
            game.WaitFor("teleported");
            Until(game, () => ServerState.DistanceMeters(sam.Lat, sam.Lon, bob.Lat, bob.Lon) < 50);
        }

        [Fact]
        public void ChatAndMail()
        {
            using var game = new Game();
            game.Register("dana");
            Account dana = game.Account("dana");
            string bob = game.OtherPlayer("bob");

            // G1 the chat bar switches to Help, and the channel is kept for the next start
            Do(game, "click Help");
            Assert.Equal("help", PlayerPrefs.GetString("cf_chat_channel"));
            // G2 a message bob posts there arrives live in the bar; the line opens the chat
            game.Rest(bob, "POST", "/v1/chat/messages", new { channel = "help", body = "anyone around?", clientMessageId = "c1" });
            game.WaitFor("bob: anyone around?");
            Do(game, "click bob: anyone around?");
            game.WaitFor("[bob:]\nanyone around?");
            // G3 send: the input clears, the row shows, the server has it
            Do(game, "type chat-input hello bob", "click Send");
            Assert.Contains("chat-input =\n", game.WaitFor("dana:\nhello bob"));
            Assert.Contains(game.State.Chat["help"], r => r.Username == "dana" && r.Body == "hello bob");
            Do(game, "key escape");

            // H1 a mail from bob shows as a toast and in the inbox; opening it marks it read
            game.Rest(bob, "POST", "/v1/mail/messages", new { toUsername = "dana", body = "Want to trade wood?", clientMessageId = "m1" });
            game.WaitFor("\nWant to trade wood?\n");
            Do(game, "click Menu", "click Messages", "click bob Want to trade wood?");
            game.WaitFor("[Delete]\n[Close]");
            Do(game, "click Close");
            Until(game, () => game.State.Mail.Single(m => m.Body == "Want to trade wood?").Read);

            // H4 answer a passage request from its message
            game.Rest(bob, "POST", "/v1/players/me/passage/requests", new { username = "dana" });
            game.WaitFor("bob asks for passage");
            Do(game, "click bob asks", "click Grant Passage");
            game.WaitFor("bob may now travel your flags.");
            Assert.Contains(game.Account("bob").Id, dana.PassageGranted);

            // H2 compose and send
            Do(game, "click Compose", "type #1 bob", "type #2 Come over", "click Send");
            game.WaitFor("Message sent to bob.");
            Assert.Contains(game.State.Mail, m => m.SenderUsername == "dana" && m.Body == "Come over");

            // H3 delete the (oldest, lowest) trade message from its row
            Do(game, "click Delete");
            game.WaitGone("Want to trade wood?");
            Assert.DoesNotContain(game.State.Mail, m => m.Body == "Want to trade wood?");
        }

        [Fact]
        public void ProfileBioTrophiesAndFriends()
        {
            using var game = new Game();
            game.Register("eve");
            Account eve = game.Account("eve");
            string bob = game.OtherPlayer("bob"), cyd = game.OtherPlayer("cyd");
            game.Rest(cyd, "POST", "/v1/players/me/friends/requests", new { username = "eve" });

            // I1 own profile
            Do(game, "click Menu", "click Profile");
            Assert.Contains("Crowns\n250", game.WaitFor("No bio yet — More ▸ Edit Bio."));
            // I3 edit the bio (the dialog takes up to 1,000 characters)
            string bio = string.Join(" ", Enumerable.Repeat("Woodcutter of the north.", 20));
            Do(game, "click More", "click Edit Bio", "type Edit Bio " + bio, "click Save");
            game.WaitFor("[More]\n" + bio);
            Assert.Equal(bio, eve.Bio);
            // I4 show off a trophy, then take it down
            Do(game, "click More", "click Add Trophy");
            game.WaitFor("[Hunting Bow]");
            Do(game, "click Hunting Bow");
            game.WaitFor("[Remove]");
            Assert.Single(eve.Trophies);
            Do(game, "click Remove");
            game.WaitGone("[Remove]");
            Assert.Empty(eve.Trophies);

            // I5 accept cyd's request from the Friends tab
            Do(game, "click Friends");
            game.WaitFor("wants to be friends Accept");
            Do(game, "click Accept");
            game.WaitFor("[cyd]");
            Assert.Contains(game.Account("cyd").Id, eve.Friends);
            // I2 another player's profile (from a chat name), I5 add bob as a friend there
            game.Rest(bob, "POST", "/v1/chat/messages", new { channel = "general", body = "hi all", clientMessageId = "c1" });
            Do(game, "click < Back");
            game.WaitFor("bob: hi all");
            Do(game, "click bob: hi all", "click bob:", "click Visit Profile");
            game.WaitFor("[Add Friend]");
            Do(game, "click Add Friend");
            game.WaitGone("[Add Friend]");
            Assert.Contains(eve.Id, game.Account("bob").IncomingRequests);
            // I2 cyd's profile, asked for while bob's is still loading (his public profile is answered 429 once), is the one shown
            game.Rest(cyd, "POST", "/v1/chat/messages", new { channel = "general", body = "me too", clientMessageId = "c2" });
            Do(game, "click < Back");
            game.WaitFor("[cyd:]");
            lock (game.State.Gate)
            {
                Do(game, "click bob:", "click Visit Profile");
                System.Threading.Thread.Sleep(300);
                GameServerHost.Operate("busy 1", game.State.Options);
            }
            System.Threading.Thread.Sleep(300);
            Do(game, "click < Back", "click cyd:", "click Visit Profile");
            game.Player.Wait(3);
            Assert.Contains("[< Back]\ncyd\n[More]\nInfo", game.Screen());
            // I5 remove cyd, from the friend row's profile
            Do(game, "click < Back", "key escape", "click Menu", "click Profile", "click Friends");
            game.WaitFor("[cyd]");
            Do(game, "click cyd", "click Visit Profile");
            game.WaitGone("Loading…");
            Do(game, "click More", "click Remove Friend");
            game.WaitFor("[Add Friend]");
            Assert.Empty(eve.Friends);
        }
    }
}
