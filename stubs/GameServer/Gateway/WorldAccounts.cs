// Stand-in for the game's backend (not the real server): where the world meets the shared account state —
// tickets, anchors, wallet, stacks, items, listings, flags, mail, chat and friends — and the content it uses.
using Rallavik.Contracts.Protobuf.World.V1;

namespace GameServer;

public sealed record ItemFacts(string Category, string ConsumableEffect, int EffectMagnitude, string EquipSlot, int BasePower, string BehaviorType);

public sealed partial class ServerState
{
    public const string WoodCode = "wood";

    // The gateway's REST-side hooks: chat and mail posted through REST reach connected players with the same seq;
    // a moderation flag delete or a staff "go to" changes the world; REST inventory changes are announced.
    public void HookGateway()
    {
        ChatPosted += row =>
        {
            var frame = new ChatMessageFrame { MessageId = row.MessageId, Channel = row.Channel, AccountId = row.AccountId, Username = row.Username, Body = row.Body, SentAtUnixMs = row.SentAtUnixMs, Seq = row.Seq };
            foreach (var s in WorldSessions) s.Send(new ServerFrame { Chat = frame });
        };
        MailPosted += row =>
        {
            var frame = new MailMessageFrame { MessageId = row.MessageId, Kind = row.Kind, SenderUsername = row.SenderUsername, Body = row.Body, FlagId = row.FlagId ?? "", SentAtUnixMs = row.SentAtUnixMs, Seq = row.Id };
            foreach (var s in WorldSessions) if (s.AccountId == row.ToAccountId) s.Send(new ServerFrame { Mail = frame });
        };
        FlagRemoved += row =>
        {
            if (Things.TryGetValue(row.Id, out var t) && t.Kind == ObjectKind.Flag) DestroyFlag(t, null);
        };
        Teleported += (account, lat, lon) =>
        {
            if (Avatars.TryGetValue(account.Id, out var a)) TeleportAvatar(a, lat, lon);
        };
        InventoryChanged += account => InvChanged(account.Id, "rest");
    }

    bool TakeTicket(string ticket, string nonce, out string accountId)
    {
        var a = ConsumeTicket(ticket, string.IsNullOrEmpty(nonce) ? null : nonce);
        accountId = a?.Id;
        return a != null && a.Provisioned && !a.IsBanned(DateTimeOffset.UtcNow);
    }

    string UsernameOf(string accountId) => FindAccount(accountId)?.Username ?? "";

    bool AnchorOf(string accountId, out double lat, out double lon, out long revision)
    {
        var a = FindAccount(accountId);
        lat = a?.AnchorLat ?? 0; lon = a?.AnchorLon ?? 0; revision = a?.AnchorRevision ?? 0;
        return a != null && a.HasAnchor;
    }

    IEnumerable<string> FriendsOf(string accountId) => FindAccount(accountId)?.Friends ?? Enumerable.Empty<string>();

    bool HasPassage(string ownerId, string visitorId) => FindAccount(ownerId)?.PassageGranted.Contains(visitorId) == true;

    void SetOnline(Avatar a, bool online)
    {
        var account = FindAccount(a.AccountId);
        if (account == null) return;
        account.Online = online;
        account.Lat = a.Lat; account.Lon = a.Lon;
        if (online) account.LastActiveAt = DateTimeOffset.UtcNow;
    }

    void MailWorld(string toAccountId, string kind, string senderUsername, string body, string flagId)
    {
        var to = FindAccount(toAccountId);
        if (to != null) PostMail(to, kind, senderUsername, body, flagId);
    }

    // ---------------------------------------------------------------- wallet, stacks, items

    void GiveCurrency(string accountId, string currency, long amount) { var a = FindAccount(accountId); if (a != null) AddCurrency(a, currency, amount); }
    bool TrySpendCurrency(string accountId, string currency, long amount) { var a = FindAccount(accountId); return a != null && TryTakeCurrency(a, currency, amount); }
    long StackOf(string accountId, string def) { var a = FindAccount(accountId); return a == null ? 0 : StackCount(a, def); }
    bool TryTakeStack(string accountId, string def, long qty) { var a = FindAccount(accountId); return a != null && TryTakeStack(a, def, qty); }
    void GiveStack(string accountId, string def, long qty) { var a = FindAccount(accountId); if (a != null) AddStack(a, def, qty); }

    sealed class HeldItem { public string Id, DefinitionId, State, EquippedSlot; public int Step; }

