// Stand-in for the game's backend (not the real server): the in-memory world the realtime gateway reports —
// players, beings, resource nodes, flags and ground piles, advanced by a plain tick of its own.
using Rallavik.Contracts.Protobuf.Common.V1;
using Rallavik.Contracts.Protobuf.World.V1;
using WalkingSkeleton.Travel;

namespace GameServer;

// A player in the world: one per account with at least one live gateway session.
public sealed class Avatar
{
    public string AccountId, Name;
    public double Lat, Lon, RoamLat, RoamLon;
    public long AnchorRevision;                 // the account's anchor revision at the last entry
    public double? ToLat, ToLon;
    public int Hp = 100, MaxHp = 100;
    public string Target;                       // the being this player is fighting
    public long NextSwingAt, CombatUntil, RegenAt;
    public string BusyAction = "", BusyObject = "";
    public long BusyStart, BusyEnd;
    public int Sessions;
}

// A being: a wild creature, an NPC shopkeeper, or a guard / worker / shopkeeper that a player deployed.
public sealed class Being
{
    public string Id, Code, Behavior = "", ShopCode = "", Owner = "", ItemInstanceId = "", Stance = "guard", Weapon = "", YieldCode = "", Activity = "";
    public EntityKind Kind = EntityKind.Enemy;
    public double Lat, Lon, HomeLat, HomeLon;
    public int Level = 1, Hp, MaxHp, Power, Carrying, Capacity;
    public string Target;
    public long NextSwingAt, RespawnAt, NextWorkAt;
    public bool Dead => Hp <= 0;
}

// A world object: a resource node, a flag or a ground pile.
public sealed class Thing
{
    public string Id, Cell;
    public ObjectKind Kind;
    public double Lat, Lon;
    // node
    public string Code = "", ItemCode = "", RespawnMode = "cooldown";
    public int Remaining, Capacity;
    public long GatherableAt;
    // flag
    public string Owner = "", OwnerName = "", Tier = "standard", Policy = "normal", Name = "", DefinitionId = "player_flag";
    public double ClaimRadius;
    public int Health, MaxHealth, HpAtBurnStart;
    public long Fee, BurnStart, BurnEnd, AttackMailAt;
    // ground pile
    public string PileKind = "", ItemInstanceId = "", PileDef = "", Currency = "", DroppedBy = "";
    public long Quantity, ExpiresAt;
    public int Step;

    public WorldObject ToProto()
    {
        WorldObject o = new() { ObjectId = Id, Kind = Kind, CellId = Cell, Position = new WorldPosition { Latitude = Lat, Longitude = Lon } };
        if (Kind == ObjectKind.ResourceNode)
            o.Node = new ResourceNodeState { ItemCode = ItemCode, RemainingYield = Remaining, GatherableAtUnixMs = GatherableAt, DefinitionCode = Code, RespawnMode = RespawnMode, Capacity = Capacity };
        else if (Kind == ObjectKind.Flag)
            o.Flag = new FlagState
            {
                OwnerAccountId = Owner, OwnerName = OwnerName, ClaimRadiusMeters = ClaimRadius, Health = Health, MaxHealth = MaxHealth,
                DefinitionId = DefinitionId, Tier = Tier, AccessPolicy = Policy, FeeCrowns = Fee, BurnStartedAtUnixMs = BurnStart,
                BurnEndsAtUnixMs = BurnEnd, HpAtBurnStart = HpAtBurnStart, Name = Name,
            };
        else if (Kind == ObjectKind.GroundItem)
            o.GroundItem = new GroundItemState
            {
                Kind = PileKind, ItemInstanceId = ItemInstanceId, DefinitionId = PileDef, Currency = Currency, Quantity = Quantity,
                EnhancementStep = Step, DroppedByAccountId = DroppedBy, ExpiresAtUnixMs = ExpiresAt,
            };
        return o;
    }
}

