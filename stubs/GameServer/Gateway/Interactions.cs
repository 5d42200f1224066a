// Stand-in for the game's backend (not the real server): the world's answer to every InteractCommand —
// accepted or refused (with an ErrorDetail and, where it applies, a retry time), with its effects sent as
// events, snapshot changes and object syncs. Plain rules of the stand-in's own.
using Rallavik.Contracts.Protobuf.Common.V1;
using Rallavik.Contracts.Protobuf.World.V1;
using WalkingSkeleton.Travel;

namespace GameServer;

public sealed record Refusal(string Code, string Message, long RetryAt = 0);

public sealed partial class ServerState
{
    public const int FlagHealth = 100, HardenedHealth = 200, FlagDamage = 10, RepairWood = 10, UpgradeWood = 50, BurnMs = 60000;

    public InteractionResult Interact(Avatar a, InteractCommand c)
    {
        Refusal r;
        try
        {
            r = c.ActionCase switch
            {
                InteractCommand.ActionOneofCase.Attack => Attack(a, c.Attack.TargetEntityId),
                InteractCommand.ActionOneofCase.Gather => Gather(a, c.Gather.NodeId),
                InteractCommand.ActionOneofCase.PlaceFlag => PlaceFlag(a, c.PlaceFlag.Position),
                InteractCommand.ActionOneofCase.Travel => TravelToFlag(a, c.Travel.FlagId),
                InteractCommand.ActionOneofCase.TravelToLocation => TravelToLocation(a, c.TravelToLocation.LocationId),
                InteractCommand.ActionOneofCase.AttackFlag => AttackFlag(a, c.AttackFlag.FlagId),
                InteractCommand.ActionOneofCase.BurnFlag => BurnFlag(a, c.BurnFlag.FlagId),
                InteractCommand.ActionOneofCase.RepairFlag => OwnFlag(a, c.RepairFlag.FlagId, RepairFlag),
                InteractCommand.ActionOneofCase.UpgradeFlag => OwnFlag(a, c.UpgradeFlag.FlagId, UpgradeFlag),
                InteractCommand.ActionOneofCase.SetFlagPolicy => OwnFlag(a, c.SetFlagPolicy.FlagId, f => SetPolicy(f, c.SetFlagPolicy.Policy, c.SetFlagPolicy.FeeCrowns)),
                InteractCommand.ActionOneofCase.RenameFlag => OwnFlag(a, c.RenameFlag.FlagId, f => Rename(f, c.RenameFlag.Name)),
                InteractCommand.ActionOneofCase.Deploy => Deploy(a, c.Deploy.ItemInstanceId),
                InteractCommand.ActionOneofCase.Recall => OwnBeing(a, c.Recall.BeingId, null, b => Recall(a, b)),
                InteractCommand.ActionOneofCase.CollectYield => OwnBeing(a, c.CollectYield.BeingId, "worker", b => Collect(a, b)),
                InteractCommand.ActionOneofCase.SetStance => OwnBeing(a, c.SetStance.BeingId, "guard", b => Stance(b, c.SetStance.Stance)),
                InteractCommand.ActionOneofCase.EquipCompanion => OwnBeing(a, c.EquipCompanion.BeingId, "guard", b => Equip(a, b, c.EquipCompanion.ItemInstanceId)),
                InteractCommand.ActionOneofCase.UnequipCompanion => OwnBeing(a, c.UnequipCompanion.BeingId, "guard", b => Unequip(a, b)),
                InteractCommand.ActionOneofCase.StockShop => OwnBeing(a, c.StockShop.BeingId, "shopkeeper", b => Stock(a, b, c.StockShop.ItemInstanceId, c.StockShop.PriceCrowns)),
                InteractCommand.ActionOneofCase.UnstockShop => OwnBeing(a, c.UnstockShop.BeingId, "shopkeeper", b => Unstock(a, b, c.UnstockShop.ItemInstanceId)),
                InteractCommand.ActionOneofCase.ShopBuy => ShopBuy(a, c.ShopBuy),
                InteractCommand.ActionOneofCase.ShopSell => ShopSell(a, c.ShopSell),
                InteractCommand.ActionOneofCase.DropItem => Drop(a, c.DropItem),
                InteractCommand.ActionOneofCase.PickupItem => Pickup(a, c.PickupItem.ObjectId),
                InteractCommand.ActionOneofCase.UseItem => Use(a, c.UseItem.DefinitionId, Math.Max(1, c.UseItem.Quantity)),
                _ => new Refusal("unknown_action", "That action isn't known here."),
            };
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("[gateway] interaction failed: " + e);
            r = new Refusal("internal", "Something went wrong — try again.");
        }
        var result = new InteractionResult { InteractionId = c.InteractionId, Accepted = r == null };
        if (r != null) { result.Error = Error(r.Code, r.Message); result.RetryAtUnixMs = r.RetryAt; }
        return result;
    }

