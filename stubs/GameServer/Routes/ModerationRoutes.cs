// Stand-in for the game's backend (not the real server): /api/moderation/* for staff accounts (named at start with
// --staff, or given a role here). Permissions follow the role; a player id is the account id.
using System.Text.RegularExpressions;

namespace GameServer;

public static class ModerationRoutes
{
    static readonly Regex NameShape = new("^[A-Za-z0-9_-]{3,24}$");
    static readonly string[] ModeratorPermissions = { "search_players", "inspect_player", "rename_player", "ban", "goto_player", "delete_flag" };
    static readonly string[] AdminPermissions = ModeratorPermissions.Concat(new[] { "grant_wood", "set_role" }).ToArray();

    public static string[] Permissions(string role) => role switch
    {
        "admin" => AdminPermissions,
        "moderator" => ModeratorPermissions,
        _ => Array.Empty<string>()
    };

    public static void Map(WebApplication app, ServerState state)
    {
        app.MapGet("/api/moderation/me/permissions", (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            return a == null ? Http.Unauthorized() : Results.Json(new { role = a.Role, permissions = Permissions(a.Role) });
        });

        app.MapGet("/api/moderation/players/search", (HttpContext ctx) => Staff(ctx, state, "search_players", staff =>
        {
            var name = ctx.Request.Query["name"].ToString().Trim();
            lock (state.Gate)
                return Results.Json(state.Accounts.Values
                    .Where(x => name.Length > 0 && (x.Username.Contains(name, StringComparison.OrdinalIgnoreCase) || x.DisplayName.Contains(name, StringComparison.OrdinalIgnoreCase)))
                    .OrderBy(x => x.Username, StringComparer.OrdinalIgnoreCase).Take(25)
                    .Select(x => new { playerId = x.Id, accountId = x.Id, displayName = x.DisplayName, worldCell = Cell(x), createdAt = Http.Iso(x.CreatedAt) }).ToArray());
        }));

        app.MapGet("/api/moderation/players/{playerId}", (HttpContext ctx, string playerId) => Staff(ctx, state, "inspect_player", staff =>
            Target(state, playerId, p =>
            {
                var (lat, lon) = Position(p);
                bool banned = p.IsBanned(DateTimeOffset.UtcNow);
                return Results.Json(new
                {
                    playerId = p.Id, accountId = p.Id, displayName = p.DisplayName, username = p.Username, role = p.Role, latitude = lat, longitude = lon,
                    worldCell = Cell(p), createdAt = Http.Iso(p.CreatedAt), banReason = banned ? p.BanReason : "", banExpiresAt = banned ? Http.Iso(p.BanUntil.Value) : ""
                });
            })));

        app.MapPost("/api/moderation/players/{playerId}/rename", async (HttpContext ctx, string playerId) =>
        {
            var name = (await Http.Body(ctx)).Str("displayName").Trim();
            return Staff(ctx, state, "rename_player", staff => Target(state, playerId, p =>
            {
                if (!NameShape.IsMatch(name)) return Http.Bad("invalid_name", "Names are 3 to 24 letters, digits, '_' or '-'.");
                var holder = state.FindByUsername(name);
                if (holder != null && holder != p) return Http.Problem(409, "username_taken", "That name is taken.");
                // The world shows the username as the display name, so both change together.
                p.Username = p.DisplayName = name;
                foreach (var f in state.Flags.Values.Where(f => f.OwnerAccountId == p.Id)) f.OwnerName = name;
                return Results.NoContent();
            }));
        });

        app.MapPost("/api/moderation/players/{playerId}/grant-wood", async (HttpContext ctx, string playerId) =>
        {
            var quantity = (await Http.Body(ctx)).Long("quantity");
            return Staff(ctx, state, "grant_wood", staff => Target(state, playerId, p =>
            {
                if (quantity <= 0) return Http.Bad("invalid_quantity", "Grant at least 1 wood.");
                state.AddStack(p, "wood", quantity);
                state.RaiseInventoryChanged(p);
                return Results.NoContent();
            }));
        });

        app.MapPost("/api/moderation/accounts/{accountId}/ban", async (HttpContext ctx, string accountId) =>
        {
            var b = await Http.Body(ctx);
            return Staff(ctx, state, "ban", staff => Target(state, accountId, p =>
            {
                if (p == staff) return Http.Bad("self", "You can't ban yourself.");
                int hours = (int)b.Long("hours");
                // 0 hours (the unset value) bans for good.
                p.BanUntil = hours > 0 ? DateTimeOffset.UtcNow.AddHours(hours) : DateTimeOffset.UtcNow.AddYears(100);
                p.BanReason = b.Str("reason").Length > 0 ? b.Str("reason") : "No reason given.";
                foreach (var k in state.AccessTokens.Where(t => t.Value.AccountId == p.Id).Select(t => t.Key).ToList()) state.AccessTokens.Remove(k);
                foreach (var k in state.RefreshTokens.Where(t => t.Value == p.Id).Select(t => t.Key).ToList()) state.RefreshTokens.Remove(k);
                return Results.NoContent();
            }));
        });

        app.MapDelete("/api/moderation/accounts/{accountId}/ban", (HttpContext ctx, string accountId) => Staff(ctx, state, "ban", staff =>
            Target(state, accountId, p =>
            {
                p.BanUntil = null;
                p.BanReason = null;
                return Results.NoContent();
            })));

        app.MapPost("/api/moderation/accounts/{accountId}/role", async (HttpContext ctx, string accountId) =>
        {
            var role = (await Http.Body(ctx)).Str("role").Trim().ToLowerInvariant();
            return Staff(ctx, state, "set_role", staff => Target(state, accountId, p =>
            {
                if (role != "player" && role != "moderator" && role != "admin") return Http.Bad("invalid_role", "Roles are player, moderator or admin.");
                p.Role = role;
                return Results.NoContent();
            }));
        });

        app.MapPost("/api/moderation/players/{playerId}/goto", (HttpContext ctx, string playerId) => Staff(ctx, state, "goto_player", staff =>
            Target(state, playerId, p =>
            {
                var (lat, lon) = Position(p);
                if (lat == 0 && lon == 0) return Http.NotFound("That player has no position yet.");
                state.Teleport(staff, lat, lon);
                return Results.NoContent();
            })));

        app.MapDelete("/api/moderation/flags/{flagId}", (HttpContext ctx, string flagId) => Staff(ctx, state, "delete_flag", staff =>
        {
            var flag = state.RemoveFlag(flagId);
            if (flag == null) return Http.NotFound("That flag is gone.");
            var owner = state.FindAccount(flag.OwnerAccountId);
            if (owner != null && owner != staff)
                state.PostMail(owner, "flag_destroyed", staff.Username, $"Your flag{(flag.Name.Length > 0 ? " " + flag.Name : "")} was removed by the realm's staff.", flag.Id);
            return Results.NoContent();
        }));
    }

    static IResult Staff(HttpContext ctx, ServerState state, string permission, Func<Account, IResult> then)
    {
        var a = Http.Caller(ctx, state);
        if (a == null) return Http.Unauthorized();
        if (!Permissions(a.Role).Contains(permission)) return Http.Problem(403, "forbidden", "You don't have permission to do that.");
        lock (state.Gate) return then(a);
    }

    static IResult Target(ServerState state, string id, Func<Account, IResult> then)
    {
        var p = state.FindAccount(id);
        return p == null ? Http.NotFound("No account has that id.") : then(p);
    }

    static (double, double) Position(Account a) => a.Lat != 0 || a.Lon != 0 ? (a.Lat, a.Lon) : (a.AnchorLat, a.AnchorLon);

    static string Cell(Account a)
    {
        var (lat, lon) = Position(a);
        return lat == 0 && lon == 0 ? "" : ServerState.CellOf(lat, lon);
    }
}