public sealed partial class ServerState
{
    public readonly Dictionary<string, Avatar> Avatars = new();
    public readonly Dictionary<string, Being> Beings = new();
    public readonly Dictionary<string, Thing> Things = new();
    public readonly List<GatewaySession> WorldSessions = new();
    readonly List<(double Lat, double Lon)> _seeded = new();
    readonly Random _dice = new();
    long _snapshotSeq;
    int _tick;

    // The world's rules in numbers (sent to the client as tunables where the schema has a field).
    public const double WalkRadius = 120, PlaceRange = 120, ClaimRadius = 40, Speed = 60, TravelFreeRadius = 1000,
        TravelMaxCostDistance = 20000, Reach = 35, SeedSpacing = 250, ViewRadius = 400, LeashRadius = 70;
    public const long TravelMinCost = 1, TravelMaxCost = 25, SwingMs = 1200, CombatCoolMs = 6000, GatherMs = 3000;

    public static string NewId(string prefix) => prefix + "_" + Guid.NewGuid().ToString("N")[..12];
    public static double Meters(double lat1, double lon1, double lat2, double lon2) => TravelMath.DistanceMeters(lat1, lon1, lat2, lon2);
    public static (double, double) Offset(double lat, double lon, double north, double east) =>
        (lat + north / 111320.0, lon + east / (111320.0 * Math.Cos(lat * Math.PI / 180)));

    public static WorldTunables Tunables() => new()
    {
        MovementRadiusMeters = WalkRadius, PlaceRangeMeters = PlaceRange, ClaimRadiusMeters = ClaimRadius, MovementSpeedMetersPerSecond = Speed,
        TravelFreeRadiusMeters = TravelFreeRadius, TravelMinCostWayfeathers = TravelMinCost, TravelMaxCostWayfeathers = TravelMaxCost,
        TravelMaxCostDistanceMeters = TravelMaxCostDistance,
    };

    public bool InCombat(Avatar a) => a.Target != null || NowMs() < a.CombatUntil;

    // ---------------------------------------------------------------- seeding

    // Each new anchor (a spawn or travel spot with no seeded ground near it) gets a few beings and nodes of its own.
    public void EnsureSeeded(double lat, double lon)
    {
        foreach (var s in _seeded) if (Meters(s.Lat, s.Lon, lat, lon) < SeedSpacing) return;
        _seeded.Add((lat, lon));
        var wild = WildDef();
        SpawnBeing(wild, lat, lon, 45, 20, 0);
        SpawnBeing(wild, lat, lon, -35, -50, 1);
        var shop = ShopkeeperDef();
        if (shop != null) SpawnBeing(shop, lat, lon, 25, -20, 0);
        var node = SeedNode();
        double[][] spots = { new[] { 30.0, 35 }, new[] { -40.0, 15 }, new[] { 10.0, -60 }, new[] { 60.0, -30 } };
        foreach (var s in spots)
        {
            var (nlat, nlon) = Offset(lat, lon, s[0], s[1]);
            AddThing(new Thing { Id = NewId("node"), Kind = ObjectKind.ResourceNode, Lat = nlat, Lon = nlon, Code = node.Code, ItemCode = node.ItemCode, Capacity = node.Capacity, Remaining = node.Capacity, RespawnMode = node.RespawnMode });
        }
    }

    // A being from the content catalog (wild or an NPC), `extra` levels above its definition.
    void SpawnBeing(CharacterDef def, double lat, double lon, double north, double east, int extra)
    {
        var (blat, blon) = Offset(lat, lon, north, east);
        var b = new Being
        {
            Id = NewId("being"), Code = def.Code, Level = def.Level + extra, Behavior = def.Behavior == "shopkeeper" ? "shopkeeper" : "wild", ShopCode = def.ShopCode,
            Lat = blat, Lon = blon, HomeLat = blat, HomeLon = blon, MaxHp = def.Hp + 10 * extra, Power = Math.Max(1, def.Damage - 2 + extra),
        };
        b.Hp = b.MaxHp;
        Beings[b.Id] = b;
    }