    static Refusal TooFar(string what) => new("out_of_range", $"too far away — walk closer to the {what} first");
    static Refusal Missing(string what) => new("not_found", $"that {what} is gone");

    // ---------------------------------------------------------------- combat & gathering

    Refusal Attack(Avatar a, string targetId)
    {
        if (!Beings.TryGetValue(targetId ?? "", out var b) || b.Dead) return Missing("target");
        if (b.Owner == a.AccountId) return new("own_being", "you can't attack your own being");
        if (b.Owner == "" && b.Behavior == "shopkeeper") return new("not_hostile", "the shopkeeper won't fight");
        if (Meters(a.Lat, a.Lon, b.Lat, b.Lon) > Reach) return TooFar("target");
        if (a.Hp <= 0) return new("dead", "you are down");
        if (a.Target == b.Id) return null;
        a.Target = b.Id;
        a.CombatUntil = NowMs() + CombatCoolMs;
        a.NextSwingAt = NowMs() + SwingMs;
        b.Target ??= a.AccountId;
        b.NextSwingAt = NowMs() + SwingMs / 2;
        EventNear(a.Lat, a.Lon, new WorldEventFrame { EngagementStarted = new EngagementStartedEvent { AttackerEntityId = a.AccountId, DefenderEntityId = b.Id } });
        Swing(a.AccountId, b, PlayerPower(a.AccountId), a.Lat, a.Lon);
        return null;
    }

    Refusal Gather(Avatar a, string nodeId)
    {
        if (!Things.TryGetValue(nodeId ?? "", out var node) || node.Kind != ObjectKind.ResourceNode) return Missing("node");
        if (node.Remaining <= 0) return new("depleted", "the node is depleted", node.GatherableAt);
        if (Meters(a.Lat, a.Lon, node.Lat, node.Lon) > NodeReach(node.Code)) return TooFar("node");
        if (a.BusyEnd > NowMs()) return new("busy", "you are busy", a.BusyEnd);
        a.BusyAction = "gather"; a.BusyObject = node.Id;
        a.BusyStart = NowMs(); a.BusyEnd = a.BusyStart + GatherMs;
        return null;
    }

    // ---------------------------------------------------------------- flags

