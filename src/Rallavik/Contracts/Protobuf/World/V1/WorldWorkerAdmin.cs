/*
 * Defines the request and response messages for administrative calls on a world worker: listing
 * beings, reading and setting tunables and settings, sandbox actions on beings and companions,
 * placing and removing system beings, acting on an account's entity, and destroying a flag.
 * Requests carry identifiers and parameters, and responses carry outcome flags, ids and reject
 * details. Every type derives from ContractMessage and supplies only its own field hooks; each
 * finds its descriptor in WorldWorkerReflection.Descriptor.MessageTypes at indices 0 to 29, in the
 * order the classes appear. Positions use the common WorldPosition message.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Rallavik.Contracts.Protobuf.Common.V1;
namespace Rallavik.Contracts.Protobuf.World.V1 {
  /// <summary>
  /// One int32 Limit on field 1 (tag 8 = 1 &lt;&lt; 3 | 0). A Limit of 0 is not written, so a
  /// receiver cannot tell 0 from unset.
  /// </summary>
  public sealed class ListBeingsRequest : ContractMessage<ListBeingsRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[0];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public int Limit { get; set; }
    protected override bool Same(ListBeingsRequest other) => Limit == other.Limit;
    protected override int Hash() => 1 ^ Limit.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Limit); }
    /// <summary>
    /// A negative Limit is sign-extended to ten bytes, so -1 sizes to 11. A Limit of 100 fits in
    /// one varint byte and sizes to 2.
    /// </summary>
    protected override int Size() => S(8, Limit);
    protected override void Merge(ListBeingsRequest other) {
      if (other.Limit != 0) Limit = other.Limit;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Limit = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Strings on fields 1, 2, 5 and 6; int32 Level, Hp and MaxHp on fields 3, 8 and 9; a
  /// WorldPosition sub-message on field 4 (tag 34); and a bool IsOwned on field 7 (tag 56).
  /// </summary>
  public sealed class BeingRow : ContractMessage<BeingRow> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[1];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string beingId_ = "";
    public string BeingId { get => beingId_; set => beingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string definitionCode_ = "";
    public string DefinitionCode { get => definitionCode_; set => definitionCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int Level { get; set; }
    /// <summary>
    /// Null means absent and is not written. A present (0, 0) position is still written, as an
    /// empty sub-message.
    /// </summary>
    public WorldPosition Position { get; set; }
    private string behavior_ = "";
    public string Behavior { get => behavior_; set => behavior_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string shopCode_ = "";
    public string ShopCode { get => shopCode_; set => shopCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public bool IsOwned { get; set; }
    public int Hp { get; set; }
    public int MaxHp { get; set; }
    /// <summary>
    /// Two null positions compare equal. Two present ones compare through WorldPosition's bitwise
    /// double equality.
    /// </summary>
    protected override bool Same(BeingRow other) => BeingId == other.BeingId && DefinitionCode == other.DefinitionCode && Level == other.Level &&
      object.Equals(Position, other.Position) && Behavior == other.Behavior && ShopCode == other.ShopCode && IsOwned == other.IsOwned &&
      Hp == other.Hp && MaxHp == other.MaxHp;
    protected override int Hash() => 1 ^ BeingId.GetHashCode() ^ DefinitionCode.GetHashCode() ^ Level.GetHashCode() ^
      (Position?.GetHashCode() ?? 0) ^ Behavior.GetHashCode() ^ ShopCode.GetHashCode() ^ IsOwned.GetHashCode() ^ Hp.GetHashCode() ^
      MaxHp.GetHashCode();
    /// <summary>
    /// Fields are written in field-number order. Size below must add exactly the same terms, or the
    /// length prefix around each row in a listing would be wrong.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, BeingId); W(ref output, 18, DefinitionCode); W(ref output, 24, Level);
      W(ref output, 34, Position); W(ref output, 42, Behavior); W(ref output, 50, ShopCode); W(ref output, 56, IsOwned); W(ref output, 64, Hp);
      W(ref output, 72, MaxHp); }
    protected override int Size() => S(10, BeingId) + S(18, DefinitionCode) + S(24, Level) + S(34, Position) + S(42, Behavior) + S(50, ShopCode) +
      S(56, IsOwned) + S(64, Hp) + S(72, MaxHp);
    protected override void Merge(BeingRow other) {
      if (other.BeingId.Length != 0) BeingId = other.BeingId;
      if (other.DefinitionCode.Length != 0) DefinitionCode = other.DefinitionCode;
      if (other.Level != 0) Level = other.Level;
      // Position merges into the existing one, so merging a position that sets only Latitude keeps
      // this row's Longitude.
      if (other.Position != null) (Position ??= new WorldPosition()).MergeFrom(other.Position);
      if (other.Behavior.Length != 0) Behavior = other.Behavior;
      if (other.ShopCode.Length != 0) ShopCode = other.ShopCode;
      // A merge can set IsOwned to true but never back to false, because a false value in other is
      // skipped.
      if (other.IsOwned) IsOwned = other.IsOwned;
      if (other.Hp != 0) Hp = other.Hp;
      if (other.MaxHp != 0) MaxHp = other.MaxHp;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: BeingId = input.ReadString(); return true;
        case 18: DefinitionCode = input.ReadString(); return true;
        case 24: Level = input.ReadInt32(); return true;
        // A second field-4 entry merges into the same WorldPosition, so coordinates split over two
        // entries combine.
        case 34: input.ReadMessage(Position ??= new WorldPosition()); return true;
        case 42: Behavior = input.ReadString(); return true;
        case 50: ShopCode = input.ReadString(); return true;
        case 56: IsOwned = input.ReadBool(); return true;
        case 64: Hp = input.ReadInt32(); return true;
        case 72: MaxHp = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// A repeated BeingRow on field 1. Each row becomes its own tag-10 entry.
  /// </summary>
  public sealed class ListBeingsResponse : ContractMessage<ListBeingsResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[2];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    /// <summary>
    /// Tag 10 is field 1 with wire type 2. The same codec writes each row and recognises each row
    /// during parsing.
    /// </summary>
    private static readonly FieldCodec<BeingRow> _repeated_beings_codec = FieldCodec.ForMessage(10, BeingRow.Parser);
    /// <summary>
    /// Readonly and never null. Callers add rows to this collection rather than replacing it.
    /// </summary>
    private readonly RepeatedField<BeingRow> beings_ = new RepeatedField<BeingRow>();
    public RepeatedField<BeingRow> Beings => beings_;
    /// <summary>
    /// RepeatedField equality compares the count and then each row in order, so the same rows in
    /// another order are unequal.
    /// </summary>
    protected override bool Same(ListBeingsResponse other) => beings_.Equals(other.beings_);
    protected override int Hash() => 1 ^ beings_.GetHashCode();
    protected override void Write(ref WriteContext output) { beings_.WriteTo(ref output, _repeated_beings_codec); }
    /// <summary>
    /// The size is the sum over rows of one tag byte, the row's length prefix and its bytes. An
    /// empty list sizes to 0 and writes nothing.
    /// </summary>
    protected override int Size() => beings_.CalculateSize(_repeated_beings_codec);
    protected override void Merge(ListBeingsResponse other) {
      // Copies of other's rows are appended after this list's rows, not combined row by row.
      // Merging a 2-row response into a 3-row one gives 5 rows.
      beings_.Add(other.beings_.Clone());
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        // Each tag-10 entry appends one row, so rows keep their wire order.
        case 10: beings_.AddEntriesFrom(ref input, _repeated_beings_codec); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Has no fields. Every instance compares equal, writes no bytes of its own, and keeps any
  /// incoming tag as an unknown field.
  /// </summary>
  public sealed class GetWorldTunablesRequest : ContractMessage<GetWorldTunablesRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[3];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    protected override bool Same(GetWorldTunablesRequest other) => true;
    protected override int Hash() => 1;
    protected override void Write(ref WriteContext output) { }
    protected override int Size() => 0;
    protected override void Merge(GetWorldTunablesRequest other) { }
    protected override bool Read(uint tag, ref ParseContext input) => false;
  }

  /// <summary>
  /// Three fixed 64-bit doubles on fields 1 to 3 (tags 9, 17, 25 = field &lt;&lt; 3 | 1). A value
  /// of exactly 0 is not written and reads back as unset.
  /// </summary>
  public sealed class SetWorldTunablesRequest : ContractMessage<SetWorldTunablesRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[4];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public double MovementRadiusMeters { get; set; }
    public double PlaceRangeMeters { get; set; }
    public double ClaimRadiusMeters { get; set; }
    protected override bool Same(SetWorldTunablesRequest other) => Eq(MovementRadiusMeters, other.MovementRadiusMeters) &&
      Eq(PlaceRangeMeters, other.PlaceRangeMeters) && Eq(ClaimRadiusMeters, other.ClaimRadiusMeters);
    protected override int Hash() => 1 ^ MovementRadiusMeters.GetHashCode() ^ PlaceRangeMeters.GetHashCode() ^ ClaimRadiusMeters.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 9, MovementRadiusMeters); W(ref output, 17, PlaceRangeMeters);
      W(ref output, 25, ClaimRadiusMeters); }
    /// <summary>
    /// Each nonzero radius costs one tag byte plus eight data bytes, so a request with all three
    /// set sizes to 27.
    /// </summary>
    protected override int Size() => S(9, MovementRadiusMeters) + S(17, PlaceRangeMeters) + S(25, ClaimRadiusMeters);
    /// <summary>
    /// A zero in other never overwrites, so merging cannot reset a radius to 0.
    /// </summary>
    protected override void Merge(SetWorldTunablesRequest other) {
      if (other.MovementRadiusMeters != 0D) MovementRadiusMeters = other.MovementRadiusMeters;
      if (other.PlaceRangeMeters != 0D) PlaceRangeMeters = other.PlaceRangeMeters;
      if (other.ClaimRadiusMeters != 0D) ClaimRadiusMeters = other.ClaimRadiusMeters;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 9: MovementRadiusMeters = input.ReadDouble(); return true;
        case 17: PlaceRangeMeters = input.ReadDouble(); return true;
        case 25: ClaimRadiusMeters = input.ReadDouble(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Repeats the three doubles on fields 1 to 3 and adds Committed (field 4, tag 32), RejectReason
  /// (field 5, tag 42) and RejectCode (field 6, tag 48, varint).
  /// </summary>
  public sealed class WorldTunablesResponse : ContractMessage<WorldTunablesResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[5];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public double MovementRadiusMeters { get; set; }
    public double PlaceRangeMeters { get; set; }
    public double ClaimRadiusMeters { get; set; }
    public bool Committed { get; set; }
    private string rejectReason_ = "";
    public string RejectReason { get => rejectReason_; set => rejectReason_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// Only the numeric value of the code goes on the wire, and 0 counts as unset.
    /// </summary>
    public TerritoryMutationRejectCode RejectCode { get; set; }
    protected override bool Same(WorldTunablesResponse other) => Eq(MovementRadiusMeters, other.MovementRadiusMeters) &&
      Eq(PlaceRangeMeters, other.PlaceRangeMeters) && Eq(ClaimRadiusMeters, other.ClaimRadiusMeters) && Committed == other.Committed &&
      RejectReason == other.RejectReason && RejectCode == other.RejectCode;
    protected override int Hash() => 1 ^ MovementRadiusMeters.GetHashCode() ^ PlaceRangeMeters.GetHashCode() ^ ClaimRadiusMeters.GetHashCode() ^
      Committed.GetHashCode() ^ RejectReason.GetHashCode() ^ RejectCode.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 9, MovementRadiusMeters); W(ref output, 17, PlaceRangeMeters);
      // RejectCode goes through the int overload, so its numeric value is varint-encoded and
      // skipped when it is 0.
      W(ref output, 25, ClaimRadiusMeters); W(ref output, 32, Committed); W(ref output, 42, RejectReason); W(ref output, 48, (int) RejectCode); }
    protected override int Size() => S(9, MovementRadiusMeters) + S(17, PlaceRangeMeters) + S(25, ClaimRadiusMeters) + S(32, Committed) +
      S(42, RejectReason) + S(48, (int) RejectCode);
    protected override void Merge(WorldTunablesResponse other) {
      if (other.MovementRadiusMeters != 0D) MovementRadiusMeters = other.MovementRadiusMeters;
      if (other.PlaceRangeMeters != 0D) PlaceRangeMeters = other.PlaceRangeMeters;
      if (other.ClaimRadiusMeters != 0D) ClaimRadiusMeters = other.ClaimRadiusMeters;
      if (other.Committed) Committed = other.Committed;
      if (other.RejectReason.Length != 0) RejectReason = other.RejectReason;
      // The comparison is with the enum's zero value, so a zero code in other leaves the current
      // code.
      if (other.RejectCode != 0) RejectCode = other.RejectCode;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 9: MovementRadiusMeters = input.ReadDouble(); return true;
        case 17: PlaceRangeMeters = input.ReadDouble(); return true;
        case 25: ClaimRadiusMeters = input.ReadDouble(); return true;
        case 32: Committed = input.ReadBool(); return true;
        case 42: RejectReason = input.ReadString(); return true;
        // ReadEnum returns the raw number, and the cast keeps numbers that have no named member.
        // An unrecognised code therefore survives a parse and a write.
        case 48: RejectCode = (TerritoryMutationRejectCode) input.ReadEnum(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// A single BeingId string on field 1 (tag 10). An empty id is not written.
  /// </summary>
  public sealed class SandboxKillBeingRequest : ContractMessage<SandboxKillBeingRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[6];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string beingId_ = "";
    public string BeingId { get => beingId_; set => beingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(SandboxKillBeingRequest other) => BeingId == other.BeingId;
    protected override int Hash() => 1 ^ BeingId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, BeingId); }
    protected override int Size() => S(10, BeingId);
    protected override void Merge(SandboxKillBeingRequest other) {
      if (other.BeingId.Length != 0) BeingId = other.BeingId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: BeingId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Done on field 1 (tag 8) and Found on field 2 (tag 16). Since false is not written, a response
  /// with both false sizes to 0, and one with both true sizes to 4.
  /// </summary>
  public sealed class SandboxKillBeingResponse : ContractMessage<SandboxKillBeingResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[7];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Done { get; set; }
    public bool Found { get; set; }
    protected override bool Same(SandboxKillBeingResponse other) => Done == other.Done && Found == other.Found;
    protected override int Hash() => 1 ^ Done.GetHashCode() ^ Found.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Done); W(ref output, 16, Found); }
    protected override int Size() => S(8, Done) + S(16, Found);
    /// <summary>
    /// Each flag can only be raised by a merge, never cleared.
    /// </summary>
    protected override void Merge(SandboxKillBeingResponse other) {
      if (other.Done) Done = other.Done;
      if (other.Found) Found = other.Found;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Done = input.ReadBool(); return true;
        case 16: Found = input.ReadBool(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// DefinitionCode on field 1, an optional WorldPosition on field 2 (tag 18) and an int32 Level on
  /// field 3 (tag 24).
  /// </summary>
  public sealed class SandboxSpawnBeingRequest : ContractMessage<SandboxSpawnBeingRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[8];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string definitionCode_ = "";
    public string DefinitionCode { get => definitionCode_; set => definitionCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public WorldPosition Position { get; set; }
    public int Level { get; set; }
    protected override bool Same(SandboxSpawnBeingRequest other) => DefinitionCode == other.DefinitionCode &&
      object.Equals(Position, other.Position) && Level == other.Level;
    protected override int Hash() => 1 ^ DefinitionCode.GetHashCode() ^ (Position?.GetHashCode() ?? 0) ^ Level.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, DefinitionCode); W(ref output, 18, Position); W(ref output, 24, Level); }
    protected override int Size() => S(10, DefinitionCode) + S(18, Position) + S(24, Level);
    protected override void Merge(SandboxSpawnBeingRequest other) {
      if (other.DefinitionCode.Length != 0) DefinitionCode = other.DefinitionCode;
      // Other's position merges into this request's position, or into a new one when this request
      // has none.
      if (other.Position != null) (Position ??= new WorldPosition()).MergeFrom(other.Position);
      if (other.Level != 0) Level = other.Level;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: DefinitionCode = input.ReadString(); return true;
        // A repeated field 2 merges into the same WorldPosition rather than replacing it.
        case 18: input.ReadMessage(Position ??= new WorldPosition()); return true;
        case 24: Level = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Spawned on field 1 (tag 8), then the BeingId and ErrorCode strings on fields 2 and 3 (tags 18
  /// and 26).
  /// </summary>
  public sealed class SandboxSpawnBeingResponse : ContractMessage<SandboxSpawnBeingResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[9];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Spawned { get; set; }
    private string beingId_ = "";
    public string BeingId { get => beingId_; set => beingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string errorCode_ = "";
    public string ErrorCode { get => errorCode_; set => errorCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(SandboxSpawnBeingResponse other) => Spawned == other.Spawned && BeingId == other.BeingId &&
      ErrorCode == other.ErrorCode;
    protected override int Hash() => 1 ^ Spawned.GetHashCode() ^ BeingId.GetHashCode() ^ ErrorCode.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Spawned); W(ref output, 18, BeingId); W(ref output, 26, ErrorCode); }
    protected override int Size() => S(8, Spawned) + S(18, BeingId) + S(26, ErrorCode);
    /// <summary>
    /// The flag can only be raised, and the strings are replaced only by non-empty values.
    /// </summary>
    protected override void Merge(SandboxSpawnBeingResponse other) {
      if (other.Spawned) Spawned = other.Spawned;
      if (other.BeingId.Length != 0) BeingId = other.BeingId;
      if (other.ErrorCode.Length != 0) ErrorCode = other.ErrorCode;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Spawned = input.ReadBool(); return true;
        case 18: BeingId = input.ReadString(); return true;
        case 26: ErrorCode = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// A single BeingId string on field 1 (tag 10).
  /// </summary>
  public sealed class SandboxAdvanceWorkRequest : ContractMessage<SandboxAdvanceWorkRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[10];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string beingId_ = "";
    public string BeingId { get => beingId_; set => beingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(SandboxAdvanceWorkRequest other) => BeingId == other.BeingId;
    protected override int Hash() => 1 ^ BeingId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, BeingId); }
    protected override int Size() => S(10, BeingId);
    protected override void Merge(SandboxAdvanceWorkRequest other) {
      if (other.BeingId.Length != 0) BeingId = other.BeingId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: BeingId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Done and Found on fields 1 and 2, and an int32 CarryingUnits on field 3 (tag 24). A
  /// CarryingUnits of 0 is not written.
  /// </summary>
  public sealed class SandboxAdvanceWorkResponse : ContractMessage<SandboxAdvanceWorkResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[11];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Done { get; set; }
    public bool Found { get; set; }
    public int CarryingUnits { get; set; }
    protected override bool Same(SandboxAdvanceWorkResponse other) => Done == other.Done && Found == other.Found &&
      CarryingUnits == other.CarryingUnits;
    protected override int Hash() => 1 ^ Done.GetHashCode() ^ Found.GetHashCode() ^ CarryingUnits.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Done); W(ref output, 16, Found); W(ref output, 24, CarryingUnits); }
    protected override int Size() => S(8, Done) + S(16, Found) + S(24, CarryingUnits);
    /// <summary>
    /// A zero CarryingUnits in other leaves the current count, so a merge cannot bring the count
    /// down to 0.
    /// </summary>
    protected override void Merge(SandboxAdvanceWorkResponse other) {
      if (other.Done) Done = other.Done;
      if (other.Found) Found = other.Found;
      if (other.CarryingUnits != 0) CarryingUnits = other.CarryingUnits;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Done = input.ReadBool(); return true;
        case 16: Found = input.ReadBool(); return true;
        case 24: CarryingUnits = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// ItemInstanceId on field 1, bools on fields 2 and 3 (tags 16 and 24), an int32 Level on field 4
  /// (tag 32) and an int64 Xp on field 5 (tag 40).
  /// </summary>
  public sealed class SandboxCompanionStateRequest : ContractMessage<SandboxCompanionStateRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[12];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string itemInstanceId_ = "";
    public string ItemInstanceId { get => itemInstanceId_; set => itemInstanceId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// False is not written, so a receiver sees ClearRecovery and ClearCooldown as false whether
    /// they were sent as false or left out.
    /// </summary>
    public bool ClearRecovery { get; set; }
    public bool ClearCooldown { get; set; }
    public int Level { get; set; }
    /// <summary>
    /// An Xp of 0 cannot be told apart from unset on the wire, and merging a request with Xp 0
    /// leaves the current Xp.
    /// </summary>
    public long Xp { get; set; }
    protected override bool Same(SandboxCompanionStateRequest other) => ItemInstanceId == other.ItemInstanceId &&
      ClearRecovery == other.ClearRecovery && ClearCooldown == other.ClearCooldown && Level == other.Level && Xp == other.Xp;
    protected override int Hash() => 1 ^ ItemInstanceId.GetHashCode() ^ ClearRecovery.GetHashCode() ^ ClearCooldown.GetHashCode() ^
      Level.GetHashCode() ^ Xp.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, ItemInstanceId); W(ref output, 16, ClearRecovery);
      W(ref output, 24, ClearCooldown); W(ref output, 32, Level); W(ref output, 40, Xp); }
    protected override int Size() => S(10, ItemInstanceId) + S(16, ClearRecovery) + S(24, ClearCooldown) + S(32, Level) + S(40, Xp);
    protected override void Merge(SandboxCompanionStateRequest other) {
      if (other.ItemInstanceId.Length != 0) ItemInstanceId = other.ItemInstanceId;
      if (other.ClearRecovery) ClearRecovery = other.ClearRecovery;
      if (other.ClearCooldown) ClearCooldown = other.ClearCooldown;
      if (other.Level != 0) Level = other.Level;
      if (other.Xp != 0L) Xp = other.Xp;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: ItemInstanceId = input.ReadString(); return true;
        case 16: ClearRecovery = input.ReadBool(); return true;
        case 24: ClearCooldown = input.ReadBool(); return true;
        case 32: Level = input.ReadInt32(); return true;
        case 40: Xp = input.ReadInt64(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// A single Done flag on field 1 (tag 8). A false response has no bytes of its own.
  /// </summary>
  public sealed class SandboxCompanionStateResponse : ContractMessage<SandboxCompanionStateResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[13];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Done { get; set; }
    protected override bool Same(SandboxCompanionStateResponse other) => Done == other.Done;
    protected override int Hash() => 1 ^ Done.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Done); }
    protected override int Size() => S(8, Done);
    protected override void Merge(SandboxCompanionStateResponse other) {
      if (other.Done) Done = other.Done;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Done = input.ReadBool(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// DefinitionCode on field 1, an optional WorldPosition on field 2 (tag 18) and PlacementId on
  /// field 3 (tag 26).
  /// </summary>
  public sealed class PlaceSystemBeingRequest : ContractMessage<PlaceSystemBeingRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[14];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string definitionCode_ = "";
    public string DefinitionCode { get => definitionCode_; set => definitionCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public WorldPosition Position { get; set; }
    private string placementId_ = "";
    public string PlacementId { get => placementId_; set => placementId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(PlaceSystemBeingRequest other) => DefinitionCode == other.DefinitionCode &&
      object.Equals(Position, other.Position) && PlacementId == other.PlacementId;
    protected override int Hash() => 1 ^ DefinitionCode.GetHashCode() ^ (Position?.GetHashCode() ?? 0) ^ PlacementId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, DefinitionCode); W(ref output, 18, Position);
      W(ref output, 26, PlacementId); }
    protected override int Size() => S(10, DefinitionCode) + S(18, Position) + S(26, PlacementId);
    protected override void Merge(PlaceSystemBeingRequest other) {
      if (other.DefinitionCode.Length != 0) DefinitionCode = other.DefinitionCode;
      // A present position in other merges into this request's position or into a new one. A null
      // position in other leaves this request's position untouched.
      if (other.Position != null) (Position ??= new WorldPosition()).MergeFrom(other.Position);
      if (other.PlacementId.Length != 0) PlacementId = other.PlacementId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: DefinitionCode = input.ReadString(); return true;
        case 18: input.ReadMessage(Position ??= new WorldPosition()); return true;
        case 26: PlacementId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Placed on field 1 (tag 8), then the BeingId and ErrorCode strings on fields 2 and 3.
  /// </summary>
  public sealed class PlaceSystemBeingResponse : ContractMessage<PlaceSystemBeingResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[15];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Placed { get; set; }
    private string beingId_ = "";
    public string BeingId { get => beingId_; set => beingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string errorCode_ = "";
    public string ErrorCode { get => errorCode_; set => errorCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(PlaceSystemBeingResponse other) => Placed == other.Placed && BeingId == other.BeingId && ErrorCode == other.ErrorCode;
    protected override int Hash() => 1 ^ Placed.GetHashCode() ^ BeingId.GetHashCode() ^ ErrorCode.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Placed); W(ref output, 18, BeingId); W(ref output, 26, ErrorCode); }
    protected override int Size() => S(8, Placed) + S(18, BeingId) + S(26, ErrorCode);
    protected override void Merge(PlaceSystemBeingResponse other) {
      if (other.Placed) Placed = other.Placed;
      if (other.BeingId.Length != 0) BeingId = other.BeingId;
      if (other.ErrorCode.Length != 0) ErrorCode = other.ErrorCode;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Placed = input.ReadBool(); return true;
        case 18: BeingId = input.ReadString(); return true;
        case 26: ErrorCode = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// A single BeingId string on field 1 (tag 10).
  /// </summary>
  public sealed class RemoveSystemBeingRequest : ContractMessage<RemoveSystemBeingRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[16];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string beingId_ = "";
    public string BeingId { get => beingId_; set => beingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(RemoveSystemBeingRequest other) => BeingId == other.BeingId;
    protected override int Hash() => 1 ^ BeingId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, BeingId); }
    protected override int Size() => S(10, BeingId);
    protected override void Merge(RemoveSystemBeingRequest other) {
      if (other.BeingId.Length != 0) BeingId = other.BeingId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: BeingId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Removed and Found on fields 1 and 2 (tags 8 and 16). Either one is written only when true.
  /// </summary>
  public sealed class RemoveSystemBeingResponse : ContractMessage<RemoveSystemBeingResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[17];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Removed { get; set; }
    public bool Found { get; set; }
    protected override bool Same(RemoveSystemBeingResponse other) => Removed == other.Removed && Found == other.Found;
    protected override int Hash() => 1 ^ Removed.GetHashCode() ^ Found.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Removed); W(ref output, 16, Found); }
    protected override int Size() => S(8, Removed) + S(16, Found);
    protected override void Merge(RemoveSystemBeingResponse other) {
      if (other.Removed) Removed = other.Removed;
      if (other.Found) Found = other.Found;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Removed = input.ReadBool(); return true;
        case 16: Found = input.ReadBool(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// A single AccountId string on field 1 (tag 10).
  /// </summary>
  public sealed class KickEntityRequest : ContractMessage<KickEntityRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[18];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string accountId_ = "";
    public string AccountId { get => accountId_; set => accountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(KickEntityRequest other) => AccountId == other.AccountId;
    protected override int Hash() => 1 ^ AccountId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, AccountId); }
    protected override int Size() => S(10, AccountId);
    protected override void Merge(KickEntityRequest other) {
      if (other.AccountId.Length != 0) AccountId = other.AccountId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: AccountId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// A single Kicked flag on field 1 (tag 8).
  /// </summary>
  public sealed class KickEntityResponse : ContractMessage<KickEntityResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[19];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Kicked { get; set; }
    protected override bool Same(KickEntityResponse other) => Kicked == other.Kicked;
    protected override int Hash() => 1 ^ Kicked.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Kicked); }
    protected override int Size() => S(8, Kicked);
    protected override void Merge(KickEntityResponse other) {
      if (other.Kicked) Kicked = other.Kicked;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Kicked = input.ReadBool(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// AccountId on field 1 and an int32 FreezeSeconds on field 2 (tag 16 = 2 &lt;&lt; 3 | 0). A
  /// FreezeSeconds of 0 is not written.
  /// </summary>
  public sealed class FreezeEntityRequest : ContractMessage<FreezeEntityRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[20];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string accountId_ = "";
    public string AccountId { get => accountId_; set => accountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int FreezeSeconds { get; set; }
    protected override bool Same(FreezeEntityRequest other) => AccountId == other.AccountId && FreezeSeconds == other.FreezeSeconds;
    protected override int Hash() => 1 ^ AccountId.GetHashCode() ^ FreezeSeconds.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, AccountId); W(ref output, 16, FreezeSeconds); }
    /// <summary>
    /// 300 is above 127 and needs two varint bytes, so a FreezeSeconds of 300 adds 3 to the size.
    /// </summary>
    protected override int Size() => S(10, AccountId) + S(16, FreezeSeconds);
    protected override void Merge(FreezeEntityRequest other) {
      if (other.AccountId.Length != 0) AccountId = other.AccountId;
      if (other.FreezeSeconds != 0) FreezeSeconds = other.FreezeSeconds;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: AccountId = input.ReadString(); return true;
        case 16: FreezeSeconds = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// A single Frozen flag on field 1 (tag 8).
  /// </summary>
  public sealed class FreezeEntityResponse : ContractMessage<FreezeEntityResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[21];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Frozen { get; set; }
    protected override bool Same(FreezeEntityResponse other) => Frozen == other.Frozen;
    protected override int Hash() => 1 ^ Frozen.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Frozen); }
    protected override int Size() => S(8, Frozen);
    protected override void Merge(FreezeEntityResponse other) {
      if (other.Frozen) Frozen = other.Frozen;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Frozen = input.ReadBool(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// AccountId on field 1 and an optional WorldPosition on field 2 (tag 18).
  /// </summary>
  public sealed class TeleportEntityRequest : ContractMessage<TeleportEntityRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[22];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string accountId_ = "";
    public string AccountId { get => accountId_; set => accountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public WorldPosition Position { get; set; }
    protected override bool Same(TeleportEntityRequest other) => AccountId == other.AccountId && object.Equals(Position, other.Position);
    protected override int Hash() => 1 ^ AccountId.GetHashCode() ^ (Position?.GetHashCode() ?? 0);
    protected override void Write(ref WriteContext output) { W(ref output, 10, AccountId); W(ref output, 18, Position); }
    protected override int Size() => S(10, AccountId) + S(18, Position);
    protected override void Merge(TeleportEntityRequest other) {
      if (other.AccountId.Length != 0) AccountId = other.AccountId;
      // The target position merges field by field, so a source that sets only Longitude keeps this
      // request's Latitude.
      if (other.Position != null) (Position ??= new WorldPosition()).MergeFrom(other.Position);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: AccountId = input.ReadString(); return true;
        case 18: input.ReadMessage(Position ??= new WorldPosition()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// A single Owned flag on field 1 (tag 8).
  /// </summary>
  public sealed class TeleportEntityResponse : ContractMessage<TeleportEntityResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[23];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Owned { get; set; }
    protected override bool Same(TeleportEntityResponse other) => Owned == other.Owned;
    protected override int Hash() => 1 ^ Owned.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Owned); }
    protected override int Size() => S(8, Owned);
    protected override void Merge(TeleportEntityResponse other) {
      if (other.Owned) Owned = other.Owned;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Owned = input.ReadBool(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// A single FlagId string on field 1 (tag 10).
  /// </summary>
  public sealed class DestroyFlagRequest : ContractMessage<DestroyFlagRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[24];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string flagId_ = "";
    public string FlagId { get => flagId_; set => flagId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(DestroyFlagRequest other) => FlagId == other.FlagId;
    protected override int Hash() => 1 ^ FlagId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, FlagId); }
    protected override int Size() => S(10, FlagId);
    protected override void Merge(DestroyFlagRequest other) {
      if (other.FlagId.Length != 0) FlagId = other.FlagId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: FlagId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Removed and Found on fields 1 and 2, laid out as in RemoveSystemBeingResponse.
  /// </summary>
  public sealed class DestroyFlagResponse : ContractMessage<DestroyFlagResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[25];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Removed { get; set; }
    public bool Found { get; set; }
    protected override bool Same(DestroyFlagResponse other) => Removed == other.Removed && Found == other.Found;
    protected override int Hash() => 1 ^ Removed.GetHashCode() ^ Found.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Removed); W(ref output, 16, Found); }
    protected override int Size() => S(8, Removed) + S(16, Found);
    protected override void Merge(DestroyFlagResponse other) {
      if (other.Removed) Removed = other.Removed;
      if (other.Found) Found = other.Found;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Removed = input.ReadBool(); return true;
        case 16: Found = input.ReadBool(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Has no fields. Every instance compares equal and writes nothing of its own.
  /// </summary>
  public sealed class GetWorldSettingsRequest : ContractMessage<GetWorldSettingsRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[26];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    protected override bool Same(GetWorldSettingsRequest other) => true;
    protected override int Hash() => 1;
    protected override void Write(ref WriteContext output) { }
    protected override int Size() => 0;
    protected override void Merge(GetWorldSettingsRequest other) { }
    protected override bool Read(uint tag, ref ParseContext input) => false;
  }

  /// <summary>
  /// Found on field 1 (tag 8) and an optional WorldTunables sub-message on field 2 (tag 18), where
  /// null means absent.
  /// </summary>
  public sealed class GetWorldSettingsResponse : ContractMessage<GetWorldSettingsResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[27];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Found { get; set; }
    public WorldTunables Tunables { get; set; }
    protected override bool Same(GetWorldSettingsResponse other) => Found == other.Found && object.Equals(Tunables, other.Tunables);
    protected override int Hash() => 1 ^ Found.GetHashCode() ^ (Tunables?.GetHashCode() ?? 0);
    protected override void Write(ref WriteContext output) { W(ref output, 8, Found); W(ref output, 18, Tunables); }
    protected override int Size() => S(8, Found) + S(18, Tunables);
    protected override void Merge(GetWorldSettingsResponse other) {
      if (other.Found) Found = other.Found;
      // Other's tunables merge into this response's tunables, or into a new WorldTunables when
      // this response has none.
      if (other.Tunables != null) (Tunables ??= new WorldTunables()).MergeFrom(other.Tunables);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Found = input.ReadBool(); return true;
        case 18: input.ReadMessage(Tunables ??= new WorldTunables()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Only a WorldTunables sub-message on field 1 (tag 10). With Tunables null the request has no
  /// bytes of its own.
  /// </summary>
  public sealed class SetWorldSettingsRequest : ContractMessage<SetWorldSettingsRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[28];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public WorldTunables Tunables { get; set; }
    protected override bool Same(SetWorldSettingsRequest other) => object.Equals(Tunables, other.Tunables);
    protected override int Hash() => 1 ^ (Tunables?.GetHashCode() ?? 0);
    protected override void Write(ref WriteContext output) { W(ref output, 10, Tunables); }
    protected override int Size() => S(10, Tunables);
    protected override void Merge(SetWorldSettingsRequest other) {
      if (other.Tunables != null) (Tunables ??= new WorldTunables()).MergeFrom(other.Tunables);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: input.ReadMessage(Tunables ??= new WorldTunables()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Committed on field 1, RejectReason on field 2, RejectCode as a varint enum on field 3 (tag 24)
  /// and Tunables on field 4 (tag 34). Field numbers differ from WorldTunablesResponse, where the
  /// first three of these sit on fields 4 to 6.
  /// </summary>
  public sealed class SetWorldSettingsResponse : ContractMessage<SetWorldSettingsResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[29];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Committed { get; set; }
    private string rejectReason_ = "";
    public string RejectReason { get => rejectReason_; set => rejectReason_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public TerritoryMutationRejectCode RejectCode { get; set; }
    public WorldTunables Tunables { get; set; }
    protected override bool Same(SetWorldSettingsResponse other) => Committed == other.Committed && RejectReason == other.RejectReason &&
      RejectCode == other.RejectCode && object.Equals(Tunables, other.Tunables);
    protected override int Hash() => 1 ^ Committed.GetHashCode() ^ RejectReason.GetHashCode() ^ RejectCode.GetHashCode() ^
      (Tunables?.GetHashCode() ?? 0);
    protected override void Write(ref WriteContext output) { W(ref output, 8, Committed); W(ref output, 18, RejectReason);
      // RejectCode goes out as its int value and is skipped when it is 0.
      W(ref output, 24, (int) RejectCode); W(ref output, 34, Tunables); }
    protected override int Size() => S(8, Committed) + S(18, RejectReason) + S(24, (int) RejectCode) + S(34, Tunables);
    protected override void Merge(SetWorldSettingsResponse other) {
      if (other.Committed) Committed = other.Committed;
      if (other.RejectReason.Length != 0) RejectReason = other.RejectReason;
      if (other.RejectCode != 0) RejectCode = other.RejectCode;
      // Tunables merge into the existing instance, or into a new one when there is none.
      if (other.Tunables != null) (Tunables ??= new WorldTunables()).MergeFrom(other.Tunables);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Committed = input.ReadBool(); return true;
        case 18: RejectReason = input.ReadString(); return true;
        // The cast keeps any number ReadEnum returns, including values with no named member.
        case 24: RejectCode = (TerritoryMutationRejectCode) input.ReadEnum(); return true;
        case 34: input.ReadMessage(Tunables ??= new WorldTunables()); return true;
      }
      return false;
    }
  }
}

#endregion Designer generated code