    public void AddThing(Thing t)
    {
        t.Cell = CellOf(t.Lat, t.Lon);
        Things[t.Id] = t;
        SyncThing(t);
    }

    public void RemoveThing(Thing t)
    {
        Things.Remove(t.Id);
        var sync = new ObjectSync { CellId = t.Cell, Full = false };
        sync.RemovedObjectIds.Add(t.Id);
        foreach (var s in WorldSessions) if (s.KnownCells.Contains(t.Cell)) s.Send(new ServerFrame { ObjectSync = sync });
    }

    // Sends an object's new state to every session that holds its cell.
    public void SyncThing(Thing t)
    {
        var sync = new ObjectSync { CellId = t.Cell, Full = false };
        sync.Objects.Add(t.ToProto());
        foreach (var s in WorldSessions) if (s.KnownCells.Contains(t.Cell)) s.Send(new ServerFrame { ObjectSync = sync });
    }

    public void EventTo(string accountId, WorldEventFrame ev)
    {
        foreach (var s in WorldSessions) if (s.AccountId == accountId) s.Send(new ServerFrame { Event = ev });
    }

    public void EventNear(double lat, double lon, WorldEventFrame ev)
    {
        foreach (var s in WorldSessions)
            if (s.Avatar != null && Meters(s.Avatar.Lat, s.Avatar.Lon, lat, lon) <= ViewRadius) s.Send(new ServerFrame { Event = ev });
    }

    public void Notice(string accountId, string message) =>
        EventTo(accountId, new WorldEventFrame { Notice = new NoticeEvent { Message = message, Severity = "info", Context = "world" } });

    public void InvChanged(string accountId, string reason) =>
        EventTo(accountId, new WorldEventFrame { InventoryChanged = new InventoryChangedEvent { Reason = reason } });

    // Full syncs for the cells around a session's player that it does not hold yet.
    public void SyncCells(GatewaySession s)
    {
        var a = s.Avatar;
        for (int dn = -1; dn <= 1; dn++)
            for (int de = -1; de <= 1; de++)
            {
                var (lat, lon) = Offset(a.Lat, a.Lon, dn * 400, de * 400);
                var cell = CellOf(lat, lon);
                if (!s.KnownCells.Add(cell)) continue;
                var sync = new ObjectSync { CellId = cell, Full = true };
                foreach (var t in Things.Values) if (t.Cell == cell) sync.Objects.Add(t.ToProto());
                s.Send(new ServerFrame { ObjectSync = sync });
            }
    }

    // ---------------------------------------------------------------- snapshots

    public EntitySnapshot SnapshotFor(Avatar self)
    {
        long now = NowMs();
        var snap = new EntitySnapshot { SnapshotSequence = ++_snapshotSeq, PartitionId = "stand-in", AuthorityEpoch = 1, Tunables = Tunables(), ServerNowUnixMs = now };
        foreach (var a in Avatars.Values)
        {
            if (a != self && (a.Sessions == 0 || Meters(a.Lat, a.Lon, self.Lat, self.Lon) > ViewRadius)) continue;
            var e = new EntityState
            {
                EntityId = a.AccountId, Kind = EntityKind.Player, DisplayName = a.Name, OwnerAccountId = a.AccountId, InCombat = InCombat(a),
                Position = new WorldPosition { Latitude = a.Lat, Longitude = a.Lon },
                RoamCenter = new WorldPosition { Latitude = a.RoamLat, Longitude = a.RoamLon },
                Vitals = new CombatantVitals { Hp = a.Hp, MaxHp = a.MaxHp },
            };
            if (a.BusyEnd > now) e.Busy = new BusyState { Action = a.BusyAction, StartedAtUnixMs = a.BusyStart, EndsAtUnixMs = a.BusyEnd, TargetObjectId = a.BusyObject };
            snap.Entities.Add(e);
        }
        foreach (var b in Beings.Values)
        {
            if (b.Dead || Meters(b.Lat, b.Lon, self.Lat, self.Lon) > ViewRadius) continue;
            var e = new EntityState
            {
                EntityId = b.Id, Kind = b.Kind, OwnerAccountId = b.Owner, InCombat = b.Target != null, DisplayName = b.Code,
                Position = new WorldPosition { Latitude = b.Lat, Longitude = b.Lon },
                RoamCenter = new WorldPosition { Latitude = b.HomeLat, Longitude = b.HomeLon },
                Vitals = new CombatantVitals { Hp = b.Hp, MaxHp = b.MaxHp },
            };
            if (b.Kind == EntityKind.Worker)
                e.Worker = new WorkerMeta { DefinitionCode = b.Code, Activity = b.Activity, Carrying = b.Carrying, Capacity = b.Capacity };
            else
                e.Enemy = new EnemyMeta { DefinitionCode = b.Code, Level = b.Level, AiState = b.Target != null ? "engaged" : "idle", Behavior = b.Behavior, ShopCode = b.ShopCode };
            snap.Entities.Add(e);
        }
        return snap;
    }

