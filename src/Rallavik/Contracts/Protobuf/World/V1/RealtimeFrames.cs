/*
 * Defines the realtime frames of a world session: a client envelope and a server envelope, each
 * holding a sequence number and at most one payload, and the server payloads for chat, mail,
 * presence, welcome, rejection and pong. Each envelope keeps its payload in one object field
 * together with a case enum, so setting a payload property replaces any other payload, and reading
 * a property of an inactive case gives null. Every class leaves encoding, parsing, equality and
 * merging to ContractMessage through its hooks, and finds its descriptor by index in
 * RealtimeReflection.Descriptor.MessageTypes.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Rallavik.Contracts.Protobuf.Common.V1;
namespace Rallavik.Contracts.Protobuf.World.V1 {
  /// <summary>
  /// Field 1 is Sequence (tag 8, varint). Fields 2 to 5 are the payload choices, each a
  /// length-delimited sub-message with tags 18, 26, 34 and 42 (field &lt;&lt; 3 | 2).
  /// </summary>
  public sealed class ClientFrame : ContractMessage<ClientFrame> {
    /// <summary>
    /// Index 0 must be this message's position in the realtime descriptor's message list.
    /// </summary>
    public static MessageDescriptor Descriptor => RealtimeReflection.Descriptor.MessageTypes[0];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public long Sequence { get; set; }
    /// <summary>
    /// Assigning null sets the case to None. Assigning a value stores it and switches the case,
    /// which drops any other payload. The getter checks the case before casting, so it never
    /// returns a payload of another case.
    /// </summary>
    public ClientHello Hello { get => frameCase_ == FrameOneofCase.Hello ? (ClientHello) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Hello; } }
    public ClientMove Move { get => frameCase_ == FrameOneofCase.Move ? (ClientMove) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Move; } }
    public ClientPing Ping { get => frameCase_ == FrameOneofCase.Ping ? (ClientPing) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Ping; } }
    public InteractCommand Interact { get => frameCase_ == FrameOneofCase.Interact ? (InteractCommand) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Interact; } }
    /// <summary>
    /// The single active payload, or null when the case is None.
    /// </summary>
    private object frame_;
    /// <summary>
    /// The values equal the payload field numbers. There is no value 1 because field 1 is Sequence.
    /// </summary>
    public enum FrameOneofCase { None = 0, Hello = 2, Move = 3, Ping = 4, Interact = 5 }
    private FrameOneofCase frameCase_ = FrameOneofCase.None;
    public FrameOneofCase FrameCase => frameCase_;
    public void ClearFrame() { frameCase_ = FrameOneofCase.None; frame_ = null; }
    /// <summary>
    /// The sequences must match, the cases must match and the payloads must compare equal through
    /// their own Equals. Two frames without a payload both hold null and match on that part.
    /// </summary>
    protected override bool Same(ClientFrame other) => Sequence == other.Sequence &&
      frameCase_ == other.frameCase_ && object.Equals(frame_, other.frame_);
    /// <summary>
    /// Adding the case number keeps apart frames whose payloads hash alike but sit in different
    /// cases.
    /// </summary>
    protected override int Hash() => 1 ^ Sequence.GetHashCode() ^ (frame_?.GetHashCode() ?? 0) ^ (int) frameCase_;
    /// <summary>
    /// All four payload writes run, but at most one getter returns a value, so a frame carries at
    /// most one sub-message.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 8, Sequence); W(ref output, 18, Hello); W(ref output, 26, Move);
      W(ref output, 34, Ping); W(ref output, 42, Interact); }
    protected override int Size() => S(8, Sequence) + S(18, Hello) + S(26, Move) + S(34, Ping) + S(42, Interact);
    protected override void Merge(ClientFrame other) {
      // A Sequence of 0 in other counts as unset and leaves this frame's Sequence as it is.
      if (other.Sequence != 0L) Sequence = other.Sequence;
      // If this frame already holds the same case, other's payload merges into it field by field.
      // Otherwise the getter returns null and a new payload is assigned, which switches the case
      // and discards the old one. For example, merging a Move frame into a Ping frame leaves a
      // copy of the Move.
      switch (other.FrameCase) {
        case FrameOneofCase.Hello: (Hello ??= new ClientHello()).MergeFrom(other.Hello); break;
        case FrameOneofCase.Move: (Move ??= new ClientMove()).MergeFrom(other.Move); break;
        case FrameOneofCase.Ping: (Ping ??= new ClientPing()).MergeFrom(other.Ping); break;
        case FrameOneofCase.Interact: (Interact ??= new InteractCommand()).MergeFrom(other.Interact); break;
      }
    }
    /// <summary>
    /// A repeated payload tag merges into the existing payload of that case, and a tag of another
    /// case replaces the payload as in Merge. The last payload tag in the input decides the final
    /// case.
    /// </summary>
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Sequence = input.ReadInt64(); return true;
        case 18: input.ReadMessage(Hello ??= new ClientHello()); return true;
        case 26: input.ReadMessage(Move ??= new ClientMove()); return true;
        case 34: input.ReadMessage(Ping ??= new ClientPing()); return true;
        case 42: input.ReadMessage(Interact ??= new InteractCommand()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// The server envelope has the same shape as ClientFrame, with eleven payload choices on fields 2
  /// to 12. Their tags run from 18 to 98 in steps of 8; 98 is 12 &lt;&lt; 3 | 2, still below 128,
  /// so every tag takes one byte.
  /// </summary>
  public sealed class ServerFrame : ContractMessage<ServerFrame> {
    /// <summary>
    /// Index 4 is this message's position in the realtime descriptor's message list.
    /// </summary>
    public static MessageDescriptor Descriptor => RealtimeReflection.Descriptor.MessageTypes[4];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public long Sequence { get; set; }
    public ServerWelcome Welcome { get => frameCase_ == FrameOneofCase.Welcome ? (ServerWelcome) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Welcome; } }
    public ServerReject Reject { get => frameCase_ == FrameOneofCase.Reject ? (ServerReject) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Reject; } }
    public EntitySnapshot Snapshot { get => frameCase_ == FrameOneofCase.Snapshot ? (EntitySnapshot) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Snapshot; } }
    public InputAck Ack { get => frameCase_ == FrameOneofCase.Ack ? (InputAck) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Ack; } }
    public ServerPong Pong { get => frameCase_ == FrameOneofCase.Pong ? (ServerPong) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Pong; } }
    public WorldEventFrame Event { get => frameCase_ == FrameOneofCase.Event ? (WorldEventFrame) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Event; } }
    /// <summary>
    /// The property shares its name with its type. In new ObjectSync() a type is expected, so Merge
    /// and Read build the message type and then assign it through this property.
    /// </summary>
    public ObjectSync ObjectSync { get => frameCase_ == FrameOneofCase.ObjectSync ? (ObjectSync) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.ObjectSync; } }
    public InteractionResult InteractionResult { get => frameCase_ == FrameOneofCase.InteractionResult ? (InteractionResult) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.InteractionResult; } }
    public ChatMessageFrame Chat { get => frameCase_ == FrameOneofCase.Chat ? (ChatMessageFrame) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Chat; } }
    public MailMessageFrame Mail { get => frameCase_ == FrameOneofCase.Mail ? (MailMessageFrame) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Mail; } }
    public PresenceFrame Presence { get => frameCase_ == FrameOneofCase.Presence ? (PresenceFrame) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Presence; } }
    private object frame_;
    /// <summary>
    /// The values equal the payload field numbers 2 to 12. None is 0 and no payload uses 1, the
    /// Sequence field.
    /// </summary>
    public enum FrameOneofCase { None = 0, Welcome = 2, Reject = 3, Snapshot = 4, Ack = 5, Pong = 6, Event = 7, ObjectSync = 8, InteractionResult = 9, Chat = 10, Mail = 11, Presence = 12 }
    private FrameOneofCase frameCase_ = FrameOneofCase.None;
    public FrameOneofCase FrameCase => frameCase_;
    public void ClearFrame() { frameCase_ = FrameOneofCase.None; frame_ = null; }
    protected override bool Same(ServerFrame other) => Sequence == other.Sequence &&
      frameCase_ == other.frameCase_ && object.Equals(frame_, other.frame_);
    protected override int Hash() => 1 ^ Sequence.GetHashCode() ^ (frame_?.GetHashCode() ?? 0) ^ (int) frameCase_;
    /// <summary>
    /// Payloads are written in field order after Sequence. Only the active getter returns a value,
    /// so only one of these eleven writes emits bytes.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 8, Sequence); W(ref output, 18, Welcome); W(ref output, 26, Reject);
      W(ref output, 34, Snapshot); W(ref output, 42, Ack); W(ref output, 50, Pong); W(ref output, 58, Event); W(ref output, 66, ObjectSync);
      W(ref output, 74, InteractionResult); W(ref output, 82, Chat); W(ref output, 90, Mail); W(ref output, 98, Presence); }
    /// <summary>
    /// Size adds the same terms as Write. For example, a frame with Sequence 1 and an empty Pong
    /// sizes to 4: tag 8 plus one varint byte, then tag 50 plus a zero length byte.
    /// </summary>
    protected override int Size() => S(8, Sequence) + S(18, Welcome) + S(26, Reject) + S(34, Snapshot) + S(42, Ack) + S(50, Pong) + S(58, Event) +
      S(66, ObjectSync) + S(74, InteractionResult) + S(82, Chat) + S(90, Mail) + S(98, Presence);
    protected override void Merge(ServerFrame other) {
      if (other.Sequence != 0L) Sequence = other.Sequence;
      // The same rule as in ClientFrame applies. A payload of the same case merges field by field,
      // and a payload of another case replaces this frame's payload with a new copy.
      switch (other.FrameCase) {
        case FrameOneofCase.Welcome: (Welcome ??= new ServerWelcome()).MergeFrom(other.Welcome); break;
        case FrameOneofCase.Reject: (Reject ??= new ServerReject()).MergeFrom(other.Reject); break;
        case FrameOneofCase.Snapshot: (Snapshot ??= new EntitySnapshot()).MergeFrom(other.Snapshot); break;
        case FrameOneofCase.Ack: (Ack ??= new InputAck()).MergeFrom(other.Ack); break;
        case FrameOneofCase.Pong: (Pong ??= new ServerPong()).MergeFrom(other.Pong); break;
        case FrameOneofCase.Event: (Event ??= new WorldEventFrame()).MergeFrom(other.Event); break;
        case FrameOneofCase.ObjectSync: (ObjectSync ??= new ObjectSync()).MergeFrom(other.ObjectSync); break;
        case FrameOneofCase.InteractionResult: (InteractionResult ??= new InteractionResult()).MergeFrom(other.InteractionResult); break;
        case FrameOneofCase.Chat: (Chat ??= new ChatMessageFrame()).MergeFrom(other.Chat); break;
        case FrameOneofCase.Mail: (Mail ??= new MailMessageFrame()).MergeFrom(other.Mail); break;
        case FrameOneofCase.Presence: (Presence ??= new PresenceFrame()).MergeFrom(other.Presence); break;
      }
    }
    /// <summary>
    /// Each payload tag either merges into the current payload of its case or, when a different
    /// case is active, starts a new payload and switches the case.
    /// </summary>
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Sequence = input.ReadInt64(); return true;
        case 18: input.ReadMessage(Welcome ??= new ServerWelcome()); return true;
        case 26: input.ReadMessage(Reject ??= new ServerReject()); return true;
        case 34: input.ReadMessage(Snapshot ??= new EntitySnapshot()); return true;
        case 42: input.ReadMessage(Ack ??= new InputAck()); return true;
        case 50: input.ReadMessage(Pong ??= new ServerPong()); return true;
        case 58: input.ReadMessage(Event ??= new WorldEventFrame()); return true;
        case 66: input.ReadMessage(ObjectSync ??= new ObjectSync()); return true;
        case 74: input.ReadMessage(InteractionResult ??= new InteractionResult()); return true;
        case 82: input.ReadMessage(Chat ??= new ChatMessageFrame()); return true;
        case 90: input.ReadMessage(Mail ??= new MailMessageFrame()); return true;
        case 98: input.ReadMessage(Presence ??= new PresenceFrame()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Five strings on fields 1 to 5 (tags 10 to 42, wire type 2) and two int64 varints on fields 6
  /// and 7 (tags 48 and 56, wire type 0).
  /// </summary>
  public sealed class ChatMessageFrame : ContractMessage<ChatMessageFrame> {
    public static MessageDescriptor Descriptor => RealtimeReflection.Descriptor.MessageTypes[5];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string messageId_ = "";
    /// <summary>
    /// The string setters throw on null, so the empty string is the only unset value, and the
    /// Length checks in Write, Size and Merge always see a string.
    /// </summary>
    public string MessageId { get => messageId_; set => messageId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string channel_ = "";
    public string Channel { get => channel_; set => channel_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string accountId_ = "";
    public string AccountId { get => accountId_; set => accountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string username_ = "";
    public string Username { get => username_; set => username_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string body_ = "";
    public string Body { get => body_; set => body_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// Encoded as an int64 varint. A negative value takes ten bytes on the wire, and 0 is not
    /// written at all.
    /// </summary>
    public long SentAtUnixMs { get; set; }
    public long Seq { get; set; }
    protected override bool Same(ChatMessageFrame other) => MessageId == other.MessageId && Channel == other.Channel &&
      AccountId == other.AccountId && Username == other.Username && Body == other.Body && SentAtUnixMs == other.SentAtUnixMs && Seq == other.Seq;
    protected override int Hash() => 1 ^ MessageId.GetHashCode() ^ Channel.GetHashCode() ^ AccountId.GetHashCode() ^ Username.GetHashCode() ^
      Body.GetHashCode() ^ SentAtUnixMs.GetHashCode() ^ Seq.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, MessageId); W(ref output, 18, Channel); W(ref output, 26, AccountId);
      W(ref output, 34, Username); W(ref output, 42, Body); W(ref output, 48, SentAtUnixMs); W(ref output, 56, Seq); }
    protected override int Size() => S(10, MessageId) + S(18, Channel) + S(26, AccountId) + S(34, Username) + S(42, Body) + S(48, SentAtUnixMs) +
      S(56, Seq);
    /// <summary>
    /// Each field is overwritten only when other's value is not the default. Merging a frame that
    /// sets only Body and Seq updates those two fields and keeps the rest.
    /// </summary>
    protected override void Merge(ChatMessageFrame other) {
      if (other.MessageId.Length != 0) MessageId = other.MessageId;
      if (other.Channel.Length != 0) Channel = other.Channel;
      if (other.AccountId.Length != 0) AccountId = other.AccountId;
      if (other.Username.Length != 0) Username = other.Username;
      if (other.Body.Length != 0) Body = other.Body;
      if (other.SentAtUnixMs != 0L) SentAtUnixMs = other.SentAtUnixMs;
      if (other.Seq != 0L) Seq = other.Seq;
    }
    /// <summary>
    /// A repeated tag overwrites the earlier value, so the last occurrence of each field wins.
    /// </summary>
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: MessageId = input.ReadString(); return true;
        case 18: Channel = input.ReadString(); return true;
        case 26: AccountId = input.ReadString(); return true;
        case 34: Username = input.ReadString(); return true;
        case 42: Body = input.ReadString(); return true;
        case 48: SentAtUnixMs = input.ReadInt64(); return true;
        case 56: Seq = input.ReadInt64(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// The layout matches ChatMessageFrame except that fields 2 to 5 carry Kind, SenderUsername, Body
  /// and FlagId. Tags 48 and 56 are again int64 varints on fields 6 and 7.
  /// </summary>
  public sealed class MailMessageFrame : ContractMessage<MailMessageFrame> {
    public static MessageDescriptor Descriptor => RealtimeReflection.Descriptor.MessageTypes[6];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string messageId_ = "";
    public string MessageId { get => messageId_; set => messageId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string kind_ = "";
    public string Kind { get => kind_; set => kind_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string senderUsername_ = "";
    public string SenderUsername { get => senderUsername_; set => senderUsername_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string body_ = "";
    public string Body { get => body_; set => body_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string flagId_ = "";
    public string FlagId { get => flagId_; set => flagId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long SentAtUnixMs { get; set; }
    public long Seq { get; set; }
    protected override bool Same(MailMessageFrame other) => MessageId == other.MessageId && Kind == other.Kind &&
      SenderUsername == other.SenderUsername && Body == other.Body && FlagId == other.FlagId && SentAtUnixMs == other.SentAtUnixMs && Seq == other.Seq;
    protected override int Hash() => 1 ^ MessageId.GetHashCode() ^ Kind.GetHashCode() ^ SenderUsername.GetHashCode() ^ Body.GetHashCode() ^
      FlagId.GetHashCode() ^ SentAtUnixMs.GetHashCode() ^ Seq.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, MessageId); W(ref output, 18, Kind);
      W(ref output, 26, SenderUsername); W(ref output, 34, Body); W(ref output, 42, FlagId); W(ref output, 48, SentAtUnixMs); W(ref output, 56, Seq); }
    protected override int Size() => S(10, MessageId) + S(18, Kind) + S(26, SenderUsername) + S(34, Body) + S(42, FlagId) + S(48, SentAtUnixMs) +
      S(56, Seq);
    /// <summary>
    /// Only non-empty strings and nonzero numbers from other overwrite, so a partial frame updates
    /// just the fields it sets.
    /// </summary>
    protected override void Merge(MailMessageFrame other) {
      if (other.MessageId.Length != 0) MessageId = other.MessageId;
      if (other.Kind.Length != 0) Kind = other.Kind;
      if (other.SenderUsername.Length != 0) SenderUsername = other.SenderUsername;
      if (other.Body.Length != 0) Body = other.Body;
      if (other.FlagId.Length != 0) FlagId = other.FlagId;
      if (other.SentAtUnixMs != 0L) SentAtUnixMs = other.SentAtUnixMs;
      if (other.Seq != 0L) Seq = other.Seq;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: MessageId = input.ReadString(); return true;
        case 18: Kind = input.ReadString(); return true;
        case 26: SenderUsername = input.ReadString(); return true;
        case 34: Body = input.ReadString(); return true;
        case 42: FlagId = input.ReadString(); return true;
        case 48: SentAtUnixMs = input.ReadInt64(); return true;
        case 56: Seq = input.ReadInt64(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Two strings on fields 1 and 2, and a bool on field 3 (tag 24 = 3 &lt;&lt; 3 | 0).
  /// </summary>
  public sealed class PresenceFrame : ContractMessage<PresenceFrame> {
    public static MessageDescriptor Descriptor => RealtimeReflection.Descriptor.MessageTypes[7];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string accountId_ = "";
    public string AccountId { get => accountId_; set => accountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string username_ = "";
    public string Username { get => username_; set => username_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public bool Online { get; set; }
    protected override bool Same(PresenceFrame other) => AccountId == other.AccountId && Username == other.Username && Online == other.Online;
    protected override int Hash() => 1 ^ AccountId.GetHashCode() ^ Username.GetHashCode() ^ Online.GetHashCode();
    /// <summary>
    /// Online is written only when true, so an offline frame carries just the two strings, and a
    /// reader sees the missing field 3 as false.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, AccountId); W(ref output, 18, Username); W(ref output, 24, Online); }
    protected override int Size() => S(10, AccountId) + S(18, Username) + S(24, Online);
    protected override void Merge(PresenceFrame other) {
      if (other.AccountId.Length != 0) AccountId = other.AccountId;
      if (other.Username.Length != 0) Username = other.Username;
      // A false Online in other is the default and is skipped. Merging an offline frame into an
      // online one therefore leaves Online true.
      if (other.Online) Online = other.Online;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: AccountId = input.ReadString(); return true;
        case 18: Username = input.ReadString(); return true;
        case 24: Online = input.ReadBool(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Three strings on fields 1 to 3 (tags 10, 18, 26). Any of them left empty is omitted from the
  /// output.
  /// </summary>
  public sealed class ServerWelcome : ContractMessage<ServerWelcome> {
    public static MessageDescriptor Descriptor => RealtimeReflection.Descriptor.MessageTypes[8];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string sessionId_ = "";
    public string SessionId { get => sessionId_; set => sessionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string entityId_ = "";
    public string EntityId { get => entityId_; set => entityId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string reconnectToken_ = "";
    public string ReconnectToken { get => reconnectToken_; set => reconnectToken_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(ServerWelcome other) => SessionId == other.SessionId && EntityId == other.EntityId &&
      ReconnectToken == other.ReconnectToken;
    protected override int Hash() => 1 ^ SessionId.GetHashCode() ^ EntityId.GetHashCode() ^ ReconnectToken.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, SessionId); W(ref output, 18, EntityId);
      W(ref output, 26, ReconnectToken); }
    protected override int Size() => S(10, SessionId) + S(18, EntityId) + S(26, ReconnectToken);
    /// <summary>
    /// Only non-empty strings from other overwrite. A welcome that sets only ReconnectToken keeps
    /// the existing SessionId and EntityId.
    /// </summary>
    protected override void Merge(ServerWelcome other) {
      if (other.SessionId.Length != 0) SessionId = other.SessionId;
      if (other.EntityId.Length != 0) EntityId = other.EntityId;
      if (other.ReconnectToken.Length != 0) ReconnectToken = other.ReconnectToken;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: SessionId = input.ReadString(); return true;
        case 18: EntityId = input.ReadString(); return true;
        case 26: ReconnectToken = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Wraps one optional ErrorDetail on field 1 (tag 10, length-delimited). Unlike the string
  /// fields, Error can be null, and null means the field is absent.
  /// </summary>
  public sealed class ServerReject : ContractMessage<ServerReject> {
    public static MessageDescriptor Descriptor => RealtimeReflection.Descriptor.MessageTypes[9];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public ErrorDetail Error { get; set; }
    /// <summary>
    /// object.Equals treats two null errors as equal and otherwise calls ErrorDetail's Equals.
    /// </summary>
    protected override bool Same(ServerReject other) => object.Equals(Error, other.Error);
    protected override int Hash() => 1 ^ (Error?.GetHashCode() ?? 0);
    protected override void Write(ref WriteContext output) { W(ref output, 10, Error); }
    protected override int Size() => S(10, Error);
    protected override void Merge(ServerReject other) {
      // Other's error is merged into this frame's error, or into a new ErrorDetail when there is
      // none. This frame never ends up holding other's ErrorDetail object itself.
      if (other.Error != null) (Error ??= new ErrorDetail()).MergeFrom(other.Error);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        // A repeated field 1 merges into the same ErrorDetail, so a Code and a Message sent in
        // separate entries combine.
        case 10: input.ReadMessage(Error ??= new ErrorDetail()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// A single int64 on field 1 (tag 8). A value of 0 is not written.
  /// </summary>
  public sealed class ServerPong : ContractMessage<ServerPong> {
    public static MessageDescriptor Descriptor => RealtimeReflection.Descriptor.MessageTypes[10];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public long UnixMs { get; set; }
    protected override bool Same(ServerPong other) => UnixMs == other.UnixMs;
    protected override int Hash() => 1 ^ UnixMs.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, UnixMs); }
    protected override int Size() => S(8, UnixMs);
    protected override void Merge(ServerPong other) {
      // A pong whose UnixMs is 0 counts as unset and leaves the target's value unchanged when
      // merged.
      if (other.UnixMs != 0L) UnixMs = other.UnixMs;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: UnixMs = input.ReadInt64(); return true;
      }
      return false;
    }
  }
}

#endregion Designer generated code
