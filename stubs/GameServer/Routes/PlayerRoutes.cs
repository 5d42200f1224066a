// Stand-in for the game's backend (not the real server): /v1/players/me (profile not provisioned → 404
// profile_not_provisioned), anchor (PUT refuses water with 400 WATER_BLOCKED), game-session tickets, items and
// wallet and weight, loadout, forge, recipes and craft, travel locations, passage, marketplace listings.
using System.Security.Cryptography;

namespace GameServer;

public static class PlayerRoutes
{
    public const int CurveBaseXp = 100, MaxMilestone = 50;
    public const double CurveGrowth = 2;
    public static readonly (string Code, string Name)[] Skills = { ("combat", "Combat"), ("woodcutting", "Woodcutting"), ("crafting", "Crafting") };

    public static long XpForMilestone(int m) => m <= 1 ? 0 : (long)Math.Ceiling(CurveBaseXp * Math.Pow(m - 1, CurveGrowth));
    public static int Milestone(long totalXp)
    {
        int m = 1;
        while (m < MaxMilestone && XpForMilestone(m + 1) <= totalXp) m++;
        return m;
    }
    // Skill level L is reached at 50·(L−1)² XP, up to 99.
    public static int SkillLevel(long xp) => Math.Min(99, 1 + (int)Math.Floor(Math.Sqrt(xp / 50.0)));
    public static string Tier(int step) => "+" + step;

