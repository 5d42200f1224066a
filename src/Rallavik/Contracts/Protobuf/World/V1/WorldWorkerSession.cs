/*
 * Defines the protobuf messages passed between a session and a world worker. SessionToWorker
 * carries one of a hello, a move or an interact frame toward the worker. WorkerToSession carries
 * one of a snapshot, an input ack, a route change, an event, an object sync, an interaction result
 * or a session end back to the session. The other classes are payloads nested inside those frames.
 * Every class derives from ContractMessage<T> and fills in the same six overrides: Same and Hash
 * for equality, Write and Size for encoding, Merge for proto3-style merging and Read for decoding
 * one tag at a time. Each tag is the field number shifted left three bits plus the wire type, so
 * the tags in Write, Size and Read must agree for a field to round-trip.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Rallavik.Contracts.Protobuf.Common.V1;
namespace Rallavik.Contracts.Protobuf.World.V1 {
  /// <summary>
  /// Upstream frame wrapper that holds at most one of three payloads. frame_ and frameCase_ form a
  /// pair that must always change together. The property setters and ClearFrame are the only code
  /// here that writes them, and that is what keeps the casts in the getters in line with the stored
  /// object.
  /// </summary>
  public sealed class SessionToWorker : ContractMessage<SessionToWorker> {
    /// <summary>
    /// Looks the descriptor up by position in the MessageTypes list of the WorldWorkerReflection
    /// file descriptor. Each class below uses its own fixed position, and that position has to keep
    /// pointing at the matching message for reflection on this type to work.
    /// </summary>
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[30];
    /// <summary>
    /// Hands the static descriptor to the ContractMessage base through the instance-level override,
    /// so code holding only the base type reaches the same descriptor.
    /// </summary>
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    /// <summary>
    /// The getter returns null unless Hello is the active case. Assigning a SessionHello switches
    /// the case to Hello and drops any other stored frame. Assigning null resets the case to None
    /// even when Move or Interact was active, so clearing through the wrong property still empties
    /// the oneof.
    /// </summary>
    public SessionHello Hello { get => frameCase_ == FrameOneofCase.Hello ? (SessionHello) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Hello; } }
    /// <summary>
    /// Example: on a message whose case is Hello, setting Move to a command replaces frame_.
    /// FrameCase becomes Move and the Hello getter starts returning null.
    /// </summary>
    public MoveCommand Move { get => frameCase_ == FrameOneofCase.Move ? (MoveCommand) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Move; } }
    /// <summary>
    /// Third case, an InteractCommand. Its cast relies on frame_ only ever being assigned by these
    /// setters, which keeps the runtime type of the stored object matched to frameCase_.
    /// </summary>
    public InteractCommand Interact { get => frameCase_ == FrameOneofCase.Interact ? (InteractCommand) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Interact; } }
    /// <summary>
    /// Typed as object because it holds whichever payload the active case calls for.
    /// </summary>
    private object frame_;
    /// <summary>
    /// Case values 1 to 3 line up with the field numbers of the payloads, which the tags 10, 18 and
    /// 26 below encode.
    /// </summary>
    public enum FrameOneofCase { None = 0, Hello = 1, Move = 2, Interact = 3 }
    /// <summary>
    /// Starts at None, so a new message carries no frame until one of the setters runs.
    /// </summary>
    private FrameOneofCase frameCase_ = FrameOneofCase.None;
    public FrameOneofCase FrameCase => frameCase_;
    /// <summary>
    /// Resets both halves together; afterwards every frame getter returns null and FrameCase reads
    /// None.
    /// </summary>
    public void ClearFrame() { frameCase_ = FrameOneofCase.None; frame_ = null; }
    /// <summary>
    /// Equal only when both the case and the payload match, with the payload compared through its
    /// own Equals. Two empty messages have case None and null payloads, and object.Equals(null,
    /// null) is true, so they compare equal.
    /// </summary>
    protected override bool Same(SessionToWorker other) => frameCase_ == other.frameCase_ && object.Equals(frame_, other.frame_);
    /// <summary>
    /// Mixes the payload hash with the case number. An empty message hashes to 1 ^ 0 ^ 0 = 1. Equal
    /// messages agree because Same checks exactly these two values.
    /// </summary>
    protected override int Hash() => 1 ^ (frame_?.GetHashCode() ?? 0) ^ (int) frameCase_;
    /// <summary>
    /// Passes all three properties to W in field order. The getters of inactive cases return null,
    /// so at most one call gets a message. Each tag is field number × 8 plus the wire type, here 2
    /// for an embedded message, so 10, 18 and 26 are fields 1, 2 and 3.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, Hello); W(ref output, 18, Move); W(ref output, 26, Interact); }
    /// <summary>
    /// Mirrors Write term for term, so the result is the encoded length of whichever frame is
    /// active.
    /// </summary>
    protected override int Size() => S(10, Hello) + S(18, Move) + S(26, Interact);
    /// <summary>
    /// Follows the case of the incoming message. When this message already holds the same case, the
    /// ??= finds the payload and merges into it. When it holds a different case, the getter returns
    /// null, so a new payload is created and assigned; that switches the case and discards the old
    /// frame. An incoming case of None leaves this message untouched.
    /// </summary>
    protected override void Merge(SessionToWorker other) {
      switch (other.FrameCase) {
        case FrameOneofCase.Hello: (Hello ??= new SessionHello()).MergeFrom(other.Hello); break;
        case FrameOneofCase.Move: (Move ??= new MoveCommand()).MergeFrom(other.Move); break;
        case FrameOneofCase.Interact: (Interact ??= new InteractCommand()).MergeFrom(other.Interact); break;
      }
    }
    /// <summary>
    /// Decodes one tag per call. A repeated tag for the active case merges into the payload already
    /// stored. A tag for another case replaces the frame through the setter, so the last case seen
    /// on the wire wins. Any other tag returns false without reading anything.
    /// </summary>
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: input.ReadMessage(Hello ??= new SessionHello()); return true;
        case 18: input.ReadMessage(Move ??= new MoveCommand()); return true;
        case 26: input.ReadMessage(Interact ??= new InteractCommand()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Stock request with a being id and an item instance id as strings (fields 1 and 2) and a crown
  /// price as field 3. The price is a varint, so its tag is 3 × 8 + 0 = 24.
  /// </summary>
  public sealed class StockShopAction : ContractMessage<StockShopAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[32];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    /// <summary>
    /// Backing strings start empty, and every string setter in this file goes through
    /// ProtoPreconditions.CheckNotNull, which throws on null. These properties are therefore never
    /// null, which Same, Hash and Merge rely on when they call Length and GetHashCode directly.
    /// </summary>
    private string beingId_ = "";
    public string BeingId { get => beingId_; set => beingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string itemInstanceId_ = "";
    public string ItemInstanceId { get => itemInstanceId_; set => itemInstanceId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// Plain long with no range check; 0 is its default and, in Merge, the value treated as absent.
    /// </summary>
    public long PriceCrowns { get; set; }
    /// <summary>
    /// Field-by-field comparison. C# string == is ordinal, so ids that differ only in letter case
    /// are different.
    /// </summary>
    protected override bool Same(StockShopAction other) => BeingId == other.BeingId && ItemInstanceId == other.ItemInstanceId &&
      PriceCrowns == other.PriceCrowns;
    /// <summary>
    /// XOR of the field hashes, seeded with 1. Since Same compares exactly these fields, equal
    /// messages always produce equal hashes.
    /// </summary>
    protected override int Hash() => 1 ^ BeingId.GetHashCode() ^ ItemInstanceId.GetHashCode() ^ PriceCrowns.GetHashCode();
    /// <summary>
    /// Writes in ascending field number; Size below repeats the same three tag and value pairs.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, BeingId); W(ref output, 18, ItemInstanceId);
      W(ref output, 24, PriceCrowns); }
    protected override int Size() => S(10, BeingId) + S(18, ItemInstanceId) + S(24, PriceCrowns);
    /// <summary>
    /// Proto3-style merge: only non-default values in other overwrite. Merging {BeingId "",
    /// PriceCrowns 0} into {BeingId "b", PriceCrowns 50} changes nothing. A field can therefore
    /// never be reset to its default by merging.
    /// </summary>
    protected override void Merge(StockShopAction other) {
      if (other.BeingId.Length != 0) BeingId = other.BeingId;
      if (other.ItemInstanceId.Length != 0) ItemInstanceId = other.ItemInstanceId;
      if (other.PriceCrowns != 0L) PriceCrowns = other.PriceCrowns;
    }
    /// <summary>
    /// Returns true for each known tag after reading its value. A tag that appears twice overwrites
    /// the first value, so the last one on the wire wins. Unknown tags return false.
    /// </summary>
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: BeingId = input.ReadString(); return true;
        case 18: ItemInstanceId = input.ReadString(); return true;
        case 24: PriceCrowns = input.ReadInt64(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Two-string request with a being id and an item instance id at fields 1 and 2; the same layout
  /// as StockShopAction without the price.
  /// </summary>
  public sealed class UnstockShopAction : ContractMessage<UnstockShopAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[33];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string beingId_ = "";
    public string BeingId { get => beingId_; set => beingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string itemInstanceId_ = "";
    public string ItemInstanceId { get => itemInstanceId_; set => itemInstanceId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(UnstockShopAction other) => BeingId == other.BeingId && ItemInstanceId == other.ItemInstanceId;
    protected override int Hash() => 1 ^ BeingId.GetHashCode() ^ ItemInstanceId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, BeingId); W(ref output, 18, ItemInstanceId); }
    protected override int Size() => S(10, BeingId) + S(18, ItemInstanceId);
    /// <summary>
    /// Each id merges on its own emptiness test, so a partial other fills only the ids it carries.
    /// </summary>
    protected override void Merge(UnstockShopAction other) {
      if (other.BeingId.Length != 0) BeingId = other.BeingId;
      if (other.ItemInstanceId.Length != 0) ItemInstanceId = other.ItemInstanceId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: BeingId = input.ReadString(); return true;
        case 18: ItemInstanceId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Purchase request: being id, listing id and item code as strings at fields 1 to 3, then an int
  /// quantity at field 4 with varint tag 32.
  /// </summary>
  public sealed class ShopBuyAction : ContractMessage<ShopBuyAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[34];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string beingId_ = "";
    public string BeingId { get => beingId_; set => beingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string listingId_ = "";
    public string ListingId { get => listingId_; set => listingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string itemCode_ = "";
    public string ItemCode { get => itemCode_; set => itemCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// Stored as int and read with ReadInt32. No range is enforced here, so zero and negative
    /// quantities pass through unchanged.
    /// </summary>
    public int Quantity { get; set; }
    protected override bool Same(ShopBuyAction other) => BeingId == other.BeingId && ListingId == other.ListingId && ItemCode == other.ItemCode &&
      Quantity == other.Quantity;
    protected override int Hash() => 1 ^ BeingId.GetHashCode() ^ ListingId.GetHashCode() ^ ItemCode.GetHashCode() ^ Quantity.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, BeingId); W(ref output, 18, ListingId); W(ref output, 26, ItemCode);
      W(ref output, 32, Quantity); }
    protected override int Size() => S(10, BeingId) + S(18, ListingId) + S(26, ItemCode) + S(32, Quantity);
    /// <summary>
    /// A quantity of 0 in other counts as unset. Merging can change a nonzero quantity to any other
    /// nonzero value, including a negative one, but never back to 0.
    /// </summary>
    protected override void Merge(ShopBuyAction other) {
      if (other.BeingId.Length != 0) BeingId = other.BeingId;
      if (other.ListingId.Length != 0) ListingId = other.ListingId;
      if (other.ItemCode.Length != 0) ItemCode = other.ItemCode;
      if (other.Quantity != 0) Quantity = other.Quantity;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: BeingId = input.ReadString(); return true;
        case 18: ListingId = input.ReadString(); return true;
        case 26: ItemCode = input.ReadString(); return true;
        case 32: Quantity = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Sale request: being id and item code at fields 1 and 2, quantity at field 3. With no listing
  /// id, the quantity moves up one field, so its tag is 24 here against 32 in ShopBuyAction.
  /// </summary>
  public sealed class ShopSellAction : ContractMessage<ShopSellAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[35];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string beingId_ = "";
    public string BeingId { get => beingId_; set => beingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string itemCode_ = "";
    public string ItemCode { get => itemCode_; set => itemCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int Quantity { get; set; }
    protected override bool Same(ShopSellAction other) => BeingId == other.BeingId && ItemCode == other.ItemCode && Quantity == other.Quantity;
    protected override int Hash() => 1 ^ BeingId.GetHashCode() ^ ItemCode.GetHashCode() ^ Quantity.GetHashCode();
    /// <summary>
    /// Tags are 10, 18 and 24 here against 10, 18, 26 and 32 in ShopBuyAction. The same property
    /// name can sit at different tags in different messages, so tags cannot be copied from one
    /// class to another.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, BeingId); W(ref output, 18, ItemCode); W(ref output, 24, Quantity); }
    protected override int Size() => S(10, BeingId) + S(18, ItemCode) + S(24, Quantity);
    protected override void Merge(ShopSellAction other) {
      if (other.BeingId.Length != 0) BeingId = other.BeingId;
      if (other.ItemCode.Length != 0) ItemCode = other.ItemCode;
      if (other.Quantity != 0) Quantity = other.Quantity;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: BeingId = input.ReadString(); return true;
        case 18: ItemCode = input.ReadString(); return true;
        case 24: Quantity = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Names the target entity by id in field 1, tag 10. Several actions below share this
  /// single-string layout, so the encoded bytes of one cannot be told apart from another with the
  /// same string; the type has to be known before decoding.
  /// </summary>
  public sealed class AttackAction : ContractMessage<AttackAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[36];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string targetEntityId_ = "";
    public string TargetEntityId { get => targetEntityId_; set => targetEntityId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// Equality is ordinal string equality of the one id.
    /// </summary>
    protected override bool Same(AttackAction other) => TargetEntityId == other.TargetEntityId;
    protected override int Hash() => 1 ^ TargetEntityId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, TargetEntityId); }
    protected override int Size() => S(10, TargetEntityId);
    protected override void Merge(AttackAction other) {
      // An empty id in other is skipped, so merging an empty AttackAction is a no-op.
      if (other.TargetEntityId.Length != 0) TargetEntityId = other.TargetEntityId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: TargetEntityId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Names a node by id in field 1. An empty NodeId and an unset one are the same value for Same,
  /// Hash and Merge.
  /// </summary>
  public sealed class GatherAction : ContractMessage<GatherAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[37];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string nodeId_ = "";
    public string NodeId { get => nodeId_; set => nodeId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(GatherAction other) => NodeId == other.NodeId;
    protected override int Hash() => 1 ^ NodeId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, NodeId); }
    protected override int Size() => S(10, NodeId);
    protected override void Merge(GatherAction other) {
      if (other.NodeId.Length != 0) NodeId = other.NodeId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: NodeId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Carries one nested WorldPosition at field 1 (tag 10, length-delimited). Unlike the string
  /// properties, Position is an auto-property that accepts null, and null means absent.
  /// </summary>
  public sealed class PlaceFlagAction : ContractMessage<PlaceFlagAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[38];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public WorldPosition Position { get; set; }
    /// <summary>
    /// object.Equals treats two nulls as equal but a null and an empty WorldPosition as different.
    /// An absent position and one with default coordinates therefore make unequal messages.
    /// </summary>
    protected override bool Same(PlaceFlagAction other) => object.Equals(Position, other.Position);
    /// <summary>
    /// A null position contributes 0, so an empty message hashes to 1.
    /// </summary>
    protected override int Hash() => 1 ^ (Position?.GetHashCode() ?? 0);
    protected override void Write(ref WriteContext output) { W(ref output, 10, Position); }
    protected override int Size() => S(10, Position);
    protected override void Merge(PlaceFlagAction other) {
      // Never stores the instance from other. If this message has no position, a new WorldPosition
      // is created first and MergeFrom is applied to it.
      if (other.Position != null) (Position ??= new WorldPosition()).MergeFrom(other.Position);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        // Passes the existing position to ReadMessage when there is one, so two tag-10 records
        // combine into one position instead of the second replacing the first.
        case 10: input.ReadMessage(Position ??= new WorldPosition()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Names a flag by id in field 1.
  /// </summary>
  public sealed class TravelAction : ContractMessage<TravelAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[39];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string flagId_ = "";
    public string FlagId { get => flagId_; set => flagId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(TravelAction other) => FlagId == other.FlagId;
    protected override int Hash() => 1 ^ FlagId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, FlagId); }
    protected override int Size() => S(10, FlagId);
    protected override void Merge(TravelAction other) {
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
  /// Names a location by id in field 1. Apart from its descriptor position and property name, it
  /// matches TravelAction byte for byte.
  /// </summary>
  public sealed class TravelToLocationAction : ContractMessage<TravelToLocationAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[40];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string locationId_ = "";
    public string LocationId { get => locationId_; set => locationId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(TravelToLocationAction other) => LocationId == other.LocationId;
    protected override int Hash() => 1 ^ LocationId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, LocationId); }
    protected override int Size() => S(10, LocationId);
    protected override void Merge(TravelToLocationAction other) {
      if (other.LocationId.Length != 0) LocationId = other.LocationId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: LocationId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Flag id in field 1; the same layout as TravelAction and as the burn, repair and upgrade
  /// actions that follow.
  /// </summary>
  public sealed class AttackFlagAction : ContractMessage<AttackFlagAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[41];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string flagId_ = "";
    public string FlagId { get => flagId_; set => flagId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(AttackFlagAction other) => FlagId == other.FlagId;
    protected override int Hash() => 1 ^ FlagId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, FlagId); }
    protected override int Size() => S(10, FlagId);
    protected override void Merge(AttackFlagAction other) {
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
  /// Flag id in field 1; identical on the wire to an AttackFlagAction with the same id.
  /// </summary>
  public sealed class BurnFlagAction : ContractMessage<BurnFlagAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[42];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string flagId_ = "";
    public string FlagId { get => flagId_; set => flagId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(BurnFlagAction other) => FlagId == other.FlagId;
    protected override int Hash() => 1 ^ FlagId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, FlagId); }
    protected override int Size() => S(10, FlagId);
    protected override void Merge(BurnFlagAction other) {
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
  /// Flag id in field 1, with the single-string layout shared by the flag actions around it.
  /// </summary>
  public sealed class RepairFlagAction : ContractMessage<RepairFlagAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[43];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string flagId_ = "";
    public string FlagId { get => flagId_; set => flagId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(RepairFlagAction other) => FlagId == other.FlagId;
    protected override int Hash() => 1 ^ FlagId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, FlagId); }
    protected override int Size() => S(10, FlagId);
    protected override void Merge(RepairFlagAction other) {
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
  /// Flag id in field 1, with the single-string layout shared by the flag actions around it.
  /// </summary>
  public sealed class UpgradeFlagAction : ContractMessage<UpgradeFlagAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[44];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string flagId_ = "";
    public string FlagId { get => flagId_; set => flagId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(UpgradeFlagAction other) => FlagId == other.FlagId;
    protected override int Hash() => 1 ^ FlagId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, FlagId); }
    protected override int Size() => S(10, FlagId);
    protected override void Merge(UpgradeFlagAction other) {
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
  /// Policy change for a flag: flag id and policy as strings at fields 1 and 2, and a long fee at
  /// field 3 with varint tag 24. Policy is free text here; no set of allowed values is checked.
  /// </summary>
  public sealed class SetFlagPolicyAction : ContractMessage<SetFlagPolicyAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[45];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string flagId_ = "";
    public string FlagId { get => flagId_; set => flagId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string policy_ = "";
    public string Policy { get => policy_; set => policy_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long FeeCrowns { get; set; }
    protected override bool Same(SetFlagPolicyAction other) => FlagId == other.FlagId && Policy == other.Policy && FeeCrowns == other.FeeCrowns;
    protected override int Hash() => 1 ^ FlagId.GetHashCode() ^ Policy.GetHashCode() ^ FeeCrowns.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, FlagId); W(ref output, 18, Policy); W(ref output, 24, FeeCrowns); }
    protected override int Size() => S(10, FlagId) + S(18, Policy) + S(24, FeeCrowns);
    protected override void Merge(SetFlagPolicyAction other) {
      if (other.FlagId.Length != 0) FlagId = other.FlagId;
      if (other.Policy.Length != 0) Policy = other.Policy;
      // A fee of 0 in other is skipped, so a merge can raise or change a fee but cannot set it to
      // 0.
      if (other.FeeCrowns != 0L) FeeCrowns = other.FeeCrowns;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: FlagId = input.ReadString(); return true;
        case 18: Policy = input.ReadString(); return true;
        case 24: FeeCrowns = input.ReadInt64(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Flag id and name at fields 1 and 2. Name is only null-checked; no length or content rule
  /// applies in this class.
  /// </summary>
  public sealed class RenameFlagAction : ContractMessage<RenameFlagAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[46];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string flagId_ = "";
    public string FlagId { get => flagId_; set => flagId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string name_ = "";
    public string Name { get => name_; set => name_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(RenameFlagAction other) => FlagId == other.FlagId && Name == other.Name;
    protected override int Hash() => 1 ^ FlagId.GetHashCode() ^ Name.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, FlagId); W(ref output, 18, Name); }
    protected override int Size() => S(10, FlagId) + S(18, Name);
    protected override void Merge(RenameFlagAction other) {
      if (other.FlagId.Length != 0) FlagId = other.FlagId;
      if (other.Name.Length != 0) Name = other.Name;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: FlagId = input.ReadString(); return true;
        case 18: Name = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Single item instance id at field 1.
  /// </summary>
  public sealed class DeployAction : ContractMessage<DeployAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[47];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string itemInstanceId_ = "";
    public string ItemInstanceId { get => itemInstanceId_; set => itemInstanceId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(DeployAction other) => ItemInstanceId == other.ItemInstanceId;
    protected override int Hash() => 1 ^ ItemInstanceId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, ItemInstanceId); }
    protected override int Size() => S(10, ItemInstanceId);
    protected override void Merge(DeployAction other) {
      if (other.ItemInstanceId.Length != 0) ItemInstanceId = other.ItemInstanceId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: ItemInstanceId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Single being id at field 1.
  /// </summary>
  public sealed class RecallAction : ContractMessage<RecallAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[48];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string beingId_ = "";
    public string BeingId { get => beingId_; set => beingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(RecallAction other) => BeingId == other.BeingId;
    protected override int Hash() => 1 ^ BeingId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, BeingId); }
    protected override int Size() => S(10, BeingId);
    protected override void Merge(RecallAction other) {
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
  /// Single being id at field 1, the same layout as RecallAction.
  /// </summary>
  public sealed class CollectYieldAction : ContractMessage<CollectYieldAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[49];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string beingId_ = "";
    public string BeingId { get => beingId_; set => beingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(CollectYieldAction other) => BeingId == other.BeingId;
    protected override int Hash() => 1 ^ BeingId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, BeingId); }
    protected override int Size() => S(10, BeingId);
    protected override void Merge(CollectYieldAction other) {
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
  /// Being id and stance as strings at fields 1 and 2; the stance is free text at this layer.
  /// </summary>
  public sealed class SetStanceAction : ContractMessage<SetStanceAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[50];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string beingId_ = "";
    public string BeingId { get => beingId_; set => beingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string stance_ = "";
    public string Stance { get => stance_; set => stance_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(SetStanceAction other) => BeingId == other.BeingId && Stance == other.Stance;
    protected override int Hash() => 1 ^ BeingId.GetHashCode() ^ Stance.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, BeingId); W(ref output, 18, Stance); }
    protected override int Size() => S(10, BeingId) + S(18, Stance);
    protected override void Merge(SetStanceAction other) {
      if (other.BeingId.Length != 0) BeingId = other.BeingId;
      if (other.Stance.Length != 0) Stance = other.Stance;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: BeingId = input.ReadString(); return true;
        case 18: Stance = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Being id and item instance id at fields 1 and 2, the same two-string layout as
  /// UnstockShopAction.
  /// </summary>
  public sealed class EquipCompanionAction : ContractMessage<EquipCompanionAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[51];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string beingId_ = "";
    public string BeingId { get => beingId_; set => beingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string itemInstanceId_ = "";
    public string ItemInstanceId { get => itemInstanceId_; set => itemInstanceId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(EquipCompanionAction other) => BeingId == other.BeingId && ItemInstanceId == other.ItemInstanceId;
    protected override int Hash() => 1 ^ BeingId.GetHashCode() ^ ItemInstanceId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, BeingId); W(ref output, 18, ItemInstanceId); }
    protected override int Size() => S(10, BeingId) + S(18, ItemInstanceId);
    protected override void Merge(EquipCompanionAction other) {
      if (other.BeingId.Length != 0) BeingId = other.BeingId;
      if (other.ItemInstanceId.Length != 0) ItemInstanceId = other.ItemInstanceId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: BeingId = input.ReadString(); return true;
        case 18: ItemInstanceId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Single being id at field 1.
  /// </summary>
  public sealed class UnequipCompanionAction : ContractMessage<UnequipCompanionAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[52];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string beingId_ = "";
    public string BeingId { get => beingId_; set => beingId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(UnequipCompanionAction other) => BeingId == other.BeingId;
    protected override int Hash() => 1 ^ BeingId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, BeingId); }
    protected override int Size() => S(10, BeingId);
    protected override void Merge(UnequipCompanionAction other) {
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
  /// Drop request: item instance id, definition id and currency as strings at fields 1 to 3, and a
  /// long quantity at field 4 (tag 32). Quantity is long here where ShopBuyAction uses int, so
  /// values above int.MaxValue fit.
  /// </summary>
  public sealed class DropItemAction : ContractMessage<DropItemAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[53];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string itemInstanceId_ = "";
    public string ItemInstanceId { get => itemInstanceId_; set => itemInstanceId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string definitionId_ = "";
    public string DefinitionId { get => definitionId_; set => definitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string currency_ = "";
    public string Currency { get => currency_; set => currency_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long Quantity { get; set; }
    protected override bool Same(DropItemAction other) => ItemInstanceId == other.ItemInstanceId && DefinitionId == other.DefinitionId &&
      Currency == other.Currency && Quantity == other.Quantity;
    protected override int Hash() => 1 ^ ItemInstanceId.GetHashCode() ^ DefinitionId.GetHashCode() ^ Currency.GetHashCode() ^ Quantity.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, ItemInstanceId); W(ref output, 18, DefinitionId);
      W(ref output, 26, Currency); W(ref output, 32, Quantity); }
    protected override int Size() => S(10, ItemInstanceId) + S(18, DefinitionId) + S(26, Currency) + S(32, Quantity);
    /// <summary>
    /// Fields merge independently. Merging {Currency "x"} into {ItemInstanceId "i"} yields a
    /// message with both set, since each test looks only at its own field.
    /// </summary>
    protected override void Merge(DropItemAction other) {
      if (other.ItemInstanceId.Length != 0) ItemInstanceId = other.ItemInstanceId;
      if (other.DefinitionId.Length != 0) DefinitionId = other.DefinitionId;
      if (other.Currency.Length != 0) Currency = other.Currency;
      if (other.Quantity != 0L) Quantity = other.Quantity;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: ItemInstanceId = input.ReadString(); return true;
        case 18: DefinitionId = input.ReadString(); return true;
        case 26: Currency = input.ReadString(); return true;
        case 32: Quantity = input.ReadInt64(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Single object id at field 1.
  /// </summary>
  public sealed class PickupItemAction : ContractMessage<PickupItemAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[54];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string objectId_ = "";
    public string ObjectId { get => objectId_; set => objectId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(PickupItemAction other) => ObjectId == other.ObjectId;
    protected override int Hash() => 1 ^ ObjectId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, ObjectId); }
    protected override int Size() => S(10, ObjectId);
    protected override void Merge(PickupItemAction other) {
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
  /// Definition id at field 1 and an int quantity at field 2. Its tag 16 is 2 × 8 + 0, a varint.
  /// </summary>
  public sealed class UseItemAction : ContractMessage<UseItemAction> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[55];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string definitionId_ = "";
    public string DefinitionId { get => definitionId_; set => definitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int Quantity { get; set; }
    protected override bool Same(UseItemAction other) => DefinitionId == other.DefinitionId && Quantity == other.Quantity;
    protected override int Hash() => 1 ^ DefinitionId.GetHashCode() ^ Quantity.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, DefinitionId); W(ref output, 16, Quantity); }
    protected override int Size() => S(10, DefinitionId) + S(16, Quantity);
    protected override void Merge(UseItemAction other) {
      if (other.DefinitionId.Length != 0) DefinitionId = other.DefinitionId;
      // Quantity 0 is treated as unset and does not overwrite.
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
  /// Result of an interaction: id (field 1), Accepted flag (field 2, tag 16), optional ErrorDetail
  /// (field 3, tag 26) and a retry time in Unix milliseconds (field 4, tag 32).
  /// </summary>
  public sealed class InteractionResult : ContractMessage<InteractionResult> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[56];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string interactionId_ = "";
    public string InteractionId { get => interactionId_; set => interactionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// Defaults to false; Merge can only turn it on.
    /// </summary>
    public bool Accepted { get; set; }
    /// <summary>
    /// Null when no error is attached. Because comparisons go through object.Equals, null and an
    /// empty ErrorDetail are not equal.
    /// </summary>
    public ErrorDetail Error { get; set; }
    public long RetryAtUnixMs { get; set; }
    protected override bool Same(InteractionResult other) => InteractionId == other.InteractionId && Accepted == other.Accepted &&
      object.Equals(Error, other.Error) && RetryAtUnixMs == other.RetryAtUnixMs;
    protected override int Hash() => 1 ^ InteractionId.GetHashCode() ^ Accepted.GetHashCode() ^ (Error?.GetHashCode() ?? 0) ^
      RetryAtUnixMs.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, InteractionId); W(ref output, 16, Accepted); W(ref output, 26, Error);
      W(ref output, 32, RetryAtUnixMs); }
    protected override int Size() => S(10, InteractionId) + S(16, Accepted) + S(26, Error) + S(32, RetryAtUnixMs);
    protected override void Merge(InteractionResult other) {
      if (other.InteractionId.Length != 0) InteractionId = other.InteractionId;
      // Only a true value is copied, so merging an other with Accepted false into one with
      // Accepted true keeps true.
      if (other.Accepted) Accepted = other.Accepted;
      // Merges into the ErrorDetail of this message, creating it first when absent.
      if (other.Error != null) (Error ??= new ErrorDetail()).MergeFrom(other.Error);
      // A retry time of 0 is treated as unset.
      if (other.RetryAtUnixMs != 0L) RetryAtUnixMs = other.RetryAtUnixMs;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: InteractionId = input.ReadString(); return true;
        case 16: Accepted = input.ReadBool(); return true;
        // Repeated tag-26 records are combined into one ErrorDetail rather than the last replacing
        // the rest.
        case 26: input.ReadMessage(Error ??= new ErrorDetail()); return true;
        case 32: RetryAtUnixMs = input.ReadInt64(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Opening state for a session: session, entity, account and partition ids, three optional
  /// WorldPositions, three long revision counters and a username, numbered 1 to 11 in write order.
  /// Strings and messages use wire type 2 and longs use varint. Tags therefore run 10, 18, 26, 34,
  /// 42, 50, then 56 and 64 for the first two revisions, 74 for RelocationPosition, 80 for
  /// RelocationAnchorRevision and 90 for Username.
  /// </summary>
  public sealed class SessionHello : ContractMessage<SessionHello> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[57];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string sessionId_ = "";
    public string SessionId { get => sessionId_; set => sessionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string entityId_ = "";
    public string EntityId { get => entityId_; set => entityId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string accountId_ = "";
    public string AccountId { get => accountId_; set => accountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string partitionId_ = "";
    public string PartitionId { get => partitionId_; set => partitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// SpawnPosition, RoamCenter and RelocationPosition are independent nullable messages; any
    /// combination of them may be absent.
    /// </summary>
    public WorldPosition SpawnPosition { get; set; }
    public WorldPosition RoamCenter { get; set; }
    /// <summary>
    /// LocationRevision, AppliedAnchorRevision and RelocationAnchorRevision are plain longs. 0 is
    /// their default and is never copied by Merge.
    /// </summary>
    public long LocationRevision { get; set; }
    public long AppliedAnchorRevision { get; set; }
    public WorldPosition RelocationPosition { get; set; }
    public long RelocationAnchorRevision { get; set; }
    private string username_ = "";
    public string Username { get => username_; set => username_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// Compares all eleven fields. Positions go through object.Equals, so a missing RoamCenter on
    /// one side and an empty one on the other make the hellos unequal.
    /// </summary>
    protected override bool Same(SessionHello other) => SessionId == other.SessionId && EntityId == other.EntityId && AccountId == other.AccountId &&
      PartitionId == other.PartitionId && object.Equals(SpawnPosition, other.SpawnPosition) && object.Equals(RoamCenter, other.RoamCenter) &&
      LocationRevision == other.LocationRevision && AppliedAnchorRevision == other.AppliedAnchorRevision &&
      object.Equals(RelocationPosition, other.RelocationPosition) && RelocationAnchorRevision == other.RelocationAnchorRevision &&
      Username == other.Username;
    /// <summary>
    /// Null positions add 0 to the XOR; every other field always contributes its hash.
    /// </summary>
    protected override int Hash() => 1 ^ SessionId.GetHashCode() ^ EntityId.GetHashCode() ^ AccountId.GetHashCode() ^ PartitionId.GetHashCode() ^
      (SpawnPosition?.GetHashCode() ?? 0) ^ (RoamCenter?.GetHashCode() ?? 0) ^ LocationRevision.GetHashCode() ^ AppliedAnchorRevision.GetHashCode() ^
      (RelocationPosition?.GetHashCode() ?? 0) ^ RelocationAnchorRevision.GetHashCode() ^ Username.GetHashCode();
    /// <summary>
    /// Emits fields in ascending field number; Size below keeps the same eleven tag and value
    /// pairs.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, SessionId); W(ref output, 18, EntityId); W(ref output, 26, AccountId);
      W(ref output, 34, PartitionId); W(ref output, 42, SpawnPosition); W(ref output, 50, RoamCenter); W(ref output, 56, LocationRevision);
      W(ref output, 64, AppliedAnchorRevision); W(ref output, 74, RelocationPosition); W(ref output, 80, RelocationAnchorRevision);
      W(ref output, 90, Username); }
    protected override int Size() => S(10, SessionId) + S(18, EntityId) + S(26, AccountId) + S(34, PartitionId) + S(42, SpawnPosition) +
      S(50, RoamCenter) + S(56, LocationRevision) + S(64, AppliedAnchorRevision) + S(74, RelocationPosition) + S(80, RelocationAnchorRevision) +
      S(90, Username);
    /// <summary>
    /// Strings and longs are copied only when non-default, and positions merge into instances owned
    /// by this message. For example, merging {LocationRevision 7} into {LocationRevision 5,
    /// Username "u"} gives revision 7 and keeps the username.
    /// </summary>
    protected override void Merge(SessionHello other) {
      if (other.SessionId.Length != 0) SessionId = other.SessionId;
      if (other.EntityId.Length != 0) EntityId = other.EntityId;
      if (other.AccountId.Length != 0) AccountId = other.AccountId;
      if (other.PartitionId.Length != 0) PartitionId = other.PartitionId;
      if (other.SpawnPosition != null) (SpawnPosition ??= new WorldPosition()).MergeFrom(other.SpawnPosition);
      if (other.RoamCenter != null) (RoamCenter ??= new WorldPosition()).MergeFrom(other.RoamCenter);
      if (other.LocationRevision != 0L) LocationRevision = other.LocationRevision;
      if (other.AppliedAnchorRevision != 0L) AppliedAnchorRevision = other.AppliedAnchorRevision;
      if (other.RelocationPosition != null) (RelocationPosition ??= new WorldPosition()).MergeFrom(other.RelocationPosition);
      if (other.RelocationAnchorRevision != 0L) RelocationAnchorRevision = other.RelocationAnchorRevision;
      if (other.Username.Length != 0) Username = other.Username;
    }
    /// <summary>
    /// Scalar tags overwrite, and position tags merge into any instance already present. A hello
    /// split across several concatenated encodings therefore decodes to the combination of all of
    /// them.
    /// </summary>
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: SessionId = input.ReadString(); return true;
        case 18: EntityId = input.ReadString(); return true;
        case 26: AccountId = input.ReadString(); return true;
        case 34: PartitionId = input.ReadString(); return true;
        case 42: input.ReadMessage(SpawnPosition ??= new WorldPosition()); return true;
        case 50: input.ReadMessage(RoamCenter ??= new WorldPosition()); return true;
        case 56: LocationRevision = input.ReadInt64(); return true;
        case 64: AppliedAnchorRevision = input.ReadInt64(); return true;
        case 74: input.ReadMessage(RelocationPosition ??= new WorldPosition()); return true;
        case 80: RelocationAnchorRevision = input.ReadInt64(); return true;
        case 90: Username = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Input sequence number at field 1 (varint tag 8) and target position at field 2 (tag 18).
  /// </summary>
  public sealed class MoveCommand : ContractMessage<MoveCommand> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[58];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public long InputSequence { get; set; }
    public WorldPosition Target { get; set; }
    protected override bool Same(MoveCommand other) => InputSequence == other.InputSequence && object.Equals(Target, other.Target);
    protected override int Hash() => 1 ^ InputSequence.GetHashCode() ^ (Target?.GetHashCode() ?? 0);
    protected override void Write(ref WriteContext output) { W(ref output, 8, InputSequence); W(ref output, 18, Target); }
    protected override int Size() => S(8, InputSequence) + S(18, Target);
    protected override void Merge(MoveCommand other) {
      // A sequence of 0 does not overwrite, so 0 acts as no sequence when merging.
      if (other.InputSequence != 0L) InputSequence = other.InputSequence;
      // The target merges into a position owned by this command, created when missing.
      if (other.Target != null) (Target ??= new WorldPosition()).MergeFrom(other.Target);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: InputSequence = input.ReadInt64(); return true;
        case 18: input.ReadMessage(Target ??= new WorldPosition()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Downstream frame wrapper with seven cases, using the same frame_ and frameCase_ pairing as
  /// SessionToWorker. Case numbers 1 to 7 match field numbers, giving tags 10 to 58 in steps of 8.
  /// </summary>
  public sealed class WorkerToSession : ContractMessage<WorkerToSession> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[59];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public EntitySnapshot Snapshot { get => frameCase_ == FrameOneofCase.Snapshot ? (EntitySnapshot) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Snapshot; } }
    public InputAck Ack { get => frameCase_ == FrameOneofCase.Ack ? (InputAck) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Ack; } }
    /// <summary>
    /// The property has the same name as its type. In the ??= new RouteChange() expressions below,
    /// new requires a type, so the name there resolves to the RouteChange class and not to this
    /// property. ObjectSync, InteractionResult and SessionEnd work the same way.
    /// </summary>
    public RouteChange RouteChange { get => frameCase_ == FrameOneofCase.RouteChange ? (RouteChange) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.RouteChange; } }
    public WorldEventFrame Event { get => frameCase_ == FrameOneofCase.Event ? (WorldEventFrame) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.Event; } }
    public ObjectSync ObjectSync { get => frameCase_ == FrameOneofCase.ObjectSync ? (ObjectSync) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.ObjectSync; } }
    public InteractionResult InteractionResult { get => frameCase_ == FrameOneofCase.InteractionResult ? (InteractionResult) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.InteractionResult; } }
    public SessionEnd SessionEnd { get => frameCase_ == FrameOneofCase.SessionEnd ? (SessionEnd) frame_ : null; set { frame_ = value; frameCase_ = value == null ? FrameOneofCase.None : FrameOneofCase.SessionEnd; } }
    private object frame_;
    /// <summary>
    /// Nested enum, so this FrameOneofCase and the one in SessionToWorker are different types even
    /// though both use None = 0.
    /// </summary>
    public enum FrameOneofCase { None = 0, Snapshot = 1, Ack = 2, RouteChange = 3, Event = 4, ObjectSync = 5, InteractionResult = 6, SessionEnd = 7 }
    private FrameOneofCase frameCase_ = FrameOneofCase.None;
    public FrameOneofCase FrameCase => frameCase_;
    /// <summary>
    /// Clears whichever frame is held and sets the case to None.
    /// </summary>
    public void ClearFrame() { frameCase_ = FrameOneofCase.None; frame_ = null; }
    protected override bool Same(WorkerToSession other) => frameCase_ == other.frameCase_ && object.Equals(frame_, other.frame_);
    /// <summary>
    /// A message holding only an Ack hashes to 1 ^ Ack.GetHashCode() ^ 2, where 2 is the case
    /// number of Ack.
    /// </summary>
    protected override int Hash() => 1 ^ (frame_?.GetHashCode() ?? 0) ^ (int) frameCase_;
    /// <summary>
    /// Seven calls in field order; the inactive getters hand null to W.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, Snapshot); W(ref output, 18, Ack); W(ref output, 26, RouteChange);
      W(ref output, 34, Event); W(ref output, 42, ObjectSync); W(ref output, 50, InteractionResult); W(ref output, 58, SessionEnd); }
    protected override int Size() => S(10, Snapshot) + S(18, Ack) + S(26, RouteChange) + S(34, Event) + S(42, ObjectSync) +
      S(50, InteractionResult) + S(58, SessionEnd);
    /// <summary>
    /// Same rule as SessionToWorker: a different incoming case replaces the frame of this message,
    /// and a matching case merges into it.
    /// </summary>
    protected override void Merge(WorkerToSession other) {
      switch (other.FrameCase) {
        case FrameOneofCase.Snapshot: (Snapshot ??= new EntitySnapshot()).MergeFrom(other.Snapshot); break;
        case FrameOneofCase.Ack: (Ack ??= new InputAck()).MergeFrom(other.Ack); break;
        case FrameOneofCase.RouteChange: (RouteChange ??= new RouteChange()).MergeFrom(other.RouteChange); break;
        case FrameOneofCase.Event: (Event ??= new WorldEventFrame()).MergeFrom(other.Event); break;
        case FrameOneofCase.ObjectSync: (ObjectSync ??= new ObjectSync()).MergeFrom(other.ObjectSync); break;
        case FrameOneofCase.InteractionResult: (InteractionResult ??= new InteractionResult()).MergeFrom(other.InteractionResult); break;
        case FrameOneofCase.SessionEnd: (SessionEnd ??= new SessionEnd()).MergeFrom(other.SessionEnd); break;
      }
    }
    /// <summary>
    /// The last frame tag read decides the case. Tag 10 followed by tag 18 leaves an Ack and drops
    /// the Snapshot.
    /// </summary>
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: input.ReadMessage(Snapshot ??= new EntitySnapshot()); return true;
        case 18: input.ReadMessage(Ack ??= new InputAck()); return true;
        case 26: input.ReadMessage(RouteChange ??= new RouteChange()); return true;
        case 34: input.ReadMessage(Event ??= new WorldEventFrame()); return true;
        case 42: input.ReadMessage(ObjectSync ??= new ObjectSync()); return true;
        case 50: input.ReadMessage(InteractionResult ??= new InteractionResult()); return true;
        case 58: input.ReadMessage(SessionEnd ??= new SessionEnd()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Single reason string at field 1.
  /// </summary>
  public sealed class SessionEnd : ContractMessage<SessionEnd> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[60];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string reason_ = "";
    public string Reason { get => reason_; set => reason_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(SessionEnd other) => Reason == other.Reason;
    protected override int Hash() => 1 ^ Reason.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, Reason); }
    protected override int Size() => S(10, Reason);
    protected override void Merge(SessionEnd other) {
      if (other.Reason.Length != 0) Reason = other.Reason;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: Reason = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Snapshot frame: sequence number (field 1, tag 8), partition id (field 2), authority epoch
  /// (field 3, tag 24), repeated EntityState entries (field 4, tag 34), optional WorldTunables
  /// (field 5, tag 42) and server time in Unix milliseconds (field 6, tag 48).
  /// </summary>
  public sealed class EntitySnapshot : ContractMessage<EntitySnapshot> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[61];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public long SnapshotSequence { get; set; }
    private string partitionId_ = "";
    public string PartitionId { get => partitionId_; set => partitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long AuthorityEpoch { get; set; }
    /// <summary>
    /// Shared static codec for the entity list. Its tag 34 must equal the Read case below, since
    /// the repeated field writes each element under the tag of the codec.
    /// </summary>
    private static readonly FieldCodec<EntityState> _repeated_entities_codec = FieldCodec.ForMessage(34, EntityState.Parser);
    /// <summary>
    /// Readonly and created with the message, so Entities is never null. Callers change its
    /// contents rather than replacing the list.
    /// </summary>
    private readonly RepeatedField<EntityState> entities_ = new RepeatedField<EntityState>();
    public RepeatedField<EntityState> Entities => entities_;
    public WorldTunables Tunables { get; set; }
    public long ServerNowUnixMs { get; set; }
    /// <summary>
    /// The entity lists compare element by element in order, so the same entities in a different
    /// order make unequal snapshots.
    /// </summary>
    protected override bool Same(EntitySnapshot other) => SnapshotSequence == other.SnapshotSequence && PartitionId == other.PartitionId &&
      AuthorityEpoch == other.AuthorityEpoch && entities_.Equals(other.entities_) && object.Equals(Tunables, other.Tunables) &&
      ServerNowUnixMs == other.ServerNowUnixMs;
    protected override int Hash() => 1 ^ SnapshotSequence.GetHashCode() ^ PartitionId.GetHashCode() ^ AuthorityEpoch.GetHashCode() ^
      entities_.GetHashCode() ^ (Tunables?.GetHashCode() ?? 0) ^ ServerNowUnixMs.GetHashCode();
    /// <summary>
    /// Each entity becomes its own tag-34 record, written between AuthorityEpoch and Tunables to
    /// keep field order.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 8, SnapshotSequence); W(ref output, 18, PartitionId);
      W(ref output, 24, AuthorityEpoch); entities_.WriteTo(ref output, _repeated_entities_codec); W(ref output, 42, Tunables);
      W(ref output, 48, ServerNowUnixMs); }
    protected override int Size() => S(8, SnapshotSequence) + S(18, PartitionId) + S(24, AuthorityEpoch) +
      entities_.CalculateSize(_repeated_entities_codec) + S(42, Tunables) + S(48, ServerNowUnixMs);
    protected override void Merge(EntitySnapshot other) {
      if (other.SnapshotSequence != 0L) SnapshotSequence = other.SnapshotSequence;
      if (other.PartitionId.Length != 0) PartitionId = other.PartitionId;
      if (other.AuthorityEpoch != 0L) AuthorityEpoch = other.AuthorityEpoch;
      // Repeated fields append: merging a snapshot with 3 entities into one with 2 leaves 5. Add
      // receives the list from other through Clone rather than that list itself.
      entities_.Add(other.entities_.Clone());
      if (other.Tunables != null) (Tunables ??= new WorldTunables()).MergeFrom(other.Tunables);
      if (other.ServerNowUnixMs != 0L) ServerNowUnixMs = other.ServerNowUnixMs;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: SnapshotSequence = input.ReadInt64(); return true;
        case 18: PartitionId = input.ReadString(); return true;
        case 24: AuthorityEpoch = input.ReadInt64(); return true;
        // Appends the entry for this tag, so entities keep their wire order and several tag-34
        // records in a row all end up in the list.
        case 34: entities_.AddEntriesFrom(ref input, _repeated_entities_codec); return true;
        case 42: input.ReadMessage(Tunables ??= new WorldTunables()); return true;
        case 48: ServerNowUnixMs = input.ReadInt64(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Numeric tuning values at fields 1 to 8. Doubles use wire type 1 (fixed 64 bits), so their tags
  /// are field × 8 + 1: 9, 17, 25, 33, 41 and 65. The two longs at fields 6 and 7 are varints with
  /// tags 48 and 56.
  /// </summary>
  public sealed class WorldTunables : ContractMessage<WorldTunables> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[62];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public double MovementRadiusMeters { get; set; }
    public double PlaceRangeMeters { get; set; }
    public double ClaimRadiusMeters { get; set; }
    public double MovementSpeedMetersPerSecond { get; set; }
    public double TravelFreeRadiusMeters { get; set; }
    public long TravelMinCostWayfeathers { get; set; }
    public long TravelMaxCostWayfeathers { get; set; }
    public double TravelMaxCostDistanceMeters { get; set; }
    /// <summary>
    /// Doubles are compared through the Eq helper, and the two longs through ==.
    /// </summary>
    protected override bool Same(WorldTunables other) => Eq(MovementRadiusMeters, other.MovementRadiusMeters) &&
      Eq(PlaceRangeMeters, other.PlaceRangeMeters) && Eq(ClaimRadiusMeters, other.ClaimRadiusMeters) &&
      Eq(MovementSpeedMetersPerSecond, other.MovementSpeedMetersPerSecond) && Eq(TravelFreeRadiusMeters, other.TravelFreeRadiusMeters) &&
      TravelMinCostWayfeathers == other.TravelMinCostWayfeathers && TravelMaxCostWayfeathers == other.TravelMaxCostWayfeathers &&
      Eq(TravelMaxCostDistanceMeters, other.TravelMaxCostDistanceMeters);
    protected override int Hash() => 1 ^ MovementRadiusMeters.GetHashCode() ^ PlaceRangeMeters.GetHashCode() ^ ClaimRadiusMeters.GetHashCode() ^
      MovementSpeedMetersPerSecond.GetHashCode() ^ TravelFreeRadiusMeters.GetHashCode() ^ TravelMinCostWayfeathers.GetHashCode() ^
      TravelMaxCostWayfeathers.GetHashCode() ^ TravelMaxCostDistanceMeters.GetHashCode();
    /// <summary>
    /// Write order follows field numbers. The wire type in each tag must match the type of the
    /// value: 1 for the doubles and 0 for the longs.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 9, MovementRadiusMeters); W(ref output, 17, PlaceRangeMeters);
      W(ref output, 25, ClaimRadiusMeters); W(ref output, 33, MovementSpeedMetersPerSecond); W(ref output, 41, TravelFreeRadiusMeters);
      W(ref output, 48, TravelMinCostWayfeathers); W(ref output, 56, TravelMaxCostWayfeathers); W(ref output, 65, TravelMaxCostDistanceMeters); }
    protected override int Size() => S(9, MovementRadiusMeters) + S(17, PlaceRangeMeters) + S(25, ClaimRadiusMeters) +
      S(33, MovementSpeedMetersPerSecond) + S(41, TravelFreeRadiusMeters) + S(48, TravelMinCostWayfeathers) + S(56, TravelMaxCostWayfeathers) +
      S(65, TravelMaxCostDistanceMeters);
    protected override void Merge(WorldTunables other) {
      // Tests != 0D, so -0.0 counts as unset because it equals 0.0 in C#, while NaN compares
      // unequal to 0 and is copied.
      if (other.MovementRadiusMeters != 0D) MovementRadiusMeters = other.MovementRadiusMeters;
      if (other.PlaceRangeMeters != 0D) PlaceRangeMeters = other.PlaceRangeMeters;
      if (other.ClaimRadiusMeters != 0D) ClaimRadiusMeters = other.ClaimRadiusMeters;
      if (other.MovementSpeedMetersPerSecond != 0D) MovementSpeedMetersPerSecond = other.MovementSpeedMetersPerSecond;
      if (other.TravelFreeRadiusMeters != 0D) TravelFreeRadiusMeters = other.TravelFreeRadiusMeters;
      // The two cost longs merge independently; nothing here keeps TravelMinCostWayfeathers at or
      // below TravelMaxCostWayfeathers.
      if (other.TravelMinCostWayfeathers != 0L) TravelMinCostWayfeathers = other.TravelMinCostWayfeathers;
      if (other.TravelMaxCostWayfeathers != 0L) TravelMaxCostWayfeathers = other.TravelMaxCostWayfeathers;
      if (other.TravelMaxCostDistanceMeters != 0D) TravelMaxCostDistanceMeters = other.TravelMaxCostDistanceMeters;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 9: MovementRadiusMeters = input.ReadDouble(); return true;
        case 17: PlaceRangeMeters = input.ReadDouble(); return true;
        case 25: ClaimRadiusMeters = input.ReadDouble(); return true;
        case 33: MovementSpeedMetersPerSecond = input.ReadDouble(); return true;
        case 41: TravelFreeRadiusMeters = input.ReadDouble(); return true;
        case 48: TravelMinCostWayfeathers = input.ReadInt64(); return true;
        case 56: TravelMaxCostWayfeathers = input.ReadInt64(); return true;
        case 65: TravelMaxCostDistanceMeters = input.ReadDouble(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// One entity in a snapshot, in fields 1 to 12: id, optional position, ghost flag, kind enum,
  /// optional vitals, enemy and worker sub-messages, combat flag, owner account id, optional roam
  /// center, optional busy state and display name.
  /// </summary>
  public sealed class EntityState : ContractMessage<EntityState> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[63];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string entityId_ = "";
    public string EntityId { get => entityId_; set => entityId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public WorldPosition Position { get; set; }
    public bool IsGhost { get; set; }
    /// <summary>
    /// Written as its int value under varint tag 32. 0 is its default and the value Merge treats as
    /// absent.
    /// </summary>
    public EntityKind Kind { get; set; }
    public CombatantVitals Vitals { get; set; }
    /// <summary>
    /// Enemy and Worker are separate nullable fields rather than a oneof, so both, one or neither
    /// may be set.
    /// </summary>
    public EnemyMeta Enemy { get; set; }
    public bool InCombat { get; set; }
    public WorkerMeta Worker { get; set; }
    private string ownerAccountId_ = "";
    public string OwnerAccountId { get => ownerAccountId_; set => ownerAccountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public WorldPosition RoamCenter { get; set; }
    public BusyState Busy { get; set; }
    private string displayName_ = "";
    public string DisplayName { get => displayName_; set => displayName_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// Compares all twelve fields. The six nested messages go through object.Equals, where a null
    /// never equals a present instance.
    /// </summary>
    protected override bool Same(EntityState other) => EntityId == other.EntityId && object.Equals(Position, other.Position) &&
      IsGhost == other.IsGhost && Kind == other.Kind && object.Equals(Vitals, other.Vitals) && object.Equals(Enemy, other.Enemy) &&
      InCombat == other.InCombat && object.Equals(Worker, other.Worker) && OwnerAccountId == other.OwnerAccountId &&
      object.Equals(RoamCenter, other.RoamCenter) && object.Equals(Busy, other.Busy) && DisplayName == other.DisplayName;
    protected override int Hash() => 1 ^ EntityId.GetHashCode() ^ (Position?.GetHashCode() ?? 0) ^ IsGhost.GetHashCode() ^ Kind.GetHashCode() ^
      (Vitals?.GetHashCode() ?? 0) ^ (Enemy?.GetHashCode() ?? 0) ^ InCombat.GetHashCode() ^ (Worker?.GetHashCode() ?? 0) ^
      OwnerAccountId.GetHashCode() ^ (RoamCenter?.GetHashCode() ?? 0) ^ (Busy?.GetHashCode() ?? 0) ^ DisplayName.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, EntityId); W(ref output, 18, Position); W(ref output, 24, IsGhost);
      // (int) Kind turns the enum into the number written for field 4.
      W(ref output, 32, (int) Kind); W(ref output, 42, Vitals); W(ref output, 50, Enemy); W(ref output, 56, InCombat); W(ref output, 66, Worker);
      W(ref output, 74, OwnerAccountId); W(ref output, 82, RoamCenter); W(ref output, 90, Busy); W(ref output, 98, DisplayName); }
    protected override int Size() => S(10, EntityId) + S(18, Position) + S(24, IsGhost) + S(32, (int) Kind) + S(42, Vitals) + S(50, Enemy) +
      S(56, InCombat) + S(66, Worker) + S(74, OwnerAccountId) + S(82, RoamCenter) + S(90, Busy) + S(98, DisplayName);
    protected override void Merge(EntityState other) {
      if (other.EntityId.Length != 0) EntityId = other.EntityId;
      if (other.Position != null) (Position ??= new WorldPosition()).MergeFrom(other.Position);
      // Booleans only propagate true: IsGhost and InCombat can be turned on by merging but never
      // off.
      if (other.IsGhost) IsGhost = other.IsGhost;
      // A kind with numeric value 0 never overwrites a nonzero kind.
      if (other.Kind != 0) Kind = other.Kind;
      if (other.Vitals != null) (Vitals ??= new CombatantVitals()).MergeFrom(other.Vitals);
      if (other.Enemy != null) (Enemy ??= new EnemyMeta()).MergeFrom(other.Enemy);
      if (other.InCombat) InCombat = other.InCombat;
      if (other.Worker != null) (Worker ??= new WorkerMeta()).MergeFrom(other.Worker);
      if (other.OwnerAccountId.Length != 0) OwnerAccountId = other.OwnerAccountId;
      if (other.RoamCenter != null) (RoamCenter ??= new WorldPosition()).MergeFrom(other.RoamCenter);
      if (other.Busy != null) (Busy ??= new BusyState()).MergeFrom(other.Busy);
      if (other.DisplayName.Length != 0) DisplayName = other.DisplayName;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: EntityId = input.ReadString(); return true;
        case 18: input.ReadMessage(Position ??= new WorldPosition()); return true;
        case 24: IsGhost = input.ReadBool(); return true;
        // ReadEnum yields an int, and the cast keeps any number, including ones EntityKind does
        // not name, since a C# enum can hold values outside its declared members.
        case 32: Kind = (EntityKind) input.ReadEnum(); return true;
        case 42: input.ReadMessage(Vitals ??= new CombatantVitals()); return true;
        case 50: input.ReadMessage(Enemy ??= new EnemyMeta()); return true;
        case 56: InCombat = input.ReadBool(); return true;
        case 66: input.ReadMessage(Worker ??= new WorkerMeta()); return true;
        case 74: OwnerAccountId = input.ReadString(); return true;
        case 82: input.ReadMessage(RoamCenter ??= new WorldPosition()); return true;
        case 90: input.ReadMessage(Busy ??= new BusyState()); return true;
        case 98: DisplayName = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Busy window: action string, start and end times in Unix milliseconds, and target object id, at
  /// fields 1 to 4 with tags 10, 16, 24 and 34.
  /// </summary>
  public sealed class BusyState : ContractMessage<BusyState> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[64];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string action_ = "";
    public string Action { get => action_; set => action_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long StartedAtUnixMs { get; set; }
    /// <summary>
    /// StartedAtUnixMs and EndsAtUnixMs are independent longs. No ordering between them is checked
    /// here, and Merge may update one without the other.
    /// </summary>
    public long EndsAtUnixMs { get; set; }
    private string targetObjectId_ = "";
    public string TargetObjectId { get => targetObjectId_; set => targetObjectId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(BusyState other) => Action == other.Action && StartedAtUnixMs == other.StartedAtUnixMs &&
      EndsAtUnixMs == other.EndsAtUnixMs && TargetObjectId == other.TargetObjectId;
    protected override int Hash() => 1 ^ Action.GetHashCode() ^ StartedAtUnixMs.GetHashCode() ^ EndsAtUnixMs.GetHashCode() ^
      TargetObjectId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, Action); W(ref output, 16, StartedAtUnixMs);
      W(ref output, 24, EndsAtUnixMs); W(ref output, 34, TargetObjectId); }
    protected override int Size() => S(10, Action) + S(16, StartedAtUnixMs) + S(24, EndsAtUnixMs) + S(34, TargetObjectId);
    protected override void Merge(BusyState other) {
      if (other.Action.Length != 0) Action = other.Action;
      if (other.StartedAtUnixMs != 0L) StartedAtUnixMs = other.StartedAtUnixMs;
      if (other.EndsAtUnixMs != 0L) EndsAtUnixMs = other.EndsAtUnixMs;
      if (other.TargetObjectId.Length != 0) TargetObjectId = other.TargetObjectId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: Action = input.ReadString(); return true;
        case 16: StartedAtUnixMs = input.ReadInt64(); return true;
        case 24: EndsAtUnixMs = input.ReadInt64(); return true;
        case 34: TargetObjectId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Hp and MaxHp as ints at varint fields 1 and 2 (tags 8 and 16).
  /// </summary>
  public sealed class CombatantVitals : ContractMessage<CombatantVitals> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[65];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public int Hp { get; set; }
    public int MaxHp { get; set; }
    protected override bool Same(CombatantVitals other) => Hp == other.Hp && MaxHp == other.MaxHp;
    protected override int Hash() => 1 ^ Hp.GetHashCode() ^ MaxHp.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 8, Hp); W(ref output, 16, MaxHp); }
    protected override int Size() => S(8, Hp) + S(16, MaxHp);
    protected override void Merge(CombatantVitals other) {
      // An Hp of 0 is skipped, so merging can never bring Hp down to 0 over a nonzero value. A
      // negative Hp, being nonzero, is copied.
      if (other.Hp != 0) Hp = other.Hp;
      if (other.MaxHp != 0) MaxHp = other.MaxHp;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: Hp = input.ReadInt32(); return true;
        case 16: MaxHp = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Definition code, level, AI state, behavior and shop code. Only Level is numeric, at field 2
  /// with varint tag 16.
  /// </summary>
  public sealed class EnemyMeta : ContractMessage<EnemyMeta> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[66];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string definitionCode_ = "";
    public string DefinitionCode { get => definitionCode_; set => definitionCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int Level { get; set; }
    private string aiState_ = "";
    public string AiState { get => aiState_; set => aiState_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string behavior_ = "";
    public string Behavior { get => behavior_; set => behavior_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string shopCode_ = "";
    public string ShopCode { get => shopCode_; set => shopCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(EnemyMeta other) => DefinitionCode == other.DefinitionCode && Level == other.Level && AiState == other.AiState &&
      Behavior == other.Behavior && ShopCode == other.ShopCode;
    protected override int Hash() => 1 ^ DefinitionCode.GetHashCode() ^ Level.GetHashCode() ^ AiState.GetHashCode() ^ Behavior.GetHashCode() ^
      ShopCode.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, DefinitionCode); W(ref output, 16, Level); W(ref output, 26, AiState);
      W(ref output, 34, Behavior); W(ref output, 42, ShopCode); }
    protected override int Size() => S(10, DefinitionCode) + S(16, Level) + S(26, AiState) + S(34, Behavior) + S(42, ShopCode);
    protected override void Merge(EnemyMeta other) {
      if (other.DefinitionCode.Length != 0) DefinitionCode = other.DefinitionCode;
      // A level of 0 counts as unset.
      if (other.Level != 0) Level = other.Level;
      if (other.AiState.Length != 0) AiState = other.AiState;
      if (other.Behavior.Length != 0) Behavior = other.Behavior;
      if (other.ShopCode.Length != 0) ShopCode = other.ShopCode;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: DefinitionCode = input.ReadString(); return true;
        case 16: Level = input.ReadInt32(); return true;
        case 26: AiState = input.ReadString(); return true;
        case 34: Behavior = input.ReadString(); return true;
        case 42: ShopCode = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Definition code and activity strings at fields 1 and 2, then Carrying and Capacity ints at
  /// fields 3 and 4 (tags 24 and 32). No relation between Carrying and Capacity is enforced here.
  /// </summary>
  public sealed class WorkerMeta : ContractMessage<WorkerMeta> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[67];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string definitionCode_ = "";
    public string DefinitionCode { get => definitionCode_; set => definitionCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string activity_ = "";
    public string Activity { get => activity_; set => activity_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int Carrying { get; set; }
    public int Capacity { get; set; }
    protected override bool Same(WorkerMeta other) => DefinitionCode == other.DefinitionCode && Activity == other.Activity &&
      Carrying == other.Carrying && Capacity == other.Capacity;
    protected override int Hash() => 1 ^ DefinitionCode.GetHashCode() ^ Activity.GetHashCode() ^ Carrying.GetHashCode() ^ Capacity.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, DefinitionCode); W(ref output, 18, Activity);
      W(ref output, 24, Carrying); W(ref output, 32, Capacity); }
    protected override int Size() => S(10, DefinitionCode) + S(18, Activity) + S(24, Carrying) + S(32, Capacity);
    protected override void Merge(WorkerMeta other) {
      if (other.DefinitionCode.Length != 0) DefinitionCode = other.DefinitionCode;
      if (other.Activity.Length != 0) Activity = other.Activity;
      // Carrying 0 in other does not overwrite, so a merge cannot empty a nonzero carrying count.
      if (other.Carrying != 0) Carrying = other.Carrying;
      if (other.Capacity != 0) Capacity = other.Capacity;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: DefinitionCode = input.ReadString(); return true;
        case 18: Activity = input.ReadString(); return true;
        case 24: Carrying = input.ReadInt32(); return true;
        case 32: Capacity = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Event wrapper, a third oneof keyed by eventCase_, with thirteen payloads. Case numbers 1 to 13
  /// match field numbers, so tags run from 10 to 106 in steps of 8. All are under 128, so each
  /// takes one byte on the wire.
  /// </summary>
  public sealed class WorldEventFrame : ContractMessage<WorldEventFrame> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[68];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public AttackResolvedEvent AttackResolved { get => eventCase_ == EventOneofCase.AttackResolved ? (AttackResolvedEvent) event_ : null; set { event_ = value; eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.AttackResolved; } }
    public EngagementStartedEvent EngagementStarted { get => eventCase_ == EventOneofCase.EngagementStarted ? (EngagementStartedEvent) event_ : null; set { event_ = value; eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.EngagementStarted; } }
    public EngagementEndedEvent EngagementEnded { get => eventCase_ == EventOneofCase.EngagementEnded ? (EngagementEndedEvent) event_ : null; set { event_ = value; eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.EngagementEnded; } }
    public ResourceGatheredEvent ResourceGathered { get => eventCase_ == EventOneofCase.ResourceGathered ? (ResourceGatheredEvent) event_ : null; set { event_ = value; eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.ResourceGathered; } }
    public FlagPlacedEvent FlagPlaced { get => eventCase_ == EventOneofCase.FlagPlaced ? (FlagPlacedEvent) event_ : null; set { event_ = value; eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.FlagPlaced; } }
    public FlagRemovedEvent FlagRemoved { get => eventCase_ == EventOneofCase.FlagRemoved ? (FlagRemovedEvent) event_ : null; set { event_ = value; eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.FlagRemoved; } }
    public EntityTeleportedEvent EntityTeleported { get => eventCase_ == EventOneofCase.EntityTeleported ? (EntityTeleportedEvent) event_ : null; set { event_ = value; eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.EntityTeleported; } }
    public SkillXpEvent SkillXp { get => eventCase_ == EventOneofCase.SkillXp ? (SkillXpEvent) event_ : null; set { event_ = value; eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.SkillXp; } }
    public GatherCanceledEvent GatherCanceled { get => eventCase_ == EventOneofCase.GatherCanceled ? (GatherCanceledEvent) event_ : null; set { event_ = value; eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.GatherCanceled; } }
    public ItemUsedEvent ItemUsed { get => eventCase_ == EventOneofCase.ItemUsed ? (ItemUsedEvent) event_ : null; set { event_ = value; eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.ItemUsed; } }
    public InventoryChangedEvent InventoryChanged { get => eventCase_ == EventOneofCase.InventoryChanged ? (InventoryChangedEvent) event_ : null; set { event_ = value; eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.InventoryChanged; } }
    public RewardGrantedEvent RewardGranted { get => eventCase_ == EventOneofCase.RewardGranted ? (RewardGrantedEvent) event_ : null; set { event_ = value; eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.RewardGranted; } }
    public NoticeEvent Notice { get => eventCase_ == EventOneofCase.Notice ? (NoticeEvent) event_ : null; set { event_ = value; eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.Notice; } }
    /// <summary>
    /// Holds whichever event payload the active case calls for.
    /// </summary>
    private object event_;
    public enum EventOneofCase { None = 0, AttackResolved = 1, EngagementStarted = 2, EngagementEnded = 3, ResourceGathered = 4, FlagPlaced = 5, FlagRemoved = 6, EntityTeleported = 7, SkillXp = 8, GatherCanceled = 9, ItemUsed = 10, InventoryChanged = 11, RewardGranted = 12, Notice = 13 }
    private EventOneofCase eventCase_ = EventOneofCase.None;
    public EventOneofCase EventCase => eventCase_;
    /// <summary>
    /// Resets event_ and eventCase_ together.
    /// </summary>
    public void ClearEvent() { eventCase_ = EventOneofCase.None; event_ = null; }
    /// <summary>
    /// Equal only when the case is the same and the payloads are equal by their own Equals.
    /// </summary>
    protected override bool Same(WorldEventFrame other) => eventCase_ == other.eventCase_ && object.Equals(event_, other.event_);
    protected override int Hash() => 1 ^ (event_?.GetHashCode() ?? 0) ^ (int) eventCase_;
    /// <summary>
    /// Thirteen calls in field order; the inactive getters pass null.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, AttackResolved); W(ref output, 18, EngagementStarted);
      W(ref output, 26, EngagementEnded); W(ref output, 34, ResourceGathered); W(ref output, 42, FlagPlaced); W(ref output, 50, FlagRemoved);
      W(ref output, 58, EntityTeleported); W(ref output, 66, SkillXp); W(ref output, 74, GatherCanceled); W(ref output, 82, ItemUsed);
      W(ref output, 90, InventoryChanged); W(ref output, 98, RewardGranted); W(ref output, 106, Notice); }
    protected override int Size() => S(10, AttackResolved) + S(18, EngagementStarted) + S(26, EngagementEnded) + S(34, ResourceGathered) +
      S(42, FlagPlaced) + S(50, FlagRemoved) + S(58, EntityTeleported) + S(66, SkillXp) + S(74, GatherCanceled) + S(82, ItemUsed) +
      S(90, InventoryChanged) + S(98, RewardGranted) + S(106, Notice);
    /// <summary>
    /// Same switch-on-incoming-case rule as the frame wrappers: a matching case merges in place,
    /// and a different one replaces the stored event.
    /// </summary>
    protected override void Merge(WorldEventFrame other) {
      switch (other.EventCase) {
        case EventOneofCase.AttackResolved: (AttackResolved ??= new AttackResolvedEvent()).MergeFrom(other.AttackResolved); break;
        case EventOneofCase.EngagementStarted: (EngagementStarted ??= new EngagementStartedEvent()).MergeFrom(other.EngagementStarted); break;
        case EventOneofCase.EngagementEnded: (EngagementEnded ??= new EngagementEndedEvent()).MergeFrom(other.EngagementEnded); break;
        case EventOneofCase.ResourceGathered: (ResourceGathered ??= new ResourceGatheredEvent()).MergeFrom(other.ResourceGathered); break;
        case EventOneofCase.FlagPlaced: (FlagPlaced ??= new FlagPlacedEvent()).MergeFrom(other.FlagPlaced); break;
        case EventOneofCase.FlagRemoved: (FlagRemoved ??= new FlagRemovedEvent()).MergeFrom(other.FlagRemoved); break;
        case EventOneofCase.EntityTeleported: (EntityTeleported ??= new EntityTeleportedEvent()).MergeFrom(other.EntityTeleported); break;
        case EventOneofCase.SkillXp: (SkillXp ??= new SkillXpEvent()).MergeFrom(other.SkillXp); break;
        case EventOneofCase.GatherCanceled: (GatherCanceled ??= new GatherCanceledEvent()).MergeFrom(other.GatherCanceled); break;
        case EventOneofCase.ItemUsed: (ItemUsed ??= new ItemUsedEvent()).MergeFrom(other.ItemUsed); break;
        case EventOneofCase.InventoryChanged: (InventoryChanged ??= new InventoryChangedEvent()).MergeFrom(other.InventoryChanged); break;
        case EventOneofCase.RewardGranted: (RewardGranted ??= new RewardGrantedEvent()).MergeFrom(other.RewardGranted); break;
        case EventOneofCase.Notice: (Notice ??= new NoticeEvent()).MergeFrom(other.Notice); break;
      }
    }
    /// <summary>
    /// The last event tag on the wire wins, and repeated records of the same tag merge into one
    /// payload.
    /// </summary>
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: input.ReadMessage(AttackResolved ??= new AttackResolvedEvent()); return true;
        case 18: input.ReadMessage(EngagementStarted ??= new EngagementStartedEvent()); return true;
        case 26: input.ReadMessage(EngagementEnded ??= new EngagementEndedEvent()); return true;
        case 34: input.ReadMessage(ResourceGathered ??= new ResourceGatheredEvent()); return true;
        case 42: input.ReadMessage(FlagPlaced ??= new FlagPlacedEvent()); return true;
        case 50: input.ReadMessage(FlagRemoved ??= new FlagRemovedEvent()); return true;
        case 58: input.ReadMessage(EntityTeleported ??= new EntityTeleportedEvent()); return true;
        case 66: input.ReadMessage(SkillXp ??= new SkillXpEvent()); return true;
        case 74: input.ReadMessage(GatherCanceled ??= new GatherCanceledEvent()); return true;
        case 82: input.ReadMessage(ItemUsed ??= new ItemUsedEvent()); return true;
        case 90: input.ReadMessage(InventoryChanged ??= new InventoryChangedEvent()); return true;
        case 98: input.ReadMessage(RewardGranted ??= new RewardGrantedEvent()); return true;
        case 106: input.ReadMessage(Notice ??= new NoticeEvent()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Message, severity and context as three strings at fields 1 to 3. Severity is free text, not an
  /// enum, at this layer.
  /// </summary>
  public sealed class NoticeEvent : ContractMessage<NoticeEvent> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[69];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string message_ = "";
    public string Message { get => message_; set => message_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string severity_ = "";
    public string Severity { get => severity_; set => severity_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string context_ = "";
    public string Context { get => context_; set => context_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(NoticeEvent other) => Message == other.Message && Severity == other.Severity && Context == other.Context;
    protected override int Hash() => 1 ^ Message.GetHashCode() ^ Severity.GetHashCode() ^ Context.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, Message); W(ref output, 18, Severity); W(ref output, 26, Context); }
    protected override int Size() => S(10, Message) + S(18, Severity) + S(26, Context);
    protected override void Merge(NoticeEvent other) {
      if (other.Message.Length != 0) Message = other.Message;
      if (other.Severity.Length != 0) Severity = other.Severity;
      if (other.Context.Length != 0) Context = other.Context;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: Message = input.ReadString(); return true;
        case 18: Severity = input.ReadString(); return true;
        case 26: Context = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Definition id and effect strings, then Magnitude and HpAfter ints at fields 3 and 4 (tags 24
  /// and 32).
  /// </summary>
  public sealed class ItemUsedEvent : ContractMessage<ItemUsedEvent> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[70];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string definitionId_ = "";
    public string DefinitionId { get => definitionId_; set => definitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string effect_ = "";
    public string Effect { get => effect_; set => effect_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int Magnitude { get; set; }
    public int HpAfter { get; set; }
    protected override bool Same(ItemUsedEvent other) => DefinitionId == other.DefinitionId && Effect == other.Effect &&
      Magnitude == other.Magnitude && HpAfter == other.HpAfter;
    protected override int Hash() => 1 ^ DefinitionId.GetHashCode() ^ Effect.GetHashCode() ^ Magnitude.GetHashCode() ^ HpAfter.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, DefinitionId); W(ref output, 18, Effect);
      W(ref output, 24, Magnitude); W(ref output, 32, HpAfter); }
    protected override int Size() => S(10, DefinitionId) + S(18, Effect) + S(24, Magnitude) + S(32, HpAfter);
    protected override void Merge(ItemUsedEvent other) {
      if (other.DefinitionId.Length != 0) DefinitionId = other.DefinitionId;
      if (other.Effect.Length != 0) Effect = other.Effect;
      if (other.Magnitude != 0) Magnitude = other.Magnitude;
      // An HpAfter of 0 is indistinguishable from unset, so merging a report of exactly 0 keeps
      // the previous value.
      if (other.HpAfter != 0) HpAfter = other.HpAfter;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: DefinitionId = input.ReadString(); return true;
        case 18: Effect = input.ReadString(); return true;
        case 24: Magnitude = input.ReadInt32(); return true;
        case 32: HpAfter = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Single reason string at field 1.
  /// </summary>
  public sealed class InventoryChangedEvent : ContractMessage<InventoryChangedEvent> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[71];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string reason_ = "";
    public string Reason { get => reason_; set => reason_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(InventoryChangedEvent other) => Reason == other.Reason;
    protected override int Hash() => 1 ^ Reason.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, Reason); }
    protected override int Size() => S(10, Reason);
    protected override void Merge(InventoryChangedEvent other) {
      if (other.Reason.Length != 0) Reason = other.Reason;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: Reason = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Entity id, node id and reason as strings at fields 1 to 3.
  /// </summary>
  public sealed class GatherCanceledEvent : ContractMessage<GatherCanceledEvent> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[72];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string entityId_ = "";
    public string EntityId { get => entityId_; set => entityId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string nodeId_ = "";
    public string NodeId { get => nodeId_; set => nodeId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string reason_ = "";
    public string Reason { get => reason_; set => reason_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(GatherCanceledEvent other) => EntityId == other.EntityId && NodeId == other.NodeId && Reason == other.Reason;
    protected override int Hash() => 1 ^ EntityId.GetHashCode() ^ NodeId.GetHashCode() ^ Reason.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, EntityId); W(ref output, 18, NodeId); W(ref output, 26, Reason); }
    protected override int Size() => S(10, EntityId) + S(18, NodeId) + S(26, Reason);
    protected override void Merge(GatherCanceledEvent other) {
      if (other.EntityId.Length != 0) EntityId = other.EntityId;
      if (other.NodeId.Length != 0) NodeId = other.NodeId;
      if (other.Reason.Length != 0) Reason = other.Reason;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: EntityId = input.ReadString(); return true;
        case 18: NodeId = input.ReadString(); return true;
        case 26: Reason = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Attacker and defender ids and an outcome string at fields 1 to 3, then Damage and
  /// DefenderHpAfter ints at fields 4 and 5 (tags 32 and 40).
  /// </summary>
  public sealed class AttackResolvedEvent : ContractMessage<AttackResolvedEvent> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[73];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string attackerEntityId_ = "";
    public string AttackerEntityId { get => attackerEntityId_; set => attackerEntityId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string defenderEntityId_ = "";
    public string DefenderEntityId { get => defenderEntityId_; set => defenderEntityId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string outcome_ = "";
    public string Outcome { get => outcome_; set => outcome_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int Damage { get; set; }
    public int DefenderHpAfter { get; set; }
    protected override bool Same(AttackResolvedEvent other) => AttackerEntityId == other.AttackerEntityId &&
      DefenderEntityId == other.DefenderEntityId && Outcome == other.Outcome && Damage == other.Damage && DefenderHpAfter == other.DefenderHpAfter;
    protected override int Hash() => 1 ^ AttackerEntityId.GetHashCode() ^ DefenderEntityId.GetHashCode() ^ Outcome.GetHashCode() ^
      Damage.GetHashCode() ^ DefenderHpAfter.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, AttackerEntityId); W(ref output, 18, DefenderEntityId);
      W(ref output, 26, Outcome); W(ref output, 32, Damage); W(ref output, 40, DefenderHpAfter); }
    protected override int Size() => S(10, AttackerEntityId) + S(18, DefenderEntityId) + S(26, Outcome) + S(32, Damage) + S(40, DefenderHpAfter);
    protected override void Merge(AttackResolvedEvent other) {
      if (other.AttackerEntityId.Length != 0) AttackerEntityId = other.AttackerEntityId;
      if (other.DefenderEntityId.Length != 0) DefenderEntityId = other.DefenderEntityId;
      if (other.Outcome.Length != 0) Outcome = other.Outcome;
      // Damage and DefenderHpAfter of 0 are both skipped, so merging cannot overwrite a nonzero
      // value with 0.
      if (other.Damage != 0) Damage = other.Damage;
      if (other.DefenderHpAfter != 0) DefenderHpAfter = other.DefenderHpAfter;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: AttackerEntityId = input.ReadString(); return true;
        case 18: DefenderEntityId = input.ReadString(); return true;
        case 26: Outcome = input.ReadString(); return true;
        case 32: Damage = input.ReadInt32(); return true;
        case 40: DefenderHpAfter = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Attacker and defender ids at fields 1 and 2.
  /// </summary>
  public sealed class EngagementStartedEvent : ContractMessage<EngagementStartedEvent> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[74];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string attackerEntityId_ = "";
    public string AttackerEntityId { get => attackerEntityId_; set => attackerEntityId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string defenderEntityId_ = "";
    public string DefenderEntityId { get => defenderEntityId_; set => defenderEntityId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(EngagementStartedEvent other) => AttackerEntityId == other.AttackerEntityId &&
      DefenderEntityId == other.DefenderEntityId;
    protected override int Hash() => 1 ^ AttackerEntityId.GetHashCode() ^ DefenderEntityId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, AttackerEntityId); W(ref output, 18, DefenderEntityId); }
    protected override int Size() => S(10, AttackerEntityId) + S(18, DefenderEntityId);
    protected override void Merge(EngagementStartedEvent other) {
      if (other.AttackerEntityId.Length != 0) AttackerEntityId = other.AttackerEntityId;
      if (other.DefenderEntityId.Length != 0) DefenderEntityId = other.DefenderEntityId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: AttackerEntityId = input.ReadString(); return true;
        case 18: DefenderEntityId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Entity id, other entity id and reason at fields 1 to 3.
  /// </summary>
  public sealed class EngagementEndedEvent : ContractMessage<EngagementEndedEvent> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[75];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string entityId_ = "";
    public string EntityId { get => entityId_; set => entityId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string otherEntityId_ = "";
    public string OtherEntityId { get => otherEntityId_; set => otherEntityId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string reason_ = "";
    public string Reason { get => reason_; set => reason_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(EngagementEndedEvent other) => EntityId == other.EntityId && OtherEntityId == other.OtherEntityId &&
      Reason == other.Reason;
    protected override int Hash() => 1 ^ EntityId.GetHashCode() ^ OtherEntityId.GetHashCode() ^ Reason.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, EntityId); W(ref output, 18, OtherEntityId); W(ref output, 26, Reason); }
    protected override int Size() => S(10, EntityId) + S(18, OtherEntityId) + S(26, Reason);
    protected override void Merge(EngagementEndedEvent other) {
      if (other.EntityId.Length != 0) EntityId = other.EntityId;
      if (other.OtherEntityId.Length != 0) OtherEntityId = other.OtherEntityId;
      if (other.Reason.Length != 0) Reason = other.Reason;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: EntityId = input.ReadString(); return true;
        case 18: OtherEntityId = input.ReadString(); return true;
        case 26: Reason = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Node id, gatherer id and item code as strings, then Quantity and RemainingYield ints at fields
  /// 4 and 5 (tags 32 and 40).
  /// </summary>
  public sealed class ResourceGatheredEvent : ContractMessage<ResourceGatheredEvent> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[76];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string nodeId_ = "";
    public string NodeId { get => nodeId_; set => nodeId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string byEntityId_ = "";
    public string ByEntityId { get => byEntityId_; set => byEntityId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string itemCode_ = "";
    public string ItemCode { get => itemCode_; set => itemCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int Quantity { get; set; }
    public int RemainingYield { get; set; }
    protected override bool Same(ResourceGatheredEvent other) => NodeId == other.NodeId && ByEntityId == other.ByEntityId &&
      ItemCode == other.ItemCode && Quantity == other.Quantity && RemainingYield == other.RemainingYield;
    protected override int Hash() => 1 ^ NodeId.GetHashCode() ^ ByEntityId.GetHashCode() ^ ItemCode.GetHashCode() ^ Quantity.GetHashCode() ^
      RemainingYield.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, NodeId); W(ref output, 18, ByEntityId); W(ref output, 26, ItemCode);
      W(ref output, 32, Quantity); W(ref output, 40, RemainingYield); }
    protected override int Size() => S(10, NodeId) + S(18, ByEntityId) + S(26, ItemCode) + S(32, Quantity) + S(40, RemainingYield);
    protected override void Merge(ResourceGatheredEvent other) {
      if (other.NodeId.Length != 0) NodeId = other.NodeId;
      if (other.ByEntityId.Length != 0) ByEntityId = other.ByEntityId;
      if (other.ItemCode.Length != 0) ItemCode = other.ItemCode;
      if (other.Quantity != 0) Quantity = other.Quantity;
      // RemainingYield 0 is skipped like every zero int, so a merge cannot record a drop to 0 over
      // a nonzero value.
      if (other.RemainingYield != 0) RemainingYield = other.RemainingYield;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: NodeId = input.ReadString(); return true;
        case 18: ByEntityId = input.ReadString(); return true;
        case 26: ItemCode = input.ReadString(); return true;
        case 32: Quantity = input.ReadInt32(); return true;
        case 40: RemainingYield = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Wraps one optional WorldObject at field 1.
  /// </summary>
  public sealed class FlagPlacedEvent : ContractMessage<FlagPlacedEvent> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[77];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public WorldObject Flag { get; set; }
    protected override bool Same(FlagPlacedEvent other) => object.Equals(Flag, other.Flag);
    protected override int Hash() => 1 ^ (Flag?.GetHashCode() ?? 0);
    protected override void Write(ref WriteContext output) { W(ref output, 10, Flag); }
    protected override int Size() => S(10, Flag);
    protected override void Merge(FlagPlacedEvent other) {
      // Merges into a WorldObject owned by this event, which in turn merges its own sub-states.
      if (other.Flag != null) (Flag ??= new WorldObject()).MergeFrom(other.Flag);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: input.ReadMessage(Flag ??= new WorldObject()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Single flag id at field 1.
  /// </summary>
  public sealed class FlagRemovedEvent : ContractMessage<FlagRemovedEvent> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[78];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string flagId_ = "";
    public string FlagId { get => flagId_; set => flagId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(FlagRemovedEvent other) => FlagId == other.FlagId;
    protected override int Hash() => 1 ^ FlagId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, FlagId); }
    protected override int Size() => S(10, FlagId);
    protected override void Merge(FlagRemovedEvent other) {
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
  /// Entity id at field 1 and an optional position at field 2 (tag 18).
  /// </summary>
  public sealed class EntityTeleportedEvent : ContractMessage<EntityTeleportedEvent> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[79];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string entityId_ = "";
    public string EntityId { get => entityId_; set => entityId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public WorldPosition Position { get; set; }
    protected override bool Same(EntityTeleportedEvent other) => EntityId == other.EntityId && object.Equals(Position, other.Position);
    protected override int Hash() => 1 ^ EntityId.GetHashCode() ^ (Position?.GetHashCode() ?? 0);
    protected override void Write(ref WriteContext output) { W(ref output, 10, EntityId); W(ref output, 18, Position); }
    protected override int Size() => S(10, EntityId) + S(18, Position);
    protected override void Merge(EntityTeleportedEvent other) {
      if (other.EntityId.Length != 0) EntityId = other.EntityId;
      if (other.Position != null) (Position ??= new WorldPosition()).MergeFrom(other.Position);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: EntityId = input.ReadString(); return true;
        case 18: input.ReadMessage(Position ??= new WorldPosition()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Skill id (field 1), XpGained long (field 2, tag 16), NewLevel int (field 3, tag 24), receipt
  /// id (field 4, tag 34) and TotalXp long (field 5, tag 40).
  /// </summary>
  public sealed class SkillXpEvent : ContractMessage<SkillXpEvent> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[80];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string skillId_ = "";
    public string SkillId { get => skillId_; set => skillId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long XpGained { get; set; }
    public int NewLevel { get; set; }
    private string receiptId_ = "";
    public string ReceiptId { get => receiptId_; set => receiptId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long TotalXp { get; set; }
    protected override bool Same(SkillXpEvent other) => SkillId == other.SkillId && XpGained == other.XpGained && NewLevel == other.NewLevel &&
      ReceiptId == other.ReceiptId && TotalXp == other.TotalXp;
    protected override int Hash() => 1 ^ SkillId.GetHashCode() ^ XpGained.GetHashCode() ^ NewLevel.GetHashCode() ^ ReceiptId.GetHashCode() ^
      TotalXp.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, SkillId); W(ref output, 16, XpGained); W(ref output, 24, NewLevel);
      W(ref output, 34, ReceiptId); W(ref output, 40, TotalXp); }
    protected override int Size() => S(10, SkillId) + S(16, XpGained) + S(24, NewLevel) + S(34, ReceiptId) + S(40, TotalXp);
    protected override void Merge(SkillXpEvent other) {
      if (other.SkillId.Length != 0) SkillId = other.SkillId;
      if (other.XpGained != 0L) XpGained = other.XpGained;
      if (other.NewLevel != 0) NewLevel = other.NewLevel;
      if (other.ReceiptId.Length != 0) ReceiptId = other.ReceiptId;
      // TotalXp and XpGained merge independently; nothing here keeps them consistent with each
      // other.
      if (other.TotalXp != 0L) TotalXp = other.TotalXp;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: SkillId = input.ReadString(); return true;
        case 16: XpGained = input.ReadInt64(); return true;
        case 24: NewLevel = input.ReadInt32(); return true;
        case 34: ReceiptId = input.ReadString(); return true;
        case 40: TotalXp = input.ReadInt64(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Receipt id, kind, definition id and currency as strings at fields 1 to 4, a long Amount at
  /// field 5 (tag 40) and an item instance id at field 6 (tag 50). Kind is a string here, unlike
  /// the enum Kind on EntityState and WorldObject.
  /// </summary>
  public sealed class RewardGrantedEvent : ContractMessage<RewardGrantedEvent> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[81];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string receiptId_ = "";
    public string ReceiptId { get => receiptId_; set => receiptId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string kind_ = "";
    public string Kind { get => kind_; set => kind_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string definitionId_ = "";
    public string DefinitionId { get => definitionId_; set => definitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string currency_ = "";
    public string Currency { get => currency_; set => currency_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long Amount { get; set; }
    private string itemInstanceId_ = "";
    public string ItemInstanceId { get => itemInstanceId_; set => itemInstanceId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(RewardGrantedEvent other) => ReceiptId == other.ReceiptId && Kind == other.Kind &&
      DefinitionId == other.DefinitionId && Currency == other.Currency && Amount == other.Amount && ItemInstanceId == other.ItemInstanceId;
    protected override int Hash() => 1 ^ ReceiptId.GetHashCode() ^ Kind.GetHashCode() ^ DefinitionId.GetHashCode() ^ Currency.GetHashCode() ^
      Amount.GetHashCode() ^ ItemInstanceId.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, ReceiptId); W(ref output, 18, Kind); W(ref output, 26, DefinitionId);
      W(ref output, 34, Currency); W(ref output, 40, Amount); W(ref output, 50, ItemInstanceId); }
    protected override int Size() => S(10, ReceiptId) + S(18, Kind) + S(26, DefinitionId) + S(34, Currency) + S(40, Amount) + S(50, ItemInstanceId);
    protected override void Merge(RewardGrantedEvent other) {
      if (other.ReceiptId.Length != 0) ReceiptId = other.ReceiptId;
      if (other.Kind.Length != 0) Kind = other.Kind;
      if (other.DefinitionId.Length != 0) DefinitionId = other.DefinitionId;
      if (other.Currency.Length != 0) Currency = other.Currency;
      if (other.Amount != 0L) Amount = other.Amount;
      if (other.ItemInstanceId.Length != 0) ItemInstanceId = other.ItemInstanceId;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: ReceiptId = input.ReadString(); return true;
        case 18: Kind = input.ReadString(); return true;
        case 26: DefinitionId = input.ReadString(); return true;
        case 34: Currency = input.ReadString(); return true;
        case 40: Amount = input.ReadInt64(); return true;
        case 50: ItemInstanceId = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// World object: id, ObjectKind enum (field 2, varint tag 16), optional position, cell id, and
  /// four optional state sub-messages for flag, node, deployable and ground item at fields 5 to 8.
  /// These four are ordinary fields, not a oneof, so nothing here stops more than one being set.
  /// </summary>
  public sealed class WorldObject : ContractMessage<WorldObject> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[82];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string objectId_ = "";
    public string ObjectId { get => objectId_; set => objectId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public ObjectKind Kind { get; set; }
    public WorldPosition Position { get; set; }
    private string cellId_ = "";
    public string CellId { get => cellId_; set => cellId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public FlagState Flag { get; set; }
    public ResourceNodeState Node { get; set; }
    public DeployableState Deployable { get; set; }
    public GroundItemState GroundItem { get; set; }
    protected override bool Same(WorldObject other) => ObjectId == other.ObjectId && Kind == other.Kind && object.Equals(Position, other.Position) &&
      CellId == other.CellId && object.Equals(Flag, other.Flag) && object.Equals(Node, other.Node) && object.Equals(Deployable, other.Deployable) &&
      object.Equals(GroundItem, other.GroundItem);
    protected override int Hash() => 1 ^ ObjectId.GetHashCode() ^ Kind.GetHashCode() ^ (Position?.GetHashCode() ?? 0) ^ CellId.GetHashCode() ^
      (Flag?.GetHashCode() ?? 0) ^ (Node?.GetHashCode() ?? 0) ^ (Deployable?.GetHashCode() ?? 0) ^ (GroundItem?.GetHashCode() ?? 0);
    /// <summary>
    /// Kind is cast to int for the varint at tag 16.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, ObjectId); W(ref output, 16, (int) Kind); W(ref output, 26, Position);
      W(ref output, 34, CellId); W(ref output, 42, Flag); W(ref output, 50, Node); W(ref output, 58, Deployable); W(ref output, 66, GroundItem); }
    protected override int Size() => S(10, ObjectId) + S(16, (int) Kind) + S(26, Position) + S(34, CellId) + S(42, Flag) + S(50, Node) +
      S(58, Deployable) + S(66, GroundItem);
    protected override void Merge(WorldObject other) {
      if (other.ObjectId.Length != 0) ObjectId = other.ObjectId;
      // A Kind of 0 never overwrites, matching the enum default.
      if (other.Kind != 0) Kind = other.Kind;
      if (other.Position != null) (Position ??= new WorldPosition()).MergeFrom(other.Position);
      if (other.CellId.Length != 0) CellId = other.CellId;
      if (other.Flag != null) (Flag ??= new FlagState()).MergeFrom(other.Flag);
      if (other.Node != null) (Node ??= new ResourceNodeState()).MergeFrom(other.Node);
      if (other.Deployable != null) (Deployable ??= new DeployableState()).MergeFrom(other.Deployable);
      // Each sub-state merges independently into an instance owned by this object. An other
      // carrying only Node leaves Flag, Deployable and GroundItem as they were.
      if (other.GroundItem != null) (GroundItem ??= new GroundItemState()).MergeFrom(other.GroundItem);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: ObjectId = input.ReadString(); return true;
        // The cast keeps numbers that ObjectKind does not name.
        case 16: Kind = (ObjectKind) input.ReadEnum(); return true;
        case 26: input.ReadMessage(Position ??= new WorldPosition()); return true;
        case 34: CellId = input.ReadString(); return true;
        case 42: input.ReadMessage(Flag ??= new FlagState()); return true;
        case 50: input.ReadMessage(Node ??= new ResourceNodeState()); return true;
        case 58: input.ReadMessage(Deployable ??= new DeployableState()); return true;
        case 66: input.ReadMessage(GroundItem ??= new GroundItemState()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Ground item: kind, item instance id, definition id and currency as strings (fields 1 to 4), a
  /// long Quantity (field 5, tag 40), an int EnhancementStep (field 6, tag 48), the dropping
  /// account id (field 7, tag 58) and an expiry in Unix milliseconds (field 8, tag 64).
  /// </summary>
  public sealed class GroundItemState : ContractMessage<GroundItemState> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[83];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string kind_ = "";
    public string Kind { get => kind_; set => kind_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string itemInstanceId_ = "";
    public string ItemInstanceId { get => itemInstanceId_; set => itemInstanceId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string definitionId_ = "";
    public string DefinitionId { get => definitionId_; set => definitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string currency_ = "";
    public string Currency { get => currency_; set => currency_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long Quantity { get; set; }
    /// <summary>
    /// An int, where Quantity beside it is a long. EnhancementStep 0 counts as unset in Merge.
    /// </summary>
    public int EnhancementStep { get; set; }
    private string droppedByAccountId_ = "";
    public string DroppedByAccountId { get => droppedByAccountId_; set => droppedByAccountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long ExpiresAtUnixMs { get; set; }
    protected override bool Same(GroundItemState other) => Kind == other.Kind && ItemInstanceId == other.ItemInstanceId &&
      DefinitionId == other.DefinitionId && Currency == other.Currency && Quantity == other.Quantity && EnhancementStep == other.EnhancementStep &&
      DroppedByAccountId == other.DroppedByAccountId && ExpiresAtUnixMs == other.ExpiresAtUnixMs;
    protected override int Hash() => 1 ^ Kind.GetHashCode() ^ ItemInstanceId.GetHashCode() ^ DefinitionId.GetHashCode() ^ Currency.GetHashCode() ^
      Quantity.GetHashCode() ^ EnhancementStep.GetHashCode() ^ DroppedByAccountId.GetHashCode() ^ ExpiresAtUnixMs.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, Kind); W(ref output, 18, ItemInstanceId);
      W(ref output, 26, DefinitionId); W(ref output, 34, Currency); W(ref output, 40, Quantity); W(ref output, 48, EnhancementStep);
      W(ref output, 58, DroppedByAccountId); W(ref output, 64, ExpiresAtUnixMs); }
    protected override int Size() => S(10, Kind) + S(18, ItemInstanceId) + S(26, DefinitionId) + S(34, Currency) + S(40, Quantity) +
      S(48, EnhancementStep) + S(58, DroppedByAccountId) + S(64, ExpiresAtUnixMs);
    protected override void Merge(GroundItemState other) {
      if (other.Kind.Length != 0) Kind = other.Kind;
      if (other.ItemInstanceId.Length != 0) ItemInstanceId = other.ItemInstanceId;
      if (other.DefinitionId.Length != 0) DefinitionId = other.DefinitionId;
      if (other.Currency.Length != 0) Currency = other.Currency;
      if (other.Quantity != 0L) Quantity = other.Quantity;
      if (other.EnhancementStep != 0) EnhancementStep = other.EnhancementStep;
      if (other.DroppedByAccountId.Length != 0) DroppedByAccountId = other.DroppedByAccountId;
      // An expiry of 0 does not overwrite an existing one.
      if (other.ExpiresAtUnixMs != 0L) ExpiresAtUnixMs = other.ExpiresAtUnixMs;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: Kind = input.ReadString(); return true;
        case 18: ItemInstanceId = input.ReadString(); return true;
        case 26: DefinitionId = input.ReadString(); return true;
        case 34: Currency = input.ReadString(); return true;
        case 40: Quantity = input.ReadInt64(); return true;
        case 48: EnhancementStep = input.ReadInt32(); return true;
        case 58: DroppedByAccountId = input.ReadString(); return true;
        case 64: ExpiresAtUnixMs = input.ReadInt64(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Deployable settings and state in 26 fields, numbered 1 to 26 in write order. Strings use wire
  /// type 2, ints varint and the four doubles wire type 1. For example, AggroRadiusMeters at field
  /// 8 has tag 65 and WorkRadiusMeters at field 19 has tag 153.
  /// </summary>
  public sealed class DeployableState : ContractMessage<DeployableState> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[84];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string ownerAccountId_ = "";
    public string OwnerAccountId { get => ownerAccountId_; set => ownerAccountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string definitionCode_ = "";
    public string DefinitionCode { get => definitionCode_; set => definitionCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string behavior_ = "";
    public string Behavior { get => behavior_; set => behavior_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int Level { get; set; }
    private string itemInstanceId_ = "";
    public string ItemInstanceId { get => itemInstanceId_; set => itemInstanceId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string itemDefinitionId_ = "";
    public string ItemDefinitionId { get => itemDefinitionId_; set => itemDefinitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int MaxHp { get; set; }
    /// <summary>
    /// AggroRadiusMeters, LeashRadiusMeters and ChaseSpeedMps are fixed 64-bit doubles at fields 8,
    /// 9 and 10, tags 65, 73 and 81.
    /// </summary>
    public double AggroRadiusMeters { get; set; }
    public double LeashRadiusMeters { get; set; }
    public double ChaseSpeedMps { get; set; }
    public int RegenSeconds { get; set; }
    public int RegenAmount { get; set; }
    public int CarryCapacityUnits { get; set; }
    /// <summary>
    /// CarryingUnits and CarryCapacityUnits are independent ints; no bound between them is checked
    /// here.
    /// </summary>
    public int CarryingUnits { get; set; }
    public int WorkSeconds { get; set; }
    public int HaulSeconds { get; set; }
    private string yieldItemCode_ = "";
    public string YieldItemCode { get => yieldItemCode_; set => yieldItemCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int YieldPerCycle { get; set; }
    public double WorkRadiusMeters { get; set; }
    private string deathPolicy_ = "";
    public string DeathPolicy { get => deathPolicy_; set => deathPolicy_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int RecoverySeconds { get; set; }
    private string stance_ = "";
    public string Stance { get => stance_; set => stance_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string equippedWeaponInstanceId_ = "";
    public string EquippedWeaponInstanceId { get => equippedWeaponInstanceId_; set => equippedWeaponInstanceId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string equippedWeaponDefinitionId_ = "";
    public string EquippedWeaponDefinitionId { get => equippedWeaponDefinitionId_; set => equippedWeaponDefinitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int EquippedWeaponStep { get; set; }
    private string shopCode_ = "";
    public string ShopCode { get => shopCode_; set => shopCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    /// <summary>
    /// Compares all 26 fields, the four doubles through Eq and the rest with ==.
    /// </summary>
    protected override bool Same(DeployableState other) => OwnerAccountId == other.OwnerAccountId && DefinitionCode == other.DefinitionCode &&
      Behavior == other.Behavior && Level == other.Level && ItemInstanceId == other.ItemInstanceId && ItemDefinitionId == other.ItemDefinitionId &&
      MaxHp == other.MaxHp && Eq(AggroRadiusMeters, other.AggroRadiusMeters) && Eq(LeashRadiusMeters, other.LeashRadiusMeters) &&
      Eq(ChaseSpeedMps, other.ChaseSpeedMps) && RegenSeconds == other.RegenSeconds && RegenAmount == other.RegenAmount &&
      CarryCapacityUnits == other.CarryCapacityUnits && CarryingUnits == other.CarryingUnits && WorkSeconds == other.WorkSeconds &&
      HaulSeconds == other.HaulSeconds && YieldItemCode == other.YieldItemCode && YieldPerCycle == other.YieldPerCycle &&
      Eq(WorkRadiusMeters, other.WorkRadiusMeters) && DeathPolicy == other.DeathPolicy && RecoverySeconds == other.RecoverySeconds &&
      Stance == other.Stance && EquippedWeaponInstanceId == other.EquippedWeaponInstanceId &&
      EquippedWeaponDefinitionId == other.EquippedWeaponDefinitionId && EquippedWeaponStep == other.EquippedWeaponStep && ShopCode == other.ShopCode;
    protected override int Hash() => 1 ^ OwnerAccountId.GetHashCode() ^ DefinitionCode.GetHashCode() ^ Behavior.GetHashCode() ^ Level.GetHashCode() ^
      ItemInstanceId.GetHashCode() ^ ItemDefinitionId.GetHashCode() ^ MaxHp.GetHashCode() ^ AggroRadiusMeters.GetHashCode() ^
      LeashRadiusMeters.GetHashCode() ^ ChaseSpeedMps.GetHashCode() ^ RegenSeconds.GetHashCode() ^ RegenAmount.GetHashCode() ^
      CarryCapacityUnits.GetHashCode() ^ CarryingUnits.GetHashCode() ^ WorkSeconds.GetHashCode() ^ HaulSeconds.GetHashCode() ^
      YieldItemCode.GetHashCode() ^ YieldPerCycle.GetHashCode() ^ WorkRadiusMeters.GetHashCode() ^ DeathPolicy.GetHashCode() ^
      RecoverySeconds.GetHashCode() ^ Stance.GetHashCode() ^ EquippedWeaponInstanceId.GetHashCode() ^ EquippedWeaponDefinitionId.GetHashCode() ^
      EquippedWeaponStep.GetHashCode() ^ ShopCode.GetHashCode();
    /// <summary>
    /// Fields 1 to 15 have tags below 128 and encode in one byte. From HaulSeconds at field 16 (16
    /// × 8 = 128) onward, each tag needs a two-byte varint, up to ShopCode at field 26 with tag 26
    /// × 8 + 2 = 210.
    /// </summary>
    protected override void Write(ref WriteContext output) { W(ref output, 10, OwnerAccountId); W(ref output, 18, DefinitionCode);
      W(ref output, 26, Behavior); W(ref output, 32, Level); W(ref output, 42, ItemInstanceId); W(ref output, 50, ItemDefinitionId);
      W(ref output, 56, MaxHp); W(ref output, 65, AggroRadiusMeters); W(ref output, 73, LeashRadiusMeters); W(ref output, 81, ChaseSpeedMps);
      W(ref output, 88, RegenSeconds); W(ref output, 96, RegenAmount); W(ref output, 104, CarryCapacityUnits); W(ref output, 112, CarryingUnits);
      W(ref output, 120, WorkSeconds); W(ref output, 128, HaulSeconds); W(ref output, 138, YieldItemCode); W(ref output, 144, YieldPerCycle);
      W(ref output, 153, WorkRadiusMeters); W(ref output, 162, DeathPolicy); W(ref output, 168, RecoverySeconds); W(ref output, 178, Stance);
      W(ref output, 186, EquippedWeaponInstanceId); W(ref output, 194, EquippedWeaponDefinitionId); W(ref output, 200, EquippedWeaponStep);
      W(ref output, 210, ShopCode); }
    protected override int Size() => S(10, OwnerAccountId) + S(18, DefinitionCode) + S(26, Behavior) + S(32, Level) + S(42, ItemInstanceId) +
      S(50, ItemDefinitionId) + S(56, MaxHp) + S(65, AggroRadiusMeters) + S(73, LeashRadiusMeters) + S(81, ChaseSpeedMps) + S(88, RegenSeconds) +
      S(96, RegenAmount) + S(104, CarryCapacityUnits) + S(112, CarryingUnits) + S(120, WorkSeconds) + S(128, HaulSeconds) + S(138, YieldItemCode) +
      S(144, YieldPerCycle) + S(153, WorkRadiusMeters) + S(162, DeathPolicy) + S(168, RecoverySeconds) + S(178, Stance) +
      S(186, EquippedWeaponInstanceId) + S(194, EquippedWeaponDefinitionId) + S(200, EquippedWeaponStep) + S(210, ShopCode);
    /// <summary>
    /// Each of the 26 fields merges on its own default test. For example, an incoming CarryingUnits
    /// of 0 does not clear a nonzero count, and an empty Stance does not clear a set stance.
    /// </summary>
    protected override void Merge(DeployableState other) {
      if (other.OwnerAccountId.Length != 0) OwnerAccountId = other.OwnerAccountId;
      if (other.DefinitionCode.Length != 0) DefinitionCode = other.DefinitionCode;
      if (other.Behavior.Length != 0) Behavior = other.Behavior;
      if (other.Level != 0) Level = other.Level;
      if (other.ItemInstanceId.Length != 0) ItemInstanceId = other.ItemInstanceId;
      if (other.ItemDefinitionId.Length != 0) ItemDefinitionId = other.ItemDefinitionId;
      if (other.MaxHp != 0) MaxHp = other.MaxHp;
      if (other.AggroRadiusMeters != 0D) AggroRadiusMeters = other.AggroRadiusMeters;
      if (other.LeashRadiusMeters != 0D) LeashRadiusMeters = other.LeashRadiusMeters;
      if (other.ChaseSpeedMps != 0D) ChaseSpeedMps = other.ChaseSpeedMps;
      if (other.RegenSeconds != 0) RegenSeconds = other.RegenSeconds;
      if (other.RegenAmount != 0) RegenAmount = other.RegenAmount;
      if (other.CarryCapacityUnits != 0) CarryCapacityUnits = other.CarryCapacityUnits;
      if (other.CarryingUnits != 0) CarryingUnits = other.CarryingUnits;
      if (other.WorkSeconds != 0) WorkSeconds = other.WorkSeconds;
      if (other.HaulSeconds != 0) HaulSeconds = other.HaulSeconds;
      if (other.YieldItemCode.Length != 0) YieldItemCode = other.YieldItemCode;
      if (other.YieldPerCycle != 0) YieldPerCycle = other.YieldPerCycle;
      if (other.WorkRadiusMeters != 0D) WorkRadiusMeters = other.WorkRadiusMeters;
      if (other.DeathPolicy.Length != 0) DeathPolicy = other.DeathPolicy;
      if (other.RecoverySeconds != 0) RecoverySeconds = other.RecoverySeconds;
      if (other.Stance.Length != 0) Stance = other.Stance;
      if (other.EquippedWeaponInstanceId.Length != 0) EquippedWeaponInstanceId = other.EquippedWeaponInstanceId;
      if (other.EquippedWeaponDefinitionId.Length != 0) EquippedWeaponDefinitionId = other.EquippedWeaponDefinitionId;
      if (other.EquippedWeaponStep != 0) EquippedWeaponStep = other.EquippedWeaponStep;
      if (other.ShopCode.Length != 0) ShopCode = other.ShopCode;
    }
    /// <summary>
    /// Case labels are the full tag values, so 128 through 210 appear here as plain numbers. Every
    /// known tag overwrites its scalar field.
    /// </summary>
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: OwnerAccountId = input.ReadString(); return true;
        case 18: DefinitionCode = input.ReadString(); return true;
        case 26: Behavior = input.ReadString(); return true;
        case 32: Level = input.ReadInt32(); return true;
        case 42: ItemInstanceId = input.ReadString(); return true;
        case 50: ItemDefinitionId = input.ReadString(); return true;
        case 56: MaxHp = input.ReadInt32(); return true;
        case 65: AggroRadiusMeters = input.ReadDouble(); return true;
        case 73: LeashRadiusMeters = input.ReadDouble(); return true;
        case 81: ChaseSpeedMps = input.ReadDouble(); return true;
        case 88: RegenSeconds = input.ReadInt32(); return true;
        case 96: RegenAmount = input.ReadInt32(); return true;
        case 104: CarryCapacityUnits = input.ReadInt32(); return true;
        case 112: CarryingUnits = input.ReadInt32(); return true;
        case 120: WorkSeconds = input.ReadInt32(); return true;
        case 128: HaulSeconds = input.ReadInt32(); return true;
        case 138: YieldItemCode = input.ReadString(); return true;
        case 144: YieldPerCycle = input.ReadInt32(); return true;
        case 153: WorkRadiusMeters = input.ReadDouble(); return true;
        case 162: DeathPolicy = input.ReadString(); return true;
        case 168: RecoverySeconds = input.ReadInt32(); return true;
        case 178: Stance = input.ReadString(); return true;
        case 186: EquippedWeaponInstanceId = input.ReadString(); return true;
        case 194: EquippedWeaponDefinitionId = input.ReadString(); return true;
        case 200: EquippedWeaponStep = input.ReadInt32(); return true;
        case 210: ShopCode = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Flag state in 13 fields: owner account id and owner name; ClaimRadiusMeters double (field 3,
  /// tag 25); Health and MaxHealth ints; definition id, tier and access policy strings; FeeCrowns
  /// and the two burn times as longs; HpAtBurnStart int; and a name at field 13 (tag 106).
  /// </summary>
  public sealed class FlagState : ContractMessage<FlagState> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[85];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string ownerAccountId_ = "";
    public string OwnerAccountId { get => ownerAccountId_; set => ownerAccountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string ownerName_ = "";
    public string OwnerName { get => ownerName_; set => ownerName_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public double ClaimRadiusMeters { get; set; }
    public int Health { get; set; }
    public int MaxHealth { get; set; }
    private string definitionId_ = "";
    public string DefinitionId { get => definitionId_; set => definitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string tier_ = "";
    public string Tier { get => tier_; set => tier_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string accessPolicy_ = "";
    public string AccessPolicy { get => accessPolicy_; set => accessPolicy_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long FeeCrowns { get; set; }
    public long BurnStartedAtUnixMs { get; set; }
    public long BurnEndsAtUnixMs { get; set; }
    /// <summary>
    /// HpAtBurnStart is an int next to the long burn times; 0 is its unset value in Merge.
    /// </summary>
    public int HpAtBurnStart { get; set; }
    private string name_ = "";
    public string Name { get => name_; set => name_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(FlagState other) => OwnerAccountId == other.OwnerAccountId && OwnerName == other.OwnerName &&
      Eq(ClaimRadiusMeters, other.ClaimRadiusMeters) && Health == other.Health && MaxHealth == other.MaxHealth &&
      DefinitionId == other.DefinitionId && Tier == other.Tier && AccessPolicy == other.AccessPolicy && FeeCrowns == other.FeeCrowns &&
      BurnStartedAtUnixMs == other.BurnStartedAtUnixMs && BurnEndsAtUnixMs == other.BurnEndsAtUnixMs && HpAtBurnStart == other.HpAtBurnStart &&
      Name == other.Name;
    protected override int Hash() => 1 ^ OwnerAccountId.GetHashCode() ^ OwnerName.GetHashCode() ^ ClaimRadiusMeters.GetHashCode() ^
      Health.GetHashCode() ^ MaxHealth.GetHashCode() ^ DefinitionId.GetHashCode() ^ Tier.GetHashCode() ^ AccessPolicy.GetHashCode() ^
      FeeCrowns.GetHashCode() ^ BurnStartedAtUnixMs.GetHashCode() ^ BurnEndsAtUnixMs.GetHashCode() ^ HpAtBurnStart.GetHashCode() ^ Name.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, OwnerAccountId); W(ref output, 18, OwnerName);
      W(ref output, 25, ClaimRadiusMeters); W(ref output, 32, Health); W(ref output, 40, MaxHealth); W(ref output, 50, DefinitionId);
      W(ref output, 58, Tier); W(ref output, 66, AccessPolicy); W(ref output, 72, FeeCrowns); W(ref output, 80, BurnStartedAtUnixMs);
      W(ref output, 88, BurnEndsAtUnixMs); W(ref output, 96, HpAtBurnStart); W(ref output, 106, Name); }
    protected override int Size() => S(10, OwnerAccountId) + S(18, OwnerName) + S(25, ClaimRadiusMeters) + S(32, Health) + S(40, MaxHealth) +
      S(50, DefinitionId) + S(58, Tier) + S(66, AccessPolicy) + S(72, FeeCrowns) + S(80, BurnStartedAtUnixMs) + S(88, BurnEndsAtUnixMs) +
      S(96, HpAtBurnStart) + S(106, Name);
    protected override void Merge(FlagState other) {
      if (other.OwnerAccountId.Length != 0) OwnerAccountId = other.OwnerAccountId;
      if (other.OwnerName.Length != 0) OwnerName = other.OwnerName;
      if (other.ClaimRadiusMeters != 0D) ClaimRadiusMeters = other.ClaimRadiusMeters;
      // Health 0 is skipped, so a merge cannot take a nonzero health to 0.
      if (other.Health != 0) Health = other.Health;
      if (other.MaxHealth != 0) MaxHealth = other.MaxHealth;
      if (other.DefinitionId.Length != 0) DefinitionId = other.DefinitionId;
      if (other.Tier.Length != 0) Tier = other.Tier;
      if (other.AccessPolicy.Length != 0) AccessPolicy = other.AccessPolicy;
      if (other.FeeCrowns != 0L) FeeCrowns = other.FeeCrowns;
      if (other.BurnStartedAtUnixMs != 0L) BurnStartedAtUnixMs = other.BurnStartedAtUnixMs;
      if (other.BurnEndsAtUnixMs != 0L) BurnEndsAtUnixMs = other.BurnEndsAtUnixMs;
      if (other.HpAtBurnStart != 0) HpAtBurnStart = other.HpAtBurnStart;
      if (other.Name.Length != 0) Name = other.Name;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: OwnerAccountId = input.ReadString(); return true;
        case 18: OwnerName = input.ReadString(); return true;
        case 25: ClaimRadiusMeters = input.ReadDouble(); return true;
        case 32: Health = input.ReadInt32(); return true;
        case 40: MaxHealth = input.ReadInt32(); return true;
        case 50: DefinitionId = input.ReadString(); return true;
        case 58: Tier = input.ReadString(); return true;
        case 66: AccessPolicy = input.ReadString(); return true;
        case 72: FeeCrowns = input.ReadInt64(); return true;
        case 80: BurnStartedAtUnixMs = input.ReadInt64(); return true;
        case 88: BurnEndsAtUnixMs = input.ReadInt64(); return true;
        case 96: HpAtBurnStart = input.ReadInt32(); return true;
        case 106: Name = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Resource node: item code, RemainingYield int (field 2, tag 16), GatherableAtUnixMs long (field
  /// 3, tag 24), definition code, respawn mode and an int Capacity at field 6 (tag 48).
  /// </summary>
  public sealed class ResourceNodeState : ContractMessage<ResourceNodeState> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[86];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string itemCode_ = "";
    public string ItemCode { get => itemCode_; set => itemCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int RemainingYield { get; set; }
    public long GatherableAtUnixMs { get; set; }
    private string definitionCode_ = "";
    public string DefinitionCode { get => definitionCode_; set => definitionCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string respawnMode_ = "";
    public string RespawnMode { get => respawnMode_; set => respawnMode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public int Capacity { get; set; }
    protected override bool Same(ResourceNodeState other) => ItemCode == other.ItemCode && RemainingYield == other.RemainingYield &&
      GatherableAtUnixMs == other.GatherableAtUnixMs && DefinitionCode == other.DefinitionCode && RespawnMode == other.RespawnMode &&
      Capacity == other.Capacity;
    protected override int Hash() => 1 ^ ItemCode.GetHashCode() ^ RemainingYield.GetHashCode() ^ GatherableAtUnixMs.GetHashCode() ^
      DefinitionCode.GetHashCode() ^ RespawnMode.GetHashCode() ^ Capacity.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, ItemCode); W(ref output, 16, RemainingYield);
      W(ref output, 24, GatherableAtUnixMs); W(ref output, 34, DefinitionCode); W(ref output, 42, RespawnMode); W(ref output, 48, Capacity); }
    protected override int Size() => S(10, ItemCode) + S(16, RemainingYield) + S(24, GatherableAtUnixMs) + S(34, DefinitionCode) +
      S(42, RespawnMode) + S(48, Capacity);
    protected override void Merge(ResourceNodeState other) {
      if (other.ItemCode.Length != 0) ItemCode = other.ItemCode;
      // RemainingYield 0 never overwrites a nonzero value when merging.
      if (other.RemainingYield != 0) RemainingYield = other.RemainingYield;
      if (other.GatherableAtUnixMs != 0L) GatherableAtUnixMs = other.GatherableAtUnixMs;
      if (other.DefinitionCode.Length != 0) DefinitionCode = other.DefinitionCode;
      if (other.RespawnMode.Length != 0) RespawnMode = other.RespawnMode;
      if (other.Capacity != 0) Capacity = other.Capacity;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: ItemCode = input.ReadString(); return true;
        case 16: RemainingYield = input.ReadInt32(); return true;
        case 24: GatherableAtUnixMs = input.ReadInt64(); return true;
        case 34: DefinitionCode = input.ReadString(); return true;
        case 42: RespawnMode = input.ReadString(); return true;
        case 48: Capacity = input.ReadInt32(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Object sync for one cell: cell id, Full flag (field 2, tag 16), repeated WorldObject entries
  /// (field 3, tag 26) and repeated removed object ids (field 4, tag 34).
  /// </summary>
  public sealed class ObjectSync : ContractMessage<ObjectSync> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[87];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string cellId_ = "";
    public string CellId { get => cellId_; set => cellId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public bool Full { get; set; }
    /// <summary>
    /// Codec tag 26 must equal the Read case for objects.
    /// </summary>
    private static readonly FieldCodec<WorldObject> _repeated_objects_codec = FieldCodec.ForMessage(26, WorldObject.Parser);
    private readonly RepeatedField<WorldObject> objects_ = new RepeatedField<WorldObject>();
    public RepeatedField<WorldObject> Objects => objects_;
    /// <summary>
    /// String codec at tag 34; each removed id is its own length-delimited record.
    /// </summary>
    private static readonly FieldCodec<string> _repeated_removedObjectIds_codec = FieldCodec.ForString(34);
    private readonly RepeatedField<string> removedObjectIds_ = new RepeatedField<string>();
    public RepeatedField<string> RemovedObjectIds => removedObjectIds_;
    /// <summary>
    /// Both lists compare element by element in order.
    /// </summary>
    protected override bool Same(ObjectSync other) => CellId == other.CellId && Full == other.Full && objects_.Equals(other.objects_) &&
      removedObjectIds_.Equals(other.removedObjectIds_);
    protected override int Hash() => 1 ^ CellId.GetHashCode() ^ Full.GetHashCode() ^ objects_.GetHashCode() ^ removedObjectIds_.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, CellId); W(ref output, 16, Full);
      // The repeated fields write themselves after CellId and Full to keep field order.
      objects_.WriteTo(ref output, _repeated_objects_codec); removedObjectIds_.WriteTo(ref output, _repeated_removedObjectIds_codec); }
    protected override int Size() => S(10, CellId) + S(16, Full) + objects_.CalculateSize(_repeated_objects_codec) +
      removedObjectIds_.CalculateSize(_repeated_removedObjectIds_codec);
    protected override void Merge(ObjectSync other) {
      if (other.CellId.Length != 0) CellId = other.CellId;
      // Full is copied only when true, so merging cannot turn it off.
      if (other.Full) Full = other.Full;
      // Both lists append. Objects arrive through Clone, while removed ids are added straight from
      // the list in other, which is enough for strings because they are immutable.
      objects_.Add(other.objects_.Clone());
      removedObjectIds_.Add(other.removedObjectIds_);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: CellId = input.ReadString(); return true;
        case 16: Full = input.ReadBool(); return true;
        // Entries append in wire order, so a sync spread over many tag-26 and tag-34 records
        // collects all of them.
        case 26: objects_.AddEntriesFrom(ref input, _repeated_objects_codec); return true;
        case 34: removedObjectIds_.AddEntriesFrom(ref input, _repeated_removedObjectIds_codec); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// HighestProcessedInput long at field 1 (tag 8) and an optional ErrorDetail at field 2 (tag 18).
  /// </summary>
  public sealed class InputAck : ContractMessage<InputAck> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[88];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public long HighestProcessedInput { get; set; }
    public ErrorDetail Error { get; set; }
    protected override bool Same(InputAck other) => HighestProcessedInput == other.HighestProcessedInput && object.Equals(Error, other.Error);
    protected override int Hash() => 1 ^ HighestProcessedInput.GetHashCode() ^ (Error?.GetHashCode() ?? 0);
    protected override void Write(ref WriteContext output) { W(ref output, 8, HighestProcessedInput); W(ref output, 18, Error); }
    protected override int Size() => S(8, HighestProcessedInput) + S(18, Error);
    protected override void Merge(InputAck other) {
      // 0 counts as no input processed and does not overwrite.
      if (other.HighestProcessedInput != 0L) HighestProcessedInput = other.HighestProcessedInput;
      if (other.Error != null) (Error ??= new ErrorDetail()).MergeFrom(other.Error);
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 8: HighestProcessedInput = input.ReadInt64(); return true;
        case 18: input.ReadMessage(Error ??= new ErrorDetail()); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Entity id and new partition id as strings at fields 1 and 2, and LastProcessedInput as a long
  /// at field 3 (tag 24).
  /// </summary>
  public sealed class RouteChange : ContractMessage<RouteChange> {
    public static MessageDescriptor Descriptor => WorldWorkerReflection.Descriptor.MessageTypes[89];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string entityId_ = "";
    public string EntityId { get => entityId_; set => entityId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string newPartitionId_ = "";
    public string NewPartitionId { get => newPartitionId_; set => newPartitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    public long LastProcessedInput { get; set; }
    protected override bool Same(RouteChange other) => EntityId == other.EntityId && NewPartitionId == other.NewPartitionId &&
      LastProcessedInput == other.LastProcessedInput;
    protected override int Hash() => 1 ^ EntityId.GetHashCode() ^ NewPartitionId.GetHashCode() ^ LastProcessedInput.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, EntityId); W(ref output, 18, NewPartitionId);
      W(ref output, 24, LastProcessedInput); }
    protected override int Size() => S(10, EntityId) + S(18, NewPartitionId) + S(24, LastProcessedInput);
    protected override void Merge(RouteChange other) {
      if (other.EntityId.Length != 0) EntityId = other.EntityId;
      if (other.NewPartitionId.Length != 0) NewPartitionId = other.NewPartitionId;
      // A LastProcessedInput of 0 does not overwrite.
      if (other.LastProcessedInput != 0L) LastProcessedInput = other.LastProcessedInput;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: EntityId = input.ReadString(); return true;
        case 18: NewPartitionId = input.ReadString(); return true;
        case 24: LastProcessedInput = input.ReadInt64(); return true;
      }
      return false;
    }
  }
}

#endregion Designer generated code