    HeldItem FindItem(string accountId, string itemId)
    {
        var a = FindAccount(accountId);
        var i = a == null ? null : FindItem(a, itemId);
        return i == null ? null : new HeldItem { Id = i.Id, DefinitionId = i.DefinitionId, State = i.State, EquippedSlot = i.EquippedSlot ?? "", Step = i.EnhancementStep };
    }

    void SetItemState(string accountId, string itemId, string state)
    {
        var a = FindAccount(accountId);
        var i = a == null ? null : FindItem(a, itemId);
        if (i != null) i.State = state;
    }

    void Unwield(string accountId, string itemId)
    {
        var a = FindAccount(accountId);
        var i = a == null ? null : FindItem(a, itemId);
        if (i != null) i.EquippedSlot = "";
    }

    void TakeItem(string accountId, string itemId) { var a = FindAccount(accountId); if (a != null) RemoveItem(a, itemId); }

    // A picked-up item keeps its instance id and step.
    void GiveItemBack(string accountId, string itemId, string def, int step)
    {
        var a = FindAccount(accountId);
        if (a != null) a.Items.Add(new ItemInstance { Id = itemId, DefinitionId = def, EnhancementStep = step });
    }

    void TransferItem(string fromId, string toId, string itemId)
    {
        var from = FindAccount(fromId); var to = FindAccount(toId);
        var item = from == null ? null : RemoveItem(from, itemId);
        if (item == null || to == null) return;
        item.State = "owned"; item.EquippedSlot = "";
        to.Items.Add(item);
    }

    // Bought goods: gear comes as an item instance (its id returned), everything else as a stack.
    string GiveGoods(string accountId, string def, int qty)
    {
        var a = FindAccount(accountId);
        if (a == null) return null;
        if (IsGear(def)) { string id = null; for (int i = 0; i < qty; i++) id = AddItem(a, def).Id; return id; }
        AddStack(a, def, qty);
        return null;
    }

    bool TakeGoods(string accountId, string def, int qty)
    {
        var a = FindAccount(accountId);
        if (a == null) return false;
        if (StackCount(a, def) >= qty) return TryTakeStack(a, def, qty);
        var spare = a.Items.Where(i => i.DefinitionId == def && i.State == "owned" && string.IsNullOrEmpty(i.EquippedSlot)).Take(qty).ToList();
        if (spare.Count < qty) return false;
        foreach (var i in spare) RemoveItem(a, i.Id);
        return true;
    }

    static bool IsGear(string def) => Catalog.Item(def) is { Stackable: false };

    // A deployed being's item goes back to its owner's inventory (with the guard's weapon).
    void ReturnDeployedItem(Being b)
    {
        SetItemState(b.Owner, b.ItemInstanceId, "owned");
        if (b.Weapon != "") SetItemState(b.Owner, b.Weapon, "owned");
        Listings.RemoveAll(l => l.ShopRef == b.Id && RestoreListed(l));
        InvChanged(b.Owner, "returned");
    }

    bool RestoreListed(ShopListing l) { SetItemState(l.SellerAccountId, l.ItemInstanceId, "owned"); return true; }

    void AddListing(string seller, string shopRef, string itemId, string def, long price) =>
        Listings.Add(new ShopListing { ListingId = NewId(), ShopRef = shopRef, SellerAccountId = seller, ItemInstanceId = itemId, DefinitionId = def, Price = price });

    ShopListing FindListing(string listingId) => Listings.FirstOrDefault(l => l.ListingId == listingId);

    bool RemoveListingOfItem(string shopRef, string itemId) => Listings.RemoveAll(l => l.ShopRef == shopRef && l.ItemInstanceId == itemId) > 0;

    int PlayerPower(string accountId)
    {
        var a = FindAccount(accountId);
        var weapon = a?.Items.FirstOrDefault(i => i.EquippedSlot == "weapon");
        return 5 + (weapon == null ? 0 : (ItemInfo(weapon.DefinitionId)?.BasePower ?? 0) / 2 + weapon.EnhancementStep);
    }

    int WeaponPower(string accountId, string itemId)
    {
        if (string.IsNullOrEmpty(itemId)) return 0;
        var item = FindItem(accountId, itemId);
        return item == null ? 0 : (ItemInfo(item.DefinitionId)?.BasePower ?? 0) / 2 + item.Step;
    }

