// Stand-in for the game's backend (not the real server): the in-memory state that the REST routes and the
// realtime gateway share. One object, guarded by Gate (a re-entrant lock: every method here takes it, and callers
// may hold it across several calls). The gateway adds its own members in other partial files of this class.
// Events are raised while Gate is held: handlers must only queue work, never block.
using System.Security.Cryptography;

namespace GameServer;

public sealed class ServerOptions
{
    public string MinClientVersion = "";
    public readonly HashSet<string> Staff = new(StringComparer.OrdinalIgnoreCase);
    public int AccessTokenSeconds = 3600;
    public int TicketSeconds = 60;
    // Overload shed: the next N game-client requests get 429 with Retry-After: 1 (the operator's `busy N`).
    public int ShedNext;
}

public sealed class ItemInstance
{
    public string Id, DefinitionId, EquippedSlot = "", State = "owned";
    public int EnhancementStep;
}

public sealed class Account
{
    public string Id, Username, Email, Password, Gender, Role = "player", DisplayName, Bio = "";
    public bool EmailVerified, Provisioned;
    public string VerifyCode, ResetCode;
    public DateTimeOffset CreatedAt, LastActiveAt;
    // Anchor = the spawn / travel point; HasAnchor false until the first PUT.
    public bool HasAnchor, AnchorAdjusted;
    public double AnchorLat, AnchorLon;
    public DateTimeOffset AnchorUpdatedAt;
    public long AnchorRevision;
    // Live world position, kept by the gateway (0,0 = not in the world yet).
    public double Lat, Lon;
    public bool Online;
    public readonly Dictionary<string, long> Wallet = new();
    public readonly Dictionary<string, long> Stacks = new();
    public readonly List<ItemInstance> Items = new();
    public readonly List<string> Trophies = new();
    // Social sets hold account ids.
    public readonly HashSet<string> Friends = new(), IncomingRequests = new(), OutgoingRequests = new(), Enemies = new();
    public readonly HashSet<string> PassageGranted = new(), PassageRequests = new();
    public readonly Dictionary<string, long> SkillXp = new();
    public long Kills, Deaths, TotalXp;
    public string BanReason;
    public DateTimeOffset? BanUntil;
    public bool IsBanned(DateTimeOffset now) => BanUntil != null && BanUntil > now;
}

public sealed class ChatRow
{
    public long Seq, SentAtUnixMs;
    public string MessageId, Channel, AccountId, Username, Body, ClientMessageId;
}

public sealed class MailRow
{
    public long Id, SentAtUnixMs;
    public string MessageId, ToAccountId, Kind, SenderUsername, SenderAccountId, Body, FlagId = "", ClientMessageId;
    public bool Read;
}

public sealed class FlagRow
{
    public string Id, OwnerAccountId, OwnerName, DefinitionId = "player_flag", Tier = "standard", AccessPolicy = "normal", Name = "";
    public double Lat, Lon, ClaimRadiusMeters = 60;
    public int Health = 100, MaxHealth = 100, HpAtBurnStart;
    public long FeeCrowns, BurnStartedAtUnixMs, BurnEndsAtUnixMs;
    public string CellId => ServerState.CellOf(Lat, Lon);
}

public sealed class ShopListing
{
    public string ListingId, ShopRef, SellerAccountId, ItemInstanceId, DefinitionId, Currency = "crowns";
    public long Price;
}

public sealed partial class ServerState
{
    public readonly object Gate = new();
    public readonly ServerOptions Options;
    public readonly DateTimeOffset StartedAt = DateTimeOffset.UtcNow;
    public readonly Dictionary<string, Account> Accounts = new();
    public readonly Dictionary<string, (string AccountId, DateTimeOffset Expires)> AccessTokens = new();
    public readonly Dictionary<string, string> RefreshTokens = new();
    public readonly Dictionary<string, (string AccountId, string Nonce, DateTimeOffset Expires)> Tickets = new();
    public readonly Dictionary<string, List<ChatRow>> Chat = new(StringComparer.OrdinalIgnoreCase);
    public readonly List<MailRow> Mail = new();
    public readonly Dictionary<string, FlagRow> Flags = new();
    public readonly List<ShopListing> Listings = new();
    // Answers already given to an idempotency key (requestId, craftId, clientMessageId), per account.
    public readonly Dictionary<string, object> Replays = new();
    long _mailSeq;
    readonly Dictionary<string, long> _chatSeq = new(StringComparer.OrdinalIgnoreCase);

    public event Action<ChatRow> ChatPosted;
    public event Action<MailRow> MailPosted;
    public event Action<FlagRow> FlagRemoved;
    // (account, latitude, longitude): a staff "go to" moved the account; the gateway moves its entity.
    public event Action<Account, double, double> Teleported;
    // Wallet, stacks or items of the account changed through REST (craft, forge, grant).
    public event Action<Account> InventoryChanged;

    public ServerState(ServerOptions options) => Options = options;

