#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Rallavik.Contracts.Protobuf.World.V1 {

  /// <summary>Holder for reflection information generated from rallavik/world/v1/realtime.proto</summary>
  public static class RealtimeReflection {

    #region Descriptor
    /// <summary>File descriptor for rallavik/world/v1/realtime.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The CLR runs the static constructor before this getter can first execute, so the value is
      // already built when read. If construction threw, every access instead raises a
      // TypeInitializationException.
      get { return descriptor; }
    }
    /// <summary>
    /// The static constructor assigns this field once, and nothing else writes it afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this once per application domain and guards it so that concurrent first
    /// accesses wait for it to finish. The dependency descriptors read below trigger their own
    /// static constructors first, so the imported files are always built before this one.
    /// </summary>
    static RealtimeReflection() {
      // The joined chunks form one base64 text, and decoding it yields the serialized descriptor
      // bytes that FromGeneratedCode parses. Splitting it into pieces only keeps the lines short,
      // since string.Concat rebuilds the exact sequence. Changing any character alters or corrupts
      // the descriptor, and its message and field order must stay in step with the type table
      // below.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiJjcm93bmZyb250L3dvcmxkL3YxL3JlYWx0aW1lLnByb3RvEhNjcm93bmZy",
            "b250LndvcmxkLnYxGiFjcm93bmZyb250L2NvbW1vbi92MS9jb21tb24ucHJv",
            "dG8aJmNyb3duZnJvbnQvd29ybGQvdjEvd29ybGRfd29ya2VyLnByb3RvIvcB",
            "CgtDbGllbnRGcmFtZRIQCghzZXF1ZW5jZRgBIAEoAxIxCgVoZWxsbxgCIAEo",
            "CzIgLmNyb3duZnJvbnQud29ybGQudjEuQ2xpZW50SGVsbG9IABIvCgRtb3Zl",
            "GAMgASgLMh8uY3Jvd25mcm9udC53b3JsZC52MS5DbGllbnRNb3ZlSAASLwoE",
            "cGluZxgEIAEoCzIfLmNyb3duZnJvbnQud29ybGQudjEuQ2xpZW50UGluZ0gA",
            "EjgKCGludGVyYWN0GAUgASgLMiQuY3Jvd25mcm9udC53b3JsZC52MS5JbnRl",
            "cmFjdENvbW1hbmRIAEIHCgVmcmFtZSKxAQoLQ2xpZW50SGVsbG8SGAoQcHJv",
            "dG9jb2xfdmVyc2lvbhgBIAEoBRIOCgZ0aWNrZXQYAiABKAkSDQoFbm9uY2UY",
            "AyABKAkSFgoOY2xpZW50X3ZlcnNpb24YBCABKAkSEAoIcGxhdGZvcm0YBSAB",
            "KAkSPwoOc3Bhd25fcG9zaXRpb24YBiABKAsyIy5jcm93bmZyb250LmNvbW1v",
            "bi52MS5Xb3JsZFBvc2l0aW9uQgIYASJZCgpDbGllbnRNb3ZlEhYKDmlucHV0",
            "X3NlcXVlbmNlGAEgASgDEjMKBnRhcmdldBgCIAEoCzIjLmNyb3duZnJvbnQu",
            "Y29tbW9uLnYxLldvcmxkUG9zaXRpb24iHQoKQ2xpZW50UGluZxIPCgd1bml4",
            "X21zGAEgASgDIocFCgtTZXJ2ZXJGcmFtZRIQCghzZXF1ZW5jZRgBIAEoAxI1",
            "Cgd3ZWxjb21lGAIgASgLMiIuY3Jvd25mcm9udC53b3JsZC52MS5TZXJ2ZXJX",
            "ZWxjb21lSAASMwoGcmVqZWN0GAMgASgLMiEuY3Jvd25mcm9udC53b3JsZC52",
            "MS5TZXJ2ZXJSZWplY3RIABI3CghzbmFwc2hvdBgEIAEoCzIjLmNyb3duZnJv",
            "bnQud29ybGQudjEuRW50aXR5U25hcHNob3RIABIsCgNhY2sYBSABKAsyHS5j",
            "cm93bmZyb250LndvcmxkLnYxLklucHV0QWNrSAASLwoEcG9uZxgGIAEoCzIf",
            "LmNyb3duZnJvbnQud29ybGQudjEuU2VydmVyUG9uZ0gAEjUKBWV2ZW50GAcg",
            "ASgLMiQuY3Jvd25mcm9udC53b3JsZC52MS5Xb3JsZEV2ZW50RnJhbWVIABI2",
            "CgtvYmplY3Rfc3luYxgIIAEoCzIfLmNyb3duZnJvbnQud29ybGQudjEuT2Jq",
            "ZWN0U3luY0gAEkQKEmludGVyYWN0aW9uX3Jlc3VsdBgJIAEoCzImLmNyb3du",
            "ZnJvbnQud29ybGQudjEuSW50ZXJhY3Rpb25SZXN1bHRIABI1CgRjaGF0GAog",
            "ASgLMiUuY3Jvd25mcm9udC53b3JsZC52MS5DaGF0TWVzc2FnZUZyYW1lSAAS",
            "NQoEbWFpbBgLIAEoCzIlLmNyb3duZnJvbnQud29ybGQudjEuTWFpbE1lc3Nh",
            "Z2VGcmFtZUgAEjYKCHByZXNlbmNlGAwgASgLMiIuY3Jvd25mcm9udC53b3Js",
            "ZC52MS5QcmVzZW5jZUZyYW1lSABCBwoFZnJhbWUikQEKEENoYXRNZXNzYWdl",
            "RnJhbWUSEgoKbWVzc2FnZV9pZBgBIAEoCRIPCgdjaGFubmVsGAIgASgJEhIK",
            "CmFjY291bnRfaWQYAyABKAkSEAoIdXNlcm5hbWUYBCABKAkSDAoEYm9keRgF",
            "IAEoCRIXCg9zZW50X2F0X3VuaXhfbXMYBiABKAMSCwoDc2VxGAcgASgDIpIB",
            "ChBNYWlsTWVzc2FnZUZyYW1lEhIKCm1lc3NhZ2VfaWQYASABKAkSDAoEa2lu",
            "ZBgCIAEoCRIXCg9zZW5kZXJfdXNlcm5hbWUYAyABKAkSDAoEYm9keRgEIAEo",
            "CRIPCgdmbGFnX2lkGAUgASgJEhcKD3NlbnRfYXRfdW5peF9tcxgGIAEoAxIL",
            "CgNzZXEYByABKAMiRQoNUHJlc2VuY2VGcmFtZRISCgphY2NvdW50X2lkGAEg",
            "ASgJEhAKCHVzZXJuYW1lGAIgASgJEg4KBm9ubGluZRgDIAEoCCJPCg1TZXJ2",
            "ZXJXZWxjb21lEhIKCnNlc3Npb25faWQYASABKAkSEQoJZW50aXR5X2lkGAIg",
            "ASgJEhcKD3JlY29ubmVjdF90b2tlbhgDIAEoCSJACgxTZXJ2ZXJSZWplY3QS",
            "MAoFZXJyb3IYASABKAsyIS5jcm93bmZyb250LmNvbW1vbi52MS5FcnJvckRl",
            "dGFpbCIdCgpTZXJ2ZXJQb25nEg8KB3VuaXhfbXMYASABKANCKaoCJkNyb3du",
            "ZnJvbnQuQ29udHJhY3RzLlByb3RvYnVmLldvcmxkLlYxYgZwcm90bzM="));
      // The dependency array must hold the descriptor of every file the blob imports, so
      // references to types from those files can be resolved. The outer two nulls mean no
      // top-level enums and no extensions are registered. Each entry pairs a message class and its
      // parser with its property names, in the same order as the descriptor's messages and fields.
      // For example, ServerFrame lists 12 names (Sequence plus eleven others) and ClientFrame
      // lists 5. Both declare one oneof exposed as Frame, whose case property reports which member
      // is set. The trailing nulls mean no nested enums, extensions or nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Rallavik.Contracts.Protobuf.Common.V1.CommonReflection.Descriptor, global::Rallavik.Contracts.Protobuf.World.V1.WorldWorkerReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Rallavik.Contracts.Protobuf.World.V1.ClientFrame), global::Rallavik.Contracts.Protobuf.World.V1.ClientFrame.Parser, new[]{ "Sequence", "Hello", "Move", "Ping", "Interact" }, new[]{ "Frame" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Rallavik.Contracts.Protobuf.World.V1.ClientHello), global::Rallavik.Contracts.Protobuf.World.V1.ClientHello.Parser, new[]{ "ProtocolVersion", "Ticket", "Nonce", "ClientVersion", "Platform", "SpawnPosition" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Rallavik.Contracts.Protobuf.World.V1.ClientMove), global::Rallavik.Contracts.Protobuf.World.V1.ClientMove.Parser, new[]{ "InputSequence", "Target" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Rallavik.Contracts.Protobuf.World.V1.ClientPing), global::Rallavik.Contracts.Protobuf.World.V1.ClientPing.Parser, new[]{ "UnixMs" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Rallavik.Contracts.Protobuf.World.V1.ServerFrame), global::Rallavik.Contracts.Protobuf.World.V1.ServerFrame.Parser, new[]{ "Sequence", "Welcome", "Reject", "Snapshot", "Ack", "Pong", "Event", "ObjectSync", "InteractionResult", "Chat", "Mail", "Presence" }, new[]{ "Frame" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Rallavik.Contracts.Protobuf.World.V1.ChatMessageFrame), global::Rallavik.Contracts.Protobuf.World.V1.ChatMessageFrame.Parser, new[]{ "MessageId", "Channel", "AccountId", "Username", "Body", "SentAtUnixMs", "Seq" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Rallavik.Contracts.Protobuf.World.V1.MailMessageFrame), global::Rallavik.Contracts.Protobuf.World.V1.MailMessageFrame.Parser, new[]{ "MessageId", "Kind", "SenderUsername", "Body", "FlagId", "SentAtUnixMs", "Seq" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Rallavik.Contracts.Protobuf.World.V1.PresenceFrame), global::Rallavik.Contracts.Protobuf.World.V1.PresenceFrame.Parser, new[]{ "AccountId", "Username", "Online" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Rallavik.Contracts.Protobuf.World.V1.ServerWelcome), global::Rallavik.Contracts.Protobuf.World.V1.ServerWelcome.Parser, new[]{ "SessionId", "EntityId", "ReconnectToken" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Rallavik.Contracts.Protobuf.World.V1.ServerReject), global::Rallavik.Contracts.Protobuf.World.V1.ServerReject.Parser, new[]{ "Error" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Rallavik.Contracts.Protobuf.World.V1.ServerPong), global::Rallavik.Contracts.Protobuf.World.V1.ServerPong.Parser, new[]{ "UnixMs" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