    public static void Map(WebApplication app, ServerState state)
    {
        app.MapGet("/v1/players/me", (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            lock (state.Gate)
            {
                if (!a.Provisioned)
                    return Http.Problem(404, "profile_not_provisioned", "Your character has not been created yet.");
                int m = Milestone(a.TotalXp);
                return Results.Json(new
                {
                    accountId = a.Id, username = a.Username, gender = a.Gender, joinedAt = Http.Iso(a.CreatedAt), kills = a.Kills, deaths = a.Deaths,
                    characterXp = new
                    {
                        totalXp = a.TotalXp, milestone = m, xpIntoMilestone = a.TotalXp - XpForMilestone(m),
                        xpForNextMilestone = m >= MaxMilestone ? 0 : XpForMilestone(m + 1) - XpForMilestone(m),
                        curveBaseXp = CurveBaseXp, curveGrowth = CurveGrowth, maxMilestone = MaxMilestone
                    },
                    skills = Skills.Select(s =>
                    {
                        long xp = a.SkillXp.TryGetValue(s.Code, out var v) ? v : 0;
                        int level = SkillLevel(xp);
                        return new { code = s.Code, name = s.Name, level, xp, maxLevel = 99, nextLevelXp = level >= 99 ? 0 : 50L * level * level };
                    }).ToArray()
                });
            }
        });

        app.MapGet("/v1/players/me/anchor", (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            return a == null ? Http.Unauthorized() : Results.Json(Anchor(state, a));
        });

        app.MapPut("/v1/players/me/anchor", async (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            var b = await Http.Body(ctx);
            double lat = b.Num("latitude"), lon = b.Num("longitude");
            if (Math.Abs(lat) > 85 || Math.Abs(lon) > 180) return Http.Bad("invalid_position", "That position is off the map.");
            if (ServerState.IsWater(lat, lon)) return Http.Bad("WATER_BLOCKED", "That spot is in the water. Choose a spot on land.");
            lock (state.Gate)
            {
                var key = b.Str("requestId");
                if (Http.Replay<object>(state, a, "anchor", key) == null)
                {
                    a.HasAnchor = true;
                    a.AnchorLat = lat;
                    a.AnchorLon = lon;
                    a.AnchorUpdatedAt = DateTimeOffset.UtcNow;
                    a.AnchorRevision++;
                    a.Lat = lat;
                    a.Lon = lon;
                    Http.Remember(state, a, "anchor", key, "done");
                }
                return Results.Json(Anchor(state, a));
            }
        });

        app.MapPost("/v1/game-sessions/tickets", async (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            if (a.IsBanned(DateTimeOffset.UtcNow)) return IdentityRoutes.Banned(a);
            if (!a.Provisioned) return Http.Problem(404, "profile_not_provisioned", "Your character has not been created yet.");
            var b = await Http.Body(ctx);
            var t = state.IssueTicket(a, b.Str("nonce"));
            return Results.Json(new { ticket = t.Ticket, expiresAt = Http.Iso(t.Expires) });
        });

        app.MapGet("/v1/players/me/items", (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            return a == null ? Http.Unauthorized() : Results.Json(Items(state, a));
        });

        app.MapPost("/v1/players/me/loadout", async (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            var b = await Http.Body(ctx);
            string slot = b.Str("slot"), id = b.Str("itemInstanceId");
            lock (state.Gate)
            {
                if (id.Length == 0)
                {
                    foreach (var i in a.Items.Where(i => i.EquippedSlot == slot)) i.EquippedSlot = "";
                    return Results.NoContent();
                }
                var item = state.FindItem(a, id);
                if (item == null || item.State != "owned") return Http.NotFound("You don't have that item.");
                var def = Catalog.Item(item.DefinitionId);
                if (string.IsNullOrEmpty(def?.EquipSlot)) return Http.Bad("not_equippable", "That item can't be equipped.");
                if (slot.Length == 0) slot = def.EquipSlot;
                if (slot != def.EquipSlot) return Http.Bad("wrong_slot", $"That item doesn't go in the {slot} slot.");
                foreach (var i in a.Items.Where(i => i.EquippedSlot == slot)) i.EquippedSlot = "";
                item.EquippedSlot = slot;
                state.RaiseInventoryChanged(a);
                return Results.NoContent();
            }
        });

        app.MapPost("/v1/players/me/forge", async (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            var b = await Http.Body(ctx);
            var key = b.Str("requestId");
            lock (state.Gate)
            {
                var seen = Http.Replay<Dictionary<string, object>>(state, a, "forge", key);
                if (seen != null) return Results.Json(new Dictionary<string, object>(seen) { ["replayed"] = true });
                var item = state.FindItem(a, b.Str("itemInstanceId"));
                if (item == null) return Http.NotFound("You don't have that item.");
                if (Catalog.Item(item.DefinitionId)?.EquipSlot != "weapon") return Http.Bad("not_forgeable", "Only weapons can be enhanced.");
                int step = item.EnhancementStep, cost = Catalog.EnhanceCost(step), chance = Catalog.EnhanceChance(step);
                if (cost == 0) return Http.Bad("max_tier", "This weapon is already at its highest tier.");
                if (!state.TryTakeStack(a, "wood", cost))
                    return Http.Bad("not_enough_wood", $"You need {cost} wood to enhance this weapon; you have {state.StackCount(a, "wood")}.");
                bool ok = RandomNumberGenerator.GetInt32(100) < chance;
                if (ok) item.EnhancementStep++;
                var answer = new Dictionary<string, object>
                {
                    ["itemInstanceId"] = item.Id, ["succeeded"] = ok, ["enhancementStep"] = item.EnhancementStep, ["displayTier"] = Tier(item.EnhancementStep),
                    ["woodCost"] = cost, ["woodRemaining"] = state.StackCount(a, "wood"), ["nextCostWood"] = Catalog.EnhanceCost(item.EnhancementStep),
                    ["nextChancePercent"] = Catalog.EnhanceChance(item.EnhancementStep), ["replayed"] = false
                };
                Http.Remember(state, a, "forge", key, answer);
                state.RaiseInventoryChanged(a);
                return Results.Json(answer);
            }
        });

        app.MapGet("/v1/players/me/recipes", (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            return Results.Json(new
            {
                recipes = Catalog.Recipes.Select(r => new
                {
                    code = r.Code, displayName = r.Name, outputDefinitionId = r.Output, outputQuantity = r.OutputQuantity,
                    costs = r.Costs.Select(c => new { code = c.Code, displayName = Catalog.ItemName(c.Code), quantity = c.Quantity }).ToArray()
                }).ToArray()
            });
        });

        app.MapPost("/v1/players/me/craft", async (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            var b = await Http.Body(ctx);
            var key = b.Str("craftId");
            var recipe = Catalog.Recipes.FirstOrDefault(r => r.Code == b.Str("recipeCode"));
            lock (state.Gate)
            {
                var seen = Http.Replay<Dictionary<string, object>>(state, a, "craft", key);
                if (seen != null) return Results.Json(new Dictionary<string, object>(seen) { ["replayed"] = true });
                if (recipe == null) return Http.NotFound("There is no such recipe.");
                var missing = recipe.Costs.Where(c => state.StackCount(a, c.Code) < c.Quantity)
                    .Select(c => $"{c.Quantity - state.StackCount(a, c.Code)} more {Catalog.ItemName(c.Code)}").ToList();
                if (missing.Count > 0) return Http.Bad("missing_materials", "You need " + string.Join(" and ", missing) + ".");
                foreach (var c in recipe.Costs) state.TryTakeStack(a, c.Code, c.Quantity);
                var def = Catalog.Item(recipe.Output);
                if (def.Stackable) state.AddStack(a, def.Id, recipe.OutputQuantity);
                else for (int i = 0; i < recipe.OutputQuantity; i++) state.AddItem(a, def.Id);
                a.SkillXp["crafting"] = (a.SkillXp.TryGetValue("crafting", out var xp) ? xp : 0) + 10;
                a.TotalXp += 10;
                var answer = new Dictionary<string, object>
                {
                    ["recipeCode"] = recipe.Code, ["outputDefinitionId"] = def.Id, ["displayName"] = def.Name,
                    ["quantityGranted"] = recipe.OutputQuantity, ["replayed"] = false
                };
                Http.Remember(state, a, "craft", key, answer);
                state.RaiseInventoryChanged(a);
                return Results.Json(answer);
            }
        });

        app.MapGet("/v1/players/me/travel/locations", (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            lock (state.Gate)
            {
                var list = Catalog.Landmarks.Select(l => new { locationId = l.Id, kind = l.Kind, name = l.Name, longitude = l.Lon, latitude = l.Lat }).ToList();
                if (a.HasAnchor) list.Insert(0, new { locationId = "home", kind = "home", name = "Home", longitude = a.AnchorLon, latitude = a.AnchorLat });
                list.AddRange(state.Flags.Values.Where(f => f.OwnerAccountId == a.Id)
                    .Select(f => new { locationId = f.Id, kind = "flag", name = f.Name.Length > 0 ? f.Name : "Your flag", longitude = f.Lon, latitude = f.Lat }));
                return Results.Json(new { locations = list });
            }
        });

        app.MapPost("/v1/players/me/passage/requests", async (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            var owner = state.FindByUsername((await Http.Body(ctx)).Str("username"));
            if (owner == null) return Http.NotFound("No player has that name.");
            if (owner == a) return Http.Bad("own_flag", "Those are your own flags.");
            lock (state.Gate)
            {
                if (owner.PassageGranted.Contains(a.Id)) return Results.Json(new { state = "granted" });
                if (owner.PassageRequests.Add(a.Id))
                    state.PostMail(owner, "passage_request", a.Username, $"{a.Username} asks for passage through your flags.", senderAccountId: a.Id);
                return Results.Json(new { state = "pending" });
            }
        });

        app.MapPost("/v1/players/me/passage/respond", async (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            var b = await Http.Body(ctx);
            var asker = state.FindByUsername(b.Str("username"));
            if (asker == null) return Http.NotFound("No player has that name.");
            bool grant = b.Bool("grant");
            lock (state.Gate)
            {
                a.PassageRequests.Remove(asker.Id);
                if (grant) a.PassageGranted.Add(asker.Id); else a.PassageGranted.Remove(asker.Id);
                state.PostMail(asker, grant ? "passage_granted" : "passage_denied", a.Username,
                    grant ? $"{a.Username} granted you passage through their flags." : $"{a.Username} denied you passage.", senderAccountId: a.Id);
                return Results.Json(new { state = grant ? "granted" : "denied" });
            }
        });

        app.MapGet("/v1/marketplace/listings", (HttpContext ctx) =>
        {
            var shopRef = ctx.Request.Query["shopRef"].ToString();
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            lock (state.Gate)
                return Results.Json(state.Listings.Where(l => l.ShopRef == shopRef)
                    .Select(l => new { listingId = l.ListingId, definitionId = l.DefinitionId, price = l.Price, currency = l.Currency }).ToArray());
        });
    }

