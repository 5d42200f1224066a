// Stand-in for the game's backend (not the real server): profiles (own and public), bio, trophies, friends and
// friend requests, chat per channel (seq shared with the gateway's chat frames) and mail (ids = the mail frames' seq).
using System.Text.RegularExpressions;

namespace GameServer;

public static class SocialRoutes
{
    static readonly Regex ChannelShape = new("^[A-Za-z0-9_-]{1,32}$");

    public static void Map(WebApplication app, ServerState state)
    {
        app.MapGet("/v1/players/me/profile", (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            lock (state.Gate)
                return Results.Json(new
                {
                    username = a.Username, gender = a.Gender, joinedAt = Http.Iso(a.CreatedAt), bio = a.Bio, lastActiveAt = Http.Iso(a.LastActiveAt),
                    city = "", kingdom = "", level = PlayerRoutes.Milestone(a.TotalXp), crowns = state.Balance(a, "crowns"),
                    flags = (long)state.Flags.Values.Count(f => f.OwnerAccountId == a.Id), trophies = Trophies(state, a),
                    friends = Names(state, a.Friends), enemies = Names(state, a.Enemies),
                    incomingRequests = Names(state, a.IncomingRequests), outgoingRequests = Names(state, a.OutgoingRequests)
                });
        });

        app.MapGet("/v1/profiles/{username}", (HttpContext ctx, string username) =>
        {
            if (Http.Caller(ctx, state) == null) return Http.Unauthorized();
            var p = state.FindByUsername(username);
            if (p == null || !p.Provisioned) return Http.NotFound("No player has that name.");
            lock (state.Gate)
                return Results.Json(new
                {
                    username = p.Username, gender = p.Gender, joinedAt = Http.Iso(p.CreatedAt), bio = p.Bio, lastActiveAt = Http.Iso(p.LastActiveAt),
                    city = "", kingdom = "", level = PlayerRoutes.Milestone(p.TotalXp), crowns = state.Balance(p, "crowns"),
                    flagsOwned = (long)state.Flags.Values.Count(f => f.OwnerAccountId == p.Id),
                    skills = PlayerRoutes.Skills.Select(s => new { code = s.Code, name = s.Name, level = PlayerRoutes.SkillLevel(p.SkillXp.TryGetValue(s.Code, out var x) ? x : 0) }).ToArray(),
                    trophies = Trophies(state, p), friends = Names(state, p.Friends), enemies = Names(state, p.Enemies)
                });
        });

        app.MapPut("/v1/players/me/profile/bio", async (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            var bio = (await Http.Body(ctx)).Str("bio").Trim();
            if (bio.Length > 1000) return Http.Bad("bio_too_long", "Keep your bio to 1,000 characters.");
            lock (state.Gate) a.Bio = bio;
            return Results.NoContent();
        });

        app.MapPost("/v1/players/me/trophies", async (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            var id = (await Http.Body(ctx)).Str("itemInstanceId");
            lock (state.Gate)
            {
                if (state.FindItem(a, id) == null) return Http.NotFound("You don't have that item.");
                if (!a.Trophies.Contains(id)) a.Trophies.Add(id);
            }
            return Results.NoContent();
        });

        app.MapDelete("/v1/players/me/trophies/{itemInstanceId}", (HttpContext ctx, string itemInstanceId) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            lock (state.Gate)
                return a.Trophies.Remove(itemInstanceId) ? Results.NoContent() : Http.NotFound("That item is not on display.");
        });

        app.MapPost("/v1/players/me/friends/requests", async (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            var other = state.FindByUsername((await Http.Body(ctx)).Str("username"));
            if (other == null) return Http.NotFound("No player has that name.");
            if (other == a) return Http.Bad("self", "You can't befriend yourself.");
            lock (state.Gate)
            {
                if (a.Friends.Contains(other.Id)) return Results.Json(new { state = "friends" });
                // A request to someone who already asked you makes you friends at once.
                if (a.IncomingRequests.Contains(other.Id)) return Results.Json(new { state = Befriend(a, other) });
                a.OutgoingRequests.Add(other.Id);
                other.IncomingRequests.Add(a.Id);
                return Results.Json(new { state = "pending" });
            }
        });

        app.MapPost("/v1/players/me/friends/respond", async (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            var b = await Http.Body(ctx);
            var other = state.FindByUsername(b.Str("username"));
            lock (state.Gate)
            {
                if (other == null || !a.IncomingRequests.Contains(other.Id)) return Http.NotFound("That friend request is gone.");
                if (b.Bool("accept")) return Results.Json(new { state = Befriend(a, other) });
                a.IncomingRequests.Remove(other.Id);
                other.OutgoingRequests.Remove(a.Id);
                return Results.Json(new { state = "declined" });
            }
        });