    Refusal PlaceFlag(Avatar a, WorldPosition p)
    {
        if (p == null) return new("bad_position", "pick a spot for the flag");
        if (Meters(a.RoamLat, a.RoamLon, p.Latitude, p.Longitude) > PlaceRange) return new("out_of_range", "that spot is beyond your placing range");
        var claim = ClaimAt(p.Latitude, p.Longitude);
        if (claim != null) return new("claimed", $"that land is already claimed by {claim.OwnerName}");
        var cost = FlagCost();
        foreach (var (code, qty) in cost)
            if (StackOf(a.AccountId, code) < qty) return new("insufficient", $"building a flag needs {qty} {code}");
        foreach (var (code, qty) in cost) TryTakeStack(a.AccountId, code, qty);
        var flag = new Thing
        {
            Id = NewId("flag"), Kind = ObjectKind.Flag, Lat = p.Latitude, Lon = p.Longitude, Owner = a.AccountId, OwnerName = a.Name,
            ClaimRadius = ClaimRadius, Health = FlagHealth, MaxHealth = FlagHealth,
        };
        AddThing(flag);
        FlagAdded(flag);
        foreach (var s in WorldSessions) s.Send(new ServerFrame { Event = new WorldEventFrame { FlagPlaced = new FlagPlacedEvent { Flag = flag.ToProto() } } });
        InvChanged(a.AccountId, "flag_built");
        return null;
    }

    Refusal TravelToFlag(Avatar a, string flagId)
    {
        if (!Things.TryGetValue(flagId ?? "", out var f) || f.Kind != ObjectKind.Flag) return Missing("flag");
        if (InCombat(a)) return new("in_combat", "you are in combat — no traveling until the fight cools down", a.CombatUntil);
        if (f.Owner != a.AccountId)
        {
            if (f.Policy == "private") return new("private", "that flag is private");
            if (f.Policy != "public" && !HasPassage(f.Owner, a.AccountId)) return new("no_passage", $"{f.OwnerName} has not granted you passage — request access first");
            if (f.Fee > 0)
            {
                if (!TrySpendCurrency(a.AccountId, "crowns", f.Fee)) return new("insufficient", $"the toll is {f.Fee} crowns");
                GiveCurrency(f.Owner, "crowns", f.Fee);
                InvChanged(a.AccountId, "toll_paid");
                InvChanged(f.Owner, "toll_received");
            }
        }
        var (lat, lon) = Offset(f.Lat, f.Lon, -6, 0);
        TeleportAvatar(a, lat, lon);
        return null;
    }

    Refusal TravelToLocation(Avatar a, string locationId)
    {
        if (!LocationOf(a.AccountId, locationId ?? "", out string name, out double lat, out double lon)) return Missing("place");
        if (InCombat(a)) return new("in_combat", "you are in combat — no traveling until the fight cools down", a.CombatUntil);
        long fare = TravelMath.Cost(Meters(a.Lat, a.Lon, lat, lon), TravelFreeRadius, TravelMinCost, TravelMaxCost, TravelMaxCostDistance);
        if (fare > 0)
        {
            if (!TrySpendCurrency(a.AccountId, "wayfeathers", fare)) return new("insufficient", $"the trip to {name} costs {fare} wayfeathers");
            InvChanged(a.AccountId, "travel_fare");
        }
        TeleportAvatar(a, lat, lon);
        return null;
    }

    Refusal AttackFlag(Avatar a, string flagId)
    {
        if (!Things.TryGetValue(flagId ?? "", out var f) || f.Kind != ObjectKind.Flag) return Missing("flag");
        if (f.Owner == a.AccountId) return new("own_flag", "that's your own flag");
        if (Meters(a.Lat, a.Lon, f.Lat, f.Lon) > Reach) return TooFar("flag");
        long now = NowMs();
        a.CombatUntil = now + CombatCoolMs;
        f.Health = Math.Max(0, f.Health - (f.Tier == "hardened" ? FlagDamage / 2 : FlagDamage));
        if (f.Health <= 0) { DestroyFlag(f, $"destroyed by {a.Name}"); return null; }
        if (f.BurnEnd > 0) f.HpAtBurnStart = Math.Min(f.HpAtBurnStart, f.Health);
        SyncThing(f);
        if (now - f.AttackMailAt > 60000)
        {
            f.AttackMailAt = now;
            MailWorld(f.Owner, "flag_attacked", a.Name, $"{a.Name} is attacking your flag {FlagLabel(f)} ({f.Health}/{f.MaxHealth}).", f.Id);
        }
        return null;
    }