    public static object Anchor(ServerState state, Account a)
    {
        lock (state.Gate)
            return new
            {
                latitude = a.AnchorLat, longitude = a.AnchorLon, updatedAt = a.HasAnchor ? Http.Iso(a.AnchorUpdatedAt) : "",
                anchorRevision = a.AnchorRevision, terrain = a.HasAnchor ? "land" : "", adjustedToLand = a.AnchorAdjusted
            };
    }

    public static long CarriedGrams(ServerState state, Account a)
    {
        lock (state.Gate)
            return a.Stacks.Sum(s => s.Value * (Catalog.Item(s.Key)?.WeightGrams ?? 0))
                + a.Items.Where(i => i.State == "owned").Sum(i => (long)(Catalog.Item(i.DefinitionId)?.WeightGrams ?? 0));
    }

    public static object Items(ServerState state, Account a)
    {
        lock (state.Gate)
            return new
            {
                woodBalance = state.StackCount(a, "wood"),
                crowns = state.Balance(a, "crowns"),
                wallets = Catalog.Currencies.Select(c => new { currency = c.Code, balance = state.Balance(a, c.Code), displayName = c.Name, droppable = c.Droppable }).ToArray(),
                stacks = a.Stacks.Where(s => s.Value > 0).Select(s =>
                {
                    var def = Catalog.Item(s.Key);
                    int w = def?.WeightGrams ?? 0;
                    return new { definitionId = s.Key, displayName = def?.Name ?? s.Key, quantity = s.Value, weightGrams = w, totalWeightGrams = w * s.Value, droppable = true };
                }).ToArray(),
                weight = new { carriedGrams = CarriedGrams(state, a), capacityGrams = Catalog.CapacityGrams },
                items = a.Items.Select(i =>
                {
                    var def = Catalog.Item(i.DefinitionId);
                    bool weapon = def?.EquipSlot == "weapon";
                    return new
                    {
                        itemInstanceId = i.Id, definitionId = i.DefinitionId, state = i.State, enhancementStep = i.EnhancementStep,
                        displayTier = Tier(i.EnhancementStep), equippedSlot = i.EquippedSlot ?? "",
                        atMaxTier = weapon && i.EnhancementStep >= Catalog.MaxEnhanceStep,
                        nextEnhanceCostWood = weapon ? Catalog.EnhanceCost(i.EnhancementStep) : 0,
                        nextEnhanceChancePercent = weapon ? Catalog.EnhanceChance(i.EnhancementStep) : 0,
                        equipSlot = def?.EquipSlot ?? "", droppable = i.State == "owned"
                    };
                }).ToArray()
            };
    }
}
