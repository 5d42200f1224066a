// Stand-in for the game's backend (not the real server): the realtime world gateway — one WebSocket at /ws,
// one binary protobuf ClientFrame / ServerFrame per message, served from the in-memory world.
using System.Net.WebSockets;
using System.Threading.Channels;
using Google.Protobuf;
using Rallavik.Contracts.Protobuf.Common.V1;
using Rallavik.Contracts.Protobuf.World.V1;

namespace GameServer;

public static class GatewayEndpoints
{
    public static void Map(WebApplication app, ServerState state)
    {
        state.StartWorldLoop(app.Lifetime.ApplicationStopping);
        state.HookGateway();
        app.Map("/ws", async (HttpContext context) =>
        {
            if (!context.WebSockets.IsWebSocketRequest) { context.Response.StatusCode = 400; return; }
            using WebSocket socket = await context.WebSockets.AcceptWebSocketAsync();
            await new GatewaySession(state, socket).RunAsync(context.RequestAborted);
        });
    }
}

// One client connection: a hello with a one-use ticket, then moves, pings and interactions until it closes.
public sealed class GatewaySession
{
    readonly ServerState _state;
    readonly WebSocket _socket;
    readonly Channel<ServerFrame> _outbox = Channel.CreateUnbounded<ServerFrame>(new UnboundedChannelOptions { SingleReader = true });
    long _sequence;
    public readonly string SessionId = ServerState.NewId("sess");
    public readonly HashSet<string> KnownCells = new();
    public string AccountId;
    public Avatar Avatar;
    public int Pings;

    // The gateway ends the connection with a Close frame (as on a deploy restart); the client then reconnects.
    public void Close() => _outbox.Writer.TryWrite(null);

    public GatewaySession(ServerState state, WebSocket socket) { _state = state; _socket = socket; }

    public void Send(ServerFrame frame) => _outbox.Writer.TryWrite(frame);

    public async Task RunAsync(CancellationToken aborted)
    {
        Task writer = WriteLoopAsync(aborted);
        try
        {
            using (var helloWait = CancellationTokenSource.CreateLinkedTokenSource(aborted))
            {
                helloWait.CancelAfter(TimeSpan.FromSeconds(10));
                ClientFrame first = await ReceiveAsync(helloWait.Token);
                ErrorDetail refusal = first?.Hello == null
                    ? new ErrorDetail { Code = "hello_expected", Message = "The first frame must be a hello." }
                    : null;
                if (refusal == null) lock (_state.Gate) refusal = _state.Join(this, first.Hello);
                if (refusal != null) { Send(new ServerFrame { Reject = new ServerReject { Error = refusal } }); return; }
            }
            while (true)
            {
                ClientFrame frame = await ReceiveAsync(aborted);
                if (frame == null) break;
                lock (_state.Gate) _state.Handle(this, frame);
            }
        }
        catch (OperationCanceledException) { }
        catch (WebSocketException) { }
        catch (InvalidProtocolBufferException) { }
        finally
        {
            lock (_state.Gate) _state.Leave(this);
            _outbox.Writer.TryComplete();
            try { await writer; } catch { }
            try
            {
                if (_socket.State == WebSocketState.Open || _socket.State == WebSocketState.CloseReceived)
                    await _socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "bye", CancellationToken.None);
            }
            catch { }
        }
    }

    async Task WriteLoopAsync(CancellationToken aborted)
    {
        await foreach (ServerFrame frame in _outbox.Reader.ReadAllAsync(aborted))
        {
            if (frame == null) { await _socket.CloseOutputAsync(WebSocketCloseStatus.EndpointUnavailable, "closed by the server", aborted); return; }
            frame.Sequence = ++_sequence;
            await _socket.SendAsync(frame.ToByteArray(), WebSocketMessageType.Binary, true, aborted);
        }
    }

    async Task<ClientFrame> ReceiveAsync(CancellationToken token)
    {
        byte[] buffer = new byte[16 * 1024];
        using var message = new MemoryStream();
        WebSocketReceiveResult result;
        do
        {
            result = await _socket.ReceiveAsync(buffer, token);
            if (result.MessageType == WebSocketMessageType.Close) return null;
            message.Write(buffer, 0, result.Count);
        }
        while (!result.EndOfMessage);
        return ClientFrame.Parser.ParseFrom(message.ToArray());
    }
}

public sealed partial class ServerState
{
    static ErrorDetail Error(string code, string message) => new() { Code = code, Message = message };