    Refusal BurnFlag(Avatar a, string flagId)
    {
        if (!Things.TryGetValue(flagId ?? "", out var f) || f.Kind != ObjectKind.Flag) return Missing("flag");
        if (f.Owner == a.AccountId) return new("own_flag", "that's your own flag");
        if (f.BurnEnd > 0) return new("burning", "the flag is already burning", f.BurnEnd);
        if (f.Health * 2 > f.MaxHealth) return new("too_strong", "the flag is too sturdy to burn — bring it under half health first");
        if (Meters(a.Lat, a.Lon, f.Lat, f.Lon) > Reach) return TooFar("flag");
        f.BurnStart = NowMs();
        f.BurnEnd = f.BurnStart + (f.Tier == "hardened" ? 2 * BurnMs : BurnMs);
        f.HpAtBurnStart = f.Health;
        a.CombatUntil = NowMs() + CombatCoolMs;
        SyncThing(f);
        MailWorld(f.Owner, "flag_burning", a.Name, $"{a.Name} set your flag {FlagLabel(f)} on fire! Repair it before it burns down.", f.Id);
        return null;
    }

    Refusal OwnFlag(Avatar a, string flagId, Func<Thing, Refusal> act)
    {
        if (!Things.TryGetValue(flagId ?? "", out var f) || f.Kind != ObjectKind.Flag) return Missing("flag");
        if (f.Owner != a.AccountId) return new("not_owner", "that flag isn't yours");
        var r = act(f);
        if (r == null) { SyncThing(f); FlagChanged(f); }
        return r;
    }

    Refusal RepairFlag(Thing f)
    {
        if (f.Health >= f.MaxHealth && f.BurnEnd == 0) return new("intact", "the flag needs no repair");
        if (!TryTakeStack(f.Owner, WoodCode, RepairWood)) return new("insufficient", $"repairing needs {RepairWood} {WoodCode}");
        f.Health = f.MaxHealth;
        f.BurnStart = f.BurnEnd = 0;
        f.HpAtBurnStart = 0;
        InvChanged(f.Owner, "flag_repaired");
        return null;
    }

    Refusal UpgradeFlag(Thing f)
    {
        if (f.Tier == "hardened") return new("max_tier", "the flag is already hardened");
        if (!TryTakeStack(f.Owner, WoodCode, UpgradeWood)) return new("insufficient", $"hardening needs {UpgradeWood} {WoodCode}");
        f.Tier = "hardened";
        f.Health += HardenedHealth - f.MaxHealth;
        f.MaxHealth = HardenedHealth;
        InvChanged(f.Owner, "flag_upgraded");
        return null;
    }

    static Refusal SetPolicy(Thing f, string policy, long fee)
    {
        if (policy != "normal" && policy != "public" && policy != "private") return new("bad_policy", "unknown access policy");
        if (fee < 0 || fee > 1_000_000) return new("bad_fee", "the toll must be between 0 and 1,000,000 crowns");
        f.Policy = policy;
        f.Fee = policy == "public" ? fee : 0;
        return null;
    }

    static Refusal Rename(Thing f, string name)
    {
        name = (name ?? "").Trim();
        if (name.Length > 24) return new("too_long", "a flag name has at most 24 characters");
        f.Name = name;
        return null;
    }

    // ---------------------------------------------------------------- beings from items

