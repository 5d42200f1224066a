/*
 * Defines three small shared messages (a longitude and latitude pair, a code and message pair, and
 * a message with no fields) and the holder whose static constructor builds the file descriptor
 * they point at. Each message class finds its descriptor by index into
 * CommonReflection.Descriptor.MessageTypes, so the first use of any Descriptor property runs that
 * constructor. Encoding, parsing, merging and equality all run through the ContractMessage base,
 * which calls each class's Write, Size, Read, Merge, Same and Hash hooks. WorldPosition and
 * ErrorDetail are embedded as sub-messages by the world contracts.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
namespace Rallavik.Contracts.Protobuf.Common.V1 {
  /// <summary>
  /// Holds the one FileDescriptor for these messages. The static constructor fills it once, and
  /// nothing writes it afterwards.
  /// </summary>
  public static class CommonReflection {
    private static FileDescriptor descriptor;
    public static FileDescriptor Descriptor { get { return descriptor; } }
    static CommonReflection() {
      // The descriptor is kept as Base64 text. FromBase64String throws on malformed text, and that
      // failure would break type initialization for every message that asks for its Descriptor.
      byte[] descriptorData = global::System.Convert.FromBase64String(string.Concat(
          "CiFjcm93bmZyb250L2NvbW1vbi92MS9jb21tb24ucHJvdG8SFGNyb3duZnJv",
          "bnQuY29tbW9uLnYxIjQKDVdvcmxkUG9zaXRpb24SEQoJbG9uZ2l0dWRlGAEg",
          "ASgBEhAKCGxhdGl0dWRlGAIgASgBIiwKC0Vycm9yRGV0YWlsEgwKBGNvZGUY",
          "ASABKAkSDwoHbWVzc2FnZRgCIAEoCSIQCg5BdXRob3JpdHlTdGFtcEIoqgIl",
          "UmFsbGF2aWsuQ29udHJhY3RzLlByb3RvYnVmLkNvbW1vbi5WMWIGcHJvdG8z"));
      // The empty dependency array means this file imports no other descriptor. The
      // GeneratedClrTypeInfo entries must follow the message order inside the descriptor, because
      // the classes below look themselves up at index 0, 1 and 2. Each names array lists property
      // names in field order; AuthorityStamp passes null because it has no fields.
      descriptor = FileDescriptor.FromGeneratedCode(descriptorData, new FileDescriptor[] { },
          new GeneratedClrTypeInfo(null, null, new GeneratedClrTypeInfo[] {
            new GeneratedClrTypeInfo(typeof(WorldPosition), WorldPosition.Parser, new[]{ "Longitude", "Latitude" }, null, null, null, null),
            new GeneratedClrTypeInfo(typeof(ErrorDetail), ErrorDetail.Parser, new[]{ "Code", "Message" }, null, null, null, null),
            new GeneratedClrTypeInfo(typeof(AuthorityStamp), AuthorityStamp.Parser, null, null, null, null, null)
          }));
    }
  }

  /// <summary>
  /// Both coordinates are fixed 64-bit fields. Tag 9 is field 1 and tag 17 is field 2, both with
  /// wire type 1 (1 &lt;&lt; 3 | 1 = 9, 2 &lt;&lt; 3 | 1 = 17).
  /// </summary>
  public sealed class WorldPosition : ContractMessage<WorldPosition> {
    public static MessageDescriptor Descriptor => CommonReflection.Descriptor.MessageTypes[0];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    public double Longitude { get; set; }
    public double Latitude { get; set; }
    /// <summary>
    /// Eq compares bit patterns, so a NaN coordinate equals a NaN with identical bits, which the ==
    /// operator would not allow.
    /// </summary>
    protected override bool Same(WorldPosition other) => Eq(Longitude, other.Longitude) && Eq(Latitude, other.Latitude);
    protected override int Hash() => 1 ^ Longitude.GetHashCode() ^ Latitude.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 9, Longitude); W(ref output, 17, Latitude); }
    /// <summary>
    /// Each nonzero coordinate costs one tag byte plus eight data bytes. A position with both set
    /// sizes to 18, and (0, 0) sizes to 0.
    /// </summary>
    protected override int Size() => S(9, Longitude) + S(17, Latitude);
    /// <summary>
    /// A zero in other is taken as unset. For example, merging (0, 5) into (3, 4) gives (3, 5): the
    /// longitude is kept and the latitude is replaced.
    /// </summary>
    protected override void Merge(WorldPosition other) {
      if (other.Longitude != 0D) Longitude = other.Longitude;
      if (other.Latitude != 0D) Latitude = other.Latitude;
    }
    /// <summary>
    /// Returning false for any other tag passes the field back to the base loop, which stores it
    /// among the unknown fields.
    /// </summary>
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 9: Longitude = input.ReadDouble(); return true;
        case 17: Latitude = input.ReadDouble(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Two length-delimited strings. Tag 10 is field 1 and tag 18 is field 2, both with wire type 2.
  /// </summary>
  public sealed class ErrorDetail : ContractMessage<ErrorDetail> {
    public static MessageDescriptor Descriptor => CommonReflection.Descriptor.MessageTypes[1];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    private string code_ = "";
    /// <summary>
    /// CheckNotNull throws on null, so the Length checks in Write, Size and Merge always see a
    /// string.
    /// </summary>
    public string Code { get => code_; set => code_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    private string message_ = "";
    public string Message { get => message_; set => message_ = ProtoPreconditions.CheckNotNull(value, "value"); }
    protected override bool Same(ErrorDetail other) => Code == other.Code && Message == other.Message;
    protected override int Hash() => 1 ^ Code.GetHashCode() ^ Message.GetHashCode();
    protected override void Write(ref WriteContext output) { W(ref output, 10, Code); W(ref output, 18, Message); }
    protected override int Size() => S(10, Code) + S(18, Message);
    /// <summary>
    /// Only non-empty strings overwrite. Merging an ErrorDetail that sets only Message leaves the
    /// existing Code in place.
    /// </summary>
    protected override void Merge(ErrorDetail other) {
      if (other.Code.Length != 0) Code = other.Code;
      if (other.Message.Length != 0) Message = other.Message;
    }
    protected override bool Read(uint tag, ref ParseContext input) {
      switch (tag) {
        case 10: Code = input.ReadString(); return true;
        case 18: Message = input.ReadString(); return true;
      }
      return false;
    }
  }

  /// <summary>
  /// Has no fields. Every instance compares equal and sizes to zero apart from unknown fields, and
  /// because Read always returns false, every incoming tag is kept as unknown.
  /// </summary>
  public sealed class AuthorityStamp : ContractMessage<AuthorityStamp> {
    public static MessageDescriptor Descriptor => CommonReflection.Descriptor.MessageTypes[2];
    protected override MessageDescriptor TypeDescriptor => Descriptor;
    protected override bool Same(AuthorityStamp other) => true;
    protected override int Hash() => 1;
    protected override void Write(ref WriteContext output) { }
    protected override int Size() => 0;
    protected override void Merge(AuthorityStamp other) { }
    protected override bool Read(uint tag, ref ParseContext input) => false;
  }
}

#endregion Designer generated code