    // ---------------------------------------------------------------- the tick

    public void StartWorldLoop(CancellationToken stopping)
    {
        _ = Task.Run(async () =>
        {
            using var timer = new PeriodicTimer(TimeSpan.FromMilliseconds(250));
            try
            {
                while (await timer.WaitForNextTickAsync(stopping))
                {
                    try { lock (Gate) Tick(); }
                    catch (Exception e) { Console.Error.WriteLine("[gateway] tick failed: " + e); }
                }
            }
            catch (OperationCanceledException) { }
        });
    }

    void Tick()
    {
        long now = NowMs();
        _tick++;
        foreach (var a in Avatars.Values) if (a.Sessions > 0) TickAvatar(a, now);
        foreach (var b in Beings.Values.ToList()) TickBeing(b, now);
        foreach (var t in Things.Values.ToList()) TickThing(t, now);
        foreach (var s in WorldSessions.ToList())
        {
            if (s.Avatar == null) continue;
            SyncCells(s);
            if (_tick % 2 == 0) s.Send(new ServerFrame { Snapshot = SnapshotFor(s.Avatar) });
        }
    }

    void TickAvatar(Avatar a, long now)
    {
        if (a.ToLat != null)
        {
            double step = Speed * 0.25, left = Meters(a.Lat, a.Lon, a.ToLat.Value, a.ToLon.Value);
            if (left <= step) { a.Lat = a.ToLat.Value; a.Lon = a.ToLon.Value; a.ToLat = a.ToLon = null; }
            else { double f = step / left; a.Lat += (a.ToLat.Value - a.Lat) * f; a.Lon += (a.ToLon.Value - a.Lon) * f; }
        }
        if (a.BusyEnd > 0 && now >= a.BusyEnd) FinishBusy(a, now);
        var account = FindAccount(a.AccountId);
        if (account != null) { account.Lat = a.Lat; account.Lon = a.Lon; }
        if (a.Target != null) TickFight(a, now);
        else if (a.Hp < a.MaxHp && now >= a.CombatUntil && now >= a.RegenAt) { a.Hp = Math.Min(a.MaxHp, a.Hp + 2); a.RegenAt = now + 2000; }
    }