    public static string NewId() => Guid.NewGuid().ToString("N");
    public static string NewSecret() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
    public static long NowMs() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    public static string CellOf(double lat, double lon) =>
        $"c{(long)Math.Floor(lat * 100)}_{(long)Math.Floor(lon * 100)}";

    // The stand-in's water: a strip of the river west of Manhattan (lat 40.70..40.83, lon -74.020..-74.011).
    public static bool IsWater(double lat, double lon) =>
        lat > 40.70 && lat < 40.83 && lon > -74.020 && lon < -74.011;

    public static double DistanceMeters(double lat1, double lon1, double lat2, double lon2)
    {
        double r = 6371000, p1 = lat1 * Math.PI / 180, p2 = lat2 * Math.PI / 180;
        double dp = p2 - p1, dl = (lon2 - lon1) * Math.PI / 180;
        double a = Math.Sin(dp / 2) * Math.Sin(dp / 2) + Math.Cos(p1) * Math.Cos(p2) * Math.Sin(dl / 2) * Math.Sin(dl / 2);
        return 2 * r * Math.Asin(Math.Sqrt(a));
    }

    public Account FindAccount(string id)
    {
        lock (Gate) return id != null && Accounts.TryGetValue(id, out var a) ? a : null;
    }

    public Account FindByUsername(string username)
    {
        lock (Gate) return Accounts.Values.FirstOrDefault(a => string.Equals(a.Username, username, StringComparison.OrdinalIgnoreCase));
    }

    public Account FindByLogin(string usernameOrEmail)
    {
        lock (Gate) return FindByUsername(usernameOrEmail)
            ?? Accounts.Values.FirstOrDefault(a => string.Equals(a.Email, usernameOrEmail, StringComparison.OrdinalIgnoreCase));
    }

    public Account CreateAccount(string email, string username, string password, string gender)
    {
        lock (Gate)
        {
            var a = new Account
            {
                Id = NewId(), Username = username, DisplayName = username, Email = email, Password = password,
                Gender = string.IsNullOrEmpty(gender) ? "unspecified" : gender, CreatedAt = DateTimeOffset.UtcNow,
                LastActiveAt = DateTimeOffset.UtcNow, VerifyCode = NewCode(),
                Role = Options.Staff.Contains(username) ? "admin" : "player"
            };
            Accounts[a.Id] = a;
            return a;
        }
    }

    // Provisioning gives the new character its starting kit.
    public void Provision(Account a)
    {
        lock (Gate)
        {
            if (a.Provisioned) return;
            a.Provisioned = true;
            AddCurrency(a, "crowns", 250);
            AddCurrency(a, "wayfeathers", 20);
            AddStack(a, "wood", 150);
            AddStack(a, "arrows", 20);
            AddStack(a, "healing_potion", 3);
            var sword = AddItem(a, "iron_sword");
            sword.EquippedSlot = "weapon";
            AddItem(a, "hunting_bow");
            AddItem(a, "guard_contract");
            AddItem(a, "worker_contract");
            AddItem(a, "shopkeeper_contract");
        }
    }

    public static string NewCode() => RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");

    public (string Access, string Refresh, DateTimeOffset Expires) IssueTokens(Account a)
    {
        lock (Gate)
        {
            var expires = DateTimeOffset.UtcNow.AddSeconds(Options.AccessTokenSeconds);
            var access = NewSecret();
            var refresh = NewSecret();
            AccessTokens[access] = (a.Id, expires);
            RefreshTokens[refresh] = a.Id;
            return (access, refresh, expires);
        }
    }

    public Account AccountForAccessToken(string token)
    {
        lock (Gate)
        {
            if (token == null || !AccessTokens.TryGetValue(token, out var t)) return null;
            if (t.Expires <= DateTimeOffset.UtcNow) { AccessTokens.Remove(token); return null; }
            return FindAccount(t.AccountId);
        }
    }

    // Rotation: the old refresh token is spent, a new pair is issued; null when the token is unknown or spent.
    public (string Access, string Refresh, DateTimeOffset Expires)? Rotate(string refreshToken)
    {
        lock (Gate)
        {
            if (refreshToken == null || !RefreshTokens.Remove(refreshToken, out var id)) return null;
            var a = FindAccount(id);
            return a == null ? null : IssueTokens(a);
        }
    }

    public void RevokeRefresh(string refreshToken)
    {
        lock (Gate) if (refreshToken != null) RefreshTokens.Remove(refreshToken);
    }

    public (string Ticket, DateTimeOffset Expires) IssueTicket(Account a, string nonce)
    {
        lock (Gate)
        {
            var ticket = NewSecret();
            var expires = DateTimeOffset.UtcNow.AddSeconds(Options.TicketSeconds);
            Tickets[ticket] = (a.Id, nonce ?? "", expires);
            return (ticket, expires);
        }
    }

    // One use: the ticket is gone after this call. Returns the account when the ticket is live and the nonce
    // matches the one given with the ticket request (a null nonce skips that check).
    public Account ConsumeTicket(string ticket, string nonce = null)
    {
        lock (Gate)
        {
            if (ticket == null || !Tickets.Remove(ticket, out var t)) return null;
            if (t.Expires <= DateTimeOffset.UtcNow || (nonce != null && nonce != t.Nonce)) return null;
            return FindAccount(t.AccountId);
        }
    }

