/*
 * Keeps one binary WebSocket session with the world gateway, exchanging protobuf ClientFrame and
 * ServerFrame messages. ConnectAsync must run first: it opens the socket, sends a hello and waits
 * for a welcome or reject, and only on a welcome starts the receive and heartbeat loops, which
 * then run in the background on the shared lifetime token. Every outgoing command funnels through
 * SendAsync, which numbers nothing itself but serializes sends through a one-slot semaphore.
 * Incoming frames are split by kind and raised as events, and Dispose cancels the lifetime token
 * to stop both loops.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Rallavik.Contracts.Protobuf.Common.V1;
using Rallavik.Contracts.Protobuf.World.V1;
using System.Net.WebSockets;
using Google.Protobuf;

namespace WalkingSkeleton.Net
{
    public sealed class PlatformWorldClient : IDisposable
    {
        /// <summary>
        /// Sent in the hello so the gateway can check which wire protocol this client speaks.
        /// </summary>
        private const int ProtocolVersion = 1;
        /// <summary>
        /// Size of one read from the socket; messages larger than this are rebuilt from several
        /// reads in ReceiveFrameAsync.
        /// </summary>
        private const int ReceiveBufferBytes = 64 * 1024;
        private readonly ClientWebSocket _socket = new();
        /// <summary>
        /// One-slot gate: the ClientWebSocket allows only one send in flight, and the heartbeat,
        /// moves and interactions can all send concurrently.
        /// </summary>
        private readonly SemaphoreSlim _sendGate = new(1, 1);
        /// <summary>
        /// Created in ConnectAsync and linked to the caller's token; SendAsync reads its token, so
        /// any send before ConnectAsync has no token to use.
        /// </summary>
        private CancellationTokenSource _lifetime;
        /// <summary>
        /// Running number stamped on every outgoing frame, incremented before use, so the hello is
        /// frame 1 and each later frame takes the next value.
        /// </summary>
        private long _sequence;
        /// <summary>
        /// Counts only move commands, separately from the frame sequence: the first move carries 1
        /// even if it is frame 5.
        /// </summary>
        private long _inputSequence;
        private bool _disposed;

        public event Action<EntitySnapshot> SnapshotReceived;
        public event Action<ObjectSync> ObjectSyncReceived;
        public event Action<WorldEventFrame> EventReceived;
        public event Action<InteractionResult> InteractionResultReceived;
        public event Action<ErrorDetail> MovementRejected;
        public event Action<ChatMessageFrame> ChatReceived;
        public event Action<MailMessageFrame> MailReceived;
        public event Action<PresenceFrame> PresenceReceived;
        /// <summary>
        /// Raised with a reason when the session ends from the server side or from a receive error,
        /// not when ConnectAsync itself fails.
        /// </summary>
        public event Action<string> Closed;

        public string SessionId { get; private set; }
        public string EntityId { get; private set; }
        /// <summary>
        /// Reflects only the socket state, so it stays true after a mid-session reject until the
        /// socket actually closes.
        /// </summary>
        public bool IsConnected => _socket.State == WebSocketState.Open;

        /// <summary>
        /// Returns null on success and a readable error string when the gateway closes, rejects or
        /// answers with anything but a welcome; cancellation, a timeout or a socket error surface
        /// as exceptions instead.
        /// </summary>
        public async Task<string> ConnectAsync(
            string gatewayWsUrl,
            string ticket,
            string nonce,
            double spawnLatitude,
            double spawnLongitude,
            string clientVersion,
            string platform,
            CancellationToken cancellationToken = default)
        {
            // Linking means cancelling either the caller's token or Dispose stops the connect, the
            // sends and both background loops.
            _lifetime = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            await _socket.ConnectAsync(new Uri(gatewayWsUrl), _lifetime.Token);
            // Properties are set by name, so listing Longitude before Latitude does not swap the
            // spawn coordinates.
            ClientFrame hello = new()
            {
                Sequence = ++_sequence,
                Hello = new ClientHello
                {
                    ProtocolVersion = ProtocolVersion,
                    Ticket = ticket,
                    Nonce = nonce,
                    ClientVersion = clientVersion,
                    Platform = platform,
                    SpawnPosition = new WorldPosition
                    {
                        Longitude = spawnLongitude,
                        Latitude = spawnLatitude,
                    },
                },
            };
            await SendAsync(hello);
            using CancellationTokenSource helloTimeout = CancellationTokenSource.CreateLinkedTokenSource(_lifetime.Token);
            // A separate linked source limits only the handshake wait to ten seconds; if it fires,
            // ReceiveFrameAsync throws OperationCanceledException out of ConnectAsync while the
            // lifetime token itself stays live.
            helloTimeout.CancelAfter(TimeSpan.FromSeconds(10));
            ServerFrame response = await ReceiveFrameAsync(helloTimeout.Token);
            // A close frame during the handshake yields a null response from ReceiveFrameAsync.
            if (response == null) return "The gateway closed the connection during the handshake.";
            if (response.FrameCase == ServerFrame.FrameOneofCase.Reject)
            {
                // A reject with no error detail formats as just ": ".
                return $"{response.Reject.Error?.Code}: {response.Reject.Error?.Message}";
            }
            if (response.FrameCase != ServerFrame.FrameOneofCase.Welcome)
            {
                return $"Expected a welcome, got {response.FrameCase}.";
            }
            // Session and entity ids are set only on a welcome, so they stay null after any failed
            // handshake.
            SessionId = response.Welcome.SessionId;
            EntityId = response.Welcome.EntityId;
            // Both loops are started without awaiting and run until the lifetime token is
            // cancelled; the receive loop reports its own end through Closed.
            _ = ReceiveLoopAsync(_lifetime.Token);
            _ = HeartbeatLoopAsync(_lifetime.Token);
            return null;
        }

        /// <summary>
        /// Sends a ping every five seconds while the socket is open; each pong feeds ServerClock in
        /// the receive loop.
        /// </summary>
        private async Task HeartbeatLoopAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The check runs before each delay, so the loop ends within one interval after the
                // socket leaves the Open state.
                while (!cancellationToken.IsCancellationRequested && IsConnected)
                {
                    // Cancelling the lifetime token interrupts the delay, and the catch below
                    // turns that into a quiet exit.
                    await Task.Delay(TimeSpan.FromSeconds(5), cancellationToken);
                    await PingAsync();
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Any failure to send is swallowed, so a single failed ping never ends the heartbeat loop
        /// or reaches a public caller.
        /// </summary>
        public async Task PingAsync()
        {
            try
            {
                ClientFrame frame = new()
                {
                    Sequence = ++_sequence,
                    Ping = new ClientPing { UnixMs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                };
                await SendAsync(frame);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Move target is sent as latitude and longitude in degrees, with the frame and input
        /// counters both advanced once per call.
        /// </summary>
        public Task SendMoveAsync(double latitude, double longitude)
        {
            ClientFrame frame = new()
            {
                Sequence = ++_sequence,
                Move = new ClientMove
                {
                    InputSequence = ++_inputSequence,
                    Target = new WorldPosition { Longitude = longitude, Latitude = latitude },
                },
            };
            return SendAsync(frame);
        }

        /// <summary>
        /// Each interaction helper fills exactly one action of an InteractCommand with the caller's
        /// interaction id and hands it to SendInteractAsync for framing.
        /// </summary>
        public Task AttackAsync(string interactionId, string targetEntityId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                Attack = new AttackAction { TargetEntityId = targetEntityId },
            });
        }

        public Task GatherAsync(string interactionId, string nodeId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                Gather = new GatherAction { NodeId = nodeId },
            });
        }

        public Task PlaceFlagAsync(string interactionId, double latitude, double longitude)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                PlaceFlag = new PlaceFlagAction
                {
                    Position = new WorldPosition { Longitude = longitude, Latitude = latitude },
                },
            });
        }

        public Task TravelAsync(string interactionId, string flagId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                Travel = new TravelAction { FlagId = flagId },
            });
        }

        public Task TravelToLocationAsync(string interactionId, string locationId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                TravelToLocation = new TravelToLocationAction { LocationId = locationId },
            });
        }

        public Task AttackFlagAsync(string interactionId, string flagId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                AttackFlag = new AttackFlagAction { FlagId = flagId },
            });
        }

        public Task BurnFlagAsync(string interactionId, string flagId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                BurnFlag = new BurnFlagAction { FlagId = flagId },
            });
        }

        public Task RepairFlagAsync(string interactionId, string flagId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                RepairFlag = new RepairFlagAction { FlagId = flagId },
            });
        }

        public Task UpgradeFlagAsync(string interactionId, string flagId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                UpgradeFlag = new UpgradeFlagAction { FlagId = flagId },
            });
        }

        public Task SetFlagPolicyAsync(string interactionId, string flagId, string policy, long feeCrowns)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                SetFlagPolicy = new SetFlagPolicyAction
                {
                    FlagId = flagId,
                    Policy = policy,
                    FeeCrowns = feeCrowns,
                },
            });
        }

        public Task RenameFlagAsync(string interactionId, string flagId, string name)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                RenameFlag = new RenameFlagAction { FlagId = flagId, Name = name ?? "" },
            });
        }

        public Task DeployAsync(string interactionId, string itemInstanceId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                Deploy = new DeployAction { ItemInstanceId = itemInstanceId },
            });
        }

        public Task RecallAsync(string interactionId, string beingId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                Recall = new RecallAction { BeingId = beingId },
            });
        }

        public Task CollectYieldAsync(string interactionId, string beingId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                CollectYield = new CollectYieldAction { BeingId = beingId },
            });
        }

        public Task SetStanceAsync(string interactionId, string beingId, string stance)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                SetStance = new SetStanceAction { BeingId = beingId, Stance = stance },
            });
        }

        public Task EquipCompanionAsync(string interactionId, string beingId, string itemInstanceId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                EquipCompanion = new EquipCompanionAction
                {
                    BeingId = beingId,
                    ItemInstanceId = itemInstanceId,
                },
            });
        }

        public Task UnequipCompanionAsync(string interactionId, string beingId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                UnequipCompanion = new UnequipCompanionAction { BeingId = beingId },
            });
        }

        public Task StockShopAsync(string interactionId, string beingId, string itemInstanceId, long priceCrowns)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                StockShop = new StockShopAction
                {
                    BeingId = beingId,
                    ItemInstanceId = itemInstanceId,
                    PriceCrowns = priceCrowns,
                },
            });
        }

        public Task UnstockShopAsync(string interactionId, string beingId, string itemInstanceId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                UnstockShop = new UnstockShopAction { BeingId = beingId, ItemInstanceId = itemInstanceId },
            });
        }

        /// <summary>
        /// Buys a specific listing by id, while ShopBuyAsync below uses the same action with an
        /// item code and quantity instead.
        /// </summary>
        public Task ShopBuyListingAsync(string interactionId, string beingId, string listingId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                ShopBuy = new ShopBuyAction { BeingId = beingId, ListingId = listingId },
            });
        }

        public Task ShopBuyAsync(string interactionId, string beingId, string itemCode, int quantity)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                ShopBuy = new ShopBuyAction { BeingId = beingId, ItemCode = itemCode, Quantity = quantity },
            });
        }

        public Task ShopSellAsync(string interactionId, string beingId, string itemCode, int quantity)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                ShopSell = new ShopSellAction { BeingId = beingId, ItemCode = itemCode, Quantity = quantity },
            });
        }

        public Task DropItemAsync(string interactionId, string itemInstanceId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                DropItem = new DropItemAction { ItemInstanceId = itemInstanceId },
            });
        }

        /// <summary>
        /// DropItemAction is used three ways: a single instance id, a definition id with a quantity
        /// for a stack, or a currency with a quantity.
        /// </summary>
        public Task DropStackAsync(string interactionId, string definitionId, long quantity)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                DropItem = new DropItemAction { DefinitionId = definitionId, Quantity = quantity },
            });
        }

        public Task DropCurrencyAsync(string interactionId, string currency, long quantity)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                DropItem = new DropItemAction { Currency = currency, Quantity = quantity },
            });
        }

        public Task PickupAsync(string interactionId, string objectId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                PickupItem = new PickupItemAction { ObjectId = objectId },
            });
        }

        public Task UseItemAsync(string interactionId, string definitionId)
        {
            return SendInteractAsync(new InteractCommand
            {
                InteractionId = interactionId,
                UseItem = new UseItemAction { DefinitionId = definitionId },
            });
        }

        /// <summary>
        /// All interactions share one frame kind and take the next frame sequence number, in the
        /// order the calls are made.
        /// </summary>
        private Task SendInteractAsync(InteractCommand command)
        {
            ClientFrame frame = new() { Sequence = ++_sequence, Interact = command };
            return SendAsync(frame);
        }

        private async Task SendAsync(ClientFrame frame)
        {
            // Serializing before waiting on the gate keeps the gate held only for the socket
            // write.
            byte[] payload = frame.ToByteArray();
            // Waiting on the lifetime token lets Dispose free callers blocked behind a slow send.
            await _sendGate.WaitAsync(_lifetime.Token);
            try
            {
                // Each frame goes as one complete binary message, with endOfMessage true.
                await _socket.SendAsync(new ArraySegment<byte>(payload), WebSocketMessageType.Binary, true, _lifetime.Token);
            }
            finally
            {
                // Released in finally so a failed or cancelled send does not leave later senders
                // waiting forever.
                _sendGate.Release();
            }
        }

        /// <summary>
        /// Reads frames until cancellation, a close, a reject or an error; frame kinds not listed
        /// in the switch are ignored.
        /// </summary>
        private async Task ReceiveLoopAsync(CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    ServerFrame frame = await ReceiveFrameAsync(token);
                    // A null frame means the server sent a close message.
                    if (frame == null)
                    {
                        Closed?.Invoke("The gateway closed the connection.");
                        return;
                    }
                    switch (frame.FrameCase)
                    {
                        case ServerFrame.FrameOneofCase.Snapshot:
                            SnapshotReceived?.Invoke(frame.Snapshot);
                            break;
                        case ServerFrame.FrameOneofCase.ObjectSync:
                            ObjectSyncReceived?.Invoke(frame.ObjectSync);
                            break;
                        case ServerFrame.FrameOneofCase.Chat:
                            ChatReceived?.Invoke(frame.Chat);
                            break;
                        case ServerFrame.FrameOneofCase.Mail:
                            MailReceived?.Invoke(frame.Mail);
                            break;
                        case ServerFrame.FrameOneofCase.Presence:
                            PresenceReceived?.Invoke(frame.Presence);
                            break;
                        case ServerFrame.FrameOneofCase.Event:
                            EventReceived?.Invoke(frame.Event);
                            break;
                        case ServerFrame.FrameOneofCase.InteractionResult:
                            InteractionResultReceived?.Invoke(frame.InteractionResult);
                            break;
                        // A reject after the welcome ends the session: the loop reports it through
                        // Closed and stops reading.
                        case ServerFrame.FrameOneofCase.Reject:
                            Closed?.Invoke(frame.Reject.Error?.Code + ": " + frame.Reject.Error?.Message);
                            return;
                        case ServerFrame.FrameOneofCase.Ack:
                            // Any ack that carries an error is raised as MovementRejected; acks
                            // without an error are dropped.
                            if (frame.Ack.Error != null)
                            {
                                MovementRejected?.Invoke(frame.Ack.Error);
                            }
                            break;
                        case ServerFrame.FrameOneofCase.Pong:
                            // The pong timestamp becomes the new server offset at receipt time: a
                            // pong reading 1,000,500 ms received when the local clock reads
                            // 1,000,000 ms gives an offset of +500 ms.
                            ServerClock.Sync(frame.Pong.UnixMs);
                            break;
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exception)
            {
                // Other errors, such as a socket fault or a frame that fails to parse, end the
                // loop and are reported through Closed with the exception's message.
                Closed?.Invoke(exception.Message);
            }
        }

        /// <summary>
        /// Returns one whole server message, or null when the next message is a close frame.
        /// </summary>
        private async Task<ServerFrame> ReceiveFrameAsync(CancellationToken token)
        {
            // A fresh buffer per message, with the stream collecting the fragments.
            byte[] buffer = new byte[ReceiveBufferBytes];
            using MemoryStream message = new();
            WebSocketReceiveResult result;
            // Reads repeat until EndOfMessage: a 150 KB message arrives over at least three reads
            // of up to 64 KB, each appended in order.
            do
            {
                result = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer), token);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    return null;
                }
                message.Write(buffer, 0, result.Count);
            }
            while (!result.EndOfMessage);
            // Malformed bytes make the protobuf parser throw, which lands in the receive loop's
            // general catch or propagates out of ConnectAsync.
            return ServerFrame.Parser.ParseFrom(message.ToArray());
        }

        public void Dispose()
        {
            // The flag makes repeated Dispose calls do nothing.
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            try
            {
                // Cancelling first stops the heartbeat delay, the receive loop and any sender
                // waiting on the gate before the socket is torn down.
                _lifetime?.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
            // The socket is disposed even when ConnectAsync never ran, while the null checks cover
            // a missing lifetime source.
            _socket.Dispose();
            _lifetime?.Dispose();
        }
    }
}