    // Under Gate. Null on success; otherwise the refusal to send.
    public ErrorDetail Join(GatewaySession s, ClientHello hello)
    {
        if (!TakeTicket(hello.Ticket, hello.Nonce, out string accountId))
            return Error("invalid_ticket", "Your session ticket is unknown, expired or already used — sign in again.");
        double lat = hello.SpawnPosition?.Latitude ?? 40.758, lon = hello.SpawnPosition?.Longitude ?? -73.9855;
        if (AnchorOf(accountId, out double alat, out double alon, out long revision)) { lat = alat; lon = alon; }
        if (!Avatars.TryGetValue(accountId, out Avatar a))
            Avatars[accountId] = a = new Avatar { AccountId = accountId, Lat = lat, Lon = lon, RoamLat = lat, RoamLon = lon };
        // An anchor set since the last entry (the first one, or a relocation, even to the same spot) puts the player
        // there; a plain reconnect keeps its spot.
        if (a.AnchorRevision != revision)
        {
            a.Lat = a.RoamLat = lat; a.Lon = a.RoamLon = lon; a.ToLat = a.ToLon = null;
        }
        a.AnchorRevision = revision;
        a.Name = UsernameOf(accountId);
        s.AccountId = accountId;
        s.Avatar = a;
        if (a.Sessions++ == 0) { Presence(a, true); SetOnline(a, true); }
        EnsureSeeded(a.RoamLat, a.RoamLon);
        s.Send(new ServerFrame { Welcome = new ServerWelcome { SessionId = s.SessionId, EntityId = accountId, ReconnectToken = NewId("rt") } });
        s.Send(new ServerFrame { Snapshot = SnapshotFor(a) });
        WorldSessions.Add(s);
        SyncCells(s);
        return null;
    }

    public void Leave(GatewaySession s)
    {
        if (!WorldSessions.Remove(s) || s.Avatar == null) return;
        Avatar a = s.Avatar;
        if (--a.Sessions > 0) return;
        a.Target = null;
        a.ToLat = a.ToLon = null;
        a.BusyEnd = 0;
        Presence(a, false);
        SetOnline(a, false);
    }

    void Presence(Avatar a, bool online)
    {
        var friends = new HashSet<string>(FriendsOf(a.AccountId));
        foreach (var s in WorldSessions)
            if (friends.Contains(s.AccountId))
                s.Send(new ServerFrame { Presence = new PresenceFrame { AccountId = a.AccountId, Username = a.Name, Online = online } });
    }

    public void Handle(GatewaySession s, ClientFrame frame)
    {
        switch (frame.FrameCase)
        {
            case ClientFrame.FrameOneofCase.Ping:
                s.Pings++;
                s.Send(new ServerFrame { Pong = new ServerPong { UnixMs = NowMs() } });
                break;
            case ClientFrame.FrameOneofCase.Move:
                s.Send(new ServerFrame { Ack = new InputAck { HighestProcessedInput = frame.Move.InputSequence, Error = Move(s.Avatar, frame.Move.Target) } });
                break;
            case ClientFrame.FrameOneofCase.Interact:
                s.Send(new ServerFrame { InteractionResult = Interact(s.Avatar, frame.Interact) });
                break;
        }
    }

    // A walk within the walk radius of the roam centre, not into a claim closed to this player.
    ErrorDetail Move(Avatar a, WorldPosition target)
    {
        if (target == null) return Error("bad_target", "That route is blocked.");
        if (Meters(a.RoamLat, a.RoamLon, target.Latitude, target.Longitude) > WalkRadius + 1)
            return Error("out_of_range", "That's beyond your walk radius — travel to go farther.");
        Thing claim = ClaimAt(target.Latitude, target.Longitude);
        if (claim != null && !MayEnter(a.AccountId, claim))
            return Error("claimed", $"That land is claimed by {claim.OwnerName} and closed to you.");
        if (a.BusyEnd > 0 && a.BusyAction == "gather")
        {
            EventTo(a.AccountId, new WorldEventFrame { GatherCanceled = new GatherCanceledEvent { EntityId = a.AccountId, NodeId = a.BusyObject, Reason = "moved" } });
            a.BusyEnd = 0;
        }
        a.ToLat = target.Latitude;
        a.ToLon = target.Longitude;
        return null;
    }

    // Walking into a claim: its owner always; others unless it is private and they hold no passage.
    bool MayEnter(string accountId, Thing flag) =>
        flag.Owner == accountId || flag.Policy != "private" || HasPassage(flag.Owner, accountId);
}