    public long Balance(Account a, string currency)
    {
        lock (Gate) return a.Wallet.TryGetValue(currency, out var v) ? v : 0;
    }

    public void AddCurrency(Account a, string currency, long amount)
    {
        lock (Gate) a.Wallet[currency] = Balance(a, currency) + amount;
    }

    public bool TryTakeCurrency(Account a, string currency, long amount)
    {
        lock (Gate)
        {
            if (amount < 0 || Balance(a, currency) < amount) return false;
            a.Wallet[currency] = Balance(a, currency) - amount;
            return true;
        }
    }

    public long StackCount(Account a, string definitionId)
    {
        lock (Gate) return a.Stacks.TryGetValue(definitionId, out var v) ? v : 0;
    }

    public void AddStack(Account a, string definitionId, long quantity)
    {
        lock (Gate) a.Stacks[definitionId] = StackCount(a, definitionId) + quantity;
    }

    public bool TryTakeStack(Account a, string definitionId, long quantity)
    {
        lock (Gate)
        {
            var have = StackCount(a, definitionId);
            if (quantity < 0 || have < quantity) return false;
            if (have == quantity) a.Stacks.Remove(definitionId); else a.Stacks[definitionId] = have - quantity;
            return true;
        }
    }

    public ItemInstance AddItem(Account a, string definitionId, int enhancementStep = 0)
    {
        lock (Gate)
        {
            var item = new ItemInstance { Id = NewId(), DefinitionId = definitionId, EnhancementStep = enhancementStep };
            a.Items.Add(item);
            return item;
        }
    }

    public ItemInstance FindItem(Account a, string itemInstanceId)
    {
        lock (Gate) return a.Items.FirstOrDefault(i => i.Id == itemInstanceId);
    }

    // Removes the instance (and its trophy and shop listing); null when the account does not hold it.
    public ItemInstance RemoveItem(Account a, string itemInstanceId)
    {
        lock (Gate)
        {
            var item = FindItem(a, itemInstanceId);
            if (item == null) return null;
            a.Items.Remove(item);
            a.Trophies.Remove(itemInstanceId);
            Listings.RemoveAll(l => l.ItemInstanceId == itemInstanceId);
            return item;
        }
    }

    public void RaiseInventoryChanged(Account a)
    {
        lock (Gate) InventoryChanged?.Invoke(a);
    }

    // Chat seq counts per channel from 1; a repeated clientMessageId returns the stored row without a new post.
    public ChatRow PostChat(Account from, string channel, string body, string clientMessageId)
    {
        lock (Gate)
        {
            if (!Chat.TryGetValue(channel, out var rows)) Chat[channel] = rows = new List<ChatRow>();
            if (!string.IsNullOrEmpty(clientMessageId))
            {
                var seen = rows.FirstOrDefault(r => r.AccountId == from.Id && r.ClientMessageId == clientMessageId);
                if (seen != null) return seen;
            }
            var row = new ChatRow
            {
                Seq = _chatSeq[channel] = (_chatSeq.TryGetValue(channel, out var s) ? s : 0) + 1,
                MessageId = NewId(), Channel = channel.ToLowerInvariant(), AccountId = from.Id,
                Username = from.Username, Body = body, SentAtUnixMs = NowMs(), ClientMessageId = clientMessageId
            };
            rows.Add(row);
            if (rows.Count > 500) rows.RemoveAt(0);
            ChatPosted?.Invoke(row);
            return row;
        }
    }

    // Mail ids are one global sequence; the gateway's mail frames carry the same number as seq.
    public MailRow PostMail(Account to, string kind, string senderUsername, string body, string flagId = null,
        string clientMessageId = null, string senderAccountId = null)
    {
        lock (Gate)
        {
            if (!string.IsNullOrEmpty(clientMessageId))
            {
                var seen = Mail.FirstOrDefault(m => m.SenderAccountId == senderAccountId && m.ClientMessageId == clientMessageId);
                if (seen != null) return seen;
            }
            var row = new MailRow
            {
                Id = ++_mailSeq, MessageId = NewId(), ToAccountId = to.Id, Kind = kind, SenderUsername = senderUsername ?? "",
                SenderAccountId = senderAccountId, Body = body ?? "", FlagId = flagId ?? "", SentAtUnixMs = NowMs(),
                ClientMessageId = clientMessageId
            };
            Mail.Add(row);
            MailPosted?.Invoke(row);
            return row;
        }
    }

    public FlagRow RemoveFlag(string flagId)
    {
        lock (Gate)
        {
            if (flagId == null || !Flags.Remove(flagId, out var flag)) return null;
            FlagRemoved?.Invoke(flag);
            return flag;
        }
    }

    public void Teleport(Account a, double lat, double lon)
    {
        lock (Gate)
        {
            a.Lat = lat;
            a.Lon = lon;
            Teleported?.Invoke(a, lat, lon);
        }
    }
}
