/*
 * Defines the wire messages for terrain work: classifying a position's surface, checking a
 * traversal or a placement, reporting status, prewarming positions or partitions, and auditing
 * counts per bucket. Every message follows one pattern on top of ContractMessage. Read dispatches
 * on the raw protobuf tag, and Write and Size walk the same tags in the same order. Merge copies
 * only non-default values, while Same and Hash cover every field. Each tag follows the protobuf
 * rule (field number << 3) | wire type, so a tag can be checked against its field by hand.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Rallavik.Contracts.Protobuf.Common.V1;
namespace Rallavik.Contracts.Protobuf.World.V1 {
  /// <summary>
  /// Surface choices a placement request may name. The attribute keeps each member's protobuf name
  /// for reflection. Unspecified is zero, so a request that never sets the field carries it.
  /// </summary>
  public enum AllowedPlacementSurface {
    [OriginalName("ALLOWED_PLACEMENT_SURFACE_UNSPECIFIED")] Unspecified = 0,
    [OriginalName("ALLOWED_PLACEMENT_SURFACE_LAND")] Land = 1,
    [OriginalName("ALLOWED_PLACEMENT_SURFACE_WATER")] Water = 2,
    [OriginalName("ALLOWED_PLACEMENT_SURFACE_SHORELINE")] Shoreline = 3,
    [OriginalName("ALLOWED_PLACEMENT_SURFACE_EITHER")] Either = 4,
  }

  /// <summary>
  /// A position plus a search radius, both optional on the wire. Tag 10 is field 1 as a
  /// length-delimited message. Tag 17 is field 2 as a 64-bit value, which is how a double travels.
  /// </summary>
  public sealed class ClassifyTerrainRequest : ContractMessage<ClassifyTerrainRequest> {
    /// <summary>
    /// Index into the file descriptor's message list. It must match this message's declared
    /// position, or reflection would describe a different type.
    /// </summary>
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[104];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public WorldPosition Position { get; set; }
    public double NearestLandRadiusMeters { get; set; }
    /// <summary>
    /// Position compares by value through the nested message's Equals, and two unset positions
    /// count as equal.
    /// </summary>
    protected override bool Same(ClassifyTerrainRequest other) => object.Equals(Position, other.Position) &&
      Eq(NearestLandRadiusMeters, other.NearestLandRadiusMeters);
    /// <summary>
    /// Hash XORs each field's hash onto 1. An unset Position contributes 0, in line with Same
    /// treating two nulls as equal.
    /// </summary>
    protected override int Hash() => 1 ^ (Position?.GetHashCode() ?? 0) ^ NearestLandRadiusMeters.GetHashCode();
    /// <summary>
    /// Write and Size must name the same tags for the same values, since the computed size frames
    /// this message wherever it is nested or length-prefixed.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, Position); W(ref output, 17, NearestLandRadiusMeters); }
    protected override int Size() => S(10, Position) + S(17, NearestLandRadiusMeters);
    /// <summary>
    /// Merge follows protobuf rules. A present Position merges field by field into ours, creating
    /// one if needed. The radius is copied only when non-zero, so a merge can never reset it to 0.
    /// </summary>
    protected override void Merge(ClassifyTerrainRequest other) {
      if (other.Position != null) (Position ??= new WorldPosition()).MergeFrom(other.Position);
      if (other.NearestLandRadiusMeters != 0D) NearestLandRadiusMeters = other.NearestLandRadiusMeters;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        // ReadMessage merges into the existing Position, so if field 1 appears twice on the wire
        // the two occurrences combine rather than the last replacing the first.
        case 10: input.ReadMessage(Position ??= new WorldPosition()); return true;
        case 17: NearestLandRadiusMeters = input.ReadDouble(); return true;
      }
      // Any other tag yields false, leaving it to the caller to deal with.
      return false;
    }
  }

  /// <summary>
  /// Carries the classified surface, the Available and AdjustedToLand flags, the effective position
  /// and three data identifiers. Tags 8, 24 and 40 are varints (fields 1, 3 and 5). Tags 18, 34, 50
  /// and 58 are length-delimited (fields 2, 4, 6 and 7).
  /// </summary>
  public sealed class ClassifyTerrainResponse : ContractMessage<ClassifyTerrainResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[105];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public TerrainSurface Surface { get; set; }
    /// <summary>
    /// String fields start as the empty string, and the setter rejects null through
    /// ProtoPreconditions.CheckNotNull. So the Length checks in Merge and the GetHashCode calls in
    /// Hash never meet null.
    /// </summary>
    private string artifactVersion_ = "";
    public string ArtifactVersion { get => artifactVersion_; set => artifactVersion_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public bool Available { get; set; }
    public WorldPosition EffectivePosition { get; set; }
    public bool AdjustedToLand { get; set; }
    private string provider_ = "";
    public string Provider { get => provider_; set => provider_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string datasetRevision_ = "";
    public string DatasetRevision { get => datasetRevision_; set => datasetRevision_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// Strings compare with ==, which in C# is ordinal and case-sensitive. EffectivePosition
    /// compares by value.
    /// </summary>
    protected override bool Same(ClassifyTerrainResponse other) => Surface == other.Surface && ArtifactVersion == other.ArtifactVersion &&
      Available == other.Available && object.Equals(EffectivePosition, other.EffectivePosition) && AdjustedToLand == other.AdjustedToLand &&
      Provider == other.Provider && DatasetRevision == other.DatasetRevision;
    protected override int Hash() => 1 ^ Surface.GetHashCode() ^ ArtifactVersion.GetHashCode() ^ Available.GetHashCode() ^
      (EffectivePosition?.GetHashCode() ?? 0) ^ AdjustedToLand.GetHashCode() ^ Provider.GetHashCode() ^ DatasetRevision.GetHashCode();
    /// <summary>
    /// Surface goes out as its int value, so an unnamed number read earlier is written back
    /// unchanged.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 8, (int) Surface); W(ref output, 18, ArtifactVersion);
      W(ref output, 24, Available); W(ref output, 34, EffectivePosition); W(ref output, 40, AdjustedToLand); W(ref output, 50, Provider);
      W(ref output, 58, DatasetRevision); }
    protected override int Size() => S(8, (int) Surface) + S(18, ArtifactVersion) + S(24, Available) + S(34, EffectivePosition) +
      S(40, AdjustedToLand) + S(50, Provider) + S(58, DatasetRevision);
    protected override void Merge(ClassifyTerrainResponse other) {
      // Surface is copied only when non-zero, so a source left at value 0 never overwrites ours.
      // For the booleans, a merge can turn a flag on but never off: merging Available = false onto
      // Available = true leaves true.
      if (other.Surface != 0) Surface = other.Surface;
      if (other.ArtifactVersion.Length != 0) ArtifactVersion = other.ArtifactVersion;
      if (other.Available) Available = other.Available;
      if (other.EffectivePosition != null) (EffectivePosition ??= new WorldPosition()).MergeFrom(other.EffectivePosition);
      if (other.AdjustedToLand) AdjustedToLand = other.AdjustedToLand;
      if (other.Provider.Length != 0) Provider = other.Provider;
      if (other.DatasetRevision.Length != 0) DatasetRevision = other.DatasetRevision;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        // The integer is cast without a range check, so an enum number with no named member is
        // kept as a bare value instead of failing the parse.
        case 8: Surface = (TerrainSurface) input.ReadEnum(); return true;
        case 18: ArtifactVersion = input.ReadString(); return true;
        case 24: Available = input.ReadBool(); return true;
        case 34: input.ReadMessage(EffectivePosition ??= new WorldPosition()); return true;
        case 40: AdjustedToLand = input.ReadBool(); return true;
        case 50: Provider = input.ReadString(); return true;
        case 58: DatasetRevision = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Two optional endpoints at tags 10 and 18, which are fields 1 and 2, both length-delimited
  /// messages.
  /// </summary>
  public sealed class ValidateTraversalRequest : ContractMessage<ValidateTraversalRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[106];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public WorldPosition Start { get; set; }
    public WorldPosition End { get; set; }
    /// <summary>
    /// Each endpoint compares by value, and a missing endpoint equals only another missing one.
    /// </summary>
    protected override bool Same(ValidateTraversalRequest other) => object.Equals(Start, other.Start) && object.Equals(End, other.End);
    protected override int Hash() => 1 ^ (Start?.GetHashCode() ?? 0) ^ (End?.GetHashCode() ?? 0);
    protected override void Write(ref WriteContext output) { W(ref output, 10, Start); W(ref output, 18, End); }
    protected override int Size() => S(10, Start) + S(18, End);
    protected override void Merge(ValidateTraversalRequest other) {
      // Each endpoint merges on its own, so merging a request that carries only End leaves our
      // Start untouched.
      if (other.Start != null) (Start ??= new WorldPosition()).MergeFrom(other.Start);
      if (other.End != null) (End ??= new WorldPosition()).MergeFrom(other.End);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: input.ReadMessage(Start ??= new WorldPosition()); return true;
        case 18: input.ReadMessage(End ??= new WorldPosition()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Tag 10 is field 1, the position. Tag 16 is field 2 as a varint, the wire form of an enum.
  /// </summary>
  public sealed class ValidatePlacementRequest : ContractMessage<ValidatePlacementRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[107];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public WorldPosition Position { get; set; }
    public AllowedPlacementSurface AllowedSurface { get; set; }
    protected override bool Same(ValidatePlacementRequest other) => object.Equals(Position, other.Position) && AllowedSurface == other.AllowedSurface;
    protected override int Hash() => 1 ^ (Position?.GetHashCode() ?? 0) ^ AllowedSurface.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, Position); W(ref output, 16, (int) AllowedSurface); }
    protected override int Size() => S(10, Position) + S(16, (int) AllowedSurface);
    protected override void Merge(ValidatePlacementRequest other) {
      if (other.Position != null) (Position ??= new WorldPosition()).MergeFrom(other.Position);
      // AllowedSurface 0 is Unspecified, so once another value is in place, no merge can set the
      // request back to Unspecified.
      if (other.AllowedSurface != 0) AllowedSurface = other.AllowedSurface;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: input.ReadMessage(Position ??= new WorldPosition()); return true;
        // As with Surface in the responses, the cast keeps an unnamed enum number rather than
        // rejecting it.
        case 16: AllowedSurface = (AllowedPlacementSurface) input.ReadEnum(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// One result shape: an allowed flag, a retryable flag, a result code string, and the same
  /// surface and data identifiers as classification. Fields 1, 2 and 4 are varints at tags 8, 16
  /// and 32. Fields 3 and 5 to 7 are strings at tags 26, 42, 50 and 58.
  /// </summary>
  public sealed class ValidateTerrainResponse : ContractMessage<ValidateTerrainResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[108];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool Allowed { get; set; }
    public bool Retryable { get; set; }
    private string resultCode_ = "";
    public string ResultCode { get => resultCode_; set => resultCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public TerrainSurface Surface { get; set; }
    private string artifactVersion_ = "";
    public string ArtifactVersion { get => artifactVersion_; set => artifactVersion_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string provider_ = "";
    public string Provider { get => provider_; set => provider_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string datasetRevision_ = "";
    public string DatasetRevision { get => datasetRevision_; set => datasetRevision_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(ValidateTerrainResponse other) => Allowed == other.Allowed && Retryable == other.Retryable &&
      ResultCode == other.ResultCode && Surface == other.Surface && ArtifactVersion == other.ArtifactVersion && Provider == other.Provider &&
      DatasetRevision == other.DatasetRevision;
    protected override int Hash() => 1 ^ Allowed.GetHashCode() ^ Retryable.GetHashCode() ^ ResultCode.GetHashCode() ^ Surface.GetHashCode() ^
      ArtifactVersion.GetHashCode() ^ Provider.GetHashCode() ^ DatasetRevision.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Allowed); W(ref output, 16, Retryable); W(ref output, 26, ResultCode);
      W(ref output, 32, (int) Surface); W(ref output, 42, ArtifactVersion); W(ref output, 50, Provider); W(ref output, 58, DatasetRevision); }
    protected override int Size() => S(8, Allowed) + S(16, Retryable) + S(26, ResultCode) + S(32, (int) Surface) + S(42, ArtifactVersion) +
      S(50, Provider) + S(58, DatasetRevision);
    /// <summary>
    /// Only true values are copied. A merged result can therefore go from not allowed to allowed
    /// but never back, and the same holds for Retryable.
    /// </summary>
    protected override void Merge(ValidateTerrainResponse other) {
      if (other.Allowed) Allowed = other.Allowed;
      if (other.Retryable) Retryable = other.Retryable;
      if (other.ResultCode.Length != 0) ResultCode = other.ResultCode;
      if (other.Surface != 0) Surface = other.Surface;
      if (other.ArtifactVersion.Length != 0) ArtifactVersion = other.ArtifactVersion;
      if (other.Provider.Length != 0) Provider = other.Provider;
      if (other.DatasetRevision.Length != 0) DatasetRevision = other.DatasetRevision;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Allowed = input.ReadBool(); return true;
        case 16: Retryable = input.ReadBool(); return true;
        // ReadString replaces the whole value, so when a tag repeats, the last string wins.
        case 26: ResultCode = input.ReadString(); return true;
        case 32: Surface = (TerrainSurface) input.ReadEnum(); return true;
        case 42: ArtifactVersion = input.ReadString(); return true;
        case 50: Provider = input.ReadString(); return true;
        case 58: DatasetRevision = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Carries no fields. Every instance equals every other, hashes to 1 and serializes to zero
  /// bytes. Read refuses every tag, so any field found on the wire goes back to the caller.
  /// </summary>
  public sealed class GetTerrainStatusRequest : ContractMessage<GetTerrainStatusRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[109];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    protected override bool Same(GetTerrainStatusRequest other) => true;
    protected override int Hash() => 1;
    protected override void Write(ref WriteContext output) { }
    protected override int Size() => 0;
    protected override void Merge(GetTerrainStatusRequest other) { }
    protected override bool Read(uint tag, ref ParseContext input) => false;
  }

  /// <summary>
  /// Ten fields. Booleans sit at tags 8, 16, 24 and 80 (fields 1, 2, 3 and 10). Int32 counts sit at
  /// 40 and 48 (fields 5 and 6). Strings sit at 34, 58, 66 and 74 (fields 4, 7, 8 and 9).
  /// </summary>
  public sealed class GetTerrainStatusResponse : ContractMessage<GetTerrainStatusResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[110];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public bool ClassificationEnabled { get; set; }
    public bool EnforcementEnabled { get; set; }
    public bool ManifestValid { get; set; }
    private string artifactVersion_ = "";
    public string ArtifactVersion { get => artifactVersion_; set => artifactVersion_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// The two counts are independent int32 values; nothing in this type relates one to the other
    /// or limits their sign.
    /// </summary>
    public int CachedTiles { get; set; }
    public int CacheCapacity { get; set; }
    private string lastFailure_ = "";
    public string LastFailure { get => lastFailure_; set => lastFailure_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string provider_ = "";
    public string Provider { get => provider_; set => provider_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string datasetRevision_ = "";
    public string DatasetRevision { get => datasetRevision_; set => datasetRevision_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public bool ProviderReady { get; set; }
    protected override bool Same(GetTerrainStatusResponse other) => ClassificationEnabled == other.ClassificationEnabled &&
      EnforcementEnabled == other.EnforcementEnabled && ManifestValid == other.ManifestValid && ArtifactVersion == other.ArtifactVersion &&
      CachedTiles == other.CachedTiles && CacheCapacity == other.CacheCapacity && LastFailure == other.LastFailure && Provider == other.Provider &&
      DatasetRevision == other.DatasetRevision && ProviderReady == other.ProviderReady;
    protected override int Hash() => 1 ^ ClassificationEnabled.GetHashCode() ^ EnforcementEnabled.GetHashCode() ^ ManifestValid.GetHashCode() ^
      ArtifactVersion.GetHashCode() ^ CachedTiles.GetHashCode() ^ CacheCapacity.GetHashCode() ^ LastFailure.GetHashCode() ^ Provider.GetHashCode() ^
      DatasetRevision.GetHashCode() ^ ProviderReady.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, ClassificationEnabled); W(ref output, 16, EnforcementEnabled);
      W(ref output, 24, ManifestValid); W(ref output, 34, ArtifactVersion); W(ref output, 40, CachedTiles); W(ref output, 48, CacheCapacity);
      W(ref output, 58, LastFailure); W(ref output, 66, Provider); W(ref output, 74, DatasetRevision); W(ref output, 80, ProviderReady); }
    protected override int Size() => S(8, ClassificationEnabled) + S(16, EnforcementEnabled) + S(24, ManifestValid) + S(34, ArtifactVersion) +
      S(40, CachedTiles) + S(48, CacheCapacity) + S(58, LastFailure) + S(66, Provider) + S(74, DatasetRevision) + S(80, ProviderReady);
    protected override void Merge(GetTerrainStatusResponse other) {
      if (other.ClassificationEnabled) ClassificationEnabled = other.ClassificationEnabled;
      if (other.EnforcementEnabled) EnforcementEnabled = other.EnforcementEnabled;
      if (other.ManifestValid) ManifestValid = other.ManifestValid;
      if (other.ArtifactVersion.Length != 0) ArtifactVersion = other.ArtifactVersion;
      // Counts merge like other scalars: a zero in the source is skipped, so a merge cannot report
      // an empty cache over a non-zero count.
      if (other.CachedTiles != 0) CachedTiles = other.CachedTiles;
      if (other.CacheCapacity != 0) CacheCapacity = other.CacheCapacity;
      if (other.LastFailure.Length != 0) LastFailure = other.LastFailure;
      if (other.Provider.Length != 0) Provider = other.Provider;
      if (other.DatasetRevision.Length != 0) DatasetRevision = other.DatasetRevision;
      if (other.ProviderReady) ProviderReady = other.ProviderReady;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: ClassificationEnabled = input.ReadBool(); return true;
        case 16: EnforcementEnabled = input.ReadBool(); return true;
        case 24: ManifestValid = input.ReadBool(); return true;
        case 34: ArtifactVersion = input.ReadString(); return true;
        // ReadInt32 reads a varint and keeps its low 32 bits, as protobuf int32 does; a negative
        // count arrives as a ten-byte varint.
        case 40: CachedTiles = input.ReadInt32(); return true;
        case 48: CacheCapacity = input.ReadInt32(); return true;
        case 58: LastFailure = input.ReadString(); return true;
        case 66: Provider = input.ReadString(); return true;
        case 74: DatasetRevision = input.ReadString(); return true;
        case 80: ProviderReady = input.ReadBool(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Two lists, either of which may be empty: positions under tag 10 (field 1) and partition ids
  /// under tag 18 (field 2). The codecs carry those tags, so each element is written and read as
  /// its own tagged entry.
  /// </summary>
  public sealed class PrewarmTerrainRequest : ContractMessage<PrewarmTerrainRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[111];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private static readonly FieldCodec<WorldPosition> _repeated_positions_codec = FieldCodec.ForMessage(10, WorldPosition.Parser);
    /// <summary>
    /// The lists are readonly with no setter, so callers fill them in place. Protobuf repeated
    /// fields reject null elements.
    /// </summary>
    private readonly RepeatedField<WorldPosition> positions_ = new RepeatedField<WorldPosition>();
    public RepeatedField<WorldPosition> Positions => positions_;
    private static readonly FieldCodec<string> _repeated_partitionIds_codec = FieldCodec.ForString(18);
    private readonly RepeatedField<string> partitionIds_ = new RepeatedField<string>();
    public RepeatedField<string> PartitionIds => partitionIds_;
    /// <summary>
    /// RepeatedField equality goes element by element in order. The same positions in another order
    /// make two requests unequal.
    /// </summary>
    protected override bool Same(PrewarmTerrainRequest other) => positions_.Equals(other.positions_) && partitionIds_.Equals(other.partitionIds_);
    protected override int Hash() => 1 ^ positions_.GetHashCode() ^ partitionIds_.GetHashCode();
    protected override void Write(ref WriteContext output) { positions_.WriteTo(ref output, _repeated_positions_codec);
      partitionIds_.WriteTo(ref output, _repeated_partitionIds_codec); }
    protected override int Size() => positions_.CalculateSize(_repeated_positions_codec) + partitionIds_.CalculateSize(_repeated_partitionIds_codec);
    protected override void Merge(PrewarmTerrainRequest other) {
      // Merge appends rather than replaces. Positions are cloned first, so the merged list holds
      // its own copies and later edits to the source's positions do not show up here. Strings are
      // immutable, so partition ids are added directly. Merging a request with 2 positions into
      // one with 3 leaves 5.
      positions_.Add(other.positions_.Clone());
      partitionIds_.Add(other.partitionIds_);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        // AddEntriesFrom appends, so entries for one field may be spread over the stream and are
        // kept in wire order.
        case 10: positions_.AddEntriesFrom(ref input, _repeated_positions_codec); return true;
        case 18: partitionIds_.AddEntriesFrom(ref input, _repeated_partitionIds_codec); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Three int32 counts at tags 8, 16 and 24 (fields 1 to 3). Nothing here requires Available plus
  /// Unavailable to equal Requested.
  /// </summary>
  public sealed class PrewarmTerrainResponse : ContractMessage<PrewarmTerrainResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[112];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public int Requested { get; set; }
    public int Available { get; set; }
    public int Unavailable { get; set; }
    protected override bool Same(PrewarmTerrainResponse other) => Requested == other.Requested && Available == other.Available &&
      Unavailable == other.Unavailable;
    protected override int Hash() => 1 ^ Requested.GetHashCode() ^ Available.GetHashCode() ^ Unavailable.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Requested); W(ref output, 16, Available);
      W(ref output, 24, Unavailable); }
    protected override int Size() => S(8, Requested) + S(16, Available) + S(24, Unavailable);
    protected override void Merge(PrewarmTerrainResponse other) {
      // Non-zero counts overwrite rather than add: merging a source with Requested 4 into one with
      // Requested 6 gives 4, not 10.
      if (other.Requested != 0) Requested = other.Requested;
      if (other.Available != 0) Available = other.Available;
      if (other.Unavailable != 0) Unavailable = other.Unavailable;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Requested = input.ReadInt32(); return true;
        case 16: Available = input.ReadInt32(); return true;
        case 24: Unavailable = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Fieldless like GetTerrainStatusRequest: all instances are equal, it takes zero bytes on the
  /// wire, and every tag is handed back to the caller.
  /// </summary>
  public sealed class AuditTerrainRequest : ContractMessage<AuditTerrainRequest> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[113];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    protected override bool Same(AuditTerrainRequest other) => true;
    protected override int Hash() => 1;
    protected override void Write(ref WriteContext output) { }
    protected override int Size() => 0;
    protected override void Merge(AuditTerrainRequest other) { }
    protected override bool Read(uint tag, ref ParseContext input) => false;
  }

  /// <summary>
  /// One row of audit counts: a Kind string at tag 10 (field 1) and five int32 counts at tags 16 to
  /// 48 (fields 2 to 6). The counts are stored as given, and nothing here requires Land, Water,
  /// Bridge and Unknown to add up to Total.
  /// </summary>
  public sealed class TerrainAuditBucket : ContractMessage<TerrainAuditBucket> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[114];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string kind_ = "";
    public string Kind { get => kind_; set => kind_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int Total { get; set; }
    public int Land { get; set; }
    public int Water { get; set; }
    public int Bridge { get; set; }
    public int Unknown { get; set; }
    protected override bool Same(TerrainAuditBucket other) => Kind == other.Kind && Total == other.Total && Land == other.Land &&
      Water == other.Water && Bridge == other.Bridge && Unknown == other.Unknown;
    protected override int Hash() => 1 ^ Kind.GetHashCode() ^ Total.GetHashCode() ^ Land.GetHashCode() ^ Water.GetHashCode() ^ Bridge.GetHashCode() ^
      Unknown.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, Kind); W(ref output, 16, Total); W(ref output, 24, Land);
      W(ref output, 32, Water); W(ref output, 40, Bridge); W(ref output, 48, Unknown); }
    protected override int Size() => S(10, Kind) + S(16, Total) + S(24, Land) + S(32, Water) + S(40, Bridge) + S(48, Unknown);
    protected override void Merge(TerrainAuditBucket other) {
      // Merge treats the bucket as a record of scalars, not a tally. Each non-zero source count
      // replaces ours, so merging two buckets of the same Kind does not sum them.
      if (other.Kind.Length != 0) Kind = other.Kind;
      if (other.Total != 0) Total = other.Total;
      if (other.Land != 0) Land = other.Land;
      if (other.Water != 0) Water = other.Water;
      if (other.Bridge != 0) Bridge = other.Bridge;
      if (other.Unknown != 0) Unknown = other.Unknown;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: Kind = input.ReadString(); return true;
        case 16: Total = input.ReadInt32(); return true;
        case 24: Land = input.ReadInt32(); return true;
        case 32: Water = input.ReadInt32(); return true;
        case 40: Bridge = input.ReadInt32(); return true;
        case 48: Unknown = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Data identifiers plus a list of buckets. The strings sit at tags 10, 26 and 34 (fields 1, 3
  /// and 4), and the list sits at tag 18 (field 2).
  /// </summary>
  public sealed class AuditTerrainResponse : ContractMessage<AuditTerrainResponse> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[115];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string artifactVersion_ = "";
    public string ArtifactVersion { get => artifactVersion_; set => artifactVersion_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private static readonly FieldCodec<TerrainAuditBucket> _repeated_buckets_codec = FieldCodec.ForMessage(18, TerrainAuditBucket.Parser);
    private readonly RepeatedField<TerrainAuditBucket> buckets_ = new RepeatedField<TerrainAuditBucket>();
    public RepeatedField<TerrainAuditBucket> Buckets => buckets_;
    private string provider_ = "";
    public string Provider { get => provider_; set => provider_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string datasetRevision_ = "";
    public string DatasetRevision { get => datasetRevision_; set => datasetRevision_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(AuditTerrainResponse other) => ArtifactVersion == other.ArtifactVersion && buckets_.Equals(other.buckets_) &&
      Provider == other.Provider && DatasetRevision == other.DatasetRevision;
    protected override int Hash() => 1 ^ ArtifactVersion.GetHashCode() ^ buckets_.GetHashCode() ^ Provider.GetHashCode() ^
      DatasetRevision.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, ArtifactVersion);
      // Buckets are written between field 1 and field 3, which keeps the fields in number order;
      // Size adds the same pieces.
      buckets_.WriteTo(ref output, _repeated_buckets_codec); W(ref output, 26, Provider); W(ref output, 34, DatasetRevision); }
    protected override int Size() => S(10, ArtifactVersion) + buckets_.CalculateSize(_repeated_buckets_codec) + S(26, Provider) +
      S(34, DatasetRevision);
    protected override void Merge(AuditTerrainResponse other) {
      if (other.ArtifactVersion.Length != 0) ArtifactVersion = other.ArtifactVersion;
      // Source buckets are deep-cloned and appended. Merging two audits that each hold a bucket of
      // the same Kind therefore yields two separate entries, not one combined row.
      buckets_.Add(other.buckets_.Clone());
      if (other.Provider.Length != 0) Provider = other.Provider;
      if (other.DatasetRevision.Length != 0) DatasetRevision = other.DatasetRevision;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: ArtifactVersion = input.ReadString(); return true;
        // Each tag-18 occurrence adds one bucket, parsed by TerrainAuditBucket.Parser.
        case 18: buckets_.AddEntriesFrom(ref input, _repeated_buckets_codec); return true;
        case 26: Provider = input.ReadString(); return true;
        case 34: DatasetRevision = input.ReadString(); return true;
      }
      return false;
    }
  }
}

#endregion Designer generated code
