using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace Rallavik.Contracts.Protobuf.World.V1
{
    [System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class ClientHello : IMessage<ClientHello>, System.IEquatable<ClientHello>, IDeepCloneable<ClientHello>, IBufferMessage
    {
        private static readonly MessageParser<ClientHello> _parser = new MessageParser<ClientHello>(() => new ClientHello());
        private UnknownFieldSet _unknownFields;

        public const int ProtocolVersionFieldNumber = 1;
        public const int TicketFieldNumber = 2;
        public const int NonceFieldNumber = 3;
        public const int ClientVersionFieldNumber = 4;
        public const int PlatformFieldNumber = 5;
        public const int SpawnPositionFieldNumber = 6;

        private int protocolVersion_;
        private string ticket_ = "";
        private string nonce_ = "";
        private string clientVersion_ = "";
        private string platform_ = "";
        private Rallavik.Contracts.Protobuf.Common.V1.WorldPosition spawnPosition_;

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageParser<ClientHello> Parser { get { return _parser; } }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            get { return RealtimeReflection.Descriptor.MessageTypes[1]; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor { get { return Descriptor; } }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ClientHello()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ClientHello(ClientHello other) : this()
        {
            protocolVersion_ = other.protocolVersion_;
            ticket_ = other.ticket_;
            nonce_ = other.nonce_;
            clientVersion_ = other.clientVersion_;
            platform_ = other.platform_;
            spawnPosition_ = other.spawnPosition_ != null ? other.spawnPosition_.Clone() : null;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ClientHello Clone()
        {
            return new ClientHello(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int ProtocolVersion
        {
            get { return protocolVersion_; }
            set { protocolVersion_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string Ticket
        {
            get { return ticket_; }
            set { ticket_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string Nonce
        {
            get { return nonce_; }
            set { nonce_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string ClientVersion
        {
            get { return clientVersion_; }
            set { clientVersion_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string Platform
        {
            get { return platform_; }
            set { platform_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [System.Obsolete]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public Rallavik.Contracts.Protobuf.Common.V1.WorldPosition SpawnPosition
        {
            get { return spawnPosition_; }
            set { spawnPosition_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as ClientHello);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(ClientHello other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (ProtocolVersion != other.ProtocolVersion) return false;
            if (Ticket != other.Ticket) return false;
            if (Nonce != other.Nonce) return false;
            if (ClientVersion != other.ClientVersion) return false;
            if (Platform != other.Platform) return false;
            if (!object.Equals(spawnPosition_, other.spawnPosition_)) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (ProtocolVersion != 0) hash ^= ProtocolVersion.GetHashCode();
            if (Ticket.Length != 0) hash ^= Ticket.GetHashCode();
            if (Nonce.Length != 0) hash ^= Nonce.GetHashCode();
            if (ClientVersion.Length != 0) hash ^= ClientVersion.GetHashCode();
            if (Platform.Length != 0) hash ^= Platform.GetHashCode();
            if (spawnPosition_ != null) hash ^= spawnPosition_.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (ProtocolVersion != 0)
            {
                output.WriteRawTag(8);
                output.WriteInt32(ProtocolVersion);
            }
            if (Ticket.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteString(Ticket);
            }
            if (Nonce.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteString(Nonce);
            }
            if (ClientVersion.Length != 0)
            {
                output.WriteRawTag(34);
                output.WriteString(ClientVersion);
            }
            if (Platform.Length != 0)
            {
                output.WriteRawTag(42);
                output.WriteString(Platform);
            }
            if (spawnPosition_ != null)
            {
                output.WriteRawTag(50);
                output.WriteMessage(spawnPosition_);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (ProtocolVersion != 0) size += 1 + CodedOutputStream.ComputeInt32Size(ProtocolVersion);
            if (Ticket.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(Ticket);
            if (Nonce.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(Nonce);
            if (ClientVersion.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(ClientVersion);
            if (Platform.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(Platform);
            if (spawnPosition_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(spawnPosition_);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(ClientHello other)
        {
            if (other == null) return;
            if (other.ProtocolVersion != 0) ProtocolVersion = other.ProtocolVersion;
            if (other.Ticket.Length != 0) Ticket = other.Ticket;
            if (other.Nonce.Length != 0) Nonce = other.Nonce;
            if (other.ClientVersion.Length != 0) ClientVersion = other.ClientVersion;
            if (other.Platform.Length != 0) Platform = other.Platform;
            if (other.spawnPosition_ != null)
            {
                if (spawnPosition_ == null)
                {
                    spawnPosition_ = new Rallavik.Contracts.Protobuf.Common.V1.WorldPosition();
                }
                spawnPosition_.MergeFrom(other.spawnPosition_);
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if ((tag & 7) == 4) return;
                switch (tag)
                {
                    case 8:
                        ProtocolVersion = input.ReadInt32();
                        break;
                    case 18:
                        Ticket = input.ReadString();
                        break;
                    case 26:
                        Nonce = input.ReadString();
                        break;
                    case 34:
                        ClientVersion = input.ReadString();
                        break;
                    case 42:
                        Platform = input.ReadString();
                        break;
                    case 50:
                        if (spawnPosition_ == null)
                        {
                            spawnPosition_ = new Rallavik.Contracts.Protobuf.Common.V1.WorldPosition();
                        }
                        input.ReadMessage(spawnPosition_);
                        break;
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }

    [System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class ClientMove : IMessage<ClientMove>, System.IEquatable<ClientMove>, IDeepCloneable<ClientMove>, IBufferMessage
    {
        private static readonly MessageParser<ClientMove> _parser = new MessageParser<ClientMove>(() => new ClientMove());
        private UnknownFieldSet _unknownFields;

        public const int InputSequenceFieldNumber = 1;
        public const int TargetFieldNumber = 2;

        private long inputSequence_;
        private Rallavik.Contracts.Protobuf.Common.V1.WorldPosition target_;

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageParser<ClientMove> Parser { get { return _parser; } }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            get { return RealtimeReflection.Descriptor.MessageTypes[2]; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor { get { return Descriptor; } }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ClientMove()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ClientMove(ClientMove other) : this()
        {
            inputSequence_ = other.inputSequence_;
            target_ = other.target_ != null ? other.target_.Clone() : null;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ClientMove Clone()
        {
            return new ClientMove(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public long InputSequence
        {
            get { return inputSequence_; }
            set { inputSequence_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public Rallavik.Contracts.Protobuf.Common.V1.WorldPosition Target
        {
            get { return target_; }
            set { target_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as ClientMove);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(ClientMove other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (InputSequence != other.InputSequence) return false;
            if (!object.Equals(Target, other.Target)) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (InputSequence != 0L) hash ^= InputSequence.GetHashCode();
            if (target_ != null) hash ^= Target.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (InputSequence != 0L)
            {
                output.WriteRawTag(8);
                output.WriteInt64(InputSequence);
            }
            if (target_ != null)
            {
                output.WriteRawTag(18);
                output.WriteMessage(Target);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (InputSequence != 0L) size += 1 + CodedOutputStream.ComputeInt64Size(InputSequence);
            if (target_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(Target);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(ClientMove other)
        {
            if (other == null) return;
            if (other.InputSequence != 0L) InputSequence = other.InputSequence;
            if (other.target_ != null)
            {
                if (target_ == null)
                {
                    Target = new Rallavik.Contracts.Protobuf.Common.V1.WorldPosition();
                }
                Target.MergeFrom(other.Target);
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if ((tag & 7) == 4) return;
                switch (tag)
                {
                    case 8:
                        InputSequence = input.ReadInt64();
                        break;
                    case 18:
                        if (target_ == null)
                        {
                            Target = new Rallavik.Contracts.Protobuf.Common.V1.WorldPosition();
                        }
                        input.ReadMessage(Target);
                        break;
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }

    [System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class ClientPing : IMessage<ClientPing>, System.IEquatable<ClientPing>, IDeepCloneable<ClientPing>, IBufferMessage
    {
        private static readonly MessageParser<ClientPing> _parser = new MessageParser<ClientPing>(() => new ClientPing());
        private UnknownFieldSet _unknownFields;

        public const int UnixMsFieldNumber = 1;

        private long unixMs_;

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageParser<ClientPing> Parser { get { return _parser; } }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            get { return RealtimeReflection.Descriptor.MessageTypes[3]; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor { get { return Descriptor; } }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ClientPing()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ClientPing(ClientPing other) : this()
        {
            unixMs_ = other.unixMs_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ClientPing Clone()
        {
            return new ClientPing(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public long UnixMs
        {
            get { return unixMs_; }
            set { unixMs_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as ClientPing);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(ClientPing other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (UnixMs != other.UnixMs) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (UnixMs != 0L) hash ^= UnixMs.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (UnixMs != 0L)
            {
                output.WriteRawTag(8);
                output.WriteInt64(UnixMs);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (UnixMs != 0L) size += 1 + CodedOutputStream.ComputeInt64Size(UnixMs);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(ClientPing other)
        {
            if (other == null) return;
            if (other.UnixMs != 0L) UnixMs = other.UnixMs;
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if ((tag & 7) == 4) return;
                if (tag != 8)
                {
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                }
                else
                {
                    UnixMs = input.ReadInt64();
                }
            }
        }
    }
}
