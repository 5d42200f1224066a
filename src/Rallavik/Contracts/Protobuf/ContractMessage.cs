/*
 * Supplies the shared machinery behind every compact contract message: a parser per type, equality
 * and hashing that include unknown fields, matching size and write passes, and a tag loop that
 * sends each field either to the subclass or to the unknown set. The public entry points
 * (MergeFrom, WriteTo, CalculateSize, Equals, Clone) call the abstract per-field hooks, so a
 * subclass only states its own fields. Write and Size must agree byte for byte, because nested
 * messages are length-prefixed with CalculateSize before they are written.
 */
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
namespace Rallavik.Contracts.Protobuf {

  // What the compact message classes share. Each class writes, sizes, reads, merges and compares its own fields; W writes
  // and S sizes one field, skipping a default value as protoc's code does. A clone is a merge into a new instance.
  public abstract class ContractMessage<T> : IMessage<T>, IBufferMessage where T : ContractMessage<T>, new() {
    /// <summary>
    /// One parser per closed type T. It creates empty instances through the new() constraint and
    /// then parses into them.
    /// </summary>
    private static readonly MessageParser<T> _parser = new MessageParser<T>(() => new T());
    /// <summary>
    /// Holds the fields that Read did not claim. It stays null until the first unknown field
    /// arrives, and is written back after the known fields so those fields survive a round trip.
    /// </summary>
    private UnknownFieldSet _unknownFields;
    public static MessageParser<T> Parser => _parser;
    protected abstract MessageDescriptor TypeDescriptor { get; }
    MessageDescriptor IMessage.Descriptor => TypeDescriptor;
    protected abstract bool Same(T other);
    protected abstract int Hash();
    protected abstract void Write(ref WriteContext output);
    protected abstract int Size();
    protected abstract void Merge(T other);
    protected abstract bool Read(uint tag, ref ParseContext input);

    /// <summary>
    /// The bitwise comparer makes a NaN equal to a NaN with the same bits and keeps 0.0 and -0.0
    /// apart, unlike ==.
    /// </summary>
    protected static bool Eq(double a, double b) => ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(a, b);
    /// <summary>
    /// The tag argument is the full key, written raw as a varint: the field number shifted left
    /// three bits, or'd with the wire type. For example, 8 is field 1 as a varint and 18 is field 2
    /// length-delimited.
    /// </summary>
    protected static void W(ref WriteContext output, uint tag, int value) { if (value != 0) { output.WriteTag(tag); output.WriteInt32(value); } }
    protected static void W(ref WriteContext output, uint tag, long value) { if (value != 0L) { output.WriteTag(tag); output.WriteInt64(value); } }
    protected static void W(ref WriteContext output, uint tag, bool value) { if (value) { output.WriteTag(tag); output.WriteBool(value); } }
    protected static void W(ref WriteContext output, uint tag, double value) { if (value != 0D) { output.WriteTag(tag); output.WriteDouble(value); } }
    protected static void W(ref WriteContext output, uint tag, string value) { if (value.Length != 0) { output.WriteTag(tag); output.WriteString(value); } }
    protected static void W(ref WriteContext output, uint tag, ByteString value) { if (value.Length != 0) { output.WriteTag(tag); output.WriteBytes(value); } }
    /// <summary>
    /// A null sub-message is skipped. A present but empty one is still written as its tag plus a
    /// zero length, so the presence of a message field survives a round trip.
    /// </summary>
    protected static void W(ref WriteContext output, uint tag, IMessage value) { if (value != null) { output.WriteTag(tag); output.WriteMessage(value); } }
    /// <summary>
    /// A negative int32 is sign-extended to ten varint bytes. A Level of -1 under tag 24 therefore
    /// sizes to 11, while a Level of 5 sizes to 2.
    /// </summary>
    protected static int S(uint tag, int value) => value != 0 ? CodedOutputStream.ComputeRawVarint32Size(tag) + CodedOutputStream.ComputeInt32Size(value) : 0;
    protected static int S(uint tag, long value) => value != 0L ? CodedOutputStream.ComputeRawVarint32Size(tag) + CodedOutputStream.ComputeInt64Size(value) : 0;
    /// <summary>
    /// A bool always takes one data byte, so a true flag under tag 8 sizes to 2.
    /// </summary>
    protected static int S(uint tag, bool value) => value ? CodedOutputStream.ComputeRawVarint32Size(tag) + 1 : 0;
    /// <summary>
    /// A double always takes eight bytes whatever its value, so only the tag length varies.
    /// </summary>
    protected static int S(uint tag, double value) => value != 0D ? CodedOutputStream.ComputeRawVarint32Size(tag) + 8 : 0;
    /// <summary>
    /// The string size includes its length prefix. For example, "abc" under tag 10 sizes to 1 + 1 +
    /// 3 = 5 bytes; every tag in these contracts is below 128 and takes one byte.
    /// </summary>
    protected static int S(uint tag, string value) => value.Length != 0 ? CodedOutputStream.ComputeRawVarint32Size(tag) + CodedOutputStream.ComputeStringSize(value) : 0;
    protected static int S(uint tag, ByteString value) => value.Length != 0 ? CodedOutputStream.ComputeRawVarint32Size(tag) + CodedOutputStream.ComputeBytesSize(value) : 0;
    protected static int S(uint tag, IMessage value) => value != null ? CodedOutputStream.ComputeRawVarint32Size(tag) + CodedOutputStream.ComputeMessageSize(value) : 0;