        app.MapDelete("/v1/players/me/friends/{username}", (HttpContext ctx, string username) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            var other = state.FindByUsername(username);
            if (other == null) return Http.NotFound("No player has that name.");
            lock (state.Gate)
            {
                a.Friends.Remove(other.Id); other.Friends.Remove(a.Id);
                a.OutgoingRequests.Remove(other.Id); other.IncomingRequests.Remove(a.Id);
                a.IncomingRequests.Remove(other.Id); other.OutgoingRequests.Remove(a.Id);
            }
            return Results.NoContent();
        });

        app.MapGet("/v1/chat/channels/{channel}/messages", (HttpContext ctx, string channel) =>
        {
            if (Http.Caller(ctx, state) == null) return Http.Unauthorized();
            int limit = Limit(ctx, 100);
            lock (state.Gate)
            {
                var rows = state.Chat.TryGetValue(channel, out var list) ? list.Skip(Math.Max(0, list.Count - limit)) : Enumerable.Empty<ChatRow>();
                return Results.Json(rows.Select(Chat).ToArray());
            }
        });

        app.MapPost("/v1/chat/messages", async (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            var b = await Http.Body(ctx);
            string channel = b.Str("channel"), body = b.Str("body").Trim();
            if (!ChannelShape.IsMatch(channel)) return Http.Bad("invalid_channel", "There is no such chat channel.");
            if (body.Length == 0 || body.Length > 500) return Http.Bad("invalid_body", "Messages are 1 to 500 characters.");
            return Results.Json(Chat(state.PostChat(a, channel, body, b.Str("clientMessageId"))));
        });

        app.MapGet("/v1/mail", (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            int limit = Limit(ctx, 200);
            lock (state.Gate)
            {
                var mine = state.Mail.Where(m => m.ToAccountId == a.Id).ToList();
                return Results.Json(new { unreadCount = mine.Count(m => !m.Read), messages = mine.Skip(Math.Max(0, mine.Count - limit)).Select(Mail).ToArray() });
            }
        });

        app.MapPost("/v1/mail/messages", async (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            var b = await Http.Body(ctx);
            var to = state.FindByUsername(b.Str("toUsername").Trim());
            var body = b.Str("body").Trim();
            if (to == null) return Http.NotFound("No player has that name.");
            if (body.Length == 0 || body.Length > 500) return Http.Bad("invalid_body", "Messages are 1 to 500 characters.");
            return Results.Json(Mail(state.PostMail(to, "message", a.Username, body, null, b.Str("clientMessageId"), a.Id)));
        });

        app.MapPost("/v1/mail/read", async (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            var ids = (await Http.Body(ctx)).Longs("ids");
            lock (state.Gate)
                foreach (var m in state.Mail.Where(m => m.ToAccountId == a.Id && ids.Contains(m.Id))) m.Read = true;
            return Results.NoContent();
        });

        app.MapDelete("/v1/mail/{id:long}", (HttpContext ctx, long id) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            lock (state.Gate)
                return state.Mail.RemoveAll(m => m.ToAccountId == a.Id && m.Id == id) > 0 ? Results.NoContent() : Http.NotFound("That message is gone.");
        });
    }

    static string Befriend(Account a, Account b)
    {
        a.Friends.Add(b.Id); b.Friends.Add(a.Id);
        a.IncomingRequests.Remove(b.Id); a.OutgoingRequests.Remove(b.Id);
        b.IncomingRequests.Remove(a.Id); b.OutgoingRequests.Remove(a.Id);
        return "friends";
    }

    static int Limit(HttpContext ctx, int max) =>
        int.TryParse(ctx.Request.Query["limit"], out var n) && n > 0 ? Math.Min(n, max) : 50;

    static string[] Names(ServerState state, IEnumerable<string> ids) =>
        ids.Select(state.FindAccount).Where(x => x != null).Select(x => x.Username).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray();

    static object[] Trophies(ServerState state, Account a) =>
        a.Trophies.Select(id => state.FindItem(a, id)).Where(i => i != null)
            .Select(i => (object)new { itemInstanceId = i.Id, definitionId = i.DefinitionId, displayTier = PlayerRoutes.Tier(i.EnhancementStep) }).ToArray();

    public static object Chat(ChatRow r) => new
    {
        messageId = r.MessageId, channel = r.Channel, accountId = r.AccountId, username = r.Username, body = r.Body, seq = r.Seq, sentAtUnixMs = r.SentAtUnixMs
    };

    public static object Mail(MailRow m) => new
    {
        id = m.Id, messageId = m.MessageId, kind = m.Kind, senderUsername = m.SenderUsername, body = m.Body, flagId = m.FlagId, read = m.Read, sentAtUnixMs = m.SentAtUnixMs
    };
}