    void TickFight(Avatar a, long now)
    {
        if (!Beings.TryGetValue(a.Target, out var b) || b.Dead) { a.Target = null; return; }
        double d = Meters(a.Lat, a.Lon, b.Lat, b.Lon);
        if (d > LeashRadius || (b.Owner == "" && Meters(b.HomeLat, b.HomeLon, a.Lat, a.Lon) > LeashRadius))
        {
            EndFight(a, b, b.Owner == "" ? "leash" : "disengaged");
            return;
        }
        if (now >= a.NextSwingAt && d <= Reach)
        {
            a.NextSwingAt = now + SwingMs;
            Swing(a.AccountId, b, PlayerPower(a.AccountId), a.Lat, a.Lon);
            foreach (var g in Beings.Values.ToList())
                if (g.Owner == a.AccountId && g.Behavior == "guard" && g.Stance == "assist" && !g.Dead && !b.Dead && Meters(g.Lat, g.Lon, b.Lat, b.Lon) <= LeashRadius)
                    Swing(g.Id, b, g.Power + WeaponPower(g.Owner, g.Weapon), g.Lat, g.Lon);
            if (b.Dead) return;
        }
        // The being answers: it closes in on the player and swings back (workers and shopkeepers do not).
        if (b.Behavior == "worker" || b.Behavior == "shopkeeper") return;
        if (d > 8) { double f = Math.Min(1, 8 * 0.25 / d); b.Lat += (a.Lat - b.Lat) * f; b.Lon += (a.Lon - b.Lon) * f; }
        if (now >= b.NextSwingAt && d <= Reach)
        {
            b.NextSwingAt = now + SwingMs + 300;
            var (outcome, dmg) = Roll(b.Power + WeaponPower(b.Owner, b.Weapon));
            a.Hp = Math.Max(0, a.Hp - dmg);
            a.CombatUntil = now + CombatCoolMs;
            EventNear(a.Lat, a.Lon, new WorldEventFrame { AttackResolved = new AttackResolvedEvent { AttackerEntityId = b.Id, DefenderEntityId = a.AccountId, Outcome = outcome, Damage = dmg, DefenderHpAfter = a.Hp } });
            if (a.Hp <= 0) PlayerDied(a, b);
        }
    }

    // One swing at a being; handles its death and the killer's reward.
    public void Swing(string attackerId, Being b, int power, double lat, double lon)
    {
        var (outcome, dmg) = Roll(power);
        b.Hp = Math.Max(0, b.Hp - dmg);
        b.Target ??= attackerId;
        EventNear(lat, lon, new WorldEventFrame { AttackResolved = new AttackResolvedEvent { AttackerEntityId = attackerId, DefenderEntityId = b.Id, Outcome = outcome, Damage = dmg, DefenderHpAfter = b.Hp } });
        if (!b.Dead) return;
        long now = NowMs();
        foreach (var a in Avatars.Values.Where(x => x.Target == b.Id).ToList())
        {
            a.Target = null;
            a.CombatUntil = now + CombatCoolMs / 2;
            EventTo(a.AccountId, new WorldEventFrame { EngagementEnded = new EngagementEndedEvent { EntityId = a.AccountId, OtherEntityId = b.Id, Reason = "death" } });
        }
        string killer = Avatars.ContainsKey(attackerId) ? attackerId : Beings.TryGetValue(attackerId, out var g) ? g.Owner : "";
        if (b.Owner == "")
        {
            b.RespawnAt = now + 30000;
            if (killer != "" && b.Behavior == "wild") { CountKill(killer); GrantKill(killer, b); }
        }
        else
        {
            // A defeated deployed being is knocked out of the world and its item goes back to its owner.
            Beings.Remove(b.Id);
            ReturnDeployedItem(b);
            Notice(b.Owner, $"your {b.Behavior} was knocked out — its item is back in your inventory");
        }
    }

    void GrantKill(string accountId, Being b)
    {
        long crowns = 5 + 3L * b.Level;
        GiveCurrency(accountId, "crowns", crowns);
        EventTo(accountId, new WorldEventFrame { RewardGranted = new RewardGrantedEvent { ReceiptId = NewId("rcpt"), Kind = "currency", Currency = "crowns", Amount = crowns } });
        // A wolf leaves its pelt (a crafting material).
        if (b.Code.Contains("wolf") && Catalog.Item("wolf_pelt") != null)
        {
            GiveStack(accountId, "wolf_pelt", 1);
            EventTo(accountId, new WorldEventFrame { RewardGranted = new RewardGrantedEvent { ReceiptId = NewId("rcpt"), Kind = "stack", DefinitionId = "wolf_pelt", Amount = 1 } });
        }
        SendXp(accountId, "combat", 10L * b.Level);
    }