    // Skill XP on the REST side's level curve. Returns the skill's total and the new level when one was reached (else 0).
    (long, int) AddSkillXp(string accountId, string skill, long xp)
    {
        var a = FindAccount(accountId);
        if (a == null) return (0, 0);
        long before = a.SkillXp.TryGetValue(skill, out var v) ? v : 0, after = before + xp;
        a.SkillXp[skill] = after;
        a.TotalXp += xp;
        int oldLevel = PlayerRoutes.SkillLevel(before), newLevel = PlayerRoutes.SkillLevel(after);
        return (after, newLevel > oldLevel ? newLevel : 0);
    }

    void CountKill(string accountId) { var a = FindAccount(accountId); if (a != null) a.Kills++; }
    void CountDeath(string accountId) { var a = FindAccount(accountId); if (a != null) a.Deaths++; }

    // ---------------------------------------------------------------- flags mirrored into the shared flag rows

    void FlagAdded(Thing t) => Flags[t.Id] = new FlagRow { Id = t.Id, OwnerAccountId = t.Owner, OwnerName = t.OwnerName, Lat = t.Lat, Lon = t.Lon, ClaimRadiusMeters = t.ClaimRadius };

    void FlagChanged(Thing t)
    {
        if (!Flags.TryGetValue(t.Id, out var f)) return;
        f.Tier = t.Tier; f.AccessPolicy = t.Policy; f.FeeCrowns = t.Fee; f.Name = t.Name; f.Health = t.Health; f.MaxHealth = t.MaxHealth;
        f.BurnStartedAtUnixMs = t.BurnStart; f.BurnEndsAtUnixMs = t.BurnEnd; f.HpAtBurnStart = t.HpAtBurnStart;
    }

    void FlagGone(Thing t) => Flags.Remove(t.Id);

    // ---------------------------------------------------------------- content the world uses

    static ItemFacts ItemInfo(string def)
    {
        var d = Catalog.Item(def);
        return d == null ? null : new ItemFacts(d.Category, d.Consumable, d.Magnitude, d.EquipSlot, (int)d.BasePower, d.Deploys);
    }

    static string DeployKind(string def, string deploys) =>
        deploys is "guard" or "worker" or "shopkeeper" ? deploys : def.Contains("worker") ? "worker" : def.Contains("shop") ? "shopkeeper" : "guard";

    static (long Buy, long Sell)? ShopLine(string characterCode, string itemCode)
    {
        foreach (var line in Catalog.Character(characterCode)?.Shop ?? Array.Empty<(string, long, long)>())
            if (line.Item == itemCode) return (line.Buy, line.Sell);
        return null;
    }

    static CharacterDef WildDef() => Catalog.Characters.FirstOrDefault(c => c.Behavior is "aggressive" or "wild") ?? Catalog.Characters[0];
    static CharacterDef ShopkeeperDef() => Catalog.Characters.FirstOrDefault(c => c.Behavior == "shopkeeper" && c.Shop.Length > 0);
    static CharacterDef BeingDef(string behavior) => Catalog.Characters.FirstOrDefault(c => c.Behavior == behavior);
    static NodeDef SeedNode() => Catalog.Nodes[0];
    static (string, int)[] FlagCost() => Catalog.Buildings.FirstOrDefault(b => b.Code == "player_flag").Cost ?? Array.Empty<(string, int)>();
    static double NodeReach(string code) => (Catalog.Node(code)?.RadiusMeters ?? 30) + 5;
    static bool CurrencyDroppable(string currency) => Catalog.Currencies.Any(c => c.Code == currency && c.Droppable);

    // Travel spots as the REST travel list names them: "home" (the anchor), the landmarks, and the player's own flags.
    bool LocationOf(string accountId, string locationId, out string name, out double lat, out double lon)
    {
        name = locationId; lat = lon = 0;
        var a = FindAccount(accountId);
        if (locationId == "home" && a != null && a.HasAnchor) { name = "Home"; lat = a.AnchorLat; lon = a.AnchorLon; return true; }
        foreach (var l in Catalog.Landmarks)
            if (l.Id == locationId) { name = l.Name; lat = l.Lat; lon = l.Lon; return true; }
        if (Things.TryGetValue(locationId, out var f) && f.Kind == ObjectKind.Flag && f.Owner == accountId)
        {
            name = string.IsNullOrEmpty(f.Name) ? "your flag" : f.Name; (lat, lon) = Offset(f.Lat, f.Lon, -6, 0); return true;
        }
        return false;
    }
}