    Refusal Deploy(Avatar a, string itemId)
    {
        var item = FindItem(a.AccountId, itemId ?? "");
        if (item == null) return Missing("item");
        if (item.State != "owned") return new("not_available", "that item is in use");
        var info = ItemInfo(item.DefinitionId);
        if (info?.Category != "deployable") return new("not_deployable", "that item can't be deployed");
        string kind = DeployKind(item.DefinitionId, info.BehaviorType);
        var def = BeingDef(kind);
        var (lat, lon) = Offset(a.Lat, a.Lon, 3 + 2 * Beings.Values.Count(x => x.Owner == a.AccountId), 3);
        var b = new Being
        {
            Id = NewId("being"), Code = def?.Code ?? kind, Owner = a.AccountId, ItemInstanceId = item.Id, Behavior = kind, Level = (def?.Level ?? 1) + item.Step,
            Lat = lat, Lon = lon, HomeLat = lat, HomeLon = lon, Kind = kind == "worker" ? EntityKind.Worker : EntityKind.Enemy,
        };
        b.MaxHp = b.Hp = (def?.Hp ?? 40) + 10 * item.Step;
        b.Power = kind == "guard" ? (def?.Damage ?? 6) - 2 + item.Step : 0;
        if (kind == "worker") { b.Capacity = 6; b.Activity = "idle"; b.NextWorkAt = NowMs() + 5000; }
        if (kind == "shopkeeper") b.ShopCode = "player_shop";
        SetItemState(a.AccountId, item.Id, "deployed");
        Beings[b.Id] = b;
        InvChanged(a.AccountId, "deployed");
        return null;
    }

    Refusal OwnBeing(Avatar a, string beingId, string behavior, Func<Being, Refusal> act)
    {
        if (!Beings.TryGetValue(beingId ?? "", out var b) || b.Dead) return Missing("being");
        if (b.Owner != a.AccountId) return new("not_owner", "that being isn't yours");
        if (behavior != null && b.Behavior != behavior) return new("wrong_being", $"only a {behavior} can do that");
        return act(b);
    }

    Refusal Recall(Avatar a, Being b)
    {
        if (b.Kind == EntityKind.Worker && b.Carrying > 0) Collect(a, b);
        Beings.Remove(b.Id);
        ReturnDeployedItem(b);
        return null;
    }

    Refusal Collect(Avatar a, Being b)
    {
        if (b.Carrying <= 0) return new("empty", "your worker carries nothing yet");
        string code = b.YieldCode == "" ? WoodCode : b.YieldCode;
        GiveStack(a.AccountId, code, b.Carrying);
        EventTo(a.AccountId, new WorldEventFrame { RewardGranted = new RewardGrantedEvent { ReceiptId = NewId("rcpt"), Kind = "stack", DefinitionId = code, Amount = b.Carrying } });
        b.Carrying = 0;
        b.Activity = "working";
        return null;
    }

    static Refusal Stance(Being b, string stance)
    {
        if (stance != "defensive" && stance != "assist" && stance != "guard") return new("bad_stance", "unknown stance");
        b.Stance = stance;
        if (stance == "guard") { b.HomeLat = b.Lat; b.HomeLon = b.Lon; }
        return null;
    }

    Refusal Equip(Avatar a, Being b, string itemId)
    {
        var item = FindItem(a.AccountId, itemId ?? "");
        if (item == null) return Missing("weapon");
        if (item.State != "owned") return new("not_available", "that weapon is in use");
        if (ItemInfo(item.DefinitionId)?.EquipSlot != "weapon") return new("not_weapon", "that isn't a weapon");
        if (b.Weapon != "") SetItemState(a.AccountId, b.Weapon, "owned");
        if (item.EquippedSlot != "") Unwield(a.AccountId, item.Id);
        b.Weapon = item.Id;
        SetItemState(a.AccountId, item.Id, "companion");
        InvChanged(a.AccountId, "companion_equipped");
        return null;
    }

    Refusal Unequip(Avatar a, Being b)
    {
        if (b.Weapon == "") return new("no_weapon", "your guard holds no weapon");
        SetItemState(a.AccountId, b.Weapon, "owned");
        b.Weapon = "";
        InvChanged(a.AccountId, "companion_unequipped");
        return null;
    }