    public void SendXp(string accountId, string skill, long xp)
    {
        var (total, newLevel) = AddSkillXp(accountId, skill, xp);
        EventTo(accountId, new WorldEventFrame { SkillXp = new SkillXpEvent { SkillId = skill, XpGained = xp, NewLevel = newLevel, ReceiptId = NewId("xp"), TotalXp = total } });
    }

    void PlayerDied(Avatar a, Being b)
    {
        EndFight(a, b, "death");
        CountDeath(a.AccountId);
        a.Hp = a.MaxHp;
        a.ToLat = a.ToLon = null;
        a.BusyEnd = 0;
        // Respawn at the travel point (the roam centre); the next snapshot shows it.
        a.Lat = a.RoamLat; a.Lon = a.RoamLon;
    }

    void EndFight(Avatar a, Being b, string reason)
    {
        a.Target = null;
        if (b.Target == a.AccountId) b.Target = null;
        if (b.Owner == "" && !b.Dead) { b.Lat = b.HomeLat; b.Lon = b.HomeLon; b.Hp = b.MaxHp; }
        EventTo(a.AccountId, new WorldEventFrame { EngagementEnded = new EngagementEndedEvent { EntityId = a.AccountId, OtherEntityId = b.Id, Reason = reason } });
    }

    (string, int) Roll(int power)
    {
        int r = _dice.Next(100);
        if (r < 10) return ("miss", 0);
        if (r < 15) return ("dodge", 0);
        int dmg = power + _dice.Next(0, 4);
        if (r < 25) return ("crit", dmg * 2);
        if (r < 35) return ("glancing", Math.Max(1, dmg / 2));
        return ("hit", dmg);
    }

    void TickBeing(Being b, long now)
    {
        if (b.Dead)
        {
            if (b.RespawnAt > 0 && now >= b.RespawnAt) { b.Hp = b.MaxHp; b.Lat = b.HomeLat; b.Lon = b.HomeLon; b.Target = null; b.RespawnAt = 0; }
            return;
        }
        if (b.Target != null && !Avatars.Values.Any(a => a.Target == b.Id)) b.Target = null;
        if (b.Owner == "") return;
        Avatars.TryGetValue(b.Owner, out var owner);
        // Guards told to follow (or assist) keep near their owner while the owner is in the world.
        if (b.Behavior == "guard" && b.Stance != "guard" && owner != null)
        {
            double d = Meters(b.Lat, b.Lon, owner.Lat, owner.Lon);
            if (d > 6) { double f = Math.Min(1, Math.Max(0, d - 5) / d); b.Lat += (owner.Lat - b.Lat) * f; b.Lon += (owner.Lon - b.Lon) * f; }
        }
        // Workers gather from the nearest node within reach, one unit per cycle, up to their capacity.
        if (b.Kind == EntityKind.Worker && now >= b.NextWorkAt)
        {
            b.NextWorkAt = now + 5000;
            var node = Things.Values.Where(t => t.Kind == ObjectKind.ResourceNode && Meters(t.Lat, t.Lon, b.Lat, b.Lon) <= 80)
                .OrderBy(t => Meters(t.Lat, t.Lon, b.Lat, b.Lon)).FirstOrDefault();
            if (node == null) b.Activity = "idle";
            else if (b.Carrying >= b.Capacity) b.Activity = "full";
            else { b.Carrying++; b.YieldCode = node.ItemCode; b.Activity = b.Carrying >= b.Capacity ? "full" : "working"; }
        }
    }

