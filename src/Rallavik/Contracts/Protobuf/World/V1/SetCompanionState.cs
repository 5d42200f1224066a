/*
 * Defines the protobuf wire messages for a SetCompanionState call. The request carries an
 * authority stamp, an item instance id, several strings, counters and two flags, and the response
 * carries a single committed flag. Each class writes itself through WriteTo, which hands off to
 * InternalWriteTo. It is read through Parser or MergeFrom(CodedInputStream), which hand off to
 * InternalMergeFrom. CalculateSize must match InternalWriteTo byte for byte, so both skip the same
 * default-valued fields. Tags the reader has no case for are kept in _unknownFields and written
 * back out, so they survive a parse and re-serialize.
 */
#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace Rallavik.Contracts.Protobuf.World.V1 {
  /// <summary>
  /// Request for world-worker SetCompanionState.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class SetCompanionStateRequest : pb::IMessage<SetCompanionStateRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory builds an empty request for parsing to fill, so each ParseFrom
    /// call returns a fresh instance.
    /// </summary>
    private static readonly pb::MessageParser<SetCompanionStateRequest> _parser = new pb::MessageParser<SetCompanionStateRequest>(() => new SetCompanionStateRequest());
    /// <summary>
    /// Holds wire fields whose tags this class has no case for. It stays null until one arrives,
    /// and every write, size, equality and hash path checks it for null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<SetCompanionStateRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up the descriptor by its position in the WorldWorkerReflection file descriptor, so
      // the index must agree with the order of message types held there.
      get { return global::Rallavik.Contracts.Protobuf.World.V1.WorldWorkerReflection.Descriptor.MessageTypes[130]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Explicit IMessage member, so reflection code working through the interface gets the same
      // static descriptor.
      get { return Descriptor; }
    }

    /// <summary>
    /// Strings start empty, not null, and the setter keeps them non-null; serialization treats
    /// length zero as unset.
    /// </summary>
    private string itemInstanceId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string ItemInstanceId {
      get { return itemInstanceId_; }
      set {
        // CheckNotNull throws ArgumentNullException on null, so a caller clears the field by
        // assigning an empty string.
        itemInstanceId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>
    /// Field 3 with length-delimited wire type 2 gives tag (3 &lt;&lt; 3) | 2 = 26, the value used
    /// in InternalWriteTo and InternalMergeFrom.
    /// </summary>
    public const int StateFieldNumber = 3;
    private string state_ = "";

    private string stanceCode_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string StanceCode {
      get { return stanceCode_; }
      set {
        stanceCode_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>
    /// The JSON text travels as an opaque string; nothing in this class parses or checks it.
    /// </summary>
    private string equipmentJson_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string EquipmentJson {
      get { return equipmentJson_; }
      set {
        equipmentJson_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public SetCompanionStateRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public SetCompanionStateRequest(SetCompanionStateRequest other) : this() {
      // Authority is a nested message, so it is cloned deeply and the copy can change without
      // touching the source; immutable strings can be shared by reference.
      authority_ = other.authority_ != null ? other.authority_.Clone() : null;
      itemInstanceId_ = other.itemInstanceId_;
      state_ = other.state_;
      recoveryUntilUnixMs_ = other.recoveryUntilUnixMs_;
      lastSummonedAtUnixMs_ = other.lastSummonedAtUnixMs_;
      stanceCode_ = other.stanceCode_;
      level_ = other.level_;
      xp_ = other.xp_;
      equipmentJson_ = other.equipmentJson_;
      clearRecovery_ = other.clearRecovery_;
      clearCooldown_ = other.clearCooldown_;
      // Unknown fields are cloned as well, so re-serializing the copy still emits them.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public SetCompanionStateRequest Clone() {
      // Clone goes through the copy constructor, so any field added to the class must also be
      // copied there.
      return new SetCompanionStateRequest(this);
    }

    /// <summary>
    /// Field 1, length-delimited: tag (1 &lt;&lt; 3) | 2 = 10.
    /// </summary>
    public const int AuthorityFieldNumber = 1;
    private global::Rallavik.Contracts.Protobuf.Common.V1.AuthorityStamp authority_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Rallavik.Contracts.Protobuf.Common.V1.AuthorityStamp Authority {
      get { return authority_; }
      set {
        // Unlike the string setters, this one accepts null, which marks the field absent; a null
        // Authority is then left off the wire.
        authority_ = value;
      }
    }

    /// <summary>
    /// Field 2, length-delimited: tag (2 &lt;&lt; 3) | 2 = 18.
    /// </summary>
    public const int ItemInstanceIdFieldNumber = 2;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string State {
      get { return state_; }
      set {
        state_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>
    /// Field 4 is a varint: tag (4 &lt;&lt; 3) | 0 = 32. Zero counts as unset and is not written,
    /// so a zero value and a missing field read back the same.
    /// </summary>
    public const int RecoveryUntilUnixMsFieldNumber = 4;
    private long recoveryUntilUnixMs_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public long RecoveryUntilUnixMs {
      get { return recoveryUntilUnixMs_; }
      set {
        recoveryUntilUnixMs_ = value;
      }
    }

    /// <summary>
    /// Field 5, varint tag 40; as with every scalar here, zero cannot be told apart from absent.
    /// </summary>
    public const int LastSummonedAtUnixMsFieldNumber = 5;
    private long lastSummonedAtUnixMs_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public long LastSummonedAtUnixMs {
      get { return lastSummonedAtUnixMs_; }
      set {
        lastSummonedAtUnixMs_ = value;
      }
    }

    /// <summary>
    /// Field 6, length-delimited tag 50.
    /// </summary>
    public const int StanceCodeFieldNumber = 6;

    /// <summary>
    /// Field 7, varint tag 56. A negative int32 is sign-extended to a ten-byte varint, which
    /// ComputeInt32Size accounts for.
    /// </summary>
    public const int LevelFieldNumber = 7;
    private int level_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int Level {
      get { return level_; }
      set {
        level_ = value;
      }
    }

    /// <summary>
    /// Field 8, varint tag 64.
    /// </summary>
    public const int XpFieldNumber = 8;
    private long xp_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public long Xp {
      get { return xp_; }
      set {
        xp_ = value;
      }
    }

    /// <summary>
    /// Field 9, length-delimited tag 74.
    /// </summary>
    public const int EquipmentJsonFieldNumber = 9;

    /// <summary>
    /// Field 10, varint tag 80. False is never written, so only true travels on the wire.
    /// </summary>
    public const int ClearRecoveryFieldNumber = 10;
    private bool clearRecovery_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool ClearRecovery {
      get { return clearRecovery_; }
      set {
        clearRecovery_ = value;
      }
    }

    /// <summary>
    /// Field 11, varint tag 88.
    /// </summary>
    public const int ClearCooldownFieldNumber = 11;
    private bool clearCooldown_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool ClearCooldown {
      get { return clearCooldown_; }
      set {
        clearCooldown_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // The as-cast turns any argument that is not a request into null, which the typed overload
      // reports as unequal.
      return Equals(other as SetCompanionStateRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(SetCompanionStateRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals copes with a null Authority on either side and otherwise defers to
      // AuthorityStamp's own equality.
      if (!object.Equals(Authority, other.Authority)) return false;
      if (ItemInstanceId != other.ItemInstanceId) return false;
      if (State != other.State) return false;
      if (RecoveryUntilUnixMs != other.RecoveryUntilUnixMs) return false;
      if (LastSummonedAtUnixMs != other.LastSummonedAtUnixMs) return false;
      if (StanceCode != other.StanceCode) return false;
      if (Level != other.Level) return false;
      if (Xp != other.Xp) return false;
      if (EquipmentJson != other.EquipmentJson) return false;
      if (ClearRecovery != other.ClearRecovery) return false;
      if (ClearCooldown != other.ClearCooldown) return false;
      // Unknown fields take part in equality, so two requests with the same known fields but
      // different unread data are unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only non-default fields, so an empty request hashes to 1. Equal
      // contributions cancel: with both flags true, each adds true.GetHashCode(), which is 1,
      // giving the same hash as both false.
      int hash = 1;
      if (authority_ != null) hash ^= Authority.GetHashCode();
      if (ItemInstanceId.Length != 0) hash ^= ItemInstanceId.GetHashCode();
      if (State.Length != 0) hash ^= State.GetHashCode();
      if (RecoveryUntilUnixMs != 0L) hash ^= RecoveryUntilUnixMs.GetHashCode();
      if (LastSummonedAtUnixMs != 0L) hash ^= LastSummonedAtUnixMs.GetHashCode();
      if (StanceCode.Length != 0) hash ^= StanceCode.GetHashCode();
      if (Level != 0) hash ^= Level.GetHashCode();
      if (Xp != 0L) hash ^= Xp.GetHashCode();
      if (EquipmentJson.Length != 0) hash ^= EquipmentJson.GetHashCode();
      if (ClearRecovery != false) hash ^= ClearRecovery.GetHashCode();
      if (ClearCooldown != false) hash ^= ClearCooldown.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      // Renders diagnostic JSON, which also backs the DebuggerDisplay attribute on the class.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage calls back into InternalWriteTo, so both write paths share one encoder.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields go out in field-number order, each behind a one-byte tag, since every field number
      // here is at most 15 and its tag fits one varint byte.
      if (authority_ != null) {
        // WriteMessage writes the nested message's length prefix before its bytes, so the reader
        // knows where Authority ends.
        output.WriteRawTag(10);
        output.WriteMessage(Authority);
      }
      if (ItemInstanceId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ItemInstanceId);
      }
      if (State.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(State);
      }
      // Zero is skipped: RecoveryUntilUnixMs = 0 produces no bytes, and the reader leaves the
      // field at its default of 0.
      if (RecoveryUntilUnixMs != 0L) {
        output.WriteRawTag(32);
        output.WriteInt64(RecoveryUntilUnixMs);
      }
      if (LastSummonedAtUnixMs != 0L) {
        output.WriteRawTag(40);
        output.WriteInt64(LastSummonedAtUnixMs);
      }
      if (StanceCode.Length != 0) {
        output.WriteRawTag(50);
        output.WriteString(StanceCode);
      }
      if (Level != 0) {
        output.WriteRawTag(56);
        output.WriteInt32(Level);
      }
      if (Xp != 0L) {
        output.WriteRawTag(64);
        output.WriteInt64(Xp);
      }
      if (EquipmentJson.Length != 0) {
        output.WriteRawTag(74);
        output.WriteString(EquipmentJson);
      }
      if (ClearRecovery != false) {
        // Emits tag 80 followed by the single value byte 1.
        output.WriteRawTag(80);
        output.WriteBool(ClearRecovery);
      }
      if (ClearCooldown != false) {
        output.WriteRawTag(88);
        output.WriteBool(ClearCooldown);
      }
      // Unknown fields are written last, after every known field, in the order they were read.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      // Must equal the exact bytes InternalWriteTo emits, using the same skip conditions. When
      // this message is nested, its length prefix comes from this total, so a mismatch corrupts
      // the enclosing message.
      int size = 0;
      if (authority_ != null) {
        // One tag byte plus ComputeMessageSize, which already includes the nested length prefix.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Authority);
      }
      if (ItemInstanceId.Length != 0) {
        // ComputeStringSize counts the UTF-8 length varint plus the UTF-8 bytes: "abc" costs 1 +
        // 3, so 5 bytes with the tag.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ItemInstanceId);
      }
      if (State.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(State);
      }
      if (RecoveryUntilUnixMs != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(RecoveryUntilUnixMs);
      }
      if (LastSummonedAtUnixMs != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(LastSummonedAtUnixMs);
      }
      if (StanceCode.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(StanceCode);
      }
      if (Level != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Level);
      }
      if (Xp != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Xp);
      }
      if (EquipmentJson.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(EquipmentJson);
      }
      if (ClearRecovery != false) {
        // One tag byte plus one value byte, since true always encodes as the varint byte 1.
        size += 1 + 1;
      }
      if (ClearCooldown != false) {
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(SetCompanionStateRequest other) {
      // A null source is a no-op, not an error.
      if (other == null) {
        return;
      }
      // The nested authority is merged into any existing one, which is created empty first if
      // absent, rather than replaced.
      if (other.authority_ != null) {
        if (authority_ == null) {
          Authority = new global::Rallavik.Contracts.Protobuf.Common.V1.AuthorityStamp();
        }
        Authority.MergeFrom(other.Authority);
      }
      // Strings and scalars overwrite only when the source holds a non-default value, so a merge
      // never resets a field: merging Level 0 into a target with Level 5 leaves 5.
      if (other.ItemInstanceId.Length != 0) {
        ItemInstanceId = other.ItemInstanceId;
      }
      if (other.State.Length != 0) {
        State = other.State;
      }
      if (other.RecoveryUntilUnixMs != 0L) {
        RecoveryUntilUnixMs = other.RecoveryUntilUnixMs;
      }
      if (other.LastSummonedAtUnixMs != 0L) {
        LastSummonedAtUnixMs = other.LastSummonedAtUnixMs;
      }
      if (other.StanceCode.Length != 0) {
        StanceCode = other.StanceCode;
      }
      if (other.Level != 0) {
        Level = other.Level;
      }
      if (other.Xp != 0L) {
        Xp = other.Xp;
      }
      if (other.EquipmentJson.Length != 0) {
        EquipmentJson = other.EquipmentJson;
      }
      // Likewise a false flag in the source never clears a true flag already set here; only true
      // carries over.
      if (other.ClearRecovery != false) {
        ClearRecovery = other.ClearRecovery;
      }
      if (other.ClearCooldown != false) {
        ClearCooldown = other.ClearCooldown;
      }
      // Unknown fields from both messages are combined.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage calls InternalMergeFrom, so reading merges into the current values rather
      // than starting from a blank message.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop; a message body has no
      // terminator of its own.
      while ((tag = input.ReadTag()) != 0) {
      // The low three bits hold the wire type. Type 4 is an end-group marker, which stops this
      // message's parse.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Tags without a case, including a known field number with an unexpected wire type,
            // are stored rather than dropped, so they survive a later write.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // A repeated occurrence of field 1 merges into the existing Authority instead of
          // replacing it.
          case 10: {
            if (authority_ == null) {
              Authority = new global::Rallavik.Contracts.Protobuf.Common.V1.AuthorityStamp();
            }
            // ReadMessage reads the length prefix, then parses exactly that many bytes into
            // Authority.
            input.ReadMessage(Authority);
            break;
          }
          // For strings and scalars a later occurrence overwrites an earlier one, so the last
          // value on the wire wins.
          case 18: {
            ItemInstanceId = input.ReadString();
            break;
          }
          case 26: {
            State = input.ReadString();
            break;
          }
          case 32: {
            RecoveryUntilUnixMs = input.ReadInt64();
            break;
          }
          case 40: {
            LastSummonedAtUnixMs = input.ReadInt64();
            break;
          }
          case 50: {
            StanceCode = input.ReadString();
            break;
          }
          case 56: {
            Level = input.ReadInt32();
            break;
          }
          case 64: {
            Xp = input.ReadInt64();
            break;
          }
          case 74: {
            EquipmentJson = input.ReadString();
            break;
          }
          case 80: {
            // ReadBool treats any non-zero varint as true.
            ClearRecovery = input.ReadBool();
            break;
          }
          case 88: {
            ClearCooldown = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Result of world-worker SetCompanionState.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class SetCompanionStateResponse : pb::IMessage<SetCompanionStateResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory creates an empty response for each parse.
    /// </summary>
    private static readonly pb::MessageParser<SetCompanionStateResponse> _parser = new pb::MessageParser<SetCompanionStateResponse>(() => new SetCompanionStateResponse());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<SetCompanionStateResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Same positional lookup as the request, one slot later in the WorldWorkerReflection list.
      get { return global::Rallavik.Contracts.Protobuf.World.V1.WorldWorkerReflection.Descriptor.MessageTypes[131]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }
  
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public SetCompanionStateResponse() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public SetCompanionStateResponse(SetCompanionStateResponse other) : this() {
      // The response has one field; it and the unknown fields are all the copy needs.
      committed_ = other.committed_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public SetCompanionStateResponse Clone() {
      return new SetCompanionStateResponse(this);
    }

    /// <summary>
    /// Field 1 as a varint gives tag (1 &lt;&lt; 3) | 0 = 8.
    /// </summary>
    public const int CommittedFieldNumber = 1;
    /// <summary>
    /// Defaults to false. Since false is never written, a response with Committed false and no
    /// unknown fields serializes to zero bytes.
    /// </summary>
    private bool committed_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Committed {
      get { return committed_; }
      set {
        committed_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as SetCompanionStateResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(SetCompanionStateResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Committed != other.Committed) return false;
      // Unknown fields count toward equality here too.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // An empty response hashes to 1; with Committed true it XORs in 1, giving 0.
      int hash = 1;
      if (Committed != false) hash ^= Committed.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Committed != false) {
        // Emits the two bytes 8 and 1.
        output.WriteRawTag(8);
        output.WriteBool(Committed);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (Committed != false) {
        // Tag byte plus value byte gives 2, matching the two bytes written.
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(SetCompanionStateResponse other) {
      if (other == null) {
        return;
      }
      // A false Committed in the source never overrides a true one here.
      if (other.Committed != false) {
        Committed = other.Committed;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks the end of a group, so parsing of this message stops there.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag other than 8 is kept in _unknownFields and written back by InternalWriteTo.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // If the field appears more than once, the last value read wins.
            Committed = input.ReadBool();
            break;
          }
        }
      }
    }

  }

}

#endregion