    Refusal Stock(Avatar a, Being b, string itemId, long price)
    {
        var item = FindItem(a.AccountId, itemId ?? "");
        if (item == null) return Missing("item");
        if (item.State != "owned") return new("not_available", "that item is in use");
        if (price <= 0) return new("bad_price", "set a price above zero");
        if (item.EquippedSlot != "") Unwield(a.AccountId, item.Id);
        AddListing(a.AccountId, b.Id, item.Id, item.DefinitionId, price);
        SetItemState(a.AccountId, item.Id, "listed");
        InvChanged(a.AccountId, "stocked");
        return null;
    }

    Refusal Unstock(Avatar a, Being b, string itemId)
    {
        if (!RemoveListingOfItem(b.Id, itemId ?? "")) return Missing("listing");
        SetItemState(a.AccountId, itemId, "owned");
        InvChanged(a.AccountId, "unstocked");
        return null;
    }

    // ---------------------------------------------------------------- shops

    Refusal ShopBuy(Avatar a, ShopBuyAction buy)
    {
        if (!Beings.TryGetValue(buy.BeingId ?? "", out var b) || b.Dead || b.Behavior != "shopkeeper") return Missing("shop");
        if (Meters(a.Lat, a.Lon, b.Lat, b.Lon) > WalkRadius) return TooFar("shop");
        if (!string.IsNullOrEmpty(buy.ListingId))
        {
            var l = FindListing(buy.ListingId);
            if (l == null || l.ShopRef != b.Id) return new("sold", "that listing is gone");
            if (l.SellerAccountId == a.AccountId) return new("own_listing", "that's your own listing");
            if (!TrySpendCurrency(a.AccountId, "crowns", l.Price)) return new("insufficient", $"that costs {l.Price} crowns");
            GiveCurrency(l.SellerAccountId, "crowns", l.Price);
            RemoveListingOfItem(b.Id, l.ItemInstanceId);
            TransferItem(l.SellerAccountId, a.AccountId, l.ItemInstanceId);
            InvChanged(a.AccountId, "bought");
            InvChanged(l.SellerAccountId, "sold");
            Notice(l.SellerAccountId, $"{a.Name} bought your {l.DefinitionId} for {l.Price} crowns");
            return null;
        }
        if (b.Owner != "") return new("player_shop", "browse this shop's wares to buy");
        int qty = Math.Max(1, buy.Quantity);
        var line = ShopLine(b.Code, buy.ItemCode ?? "");
        if (line == null || line.Value.Buy <= 0) return new("not_sold", "this shop doesn't sell that");
        long cost = line.Value.Buy * qty;
        if (!TrySpendCurrency(a.AccountId, "crowns", cost)) return new("insufficient", $"that costs {cost} crowns");
        string instanceId = GiveGoods(a.AccountId, buy.ItemCode, qty);
        EventTo(a.AccountId, new WorldEventFrame { RewardGranted = new RewardGrantedEvent { ReceiptId = NewId("rcpt"), Kind = instanceId != null ? "item" : "stack", DefinitionId = buy.ItemCode, Amount = qty, ItemInstanceId = instanceId ?? "" } });
        InvChanged(a.AccountId, "bought");
        return null;
    }

    Refusal ShopSell(Avatar a, ShopSellAction sell)
    {
        if (!Beings.TryGetValue(sell.BeingId ?? "", out var b) || b.Dead || b.Behavior != "shopkeeper" || b.Owner != "") return Missing("shop");
        if (Meters(a.Lat, a.Lon, b.Lat, b.Lon) > WalkRadius) return TooFar("shop");
        int qty = Math.Max(1, sell.Quantity);
        var line = ShopLine(b.Code, sell.ItemCode ?? "");
        if (line == null || line.Value.Sell <= 0) return new("not_bought", "this shop doesn't buy that");
        if (!TakeGoods(a.AccountId, sell.ItemCode, qty)) return new("insufficient", $"you have no {sell.ItemCode} to sell");
        GiveCurrency(a.AccountId, "crowns", line.Value.Sell * qty);
        InvChanged(a.AccountId, "sold");
        return null;
    }