    void TickThing(Thing t, long now)
    {
        if (t.Kind == ObjectKind.ResourceNode && t.Remaining <= 0 && t.GatherableAt > 0 && now >= t.GatherableAt)
        {
            t.Remaining = t.Capacity;
            t.GatherableAt = 0;
            SyncThing(t);
        }
        else if (t.Kind == ObjectKind.Flag && t.BurnEnd > 0)
        {
            double f = Math.Clamp((double)(now - t.BurnStart) / Math.Max(1, t.BurnEnd - t.BurnStart), 0, 1);
            int hp = (int)Math.Round(t.HpAtBurnStart * (1 - f));
            if (now >= t.BurnEnd) DestroyFlag(t, "burned down");
            else if (hp != t.Health && _tick % 8 == 0) { t.Health = hp; SyncThing(t); }
        }
        else if (t.Kind == ObjectKind.GroundItem && t.ExpiresAt > 0 && now >= t.ExpiresAt) RemoveThing(t);
    }

    // A flag leaves the world: burned down, destroyed in a fight or deleted by moderation.
    public void DestroyFlag(Thing t, string how)
    {
        RemoveThing(t);
        foreach (var s in WorldSessions) s.Send(new ServerFrame { Event = new WorldEventFrame { FlagRemoved = new FlagRemovedEvent { FlagId = t.Id } } });
        if (how != null)
            MailWorld(t.Owner, "flag_destroyed", "", $"Your flag {FlagLabel(t)} was {how}.", t.Id);
        FlagGone(t);
    }

    public static string FlagLabel(Thing t) => string.IsNullOrEmpty(t.Name) ? "near " + t.Lat.ToString("F4") + ", " + t.Lon.ToString("F4") : "\"" + t.Name + "\"";

    void FinishBusy(Avatar a, long now)
    {
        string action = a.BusyAction, objectId = a.BusyObject;
        a.BusyEnd = 0; a.BusyAction = ""; a.BusyObject = "";
        if (action != "gather" || !Things.TryGetValue(objectId, out var node)) return;
        if (node.Remaining <= 0)
        {
            EventTo(a.AccountId, new WorldEventFrame { GatherCanceled = new GatherCanceledEvent { EntityId = a.AccountId, NodeId = node.Id, Reason = "node_depleted" } });
            return;
        }
        node.Remaining--;
        if (node.Remaining <= 0) node.GatherableAt = now + 1000L * (Catalog.Node(node.Code)?.RespawnSeconds ?? 60);
        const int Per = 5;
        GiveStack(a.AccountId, node.ItemCode, Per);
        EventNear(node.Lat, node.Lon, new WorldEventFrame { ResourceGathered = new ResourceGatheredEvent { NodeId = node.Id, ByEntityId = a.AccountId, ItemCode = node.ItemCode, Quantity = Per, RemainingYield = node.Remaining } });
        SyncThing(node);
        EventTo(a.AccountId, new WorldEventFrame { RewardGranted = new RewardGrantedEvent { ReceiptId = NewId("rcpt"), Kind = "stack", DefinitionId = node.ItemCode, Amount = Per } });
        SendXp(a.AccountId, "woodcutting", 8);
    }

    // Travel: the player and its walk ring jump to a spot; new ground there gets its own seeding.
    public void TeleportAvatar(Avatar a, double lat, double lon)
    {
        a.Lat = a.RoamLat = lat; a.Lon = a.RoamLon = lon;
        a.ToLat = a.ToLon = null;
        a.BusyEnd = 0;
        EnsureSeeded(lat, lon);
        EventTo(a.AccountId, new WorldEventFrame { EntityTeleported = new EntityTeleportedEvent { EntityId = a.AccountId, Position = new WorldPosition { Latitude = lat, Longitude = lon } } });
        foreach (var s in WorldSessions) if (s.Avatar == a) { s.KnownCells.Clear(); SyncCells(s); }
    }

    // The claim (if any) covering a point, other than the given account's own.
    public Thing ClaimAt(double lat, double lon) =>
        Things.Values.FirstOrDefault(t => t.Kind == ObjectKind.Flag && Meters(t.Lat, t.Lon, lat, lon) <= t.ClaimRadius);
}
