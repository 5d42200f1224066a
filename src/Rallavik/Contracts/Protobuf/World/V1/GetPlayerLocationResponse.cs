using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using CommonV1 = Rallavik.Contracts.Protobuf.Common.V1;

namespace Rallavik.Contracts.Protobuf.World.V1
{
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class GetPlayerLocationResponse : IMessage<GetPlayerLocationResponse>, IBufferMessage
    {
        private static readonly MessageParser<GetPlayerLocationResponse> _parser =
            new MessageParser<GetPlayerLocationResponse>(() => new GetPlayerLocationResponse());

        private UnknownFieldSet _unknownFields;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<GetPlayerLocationResponse> Parser { get { return _parser; } }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            get { return WorldWorkerReflection.Descriptor.MessageTypes[99]; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetPlayerLocationResponse()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetPlayerLocationResponse(GetPlayerLocationResponse other) : this()
        {
            found_ = other.found_;
            accountId_ = other.accountId_;
            partitionId_ = other.partitionId_;
            position_ = other.position_ != null ? other.position_.Clone() : null;
            roamCenter_ = other.roamCenter_ != null ? other.roamCenter_.Clone() : null;
            locationRevision_ = other.locationRevision_;
            appliedAnchorRevision_ = other.appliedAnchorRevision_;
            authorityEpoch_ = other.authorityEpoch_;
            workerId_ = other.workerId_;
            snapshotSequence_ = other.snapshotSequence_;
            updatedUnixMs_ = other.updatedUnixMs_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetPlayerLocationResponse Clone()
        {
            return new GetPlayerLocationResponse(this);
        }

        /// <summary>Field number for the "found" field.</summary>
        public const int FoundFieldNumber = 1;
        private bool found_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Found
        {
            get { return found_; }
            set { found_ = value; }
        }

        /// <summary>Field number for the "account_id" field.</summary>
        public const int AccountIdFieldNumber = 2;
        private string accountId_ = "";
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string AccountId
        {
            get { return accountId_; }
            set { accountId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        /// <summary>Field number for the "partition_id" field.</summary>
        public const int PartitionIdFieldNumber = 3;
        private string partitionId_ = "";
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string PartitionId
        {
            get { return partitionId_; }
            set { partitionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        /// <summary>Field number for the "position" field.</summary>
        public const int PositionFieldNumber = 4;
        private CommonV1.WorldPosition position_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public CommonV1.WorldPosition Position
        {
            get { return position_; }
            set { position_ = value; }
        }

        /// <summary>Field number for the "roam_center" field.</summary>
        public const int RoamCenterFieldNumber = 5;
        private CommonV1.WorldPosition roamCenter_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public CommonV1.WorldPosition RoamCenter
        {
            get { return roamCenter_; }
            set { roamCenter_ = value; }
        }

        /// <summary>Field number for the "location_revision" field.</summary>
        public const int LocationRevisionFieldNumber = 6;
        private long locationRevision_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public long LocationRevision
        {
            get { return locationRevision_; }
            set { locationRevision_ = value; }
        }

        /// <summary>Field number for the "applied_anchor_revision" field.</summary>
        public const int AppliedAnchorRevisionFieldNumber = 7;
        private long appliedAnchorRevision_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public long AppliedAnchorRevision
        {
            get { return appliedAnchorRevision_; }
            set { appliedAnchorRevision_ = value; }
        }

        /// <summary>Field number for the "authority_epoch" field.</summary>
        public const int AuthorityEpochFieldNumber = 8;
        private long authorityEpoch_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public long AuthorityEpoch
        {
            get { return authorityEpoch_; }
            set { authorityEpoch_ = value; }
        }

        /// <summary>Field number for the "worker_id" field.</summary>
        public const int WorkerIdFieldNumber = 9;
        private string workerId_ = "";
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string WorkerId
        {
            get { return workerId_; }
            set { workerId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        /// <summary>Field number for the "snapshot_sequence" field.</summary>
        public const int SnapshotSequenceFieldNumber = 10;
        private long snapshotSequence_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public long SnapshotSequence
        {
            get { return snapshotSequence_; }
            set { snapshotSequence_ = value; }
        }

        /// <summary>Field number for the "updated_unix_ms" field.</summary>
        public const int UpdatedUnixMsFieldNumber = 11;
        private long updatedUnixMs_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public long UpdatedUnixMs
        {
            get { return updatedUnixMs_; }
            set { updatedUnixMs_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as GetPlayerLocationResponse);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(GetPlayerLocationResponse other)
        {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            if (Found != other.Found) return false;
            if (AccountId != other.AccountId) return false;
            if (PartitionId != other.PartitionId) return false;
            if (!object.Equals(Position, other.Position)) return false;
            if (!object.Equals(RoamCenter, other.RoamCenter)) return false;
            if (LocationRevision != other.LocationRevision) return false;
            if (AppliedAnchorRevision != other.AppliedAnchorRevision) return false;
            if (AuthorityEpoch != other.AuthorityEpoch) return false;
            if (WorkerId != other.WorkerId) return false;
            if (SnapshotSequence != other.SnapshotSequence) return false;
            if (UpdatedUnixMs != other.UpdatedUnixMs) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (Found != false) hash ^= Found.GetHashCode();
            if (AccountId.Length != 0) hash ^= AccountId.GetHashCode();
            if (PartitionId.Length != 0) hash ^= PartitionId.GetHashCode();
            if (position_ != null) hash ^= Position.GetHashCode();
            if (roamCenter_ != null) hash ^= RoamCenter.GetHashCode();
            if (LocationRevision != 0L) hash ^= LocationRevision.GetHashCode();
            if (AppliedAnchorRevision != 0L) hash ^= AppliedAnchorRevision.GetHashCode();
            if (AuthorityEpoch != 0L) hash ^= AuthorityEpoch.GetHashCode();
            if (WorkerId.Length != 0) hash ^= WorkerId.GetHashCode();
            if (SnapshotSequence != 0L) hash ^= SnapshotSequence.GetHashCode();
            if (UpdatedUnixMs != 0L) hash ^= UpdatedUnixMs.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (Found != false) {
                output.WriteRawTag(8);
                output.WriteBool(Found);
            }
            if (AccountId.Length != 0) {
                output.WriteRawTag(18);
                output.WriteString(AccountId);
            }
            if (PartitionId.Length != 0) {
                output.WriteRawTag(26);
                output.WriteString(PartitionId);
            }
            if (position_ != null) {
                output.WriteRawTag(34);
                output.WriteMessage(Position);
            }
            if (roamCenter_ != null) {
                output.WriteRawTag(42);
                output.WriteMessage(RoamCenter);
            }
            if (LocationRevision != 0L) {
                output.WriteRawTag(48);
                output.WriteInt64(LocationRevision);
            }
            if (AppliedAnchorRevision != 0L) {
                output.WriteRawTag(56);
                output.WriteInt64(AppliedAnchorRevision);
            }
            if (AuthorityEpoch != 0L) {
                output.WriteRawTag(64);
                output.WriteInt64(AuthorityEpoch);
            }
            if (WorkerId.Length != 0) {
                output.WriteRawTag(74);
                output.WriteString(WorkerId);
            }
            if (SnapshotSequence != 0L) {
                output.WriteRawTag(80);
                output.WriteInt64(SnapshotSequence);
            }
            if (UpdatedUnixMs != 0L) {
                output.WriteRawTag(88);
                output.WriteInt64(UpdatedUnixMs);
            }
            if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (Found != false) {
                size += 1 + 1;
            }
            if (AccountId.Length != 0) {
                size += 1 + CodedOutputStream.ComputeStringSize(AccountId);
            }
            if (PartitionId.Length != 0) {
                size += 1 + CodedOutputStream.ComputeStringSize(PartitionId);
            }
            if (position_ != null) {
                size += 1 + CodedOutputStream.ComputeMessageSize(Position);
            }
            if (roamCenter_ != null) {
                size += 1 + CodedOutputStream.ComputeMessageSize(RoamCenter);
            }
            if (LocationRevision != 0L) {
                size += 1 + CodedOutputStream.ComputeInt64Size(LocationRevision);
            }
            if (AppliedAnchorRevision != 0L) {
                size += 1 + CodedOutputStream.ComputeInt64Size(AppliedAnchorRevision);
            }
            if (AuthorityEpoch != 0L) {
                size += 1 + CodedOutputStream.ComputeInt64Size(AuthorityEpoch);
            }
            if (WorkerId.Length != 0) {
                size += 1 + CodedOutputStream.ComputeStringSize(WorkerId);
            }
            if (SnapshotSequence != 0L) {
                size += 1 + CodedOutputStream.ComputeInt64Size(SnapshotSequence);
            }
            if (UpdatedUnixMs != 0L) {
                size += 1 + CodedOutputStream.ComputeInt64Size(UpdatedUnixMs);
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(GetPlayerLocationResponse other)
        {
            if (other == null) {
                return;
            }
            if (other.Found != false) {
                Found = other.Found;
            }
            if (other.AccountId.Length != 0) {
                AccountId = other.AccountId;
            }
            if (other.PartitionId.Length != 0) {
                PartitionId = other.PartitionId;
            }
            if (other.position_ != null) {
                if (position_ == null) {
                    Position = new CommonV1.WorldPosition();
                }
                Position.MergeFrom(other.Position);
            }
            if (other.roamCenter_ != null) {
                if (roamCenter_ == null) {
                    RoamCenter = new CommonV1.WorldPosition();
                }
                RoamCenter.MergeFrom(other.RoamCenter);
            }
            if (other.LocationRevision != 0L) {
                LocationRevision = other.LocationRevision;
            }
            if (other.AppliedAnchorRevision != 0L) {
                AppliedAnchorRevision = other.AppliedAnchorRevision;
            }
            if (other.AuthorityEpoch != 0L) {
                AuthorityEpoch = other.AuthorityEpoch;
            }
            if (other.WorkerId.Length != 0) {
                WorkerId = other.WorkerId;
            }
            if (other.SnapshotSequence != 0L) {
                SnapshotSequence = other.SnapshotSequence;
            }
            if (other.UpdatedUnixMs != 0L) {
                UpdatedUnixMs = other.UpdatedUnixMs;
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
                if ((tag & 7) == 4) {
                    // Abort on any end group tag.
                    return;
                }
                switch (tag) {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 8: {
                        Found = input.ReadBool();
                        break;
                    }
                    case 18: {
                        AccountId = input.ReadString();
                        break;
                    }
                    case 26: {
                        PartitionId = input.ReadString();
                        break;
                    }
                    case 34: {
                        if (position_ == null) {
                            Position = new CommonV1.WorldPosition();
                        }
                        input.ReadMessage(Position);
                        break;
                    }
                    case 42: {
                        if (roamCenter_ == null) {
                            RoamCenter = new CommonV1.WorldPosition();
                        }
                        input.ReadMessage(RoamCenter);
                        break;
                    }
                    case 48: {
                        LocationRevision = input.ReadInt64();
                        break;
                    }
                    case 56: {
                        AppliedAnchorRevision = input.ReadInt64();
                        break;
                    }
                    case 64: {
                        AuthorityEpoch = input.ReadInt64();
                        break;
                    }
                    case 74: {
                        WorkerId = input.ReadString();
                        break;
                    }
                    case 80: {
                        SnapshotSequence = input.ReadInt64();
                        break;
                    }
                    case 88: {
                        UpdatedUnixMs = input.ReadInt64();
                        break;
                    }
                }
            }
        }
    }
}
