/*
 * Defines the protobuf wire contracts for the world worker: entity handoff between partitions,
 * ghost batches, partition snapshot save and load, player location saves, object mutations, the
 * territory placement steps, object lookups and companion records. Each message derives from
 * ContractMessage and supplies the same six hooks (Same, Hash, Write, Size, Merge and Read), all
 * keyed by protobuf wire tags. A tag is the field number shifted left three bits plus the wire
 * type: 10 is field 1 length-delimited, 40 is field 5 varint. Write and Size must name the same
 * tags, and Read must accept every one of them, or a message will not survive a round trip. The
 * static repeated-field codecs are shared by all instances of their class and are never modified.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Rallavik.Contracts.Protobuf.Common.V1;
namespace Rallavik.Contracts.Protobuf.World.V1 {
  /// <summary>
  /// Carries one entity from a source partition to a destination partition: identifiers, both
  /// authority epochs, the last input sequence processed, an opaque state payload with its checksum
  /// string, an expiry time in Unix milliseconds and a list of WorldObject entries named
  /// Companions.
  /// </summary>
  public sealed class HandoffEnvelope : ContractMessage<HandoffEnvelope> {
    /// <summary>
    /// Looks up entry 90 in the message list of WorldWorkerReflection.Descriptor, so this index
    /// must stay aligned with the order in which that descriptor declares its message types; a
    /// mismatch would attach the wrong field metadata to this class.
    /// </summary>
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[90];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    /// <summary>
    /// String fields start as the empty string rather than null, and every string setter passes
    /// through ProtoPreconditions.CheckNotNull, which throws on null, so the getters never return
    /// null.
    /// </summary>
    private string handoffId_ = "";
    public string HandoffId { get => handoffId_; set => handoffId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string entityId_ = "";
    public string EntityId { get => entityId_; set => entityId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string sourcePartitionId_ = "";
    public string SourcePartitionId { get => sourcePartitionId_; set => sourcePartitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string destinationPartitionId_ = "";
    public string DestinationPartitionId { get => destinationPartitionId_; set => destinationPartitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// Both epochs travel as plain int64 varints with no range check here; a negative value is
    /// legal but costs ten bytes on the wire, while zero is treated as unset by Merge.
    /// </summary>
    public long SourceAuthorityEpoch { get; set; }
    public long DestinationAuthorityEpoch { get; set; }
    public long LastProcessedInputSequence { get; set; }
    /// <summary>
    /// StatePayload is an immutable ByteString, so assigning it from another message shares the
    /// bytes without any risk that either side changes them later.
    /// </summary>
    private ByteString statePayload_ = ByteString.Empty;
    public ByteString StatePayload { get => statePayload_; set => statePayload_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string stateChecksum_ = "";
    public string StateChecksum { get => stateChecksum_; set => stateChecksum_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long ExpiresUnixMs { get; set; }
    /// <summary>
    /// Tag 90 is field 11 with wire type 2; each element is written as its own length-delimited
    /// record under this tag.
    /// </summary>
    private static readonly FieldCodec<WorldObject> _repeated_companions_codec = FieldCodec.ForMessage(90, WorldObject.Parser);
    /// <summary>
    /// The list is readonly and exposed only through a getter, so callers add or remove entries in
    /// place and can never replace it with null.
    /// </summary>
    private readonly RepeatedField<WorldObject> companions_ = new RepeatedField<WorldObject>();
    public RepeatedField<WorldObject> Companions => companions_;
    /// <summary>
    /// Equality compares every scalar and string by value and the list element by element in order,
    /// so two envelopes with the same companions in a different order are not equal.
    /// </summary>
    protected override bool Same(HandoffEnvelope other) => HandoffId == other.HandoffId && EntityId == other.EntityId &&
      SourcePartitionId == other.SourcePartitionId && DestinationPartitionId == other.DestinationPartitionId &&
      SourceAuthorityEpoch == other.SourceAuthorityEpoch && DestinationAuthorityEpoch == other.DestinationAuthorityEpoch &&
      LastProcessedInputSequence == other.LastProcessedInputSequence && StatePayload == other.StatePayload && StateChecksum == other.StateChecksum &&
      ExpiresUnixMs == other.ExpiresUnixMs && companions_.Equals(other.companions_);
    /// <summary>
    /// The hash XORs the field hashes onto 1, and XOR ignores order: envelopes that differ only
    /// because HandoffId and EntityId hold each other's values give the same hash, and Same still
    /// tells them apart.
    /// </summary>
    protected override int Hash() => 1 ^ HandoffId.GetHashCode() ^ EntityId.GetHashCode() ^ SourcePartitionId.GetHashCode() ^
      DestinationPartitionId.GetHashCode() ^ SourceAuthorityEpoch.GetHashCode() ^ DestinationAuthorityEpoch.GetHashCode() ^
      LastProcessedInputSequence.GetHashCode() ^ StatePayload.GetHashCode() ^ StateChecksum.GetHashCode() ^ ExpiresUnixMs.GetHashCode() ^
      companions_.GetHashCode();
    /// <summary>
    /// Fields are emitted in ascending field-number order, from tag 10 (field 1) to tag 90 (field
    /// 11), and the companion list comes last through its codec.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, HandoffId); W(ref output, 18, EntityId);
      W(ref output, 26, SourcePartitionId); W(ref output, 34, DestinationPartitionId); W(ref output, 40, SourceAuthorityEpoch);
      W(ref output, 48, DestinationAuthorityEpoch); W(ref output, 56, LastProcessedInputSequence); W(ref output, 66, StatePayload);
      W(ref output, 74, StateChecksum); W(ref output, 80, ExpiresUnixMs); companions_.WriteTo(ref output, _repeated_companions_codec); }
    /// <summary>
    /// Sums exactly the tags that Write emits plus the list size from the same codec; a field added
    /// to Write but not here would give a size that no longer matches the bytes written.
    /// </summary>
    protected override int Size() => S(10, HandoffId) + S(18, EntityId) + S(26, SourcePartitionId) + S(34, DestinationPartitionId) +
      S(40, SourceAuthorityEpoch) + S(48, DestinationAuthorityEpoch) + S(56, LastProcessedInputSequence) + S(66, StatePayload) +
      S(74, StateChecksum) + S(80, ExpiresUnixMs) + companions_.CalculateSize(_repeated_companions_codec);
    /// <summary>
    /// Follows proto3 merge rules: a scalar or string from other overwrites this one only when it
    /// is non-zero or non-empty. With SourceAuthorityEpoch 7 here and 0 in other, 7 stays; with 9
    /// in other it becomes 9. No field can be reset to zero or empty through Merge.
    /// </summary>
    protected override void Merge(HandoffEnvelope other) {
      if (other.HandoffId.Length != 0) HandoffId = other.HandoffId;
      if (other.EntityId.Length != 0) EntityId = other.EntityId;
      if (other.SourcePartitionId.Length != 0) SourcePartitionId = other.SourcePartitionId;
      if (other.DestinationPartitionId.Length != 0) DestinationPartitionId = other.DestinationPartitionId;
      if (other.SourceAuthorityEpoch != 0L) SourceAuthorityEpoch = other.SourceAuthorityEpoch;
      if (other.DestinationAuthorityEpoch != 0L) DestinationAuthorityEpoch = other.DestinationAuthorityEpoch;
      if (other.LastProcessedInputSequence != 0L) LastProcessedInputSequence = other.LastProcessedInputSequence;
      if (other.StatePayload.Length != 0) StatePayload = other.StatePayload;
      if (other.StateChecksum.Length != 0) StateChecksum = other.StateChecksum;
      if (other.ExpiresUnixMs != 0L) ExpiresUnixMs = other.ExpiresUnixMs;
      // Repeated fields are appended to, not replaced: merging an envelope holding two companions
      // into one holding three leaves five, and the clone keeps the two messages from sharing
      // element instances.
      companions_.Add(other.companions_.Clone());
    }
    /// <summary>
    /// Each recognised tag overwrites its field, so when a field appears twice in the input the
    /// later value wins.
    /// </summary>
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: HandoffId = input.ReadString(); return true;
        case 18: EntityId = input.ReadString(); return true;
        case 26: SourcePartitionId = input.ReadString(); return true;
        case 34: DestinationPartitionId = input.ReadString(); return true;
        case 40: SourceAuthorityEpoch = input.ReadInt64(); return true;
        case 48: DestinationAuthorityEpoch = input.ReadInt64(); return true;
        case 56: LastProcessedInputSequence = input.ReadInt64(); return true;
        case 66: StatePayload = input.ReadBytes(); return true;
        case 74: StateChecksum = input.ReadString(); return true;
        case 80: ExpiresUnixMs = input.ReadInt64(); return true;
        // Every occurrence of tag 90 adds to the list, so companions spread across the stream are
        // gathered in the order they appear.
        case 90: companions_.AddEntriesFrom(ref input, _repeated_companions_codec); return true;
      }
      // Any tag not listed yields false, leaving that tag to be handled by the caller instead of
      // being stored in this message.
      return false;
    }
  }

  /// <summary>
  /// Reply to a handoff: Accepted plus a free-text RejectReason, both defaulting to false and the
  /// empty string.
  /// </summary>
  public sealed class HandoffAck : ContractMessage<HandoffAck> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[91];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Accepted { get; set; }
    private string rejectReason_ = "";
    public string RejectReason { get => rejectReason_; set => rejectReason_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(HandoffAck other) => Accepted == other.Accepted && RejectReason == other.RejectReason;
    protected override int Hash() => 1 ^ Accepted.GetHashCode() ^ RejectReason.GetHashCode();
    /// <summary>
    /// Tag 8 is field 1 as a varint bool and tag 18 is field 2 as a length-delimited string.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 8, Accepted); W(ref output, 18, RejectReason); }
    protected override int Size() => S(8, Accepted) + S(18, RejectReason);
    protected override void Merge(HandoffAck other) {
      // Only a true value is carried over, so merging an ack with Accepted false into one with
      // Accepted true leaves it true; a bool can be set through Merge but never cleared.
      if (other.Accepted) Accepted = other.Accepted;
      if (other.RejectReason.Length != 0) RejectReason = other.RejectReason;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Accepted = input.ReadBool(); return true;
        case 18: RejectReason = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// A batch of EntityState ghosts from one source partition, stamped with that partition's
  /// authority epoch and a sequence number.
  /// </summary>
  public sealed class GhostBatch : ContractMessage<GhostBatch> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[92];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string sourcePartitionId_ = "";
    public string SourcePartitionId { get => sourcePartitionId_; set => sourcePartitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long AuthorityEpoch { get; set; }
    public long Sequence { get; set; }
    /// <summary>
    /// Tag 34 is field 4, length-delimited; each EntityState is framed separately under this tag.
    /// </summary>
    private static readonly FieldCodec<EntityState> _repeated_ghosts_codec = FieldCodec.ForMessage(34, EntityState.Parser);
    private readonly RepeatedField<EntityState> ghosts_ = new RepeatedField<EntityState>();
    public RepeatedField<EntityState> Ghosts => ghosts_;
    /// <summary>
    /// Ghost order matters for equality because RepeatedField compares element by element.
    /// </summary>
    protected override bool Same(GhostBatch other) => SourcePartitionId == other.SourcePartitionId && AuthorityEpoch == other.AuthorityEpoch &&
      Sequence == other.Sequence && ghosts_.Equals(other.ghosts_);
    protected override int Hash() => 1 ^ SourcePartitionId.GetHashCode() ^ AuthorityEpoch.GetHashCode() ^ Sequence.GetHashCode() ^
      ghosts_.GetHashCode();
    /// <summary>
    /// SourcePartitionId, AuthorityEpoch and Sequence use tags 10, 16 and 24 (fields 1 to 3), and
    /// the ghost list follows them.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, SourcePartitionId); W(ref output, 16, AuthorityEpoch);
      W(ref output, 24, Sequence); ghosts_.WriteTo(ref output, _repeated_ghosts_codec); }
    protected override int Size() => S(10, SourcePartitionId) + S(16, AuthorityEpoch) + S(24, Sequence) +
      ghosts_.CalculateSize(_repeated_ghosts_codec);
    protected override void Merge(GhostBatch other) {
      if (other.SourcePartitionId.Length != 0) SourcePartitionId = other.SourcePartitionId;
      // A zero AuthorityEpoch or Sequence in other counts as unset, so merging cannot lower either
      // value to zero.
      if (other.AuthorityEpoch != 0L) AuthorityEpoch = other.AuthorityEpoch;
      if (other.Sequence != 0L) Sequence = other.Sequence;
      // Ghosts from other are appended after the existing ones, so merging two batches
      // concatenates them rather than deduplicating by entity.
      ghosts_.Add(other.ghosts_.Clone());
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: SourcePartitionId = input.ReadString(); return true;
        case 16: AuthorityEpoch = input.ReadInt64(); return true;
        case 24: Sequence = input.ReadInt64(); return true;
        // Each tag-34 record in the input becomes one more ghost at the end of the list.
        case 34: ghosts_.AddEntriesFrom(ref input, _repeated_ghosts_codec); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Single-flag reply to a GhostBatch, with the same bool merge rule as HandoffAck.
  /// </summary>
  public sealed class GhostAck : ContractMessage<GhostAck> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[93];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Accepted { get; set; }
    protected override bool Same(GhostAck other) => Accepted == other.Accepted;
    protected override int Hash() => 1 ^ Accepted.GetHashCode();
    /// <summary>
    /// Tag 8 is field 1 as a varint.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 8, Accepted); }
    protected override int Size() => S(8, Accepted);
    protected override void Merge(GhostAck other) {
      if (other.Accepted) Accepted = other.Accepted;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Accepted = input.ReadBool(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Asks for an opaque snapshot payload to be stored, with an AuthorityStamp sub-message alongside
  /// it.
  /// </summary>
  public sealed class SaveSnapshotRequest : ContractMessage<SaveSnapshotRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[94];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    /// <summary>
    /// Message-typed properties have no null check; null means the field is absent, and Same, Hash
    /// and Merge all handle that case.
    /// </summary>
    public AuthorityStamp Authority { get; set; }
    private ByteString payload_ = ByteString.Empty;
    public ByteString Payload { get => payload_; set => payload_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// object.Equals treats two null stamps as equal and a null stamp as different from any present
    /// one.
    /// </summary>
    protected override bool Same(SaveSnapshotRequest other) => object.Equals(Authority, other.Authority) && Payload == other.Payload;
    /// <summary>
    /// A missing stamp contributes 0 to the hash, so an absent stamp and one whose own hash is 0
    /// cannot be told apart by hash alone.
    /// </summary>
    protected override int Hash() => 1 ^ (Authority?.GetHashCode() ?? 0) ^ Payload.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, Authority); W(ref output, 18, Payload); }
    protected override int Size() => S(10, Authority) + S(18, Payload);
    protected override void Merge(SaveSnapshotRequest other) {
      // When other has a stamp, this one is created if needed and then merged field by field
      // instead of being replaced, so values already set here survive unless other holds
      // non-default ones.
      if (other.Authority != null) (Authority ??= new AuthorityStamp()).MergeFrom(other.Authority);
      if (other.Payload.Length != 0) Payload = other.Payload;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        // Reading into the existing stamp means a second tag-10 record is merged into the first
        // rather than replacing it, as proto3 requires for sub-messages.
        case 10: input.ReadMessage(Authority ??= new AuthorityStamp()); return true;
        case 18: Payload = input.ReadBytes(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Reply to a snapshot save: Committed plus a RejectReason string.
  /// </summary>
  public sealed class SaveSnapshotResponse : ContractMessage<SaveSnapshotResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[95];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Committed { get; set; }
    private string rejectReason_ = "";
    public string RejectReason { get => rejectReason_; set => rejectReason_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(SaveSnapshotResponse other) => Committed == other.Committed && RejectReason == other.RejectReason;
    protected override int Hash() => 1 ^ Committed.GetHashCode() ^ RejectReason.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Committed); W(ref output, 18, RejectReason); }
    protected override int Size() => S(8, Committed) + S(18, RejectReason);
    protected override void Merge(SaveSnapshotResponse other) {
      // Committed can only move from false to true through Merge.
      if (other.Committed) Committed = other.Committed;
      if (other.RejectReason.Length != 0) RejectReason = other.RejectReason;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Committed = input.ReadBool(); return true;
        case 18: RejectReason = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Names the partition whose snapshot is wanted; an unset PartitionId is the empty string.
  /// </summary>
  public sealed class LoadSnapshotRequest : ContractMessage<LoadSnapshotRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[96];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string partitionId_ = "";
    public string PartitionId { get => partitionId_; set => partitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(LoadSnapshotRequest other) => PartitionId == other.PartitionId;
    protected override int Hash() => 1 ^ PartitionId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, PartitionId); }
    protected override int Size() => S(10, PartitionId);
    protected override void Merge(LoadSnapshotRequest other) {
      // An empty PartitionId in other leaves the current value in place.
      if (other.PartitionId.Length != 0) PartitionId = other.PartitionId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: PartitionId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Reply to a snapshot load: Found, the stored authority epoch and sequence, and the payload
  /// bytes.
  /// </summary>
  public sealed class LoadSnapshotResponse : ContractMessage<LoadSnapshotResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[97];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    /// <summary>
    /// With Found false the other fields keep their defaults of 0, 0 and an empty payload unless
    /// the sender filled them.
    /// </summary>
    public bool Found { get; set; }
    public long AuthorityEpoch { get; set; }
    public long Sequence { get; set; }
    private ByteString payload_ = ByteString.Empty;
    public ByteString Payload { get => payload_; set => payload_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(LoadSnapshotResponse other) => Found == other.Found && AuthorityEpoch == other.AuthorityEpoch &&
      Sequence == other.Sequence && Payload == other.Payload;
    protected override int Hash() => 1 ^ Found.GetHashCode() ^ AuthorityEpoch.GetHashCode() ^ Sequence.GetHashCode() ^ Payload.GetHashCode();
    /// <summary>
    /// Tags 8, 16 and 24 are fields 1 to 3 as varints, and tag 34 is field 4 as length-delimited
    /// bytes.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 8, Found); W(ref output, 16, AuthorityEpoch); W(ref output, 24, Sequence);
      W(ref output, 34, Payload); }
    protected override int Size() => S(8, Found) + S(16, AuthorityEpoch) + S(24, Sequence) + S(34, Payload);
    protected override void Merge(LoadSnapshotResponse other) {
      if (other.Found) Found = other.Found;
      if (other.AuthorityEpoch != 0L) AuthorityEpoch = other.AuthorityEpoch;
      if (other.Sequence != 0L) Sequence = other.Sequence;
      // An empty payload in other never overwrites a non-empty one here.
      if (other.Payload.Length != 0) Payload = other.Payload;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Found = input.ReadBool(); return true;
        case 16: AuthorityEpoch = input.ReadInt64(); return true;
        case 24: Sequence = input.ReadInt64(); return true;
        case 34: Payload = input.ReadBytes(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Looks up a stored location by AccountId alone.
  /// </summary>
  public sealed class GetPlayerLocationRequest : ContractMessage<GetPlayerLocationRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[98];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string accountId_ = "";
    public string AccountId { get => accountId_; set => accountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(GetPlayerLocationRequest other) => AccountId == other.AccountId;
    protected override int Hash() => 1 ^ AccountId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, AccountId); }
    protected override int Size() => S(10, AccountId);
    protected override void Merge(GetPlayerLocationRequest other) {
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
  /// Stores a player position and roam centre under an AuthorityStamp, together with a location
  /// revision and an applied anchor revision.
  /// </summary>
  public sealed class SavePlayerLocationRequest : ContractMessage<SavePlayerLocationRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[100];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public AuthorityStamp Authority { get; set; }
    private string accountId_ = "";
    public string AccountId { get => accountId_; set => accountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// Position and RoamCenter are separate WorldPosition instances; either may be null, meaning
    /// absent.
    /// </summary>
    public WorldPosition Position { get; set; }
    public WorldPosition RoamCenter { get; set; }
    public long LocationRevision { get; set; }
    public long AppliedAnchorRevision { get; set; }
    /// <summary>
    /// The three sub-messages are compared with object.Equals, which is null-safe, and the
    /// revisions by value.
    /// </summary>
    protected override bool Same(SavePlayerLocationRequest other) => object.Equals(Authority, other.Authority) && AccountId == other.AccountId &&
      object.Equals(Position, other.Position) && object.Equals(RoamCenter, other.RoamCenter) && LocationRevision == other.LocationRevision &&
      AppliedAnchorRevision == other.AppliedAnchorRevision;
    protected override int Hash() => 1 ^ (Authority?.GetHashCode() ?? 0) ^ AccountId.GetHashCode() ^ (Position?.GetHashCode() ?? 0) ^
      (RoamCenter?.GetHashCode() ?? 0) ^ LocationRevision.GetHashCode() ^ AppliedAnchorRevision.GetHashCode();
    /// <summary>
    /// Sub-messages go under tags 10, 26 and 34 (fields 1, 3 and 4) and the revisions under varint
    /// tags 40 and 48 (fields 5 and 6).
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, Authority); W(ref output, 18, AccountId); W(ref output, 26, Position);
      W(ref output, 34, RoamCenter); W(ref output, 40, LocationRevision); W(ref output, 48, AppliedAnchorRevision); }
    protected override int Size() => S(10, Authority) + S(18, AccountId) + S(26, Position) + S(34, RoamCenter) + S(40, LocationRevision) +
      S(48, AppliedAnchorRevision);
    protected override void Merge(SavePlayerLocationRequest other) {
      if (other.Authority != null) (Authority ??= new AuthorityStamp()).MergeFrom(other.Authority);
      if (other.AccountId.Length != 0) AccountId = other.AccountId;
      // Each position is merged into an existing or new instance, so a partial position in other
      // updates only its own non-default fields.
      if (other.Position != null) (Position ??= new WorldPosition()).MergeFrom(other.Position);
      if (other.RoamCenter != null) (RoamCenter ??= new WorldPosition()).MergeFrom(other.RoamCenter);
      // A zero revision in other counts as unset and never replaces a non-zero revision here.
      if (other.LocationRevision != 0L) LocationRevision = other.LocationRevision;
      if (other.AppliedAnchorRevision != 0L) AppliedAnchorRevision = other.AppliedAnchorRevision;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: input.ReadMessage(Authority ??= new AuthorityStamp()); return true;
        case 18: AccountId = input.ReadString(); return true;
        // A repeated tag-26 record merges into the existing Position instead of replacing it.
        case 26: input.ReadMessage(Position ??= new WorldPosition()); return true;
        case 34: input.ReadMessage(RoamCenter ??= new WorldPosition()); return true;
        case 40: LocationRevision = input.ReadInt64(); return true;
        case 48: AppliedAnchorRevision = input.ReadInt64(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Reply to a location save, with the same shape and merge rules as SaveSnapshotResponse.
  /// </summary>
  public sealed class SavePlayerLocationResponse : ContractMessage<SavePlayerLocationResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[101];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Committed { get; set; }
    private string rejectReason_ = "";
    public string RejectReason { get => rejectReason_; set => rejectReason_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(SavePlayerLocationResponse other) => Committed == other.Committed && RejectReason == other.RejectReason;
    protected override int Hash() => 1 ^ Committed.GetHashCode() ^ RejectReason.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Committed); W(ref output, 18, RejectReason); }
    protected override int Size() => S(8, Committed) + S(18, RejectReason);
    protected override void Merge(SavePlayerLocationResponse other) {
      if (other.Committed) Committed = other.Committed;
      if (other.RejectReason.Length != 0) RejectReason = other.RejectReason;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Committed = input.ReadBool(); return true;
        case 18: RejectReason = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Requests a single object change under an AuthorityStamp: either an upsert of a WorldObject or
  /// the removal of an object by id, never both, tracked as a protobuf oneof.
  /// </summary>
  public sealed class ApplyObjectMutationRequest : ContractMessage<ApplyObjectMutationRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[102];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public AuthorityStamp Authority { get; set; }
    private string mutationId_ = "";
    public string MutationId { get => mutationId_; set => mutationId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// Reading returns the object only while the case is Upsert, otherwise null. Assigning null
    /// clears the case to None; assigning an object switches the case to Upsert and discards any
    /// RemoveObjectId.
    /// </summary>
    public WorldObject Upsert { get => mutationCase_ == MutationOneofCase.Upsert ? (WorldObject) mutation_ : null; set { mutation_ = value; mutationCase_ = value == null ? MutationOneofCase.None : MutationOneofCase.Upsert; } }
    /// <summary>
    /// Reading returns the empty string unless the case is RemoveObjectId. Assigning any non-null
    /// string, even an empty one, switches the case and discards any upsert object.
    /// </summary>
    public string RemoveObjectId { get => mutationCase_ == MutationOneofCase.RemoveObjectId ? (string) mutation_ : ""; set { mutation_ = ProtoPreconditions.CheckNotNull(value, "value"); mutationCase_ = MutationOneofCase.RemoveObjectId; } }
    /// <summary>
    /// Holds either a WorldObject or a string, and mutationCase_ records which of the two it
    /// currently is.
    /// </summary>
    private object mutation_;
    /// <summary>
    /// The case values equal the field numbers, so Upsert matches tag 26 (3 shifted by 3 plus 2)
    /// and RemoveObjectId matches tag 34 (4 shifted by 3 plus 2).
    /// </summary>
    public enum MutationOneofCase { None = 0, Upsert = 3, RemoveObjectId = 4 }
    private MutationOneofCase mutationCase_ = MutationOneofCase.None;
    public MutationOneofCase MutationCase => mutationCase_;
    /// <summary>
    /// Resets both the case and the stored value, so neither Upsert nor RemoveObjectId reads back a
    /// value afterwards.
    /// </summary>
    public void ClearMutation() { mutationCase_ = MutationOneofCase.None; mutation_ = null; }
    /// <summary>
    /// Equality requires the same case as well as an equal value, so an empty RemoveObjectId
    /// differs from no mutation at all.
    /// </summary>
    protected override bool Same(ApplyObjectMutationRequest other) => object.Equals(Authority, other.Authority) && MutationId == other.MutationId &&
      mutationCase_ == other.mutationCase_ && object.Equals(mutation_, other.mutation_);
    /// <summary>
    /// The case number (3 or 4) is XORed in so that a present mutation hashes differently from an
    /// absent one.
    /// </summary>
    protected override int Hash() => 1 ^ (Authority?.GetHashCode() ?? 0) ^ MutationId.GetHashCode() ^
      (mutation_?.GetHashCode() ?? 0) ^ (int) mutationCase_;
    protected override void Write(ref WriteContext output) { W(ref output, 10, Authority); W(ref output, 18, MutationId); W(ref output, 26, Upsert);
      // RemoveObjectId is written whenever its case is selected, even when the string is empty,
      // because choosing a oneof member counts as presence and the receiver must still learn which
      // member was chosen.
      if (mutationCase_ == MutationOneofCase.RemoveObjectId) { output.WriteTag(34); output.WriteString(RemoveObjectId); } }
    /// <summary>
    /// The removal costs 1 byte for tag 34, which fits in a single varint byte, plus
    /// ComputeStringSize, which counts the length prefix and the UTF-8 bytes: for "abc" that is 1 +
    /// 1 + 3 = 5 bytes.
    /// </summary>
    protected override int Size() => S(10, Authority) + S(18, MutationId) + S(26, Upsert) +
      (mutationCase_ == MutationOneofCase.RemoveObjectId ? 1 + CodedOutputStream.ComputeStringSize(RemoveObjectId) : 0);
    protected override void Merge(ApplyObjectMutationRequest other) {
      if (other.Authority != null) (Authority ??= new AuthorityStamp()).MergeFrom(other.Authority);
      if (other.MutationId.Length != 0) MutationId = other.MutationId;
      // Nothing happens when other has no mutation, so a None case never clears a mutation already
      // set here.
      switch (other.MutationCase) {
        // If this request currently holds a removal, the Upsert getter returns null, so a fresh
        // WorldObject is created and assigned, switching the case to Upsert before other's object
        // is merged into it.
        case MutationOneofCase.Upsert: (Upsert ??= new WorldObject()).MergeFrom(other.Upsert); break;
        // A removal in other replaces whatever this request held, including an upsert object.
        case MutationOneofCase.RemoveObjectId: RemoveObjectId = other.RemoveObjectId; break;
      }
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: input.ReadMessage(Authority ??= new AuthorityStamp()); return true;
        case 18: MutationId = input.ReadString(); return true;
        // Applies the same rule during parsing: when both members appear in the input, whichever
        // comes last decides the case, and consecutive upsert records merge into one object.
        case 26: input.ReadMessage(Upsert ??= new WorldObject()); return true;
        case 34: RemoveObjectId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Reply to a mutation: Committed, a free-text reason and a TerritoryMutationRejectCode.
  /// </summary>
  public sealed class ApplyObjectMutationResponse : ContractMessage<ApplyObjectMutationResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[103];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Committed { get; set; }
    private string rejectReason_ = "";
    public string RejectReason { get => rejectReason_; set => rejectReason_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public TerritoryMutationRejectCode RejectCode { get; set; }
    protected override bool Same(ApplyObjectMutationResponse other) => Committed == other.Committed && RejectReason == other.RejectReason &&
      RejectCode == other.RejectCode;
    protected override int Hash() => 1 ^ Committed.GetHashCode() ^ RejectReason.GetHashCode() ^ RejectCode.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Committed); W(ref output, 18, RejectReason);
      // The enum is sent as its int value under tag 24, field 3 as a varint.
      W(ref output, 24, (int) RejectCode); }
    protected override int Size() => S(8, Committed) + S(18, RejectReason) + S(24, (int) RejectCode);
    protected override void Merge(ApplyObjectMutationResponse other) {
      if (other.Committed) Committed = other.Committed;
      if (other.RejectReason.Length != 0) RejectReason = other.RejectReason;
      // The enum's zero member counts as unset, so it can never overwrite a non-zero code through
      // Merge.
      if (other.RejectCode != 0) RejectCode = other.RejectCode;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Committed = input.ReadBool(); return true;
        case 18: RejectReason = input.ReadString(); return true;
        // The numeric value is cast straight to the enum, so a number with no named member is kept
        // as it is rather than rejected.
        case 24: RejectCode = (TerritoryMutationRejectCode) input.ReadEnum(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// One line of a build cost: a definition id and a quantity.
  /// </summary>
  public sealed class TerritoryBuildCost : ContractMessage<TerritoryBuildCost> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[116];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string definitionId_ = "";
    public string DefinitionId { get => definitionId_; set => definitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// Quantity is an int32 with no range check; a negative value is accepted and is written as a
    /// ten-byte varint.
    /// </summary>
    public int Quantity { get; set; }
    protected override bool Same(TerritoryBuildCost other) => DefinitionId == other.DefinitionId && Quantity == other.Quantity;
    protected override int Hash() => 1 ^ DefinitionId.GetHashCode() ^ Quantity.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, DefinitionId); W(ref output, 16, Quantity); }
    protected override int Size() => S(10, DefinitionId) + S(16, Quantity);
    protected override void Merge(TerritoryBuildCost other) {
      if (other.DefinitionId.Length != 0) DefinitionId = other.DefinitionId;
      // A zero Quantity in other leaves the current quantity unchanged.
      if (other.Quantity != 0) Quantity = other.Quantity;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: DefinitionId = input.ReadString(); return true;
        case 16: Quantity = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Opens a territory placement identified by InteractionId, carrying the flag object to be placed
  /// and the list of build costs, under an AuthorityStamp.
  /// </summary>
  public sealed class BeginTerritoryPlacementRequest : ContractMessage<BeginTerritoryPlacementRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[117];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public AuthorityStamp Authority { get; set; }
    private string interactionId_ = "";
    public string InteractionId { get => interactionId_; set => interactionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public WorldObject Flag { get; set; }
    /// <summary>
    /// Tag 34 is field 4, length-delimited; this codec belongs to this class only, even though
    /// TerritoryPlacementResponse holds the same element type under a different tag.
    /// </summary>
    private static readonly FieldCodec<TerritoryBuildCost> _repeated_buildCost_codec = FieldCodec.ForMessage(34, TerritoryBuildCost.Parser);
    private readonly RepeatedField<TerritoryBuildCost> buildCost_ = new RepeatedField<TerritoryBuildCost>();
    public RepeatedField<TerritoryBuildCost> BuildCost => buildCost_;
    protected override bool Same(BeginTerritoryPlacementRequest other) => object.Equals(Authority, other.Authority) &&
      InteractionId == other.InteractionId && object.Equals(Flag, other.Flag) && buildCost_.Equals(other.buildCost_);
    protected override int Hash() => 1 ^ (Authority?.GetHashCode() ?? 0) ^ InteractionId.GetHashCode() ^ (Flag?.GetHashCode() ?? 0) ^
      buildCost_.GetHashCode();
    /// <summary>
    /// Authority, InteractionId and Flag go under tags 10, 18 and 26, then the cost lines under 34.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, Authority); W(ref output, 18, InteractionId); W(ref output, 26, Flag);
      buildCost_.WriteTo(ref output, _repeated_buildCost_codec); }
    protected override int Size() => S(10, Authority) + S(18, InteractionId) + S(26, Flag) + buildCost_.CalculateSize(_repeated_buildCost_codec);
    protected override void Merge(BeginTerritoryPlacementRequest other) {
      if (other.Authority != null) (Authority ??= new AuthorityStamp()).MergeFrom(other.Authority);
      if (other.InteractionId.Length != 0) InteractionId = other.InteractionId;
      if (other.Flag != null) (Flag ??= new WorldObject()).MergeFrom(other.Flag);
      // Cost lines from other are appended, so merging two requests with the same line for one
      // definition yields two lines, not a summed quantity.
      buildCost_.Add(other.buildCost_.Clone());
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: input.ReadMessage(Authority ??= new AuthorityStamp()); return true;
        case 18: InteractionId = input.ReadString(); return true;
        case 26: input.ReadMessage(Flag ??= new WorldObject()); return true;
        case 34: buildCost_.AddEntriesFrom(ref input, _repeated_buildCost_codec); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Finishes the placement named by InteractionId under an AuthorityStamp; it carries no flag or
  /// cost data of its own.
  /// </summary>
  public sealed class CompleteTerritoryPlacementRequest : ContractMessage<CompleteTerritoryPlacementRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[118];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public AuthorityStamp Authority { get; set; }
    private string interactionId_ = "";
    public string InteractionId { get => interactionId_; set => interactionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(CompleteTerritoryPlacementRequest other) => object.Equals(Authority, other.Authority) &&
      InteractionId == other.InteractionId;
    protected override int Hash() => 1 ^ (Authority?.GetHashCode() ?? 0) ^ InteractionId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, Authority); W(ref output, 18, InteractionId); }
    protected override int Size() => S(10, Authority) + S(18, InteractionId);
    protected override void Merge(CompleteTerritoryPlacementRequest other) {
      if (other.Authority != null) (Authority ??= new AuthorityStamp()).MergeFrom(other.Authority);
      if (other.InteractionId.Length != 0) InteractionId = other.InteractionId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: input.ReadMessage(Authority ??= new AuthorityStamp()); return true;
        case 18: InteractionId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Cancels the placement named by InteractionId, with a free-text Reason under tag 26, field 3.
  /// </summary>
  public sealed class CancelTerritoryPlacementRequest : ContractMessage<CancelTerritoryPlacementRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[119];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public AuthorityStamp Authority { get; set; }
    private string interactionId_ = "";
    public string InteractionId { get => interactionId_; set => interactionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string reason_ = "";
    public string Reason { get => reason_; set => reason_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(CancelTerritoryPlacementRequest other) => object.Equals(Authority, other.Authority) &&
      InteractionId == other.InteractionId && Reason == other.Reason;
    protected override int Hash() => 1 ^ (Authority?.GetHashCode() ?? 0) ^ InteractionId.GetHashCode() ^ Reason.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, Authority); W(ref output, 18, InteractionId);
      W(ref output, 26, Reason); }
    protected override int Size() => S(10, Authority) + S(18, InteractionId) + S(26, Reason);
    protected override void Merge(CancelTerritoryPlacementRequest other) {
      if (other.Authority != null) (Authority ??= new AuthorityStamp()).MergeFrom(other.Authority);
      if (other.InteractionId.Length != 0) InteractionId = other.InteractionId;
      if (other.Reason.Length != 0) Reason = other.Reason;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: input.ReadMessage(Authority ??= new AuthorityStamp()); return true;
        case 18: InteractionId = input.ReadString(); return true;
        case 26: Reason = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Shared result of the placement steps, also used as the element of the pending list: three
  /// outcome flags, a reject reason and code, the flag object, the build costs, and the
  /// interaction, partition and authority epoch they belong to.
  /// </summary>
  public sealed class TerritoryPlacementResponse : ContractMessage<TerritoryPlacementResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[120];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Committed { get; set; }
    /// <summary>
    /// Committed, Reserved and Cancelled are independent bools; nothing here stops more than one of
    /// them from being true.
    /// </summary>
    public bool Reserved { get; set; }
    public bool Cancelled { get; set; }
    private string rejectReason_ = "";
    public string RejectReason { get => rejectReason_; set => rejectReason_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public TerritoryMutationRejectCode RejectCode { get; set; }
    public WorldObject Flag { get; set; }
    /// <summary>
    /// Tag 58 is field 7, length-delimited, unlike the tag 34 used for the same list in
    /// BeginTerritoryPlacementRequest.
    /// </summary>
    private static readonly FieldCodec<TerritoryBuildCost> _repeated_buildCost_codec = FieldCodec.ForMessage(58, TerritoryBuildCost.Parser);
    private readonly RepeatedField<TerritoryBuildCost> buildCost_ = new RepeatedField<TerritoryBuildCost>();
    public RepeatedField<TerritoryBuildCost> BuildCost => buildCost_;
    private string interactionId_ = "";
    public string InteractionId { get => interactionId_; set => interactionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string partitionId_ = "";
    public string PartitionId { get => partitionId_; set => partitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long AuthorityEpoch { get; set; }
    protected override bool Same(TerritoryPlacementResponse other) => Committed == other.Committed && Reserved == other.Reserved &&
      Cancelled == other.Cancelled && RejectReason == other.RejectReason && RejectCode == other.RejectCode && object.Equals(Flag, other.Flag) &&
      buildCost_.Equals(other.buildCost_) && InteractionId == other.InteractionId && PartitionId == other.PartitionId &&
      AuthorityEpoch == other.AuthorityEpoch;
    protected override int Hash() => 1 ^ Committed.GetHashCode() ^ Reserved.GetHashCode() ^ Cancelled.GetHashCode() ^ RejectReason.GetHashCode() ^
      RejectCode.GetHashCode() ^ (Flag?.GetHashCode() ?? 0) ^ buildCost_.GetHashCode() ^ InteractionId.GetHashCode() ^ PartitionId.GetHashCode() ^
      AuthorityEpoch.GetHashCode();
    /// <summary>
    /// Output follows field order: the three bools under tags 8, 16 and 24, the reason under 34,
    /// the code under 40, the flag under 50, the costs under 58, then 66, 74 and 80 for fields 8 to
    /// 10.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 8, Committed); W(ref output, 16, Reserved); W(ref output, 24, Cancelled);
      W(ref output, 34, RejectReason); W(ref output, 40, (int) RejectCode); W(ref output, 50, Flag);
      buildCost_.WriteTo(ref output, _repeated_buildCost_codec); W(ref output, 66, InteractionId); W(ref output, 74, PartitionId);
      W(ref output, 80, AuthorityEpoch); }
    /// <summary>
    /// Must list the same eleven parts as Write; leaving one out gives a size that disagrees with
    /// the bytes written.
    /// </summary>
    protected override int Size() => S(8, Committed) + S(16, Reserved) + S(24, Cancelled) + S(34, RejectReason) + S(40, (int) RejectCode) +
      S(50, Flag) + buildCost_.CalculateSize(_repeated_buildCost_codec) + S(66, InteractionId) + S(74, PartitionId) + S(80, AuthorityEpoch);
    /// <summary>
    /// Each flag can only be turned on by Merge, so a response merged from a Reserved step and a
    /// later Committed step ends with both true.
    /// </summary>
    protected override void Merge(TerritoryPlacementResponse other) {
      if (other.Committed) Committed = other.Committed;
      if (other.Reserved) Reserved = other.Reserved;
      if (other.Cancelled) Cancelled = other.Cancelled;
      if (other.RejectReason.Length != 0) RejectReason = other.RejectReason;
      if (other.RejectCode != 0) RejectCode = other.RejectCode;
      if (other.Flag != null) (Flag ??= new WorldObject()).MergeFrom(other.Flag);
      // Build costs append even when the two responses describe the same interaction.
      buildCost_.Add(other.buildCost_.Clone());
      if (other.InteractionId.Length != 0) InteractionId = other.InteractionId;
      if (other.PartitionId.Length != 0) PartitionId = other.PartitionId;
      if (other.AuthorityEpoch != 0L) AuthorityEpoch = other.AuthorityEpoch;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Committed = input.ReadBool(); return true;
        case 16: Reserved = input.ReadBool(); return true;
        case 24: Cancelled = input.ReadBool(); return true;
        case 34: RejectReason = input.ReadString(); return true;
        case 40: RejectCode = (TerritoryMutationRejectCode) input.ReadEnum(); return true;
        // A repeated tag-50 record merges into the existing Flag instead of replacing it.
        case 50: input.ReadMessage(Flag ??= new WorldObject()); return true;
        case 58: buildCost_.AddEntriesFrom(ref input, _repeated_buildCost_codec); return true;
        case 66: InteractionId = input.ReadString(); return true;
        case 74: PartitionId = input.ReadString(); return true;
        case 80: AuthorityEpoch = input.ReadInt64(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Asks for pending placements, with nothing in the request but the AuthorityStamp.
  /// </summary>
  public sealed class ListPendingTerritoryPlacementsRequest : ContractMessage<ListPendingTerritoryPlacementsRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[121];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public AuthorityStamp Authority { get; set; }
    protected override bool Same(ListPendingTerritoryPlacementsRequest other) => object.Equals(Authority, other.Authority);
    protected override int Hash() => 1 ^ (Authority?.GetHashCode() ?? 0);
    protected override void Write(ref WriteContext output) { W(ref output, 10, Authority); }
    protected override int Size() => S(10, Authority);
    protected override void Merge(ListPendingTerritoryPlacementsRequest other) {
      if (other.Authority != null) (Authority ??= new AuthorityStamp()).MergeFrom(other.Authority);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: input.ReadMessage(Authority ??= new AuthorityStamp()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Lists pending placements, each a full TerritoryPlacementResponse framed under tag 10, field 1.
  /// </summary>
  public sealed class ListPendingTerritoryPlacementsResponse : ContractMessage<ListPendingTerritoryPlacementsResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[122];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private static readonly FieldCodec<TerritoryPlacementResponse> _repeated_placements_codec = FieldCodec.ForMessage(10, TerritoryPlacementResponse.Parser);
    private readonly RepeatedField<TerritoryPlacementResponse> placements_ = new RepeatedField<TerritoryPlacementResponse>();
    public RepeatedField<TerritoryPlacementResponse> Placements => placements_;
    protected override bool Same(ListPendingTerritoryPlacementsResponse other) => placements_.Equals(other.placements_);
    protected override int Hash() => 1 ^ placements_.GetHashCode();
    protected override void Write(ref WriteContext output) { placements_.WriteTo(ref output, _repeated_placements_codec); }
    protected override int Size() => placements_.CalculateSize(_repeated_placements_codec);
    protected override void Merge(ListPendingTerritoryPlacementsResponse other) {
      // Merging appends other's placements after these ones, with no removal of duplicates.
      placements_.Add(other.placements_.Clone());
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: placements_.AddEntriesFrom(ref input, _repeated_placements_codec); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Names the partition whose objects are to be loaded.
  /// </summary>
  public sealed class LoadObjectsRequest : ContractMessage<LoadObjectsRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[123];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string partitionId_ = "";
    public string PartitionId { get => partitionId_; set => partitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(LoadObjectsRequest other) => PartitionId == other.PartitionId;
    protected override int Hash() => 1 ^ PartitionId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, PartitionId); }
    protected override int Size() => S(10, PartitionId);
    protected override void Merge(LoadObjectsRequest other) {
      if (other.PartitionId.Length != 0) PartitionId = other.PartitionId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: PartitionId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// The loaded objects, each a WorldObject under tag 10; an empty list writes nothing at all.
  /// </summary>
  public sealed class LoadObjectsResponse : ContractMessage<LoadObjectsResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[124];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private static readonly FieldCodec<WorldObject> _repeated_objects_codec = FieldCodec.ForMessage(10, WorldObject.Parser);
    private readonly RepeatedField<WorldObject> objects_ = new RepeatedField<WorldObject>();
    public RepeatedField<WorldObject> Objects => objects_;
    protected override bool Same(LoadObjectsResponse other) => objects_.Equals(other.objects_);
    protected override int Hash() => 1 ^ objects_.GetHashCode();
    protected override void Write(ref WriteContext output) { objects_.WriteTo(ref output, _repeated_objects_codec); }
    protected override int Size() => objects_.CalculateSize(_repeated_objects_codec);
    protected override void Merge(LoadObjectsResponse other) {
      // Object lists concatenate on merge, in order.
      objects_.Add(other.objects_.Clone());
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: objects_.AddEntriesFrom(ref input, _repeated_objects_codec); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Looks up one object by ObjectId.
  /// </summary>
  public sealed class GetObjectRequest : ContractMessage<GetObjectRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[125];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string objectId_ = "";
    public string ObjectId { get => objectId_; set => objectId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(GetObjectRequest other) => ObjectId == other.ObjectId;
    protected override int Hash() => 1 ^ ObjectId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, ObjectId); }
    protected override int Size() => S(10, ObjectId);
    protected override void Merge(GetObjectRequest other) {
      if (other.ObjectId.Length != 0) ObjectId = other.ObjectId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: ObjectId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Reply to an object lookup: Found and the object itself as two separate fields.
  /// </summary>
  public sealed class GetObjectResponse : ContractMessage<GetObjectResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[126];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Found { get; set; }
    /// <summary>
    /// Object is independent of Found: nothing here keeps it null when Found is false or non-null
    /// when Found is true.
    /// </summary>
    public WorldObject Object { get; set; }
    protected override bool Same(GetObjectResponse other) => Found == other.Found && object.Equals(Object, other.Object);
    protected override int Hash() => 1 ^ Found.GetHashCode() ^ (Object?.GetHashCode() ?? 0);
    protected override void Write(ref WriteContext output) { W(ref output, 8, Found); W(ref output, 18, Object); }
    protected override int Size() => S(8, Found) + S(18, Object);
    protected override void Merge(GetObjectResponse other) {
      if (other.Found) Found = other.Found;
      // A present Object in other is merged into the existing one, so its non-default fields
      // overwrite and its repeated fields append.
      if (other.Object != null) (Object ??= new WorldObject()).MergeFrom(other.Object);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Found = input.ReadBool(); return true;
        case 18: input.ReadMessage(Object ??= new WorldObject()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// A companion record: ids for the companion, its owner, the item instance and the definition, a
  /// name, level and xp, a state string with a recovery deadline, a stance code, equipment held as
  /// a JSON string, and creation and last-summon times in Unix milliseconds.
  /// </summary>
  public sealed class Companion : ContractMessage<Companion> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[127];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string companionId_ = "";
    public string CompanionId { get => companionId_; set => companionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string ownerAccountId_ = "";
    public string OwnerAccountId { get => ownerAccountId_; set => ownerAccountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string itemInstanceId_ = "";
    public string ItemInstanceId { get => itemInstanceId_; set => itemInstanceId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string definitionCode_ = "";
    public string DefinitionCode { get => definitionCode_; set => definitionCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string name_ = "";
    public string Name { get => name_; set => name_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// Level is an int32 under tag 48 (field 6) and Xp an int64 under tag 56 (field 7); zero in
    /// either counts as unset for Merge.
    /// </summary>
    public int Level { get; set; }
    public long Xp { get; set; }
    private string state_ = "";
    public string State { get => state_; set => state_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long RecoveryUntilUnixMs { get; set; }
    private string stanceCode_ = "";
    public string StanceCode { get => stanceCode_; set => stanceCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string equipmentJson_ = "";
    /// <summary>
    /// The equipment JSON is carried as an opaque string and never parsed or checked here.
    /// </summary>
    public string EquipmentJson { get => equipmentJson_; set => equipmentJson_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long CreatedAtUnixMs { get; set; }
    public long LastSummonedAtUnixMs { get; set; }
    /// <summary>
    /// Every one of the thirteen fields takes part in equality, so two records for the same
    /// CompanionId with a different LastSummonedAtUnixMs are not equal.
    /// </summary>
    protected override bool Same(Companion other) => CompanionId == other.CompanionId && OwnerAccountId == other.OwnerAccountId &&
      ItemInstanceId == other.ItemInstanceId && DefinitionCode == other.DefinitionCode && Name == other.Name && Level == other.Level &&
      Xp == other.Xp && State == other.State && RecoveryUntilUnixMs == other.RecoveryUntilUnixMs && StanceCode == other.StanceCode &&
      EquipmentJson == other.EquipmentJson && CreatedAtUnixMs == other.CreatedAtUnixMs && LastSummonedAtUnixMs == other.LastSummonedAtUnixMs;
    protected override int Hash() => 1 ^ CompanionId.GetHashCode() ^ OwnerAccountId.GetHashCode() ^ ItemInstanceId.GetHashCode() ^
      DefinitionCode.GetHashCode() ^ Name.GetHashCode() ^ Level.GetHashCode() ^ Xp.GetHashCode() ^ State.GetHashCode() ^
      RecoveryUntilUnixMs.GetHashCode() ^ StanceCode.GetHashCode() ^ EquipmentJson.GetHashCode() ^ CreatedAtUnixMs.GetHashCode() ^
      LastSummonedAtUnixMs.GetHashCode();
    /// <summary>
    /// Tags run from 10 (field 1) to 104 (field 13 as a varint, 13 shifted by 3 is 104); every tag
    /// is below 128, so each takes a single byte on the wire.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, CompanionId); W(ref output, 18, OwnerAccountId);
      W(ref output, 26, ItemInstanceId); W(ref output, 34, DefinitionCode); W(ref output, 42, Name); W(ref output, 48, Level); W(ref output, 56, Xp);
      W(ref output, 66, State); W(ref output, 72, RecoveryUntilUnixMs); W(ref output, 82, StanceCode); W(ref output, 90, EquipmentJson);
      W(ref output, 96, CreatedAtUnixMs); W(ref output, 104, LastSummonedAtUnixMs); }
    protected override int Size() => S(10, CompanionId) + S(18, OwnerAccountId) + S(26, ItemInstanceId) + S(34, DefinitionCode) + S(42, Name) +
      S(48, Level) + S(56, Xp) + S(66, State) + S(72, RecoveryUntilUnixMs) + S(82, StanceCode) + S(90, EquipmentJson) + S(96, CreatedAtUnixMs) +
      S(104, LastSummonedAtUnixMs);
    /// <summary>
    /// Each field is copied only when other holds a non-default value, so a partial update such as
    /// other carrying just Xp 500 changes Xp and leaves the rest alone.
    /// </summary>
    protected override void Merge(Companion other) {
      if (other.CompanionId.Length != 0) CompanionId = other.CompanionId;
      if (other.OwnerAccountId.Length != 0) OwnerAccountId = other.OwnerAccountId;
      if (other.ItemInstanceId.Length != 0) ItemInstanceId = other.ItemInstanceId;
      if (other.DefinitionCode.Length != 0) DefinitionCode = other.DefinitionCode;
      if (other.Name.Length != 0) Name = other.Name;
      if (other.Level != 0) Level = other.Level;
      if (other.Xp != 0L) Xp = other.Xp;
      if (other.State.Length != 0) State = other.State;
      if (other.RecoveryUntilUnixMs != 0L) RecoveryUntilUnixMs = other.RecoveryUntilUnixMs;
      if (other.StanceCode.Length != 0) StanceCode = other.StanceCode;
      if (other.EquipmentJson.Length != 0) EquipmentJson = other.EquipmentJson;
      if (other.CreatedAtUnixMs != 0L) CreatedAtUnixMs = other.CreatedAtUnixMs;
      if (other.LastSummonedAtUnixMs != 0L) LastSummonedAtUnixMs = other.LastSummonedAtUnixMs;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: CompanionId = input.ReadString(); return true;
        case 18: OwnerAccountId = input.ReadString(); return true;
        case 26: ItemInstanceId = input.ReadString(); return true;
        case 34: DefinitionCode = input.ReadString(); return true;
        case 42: Name = input.ReadString(); return true;
        case 48: Level = input.ReadInt32(); return true;
        case 56: Xp = input.ReadInt64(); return true;
        case 66: State = input.ReadString(); return true;
        case 72: RecoveryUntilUnixMs = input.ReadInt64(); return true;
        case 82: StanceCode = input.ReadString(); return true;
        case 90: EquipmentJson = input.ReadString(); return true;
        case 96: CreatedAtUnixMs = input.ReadInt64(); return true;
        // Tag 104 is the last field, LastSummonedAtUnixMs; any higher tag falls through to false.
        case 104: LastSummonedAtUnixMs = input.ReadInt64(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Asks for the companion tied to an owner, item instance and definition code, under an
  /// AuthorityStamp.
  /// </summary>
  public sealed class GetOrCreateCompanionRequest : ContractMessage<GetOrCreateCompanionRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[128];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public AuthorityStamp Authority { get; set; }
    private string ownerAccountId_ = "";
    public string OwnerAccountId { get => ownerAccountId_; set => ownerAccountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string itemInstanceId_ = "";
    public string ItemInstanceId { get => itemInstanceId_; set => itemInstanceId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string definitionCode_ = "";
    public string DefinitionCode { get => definitionCode_; set => definitionCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(GetOrCreateCompanionRequest other) => object.Equals(Authority, other.Authority) &&
      OwnerAccountId == other.OwnerAccountId && ItemInstanceId == other.ItemInstanceId && DefinitionCode == other.DefinitionCode;
    /// <summary>
    /// The three ids are XORed together, so swapping equal-length strings between them would not
    /// change the hash; Same still compares each by position.
    /// </summary>
    protected override int Hash() => 1 ^ (Authority?.GetHashCode() ?? 0) ^ OwnerAccountId.GetHashCode() ^ ItemInstanceId.GetHashCode() ^
      DefinitionCode.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, Authority); W(ref output, 18, OwnerAccountId);
      W(ref output, 26, ItemInstanceId); W(ref output, 34, DefinitionCode); }
    protected override int Size() => S(10, Authority) + S(18, OwnerAccountId) + S(26, ItemInstanceId) + S(34, DefinitionCode);
    protected override void Merge(GetOrCreateCompanionRequest other) {
      if (other.Authority != null) (Authority ??= new AuthorityStamp()).MergeFrom(other.Authority);
      if (other.OwnerAccountId.Length != 0) OwnerAccountId = other.OwnerAccountId;
      if (other.ItemInstanceId.Length != 0) ItemInstanceId = other.ItemInstanceId;
      if (other.DefinitionCode.Length != 0) DefinitionCode = other.DefinitionCode;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: input.ReadMessage(Authority ??= new AuthorityStamp()); return true;
        case 18: OwnerAccountId = input.ReadString(); return true;
        case 26: ItemInstanceId = input.ReadString(); return true;
        case 34: DefinitionCode = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Reply with Committed and the resulting Companion, which may be null when absent.
  /// </summary>
  public sealed class GetOrCreateCompanionResponse : ContractMessage<GetOrCreateCompanionResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[129];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Committed { get; set; }
    public Companion Companion { get; set; }
    protected override bool Same(GetOrCreateCompanionResponse other) => Committed == other.Committed && object.Equals(Companion, other.Companion);
    protected override int Hash() => 1 ^ Committed.GetHashCode() ^ (Companion?.GetHashCode() ?? 0);
    protected override void Write(ref WriteContext output) { W(ref output, 8, Committed); W(ref output, 18, Companion); }
    protected override int Size() => S(8, Committed) + S(18, Companion);
    protected override void Merge(GetOrCreateCompanionResponse other) {
      if (other.Committed) Committed = other.Committed;
      // The companion is merged into an existing or new instance, following the field-by-field
      // rule in Companion's own Merge.
      if (other.Companion != null) (Companion ??= new Companion()).MergeFrom(other.Companion);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Committed = input.ReadBool(); return true;
        // A repeated tag-18 record merges into the companion already read.
        case 18: input.ReadMessage(Companion ??= new Companion()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Filters companions by owner and definition code; both strings default to empty when unset.
  /// </summary>
  public sealed class GetCompanionsByOwnerRequest : ContractMessage<GetCompanionsByOwnerRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[132];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string ownerAccountId_ = "";
    public string OwnerAccountId { get => ownerAccountId_; set => ownerAccountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string definitionCode_ = "";
    public string DefinitionCode { get => definitionCode_; set => definitionCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(GetCompanionsByOwnerRequest other) => OwnerAccountId == other.OwnerAccountId &&
      DefinitionCode == other.DefinitionCode;
    protected override int Hash() => 1 ^ OwnerAccountId.GetHashCode() ^ DefinitionCode.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, OwnerAccountId); W(ref output, 18, DefinitionCode); }
    protected override int Size() => S(10, OwnerAccountId) + S(18, DefinitionCode);
    protected override void Merge(GetCompanionsByOwnerRequest other) {
      if (other.OwnerAccountId.Length != 0) OwnerAccountId = other.OwnerAccountId;
      if (other.DefinitionCode.Length != 0) DefinitionCode = other.DefinitionCode;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: OwnerAccountId = input.ReadString(); return true;
        case 18: DefinitionCode = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Returns the matching companions as a list of Companion records, each under tag 10, field 1.
  /// </summary>
  public sealed class GetCompanionsByOwnerResponse : ContractMessage<GetCompanionsByOwnerResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[133];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private static readonly FieldCodec<Companion> _repeated_companions_codec = FieldCodec.ForMessage(10, Companion.Parser);
    private readonly RepeatedField<Companion> companions_ = new RepeatedField<Companion>();
    public RepeatedField<Companion> Companions => companions_;
    protected override bool Same(GetCompanionsByOwnerResponse other) => companions_.Equals(other.companions_);
    protected override int Hash() => 1 ^ companions_.GetHashCode();
    protected override void Write(ref WriteContext output) { companions_.WriteTo(ref output, _repeated_companions_codec); }
    protected override int Size() => companions_.CalculateSize(_repeated_companions_codec);
    protected override void Merge(GetCompanionsByOwnerResponse other) {
      // Merging concatenates the two lists in order, so a companion present in both appears twice.
      companions_.Add(other.companions_.Clone());
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        // Each tag-10 record parses one full Companion and appends it to the list.
        case 10: companions_.AddEntriesFrom(ref input, _repeated_companions_codec); return true;
      }
      return false;
    }
  }
}

#endregion Designer generated code