    // ---------------------------------------------------------------- items on the ground and in use

    Refusal Drop(Avatar a, DropItemAction d)
    {
        var pile = new Thing { Id = NewId("pile"), Kind = ObjectKind.GroundItem, DroppedBy = a.AccountId, ExpiresAt = NowMs() + 30 * 60000 };
        (pile.Lat, pile.Lon) = Offset(a.Lat, a.Lon, 2, 0);
        if (!string.IsNullOrEmpty(d.ItemInstanceId))
        {
            var item = FindItem(a.AccountId, d.ItemInstanceId);
            if (item == null) return Missing("item");
            if (item.State != "owned") return new("not_available", "that item is in use");
            if (item.EquippedSlot != "") Unwield(a.AccountId, item.Id);
            TakeItem(a.AccountId, item.Id);
            pile.PileKind = "item"; pile.ItemInstanceId = item.Id; pile.PileDef = item.DefinitionId; pile.Quantity = 1; pile.Step = item.Step;
        }
        else if (!string.IsNullOrEmpty(d.DefinitionId))
        {
            if (d.Quantity <= 0) return new("bad_quantity", "choose how many to drop");
            if (!TryTakeStack(a.AccountId, d.DefinitionId, d.Quantity)) return new("insufficient", $"you don't have {d.Quantity} of that");
            pile.PileKind = "stack"; pile.PileDef = d.DefinitionId; pile.Quantity = d.Quantity;
        }
        else if (!string.IsNullOrEmpty(d.Currency))
        {
            if (d.Quantity <= 0) return new("bad_quantity", "choose how much to drop");
            if (!CurrencyDroppable(d.Currency)) return new("not_droppable", "that currency cannot be dropped");
            if (!TrySpendCurrency(a.AccountId, d.Currency, d.Quantity)) return new("insufficient", $"you don't have {d.Quantity} {d.Currency}");
            pile.PileKind = "currency"; pile.Currency = d.Currency; pile.Quantity = d.Quantity;
        }
        else return new("bad_drop", "nothing to drop");
        AddThing(pile);
        InvChanged(a.AccountId, "dropped");
        return null;
    }

    Refusal Pickup(Avatar a, string objectId)
    {
        if (!Things.TryGetValue(objectId ?? "", out var p) || p.Kind != ObjectKind.GroundItem) return Missing("pile");
        if (Meters(a.Lat, a.Lon, p.Lat, p.Lon) > Reach) return TooFar("pile");
        if (p.PileKind == "item") GiveItemBack(a.AccountId, p.ItemInstanceId, p.PileDef, p.Step);
        else if (p.PileKind == "stack") GiveStack(a.AccountId, p.PileDef, p.Quantity);
        else GiveCurrency(a.AccountId, p.Currency, p.Quantity);
        RemoveThing(p);
        InvChanged(a.AccountId, "picked_up");
        return null;
    }

    Refusal Use(Avatar a, string definitionId, int qty)
    {
        var info = ItemInfo(definitionId ?? "");
        if (info == null || string.IsNullOrEmpty(info.ConsumableEffect)) return new("not_usable", "that can't be used");
        if (!TryTakeStack(a.AccountId, definitionId, qty)) return new("insufficient", "you have none left");
        int magnitude = 0;
        if (info.ConsumableEffect == "heal")
        {
            int before = a.Hp;
            a.Hp = Math.Min(a.MaxHp, a.Hp + info.EffectMagnitude * qty);
            magnitude = a.Hp - before;
        }
        EventTo(a.AccountId, new WorldEventFrame { ItemUsed = new ItemUsedEvent { DefinitionId = definitionId, Effect = info.ConsumableEffect, Magnitude = magnitude, HpAfter = a.Hp } });
        InvChanged(a.AccountId, "used");
        return null;
    }
}