    /// <summary>
    /// Merging into a fresh instance copies every non-default field, builds new sub-messages
    /// through their own MergeFrom and copies the unknown fields. Default fields in this instance
    /// are already default in the new one.
    /// </summary>
    public T Clone() { T clone = new T(); clone.MergeFrom((T) this); return clone; }
    public override bool Equals(object other) => Equals(other as T);
    /// <summary>
    /// Two messages that differ only in an unknown field are unequal, because the unknown sets are
    /// compared after the subclass fields.
    /// </summary>
    public bool Equals(T other) => ReferenceEquals(other, this) || other != null && Same(other) && object.Equals(_unknownFields, other._unknownFields);
    /// <summary>
    /// With no unknown fields, the XOR with 0 leaves Hash() unchanged, which keeps equal messages
    /// hashing alike.
    /// </summary>
    public override int GetHashCode() => Hash() ^ (_unknownFields?.GetHashCode() ?? 0);
    public override string ToString() => JsonFormatter.ToDiagnosticString(this);
    public void WriteTo(CodedOutputStream output) => output.WriteRawMessage(this);
    /// <summary>
    /// Known fields are written first, then the unknown fields in the order they were read.
    /// </summary>
    void IBufferMessage.InternalWriteTo(ref WriteContext output) { Write(ref output); _unknownFields?.WriteTo(ref output); }
    /// <summary>
    /// Must add the same parts that InternalWriteTo writes. A mismatch would corrupt the length
    /// prefix wherever this message is nested.
    /// </summary>
    public int CalculateSize() => Size() + (_unknownFields?.CalculateSize() ?? 0);
    public void MergeFrom(T other) {
      // A null source is ignored instead of throwing.
      if (other == null) return;
      Merge(other);
      // Unknown fields from other are added to this message's set, which is created if it was
      // null.
      _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(CodedInputStream input) => input.ReadRawMessage(this);
    void IBufferMessage.InternalMergeFrom(ref ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or at the current length limit, and that ends
      // the loop.
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 is an end-group tag. Parsing of this message stops there, and the tag is
        // never handed to Read.
        if ((tag & 7) == 4) return;
        // MergeFieldFrom consumes the unclaimed field's payload as well as recording it, so the
        // next ReadTag starts at the following field.
        if (!Read(tag, ref input)) _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
      }
    }
  }
}
