/*
 * Holds one player interaction as a protocol buffers message: a string id plus at most one action.
 * The action sits in a single object slot, tagged by an ActionOneofCase value. Each typed action
 * property reads or writes that shared slot, so setting one action replaces whichever was set
 * before, and setting any of them to null clears the slot. WriteTo and CalculateSize emit the id
 * as field 1 and the active action under its own field number. Parser and both MergeFrom overloads
 * fill an instance through the tag loop in InternalMergeFrom. Fields this type does not recognise
 * go into an unknown-field set, so they survive parsing, cloning, merging and re-writing.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace Rallavik.Contracts.Protobuf.World.V1
{
    /// <summary>
    /// Player interaction envelope: an interaction id plus exactly one
    /// action carried in the <c>action</c> oneof.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class InteractCommand : IMessage<InteractCommand>, IMessage, IEquatable<InteractCommand>, IDeepCloneable<InteractCommand>, IBufferMessage
    {
        /// <summary>
        /// One parser is shared by all callers. Its factory hands each parse a new empty
        /// InteractCommand, so parsed results never share state with one another or with an
        /// existing instance.
        /// </summary>
        private static readonly MessageParser<InteractCommand> _parser =
            new MessageParser<InteractCommand>(() => new InteractCommand());

        /// <summary>
        /// Stays null until a parse or merge meets a tag that the switch in InternalMergeFrom does
        /// not list. Hashing, sizing and writing each test for null first and treat it as having no
        /// unknown data. Equals compares it with object.Equals, which counts two nulls as equal.
        /// </summary>
        private UnknownFieldSet _unknownFields;

        /// <summary>
        /// Field numbers from the schema. For the action members they equal the ActionOneofCase
        /// values, and each one is shifted into the wire tags used by the writer and the parse
        /// loop. Changing a number makes this type read and write a different field than other
        /// encoders and decoders of the same schema.
        /// </summary>
        public const int InteractionIdFieldNumber = 1;
        public const int AttackFieldNumber = 2;
        public const int GatherFieldNumber = 3;
        public const int PlaceFlagFieldNumber = 4;
        public const int TravelFieldNumber = 5;
        public const int DeployFieldNumber = 6;
        public const int RecallFieldNumber = 7;
        public const int CollectYieldFieldNumber = 8;
        public const int SetStanceFieldNumber = 9;
        public const int EquipCompanionFieldNumber = 10;
        public const int UnequipCompanionFieldNumber = 11;
        public const int StockShopFieldNumber = 12;
        public const int UnstockShopFieldNumber = 13;
        public const int ShopBuyFieldNumber = 14;
        public const int ShopSellFieldNumber = 15;
        /// <summary>
        /// From field 16 onward the wire tag exceeds 127, so it needs two varint bytes. This is why
        /// the writer emits two-byte raw tags for these members and CalculateSize counts 2 rather
        /// than 1 for their tags.
        /// </summary>
        public const int DropItemFieldNumber = 16;
        public const int PickupItemFieldNumber = 17;
        public const int UseItemFieldNumber = 18;
        public const int AttackFlagFieldNumber = 19;
        public const int BurnFlagFieldNumber = 20;
        public const int RepairFlagFieldNumber = 21;
        public const int UpgradeFlagFieldNumber = 22;
        public const int SetFlagPolicyFieldNumber = 23;
        public const int RenameFlagFieldNumber = 24;
        /// <summary>
        /// This is the highest field number in the message. Its tag, 25 &lt;&lt; 3 | 2 = 202, still
        /// fits in two varint bytes, like every field from 16 on.
        /// </summary>
        public const int TravelToLocationFieldNumber = 25;

        /// <summary>
        /// Holds the object of the active action, or null when none is set. Its runtime type must
        /// match actionCase_, because each getter casts it only after checking that case.
        /// </summary>
        private object action_;
        /// <summary>
        /// Discriminator for action_, where None means no action. Every action setter and
        /// ClearAction update it together with action_, so the two never disagree.
        /// </summary>
        private ActionOneofCase actionCase_ = ActionOneofCase.None;
        /// <summary>
        /// Starts as an empty string, not null. The setter rejects null, so the Length checks in
        /// hashing, sizing, writing and merging never meet a null id.
        /// </summary>
        private string interactionId_ = "";

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public static MessageParser<InteractCommand> Parser
        {
            // For example, Parser.ParseFrom on a byte array creates a fresh instance and fills it
            // through the tag loop in InternalMergeFrom.
            get { return _parser; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            // Looks the descriptor up by position 31 in the message list of
            // WorldWorkerReflection's file descriptor. The index must match where this message
            // sits in that file; otherwise reflection and the JSON text from ToString would
            // describe a different message.
            get { return WorldWorkerReflection.Descriptor.MessageTypes[31]; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor
        {
            // This explicit interface member lets code that holds only an IMessage reach the same
            // static descriptor.
            get { return Descriptor; }
        }

        /// <summary>
        /// A new instance has an empty id, ActionCase None and no unknown fields, so it writes zero
        /// bytes.
        /// </summary>
        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public InteractCommand()
        {
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public InteractCommand(InteractCommand other) : this()
        {
            // Strings are immutable, so sharing the reference is enough for the id. The action
            // below is cloned instead of shared.
            interactionId_ = other.interactionId_;
            // Only the active member is cloned. Assigning it through its property also sets
            // actionCase_. When other.ActionCase is None, no branch runs and the copy has no
            // action.
            switch (other.ActionCase)
            {
                case ActionOneofCase.Attack: Attack = other.Attack.Clone(); break;
                case ActionOneofCase.Gather: Gather = other.Gather.Clone(); break;
                case ActionOneofCase.PlaceFlag: PlaceFlag = other.PlaceFlag.Clone(); break;
                case ActionOneofCase.Travel: Travel = other.Travel.Clone(); break;
                case ActionOneofCase.Deploy: Deploy = other.Deploy.Clone(); break;
                case ActionOneofCase.Recall: Recall = other.Recall.Clone(); break;
                case ActionOneofCase.CollectYield: CollectYield = other.CollectYield.Clone(); break;
                case ActionOneofCase.SetStance: SetStance = other.SetStance.Clone(); break;
                case ActionOneofCase.EquipCompanion: EquipCompanion = other.EquipCompanion.Clone(); break;
                case ActionOneofCase.UnequipCompanion: UnequipCompanion = other.UnequipCompanion.Clone(); break;
                case ActionOneofCase.StockShop: StockShop = other.StockShop.Clone(); break;
                case ActionOneofCase.UnstockShop: UnstockShop = other.UnstockShop.Clone(); break;
                case ActionOneofCase.ShopBuy: ShopBuy = other.ShopBuy.Clone(); break;
                case ActionOneofCase.ShopSell: ShopSell = other.ShopSell.Clone(); break;
                case ActionOneofCase.DropItem: DropItem = other.DropItem.Clone(); break;
                case ActionOneofCase.PickupItem: PickupItem = other.PickupItem.Clone(); break;
                case ActionOneofCase.UseItem: UseItem = other.UseItem.Clone(); break;
                case ActionOneofCase.AttackFlag: AttackFlag = other.AttackFlag.Clone(); break;
                case ActionOneofCase.BurnFlag: BurnFlag = other.BurnFlag.Clone(); break;
                case ActionOneofCase.RepairFlag: RepairFlag = other.RepairFlag.Clone(); break;
                case ActionOneofCase.UpgradeFlag: UpgradeFlag = other.UpgradeFlag.Clone(); break;
                case ActionOneofCase.SetFlagPolicy: SetFlagPolicy = other.SetFlagPolicy.Clone(); break;
                case ActionOneofCase.RenameFlag: RenameFlag = other.RenameFlag.Clone(); break;
                // TravelToLocation is handled like every other member. A switch with no default
                // means an unlisted case value would leave the copy without an action.
                case ActionOneofCase.TravelToLocation: TravelToLocation = other.TravelToLocation.Clone(); break;
            }
            // Unknown fields are copied as well, so the clone re-serializes them the same way the
            // source would.
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public InteractCommand Clone()
        {
            // Builds a separate instance through the copy constructor. The copy holds its own
            // action object rather than the source's, so reassigning or clearing the copy's action
            // leaves the original alone.
            return new InteractCommand(this);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public string InteractionId
        {
            get { return interactionId_; }
            // A null id throws. Use an empty string for "no id"; the writer skips an empty id
            // entirely.
            set { interactionId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public AttackAction Attack
        {
            // Returns null whenever another member is active or none is, even though action_ may
            // hold another object. Check ActionCase or test for null before using the result.
            get { return actionCase_ == ActionOneofCase.Attack ? (AttackAction)action_ : null; }
            set
            {
                // The value is stored first and the case is chosen from it. Assigning null
                // therefore clears the whole oneof, even if a different action such as Gather was
                // active. Assigning a non-null value drops whatever action was held before.
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.Attack;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public GatherAction Gather
        {
            get { return actionCase_ == ActionOneofCase.Gather ? (GatherAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.Gather;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public PlaceFlagAction PlaceFlag
        {
            get { return actionCase_ == ActionOneofCase.PlaceFlag ? (PlaceFlagAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.PlaceFlag;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public TravelAction Travel
        {
            // Travel (field 5) and TravelToLocation (field 25) are separate members of the same
            // oneof, so a command carries one or the other, never both.
            get { return actionCase_ == ActionOneofCase.Travel ? (TravelAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.Travel;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public DeployAction Deploy
        {
            get { return actionCase_ == ActionOneofCase.Deploy ? (DeployAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.Deploy;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public RecallAction Recall
        {
            get { return actionCase_ == ActionOneofCase.Recall ? (RecallAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.Recall;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public CollectYieldAction CollectYield
        {
            get { return actionCase_ == ActionOneofCase.CollectYield ? (CollectYieldAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.CollectYield;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public SetStanceAction SetStance
        {
            get { return actionCase_ == ActionOneofCase.SetStance ? (SetStanceAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.SetStance;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public EquipCompanionAction EquipCompanion
        {
            get { return actionCase_ == ActionOneofCase.EquipCompanion ? (EquipCompanionAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.EquipCompanion;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public UnequipCompanionAction UnequipCompanion
        {
            get { return actionCase_ == ActionOneofCase.UnequipCompanion ? (UnequipCompanionAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.UnequipCompanion;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public StockShopAction StockShop
        {
            get { return actionCase_ == ActionOneofCase.StockShop ? (StockShopAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.StockShop;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public UnstockShopAction UnstockShop
        {
            get { return actionCase_ == ActionOneofCase.UnstockShop ? (UnstockShopAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.UnstockShop;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public ShopBuyAction ShopBuy
        {
            get { return actionCase_ == ActionOneofCase.ShopBuy ? (ShopBuyAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.ShopBuy;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public ShopSellAction ShopSell
        {
            get { return actionCase_ == ActionOneofCase.ShopSell ? (ShopSellAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.ShopSell;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public DropItemAction DropItem
        {
            get { return actionCase_ == ActionOneofCase.DropItem ? (DropItemAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.DropItem;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public PickupItemAction PickupItem
        {
            get { return actionCase_ == ActionOneofCase.PickupItem ? (PickupItemAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.PickupItem;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public UseItemAction UseItem
        {
            get { return actionCase_ == ActionOneofCase.UseItem ? (UseItemAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.UseItem;
            }
        }

        /// <summary>
        /// AttackFlag (field 19) is its own member, distinct from Attack (field 2). Setting it
        /// discards any Attack value held in the shared slot.
        /// </summary>
        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public AttackFlagAction AttackFlag
        {
            get { return actionCase_ == ActionOneofCase.AttackFlag ? (AttackFlagAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.AttackFlag;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public BurnFlagAction BurnFlag
        {
            get { return actionCase_ == ActionOneofCase.BurnFlag ? (BurnFlagAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.BurnFlag;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public RepairFlagAction RepairFlag
        {
            get { return actionCase_ == ActionOneofCase.RepairFlag ? (RepairFlagAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.RepairFlag;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public UpgradeFlagAction UpgradeFlag
        {
            get { return actionCase_ == ActionOneofCase.UpgradeFlag ? (UpgradeFlagAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.UpgradeFlag;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public SetFlagPolicyAction SetFlagPolicy
        {
            get { return actionCase_ == ActionOneofCase.SetFlagPolicy ? (SetFlagPolicyAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.SetFlagPolicy;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public RenameFlagAction RenameFlag
        {
            // Like every member getter, this one checks the case before casting. A stale object
            // left in action_ under another case is never returned as a RenameFlagAction.
            get { return actionCase_ == ActionOneofCase.RenameFlag ? (RenameFlagAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.RenameFlag;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public TravelToLocationAction TravelToLocation
        {
            // This getter follows the same rule as the rest: it returns null unless
            // TravelToLocation is the active case.
            get { return actionCase_ == ActionOneofCase.TravelToLocation ? (TravelToLocationAction)action_ : null; }
            set
            {
                action_ = value;
                actionCase_ = value == null ? ActionOneofCase.None : ActionOneofCase.TravelToLocation;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public ActionOneofCase ActionCase
        {
            // Reports which member was last given a non-null value, or None. Switching on it is
            // cheaper than probing each property for null.
            get { return actionCase_; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public void ClearAction()
        {
            // Resets both halves of the oneof together. Afterwards every action getter returns
            // null, and only the id and any unknown fields are written.
            actionCase_ = ActionOneofCase.None;
            action_ = null;
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            // An argument that is null or of another type becomes null through the as cast, so it
            // compares unequal.
            return Equals(other as InteractCommand);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public bool Equals(InteractCommand other)
        {
            // Null never equals an instance. The reference check that follows avoids comparing
            // every field when both sides are the same object.
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            // Compares the ids with the ordinal string == operator. An id that was never set and
            // one set to an empty string are equal, because both are empty.
            if (InteractionId != other.InteractionId) return false;
            // Getters for inactive members return null, so in effect only the active action is
            // compared. object.Equals counts two nulls as equal and otherwise calls the action's
            // own Equals.
            if (!object.Equals(Attack, other.Attack)) return false;
            if (!object.Equals(Gather, other.Gather)) return false;
            if (!object.Equals(PlaceFlag, other.PlaceFlag)) return false;
            if (!object.Equals(Travel, other.Travel)) return false;
            if (!object.Equals(Deploy, other.Deploy)) return false;
            if (!object.Equals(Recall, other.Recall)) return false;
            if (!object.Equals(CollectYield, other.CollectYield)) return false;
            if (!object.Equals(SetStance, other.SetStance)) return false;
            if (!object.Equals(EquipCompanion, other.EquipCompanion)) return false;
            if (!object.Equals(UnequipCompanion, other.UnequipCompanion)) return false;
            if (!object.Equals(StockShop, other.StockShop)) return false;
            if (!object.Equals(UnstockShop, other.UnstockShop)) return false;
            if (!object.Equals(ShopBuy, other.ShopBuy)) return false;
            if (!object.Equals(ShopSell, other.ShopSell)) return false;
            if (!object.Equals(DropItem, other.DropItem)) return false;
            if (!object.Equals(PickupItem, other.PickupItem)) return false;
            if (!object.Equals(UseItem, other.UseItem)) return false;
            if (!object.Equals(AttackFlag, other.AttackFlag)) return false;
            if (!object.Equals(BurnFlag, other.BurnFlag)) return false;
            if (!object.Equals(RepairFlag, other.RepairFlag)) return false;
            if (!object.Equals(UpgradeFlag, other.UpgradeFlag)) return false;
            if (!object.Equals(SetFlagPolicy, other.SetFlagPolicy)) return false;
            if (!object.Equals(RenameFlag, other.RenameFlag)) return false;
            if (!object.Equals(TravelToLocation, other.TravelToLocation)) return false;
            if (ActionCase != other.ActionCase) return false;
            // Unknown fields count toward equality. Two commands with the same id and action but
            // different preserved unknown data are unequal.
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            // Combines the parts with XOR, starting from 1. Parts holding a default value add
            // nothing, which keeps equal messages hashing the same as Equals requires.
            int hash = 1;
            // Example: an empty id, no action and no unknown fields give 1, then 1 ^ 0 for the
            // case None, which is still 1.
            if (InteractionId.Length != 0) hash ^= InteractionId.GetHashCode();
            // At most one of these tests passes, because they all read the single actionCase_. The
            // matching getter is therefore never null when it is called here.
            if (actionCase_ == ActionOneofCase.Attack) hash ^= Attack.GetHashCode();
            if (actionCase_ == ActionOneofCase.Gather) hash ^= Gather.GetHashCode();
            if (actionCase_ == ActionOneofCase.PlaceFlag) hash ^= PlaceFlag.GetHashCode();
            if (actionCase_ == ActionOneofCase.Travel) hash ^= Travel.GetHashCode();
            if (actionCase_ == ActionOneofCase.Deploy) hash ^= Deploy.GetHashCode();
            if (actionCase_ == ActionOneofCase.Recall) hash ^= Recall.GetHashCode();
            if (actionCase_ == ActionOneofCase.CollectYield) hash ^= CollectYield.GetHashCode();
            if (actionCase_ == ActionOneofCase.SetStance) hash ^= SetStance.GetHashCode();
            if (actionCase_ == ActionOneofCase.EquipCompanion) hash ^= EquipCompanion.GetHashCode();
            if (actionCase_ == ActionOneofCase.UnequipCompanion) hash ^= UnequipCompanion.GetHashCode();
            if (actionCase_ == ActionOneofCase.StockShop) hash ^= StockShop.GetHashCode();
            if (actionCase_ == ActionOneofCase.UnstockShop) hash ^= UnstockShop.GetHashCode();
            if (actionCase_ == ActionOneofCase.ShopBuy) hash ^= ShopBuy.GetHashCode();
            if (actionCase_ == ActionOneofCase.ShopSell) hash ^= ShopSell.GetHashCode();
            if (actionCase_ == ActionOneofCase.DropItem) hash ^= DropItem.GetHashCode();
            if (actionCase_ == ActionOneofCase.PickupItem) hash ^= PickupItem.GetHashCode();
            if (actionCase_ == ActionOneofCase.UseItem) hash ^= UseItem.GetHashCode();
            if (actionCase_ == ActionOneofCase.AttackFlag) hash ^= AttackFlag.GetHashCode();
            if (actionCase_ == ActionOneofCase.BurnFlag) hash ^= BurnFlag.GetHashCode();
            if (actionCase_ == ActionOneofCase.RepairFlag) hash ^= RepairFlag.GetHashCode();
            if (actionCase_ == ActionOneofCase.UpgradeFlag) hash ^= UpgradeFlag.GetHashCode();
            if (actionCase_ == ActionOneofCase.SetFlagPolicy) hash ^= SetFlagPolicy.GetHashCode();
            if (actionCase_ == ActionOneofCase.RenameFlag) hash ^= RenameFlag.GetHashCode();
            if (actionCase_ == ActionOneofCase.TravelToLocation) hash ^= TravelToLocation.GetHashCode();
            // Mixing in the case number separates, for example, an Attack and a Gather whose own
            // hashes happen to be equal: the XOR with 2 differs from the XOR with 3.
            hash ^= (int)actionCase_;
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public override string ToString()
        {
            // Renders the message as diagnostic JSON. The DebuggerDisplay attribute on the class
            // shows this same text in the debugger.
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            // Hands the stream to its buffer-based writer, which calls InternalWriteTo below.
            // Sizing and writing therefore share one field layout.
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            // An empty id is a default value and is not written at all. A reader of the bytes then
            // sees the empty default again.
            if (InteractionId.Length != 0)
            {
                // Tag 10 is field 1 with wire type 2 (length-delimited): 1 << 3 | 2 = 10.
                output.WriteRawTag(10);
                output.WriteString(InteractionId);
            }
            // Each tag is field << 3 | 2. For example, Attack is 2 << 3 | 2 = 18 and ShopSell is
            // 15 << 3 | 2 = 122. Only the branch for the active case fires.
            if (actionCase_ == ActionOneofCase.Attack) { output.WriteRawTag(18); output.WriteMessage(Attack); }
            if (actionCase_ == ActionOneofCase.Gather) { output.WriteRawTag(26); output.WriteMessage(Gather); }
            if (actionCase_ == ActionOneofCase.PlaceFlag) { output.WriteRawTag(34); output.WriteMessage(PlaceFlag); }
            if (actionCase_ == ActionOneofCase.Travel) { output.WriteRawTag(42); output.WriteMessage(Travel); }
            if (actionCase_ == ActionOneofCase.Deploy) { output.WriteRawTag(50); output.WriteMessage(Deploy); }
            if (actionCase_ == ActionOneofCase.Recall) { output.WriteRawTag(58); output.WriteMessage(Recall); }
            if (actionCase_ == ActionOneofCase.CollectYield) { output.WriteRawTag(66); output.WriteMessage(CollectYield); }
            if (actionCase_ == ActionOneofCase.SetStance) { output.WriteRawTag(74); output.WriteMessage(SetStance); }
            if (actionCase_ == ActionOneofCase.EquipCompanion) { output.WriteRawTag(82); output.WriteMessage(EquipCompanion); }
            if (actionCase_ == ActionOneofCase.UnequipCompanion) { output.WriteRawTag(90); output.WriteMessage(UnequipCompanion); }
            if (actionCase_ == ActionOneofCase.StockShop) { output.WriteRawTag(98); output.WriteMessage(StockShop); }
            if (actionCase_ == ActionOneofCase.UnstockShop) { output.WriteRawTag(106); output.WriteMessage(UnstockShop); }
            if (actionCase_ == ActionOneofCase.ShopBuy) { output.WriteRawTag(114); output.WriteMessage(ShopBuy); }
            if (actionCase_ == ActionOneofCase.ShopSell) { output.WriteRawTag(122); output.WriteMessage(ShopSell); }
            // Field 16 gives tag 130, which needs two varint bytes. The low seven bits, 130 & 0x7F
            // = 2, are sent with the high bit set, giving 130. The remaining bits, 130 >> 7 = 1,
            // form the second byte.
            if (actionCase_ == ActionOneofCase.DropItem) { output.WriteRawTag(130, 1); output.WriteMessage(DropItem); }
            if (actionCase_ == ActionOneofCase.PickupItem) { output.WriteRawTag(138, 1); output.WriteMessage(PickupItem); }
            if (actionCase_ == ActionOneofCase.UseItem) { output.WriteRawTag(146, 1); output.WriteMessage(UseItem); }
            if (actionCase_ == ActionOneofCase.AttackFlag) { output.WriteRawTag(154, 1); output.WriteMessage(AttackFlag); }
            if (actionCase_ == ActionOneofCase.BurnFlag) { output.WriteRawTag(162, 1); output.WriteMessage(BurnFlag); }
            if (actionCase_ == ActionOneofCase.RepairFlag) { output.WriteRawTag(170, 1); output.WriteMessage(RepairFlag); }
            if (actionCase_ == ActionOneofCase.UpgradeFlag) { output.WriteRawTag(178, 1); output.WriteMessage(UpgradeFlag); }
            if (actionCase_ == ActionOneofCase.SetFlagPolicy) { output.WriteRawTag(186, 1); output.WriteMessage(SetFlagPolicy); }
            if (actionCase_ == ActionOneofCase.RenameFlag) { output.WriteRawTag(194, 1); output.WriteMessage(RenameFlag); }
            // Field 25 gives 25 << 3 | 2 = 202. By the same varint rule this becomes the bytes 202
            // and 1.
            if (actionCase_ == ActionOneofCase.TravelToLocation) { output.WriteRawTag(202, 1); output.WriteMessage(TravelToLocation); }
            // Unknown fields are written after all known fields, so data this type cannot
            // interpret is still passed on unchanged to the next reader.
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            // Must agree byte for byte with InternalWriteTo, because a containing message writes
            // this count as the length prefix before the bytes. Each term is the tag length plus
            // the field's encoded size.
            int size = 0;
            // Example: the id "abc" costs 1 tag byte, plus 1 length byte, plus 3 content bytes,
            // for a total of 5.
            if (InteractionId.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(InteractionId);
            // Fields 2 to 15 have tags of 127 or less, so one tag byte is enough.
            // ComputeMessageSize includes the nested length prefix.
            if (actionCase_ == ActionOneofCase.Attack) size += 1 + CodedOutputStream.ComputeMessageSize(Attack);
            if (actionCase_ == ActionOneofCase.Gather) size += 1 + CodedOutputStream.ComputeMessageSize(Gather);
            if (actionCase_ == ActionOneofCase.PlaceFlag) size += 1 + CodedOutputStream.ComputeMessageSize(PlaceFlag);
            if (actionCase_ == ActionOneofCase.Travel) size += 1 + CodedOutputStream.ComputeMessageSize(Travel);
            if (actionCase_ == ActionOneofCase.Deploy) size += 1 + CodedOutputStream.ComputeMessageSize(Deploy);
            if (actionCase_ == ActionOneofCase.Recall) size += 1 + CodedOutputStream.ComputeMessageSize(Recall);
            if (actionCase_ == ActionOneofCase.CollectYield) size += 1 + CodedOutputStream.ComputeMessageSize(CollectYield);
            if (actionCase_ == ActionOneofCase.SetStance) size += 1 + CodedOutputStream.ComputeMessageSize(SetStance);
            if (actionCase_ == ActionOneofCase.EquipCompanion) size += 1 + CodedOutputStream.ComputeMessageSize(EquipCompanion);
            if (actionCase_ == ActionOneofCase.UnequipCompanion) size += 1 + CodedOutputStream.ComputeMessageSize(UnequipCompanion);
            if (actionCase_ == ActionOneofCase.StockShop) size += 1 + CodedOutputStream.ComputeMessageSize(StockShop);
            if (actionCase_ == ActionOneofCase.UnstockShop) size += 1 + CodedOutputStream.ComputeMessageSize(UnstockShop);
            if (actionCase_ == ActionOneofCase.ShopBuy) size += 1 + CodedOutputStream.ComputeMessageSize(ShopBuy);
            if (actionCase_ == ActionOneofCase.ShopSell) size += 1 + CodedOutputStream.ComputeMessageSize(ShopSell);
            // Two tag bytes from field 16 on, matching the two-byte raw tags that the writer emits
            // for these members.
            if (actionCase_ == ActionOneofCase.DropItem) size += 2 + CodedOutputStream.ComputeMessageSize(DropItem);
            if (actionCase_ == ActionOneofCase.PickupItem) size += 2 + CodedOutputStream.ComputeMessageSize(PickupItem);
            if (actionCase_ == ActionOneofCase.UseItem) size += 2 + CodedOutputStream.ComputeMessageSize(UseItem);
            if (actionCase_ == ActionOneofCase.AttackFlag) size += 2 + CodedOutputStream.ComputeMessageSize(AttackFlag);
            if (actionCase_ == ActionOneofCase.BurnFlag) size += 2 + CodedOutputStream.ComputeMessageSize(BurnFlag);
            if (actionCase_ == ActionOneofCase.RepairFlag) size += 2 + CodedOutputStream.ComputeMessageSize(RepairFlag);
            if (actionCase_ == ActionOneofCase.UpgradeFlag) size += 2 + CodedOutputStream.ComputeMessageSize(UpgradeFlag);
            if (actionCase_ == ActionOneofCase.SetFlagPolicy) size += 2 + CodedOutputStream.ComputeMessageSize(SetFlagPolicy);
            if (actionCase_ == ActionOneofCase.RenameFlag) size += 2 + CodedOutputStream.ComputeMessageSize(RenameFlag);
            if (actionCase_ == ActionOneofCase.TravelToLocation) size += 2 + CodedOutputStream.ComputeMessageSize(TravelToLocation);
            // Unknown fields add their own encoded size, which the writer later emits after the
            // known fields.
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public void MergeFrom(InteractCommand other)
        {
            // Merging from null does nothing and leaves this instance unchanged.
            if (other == null) return;
            // Only a non-empty id overwrites. Merging in a message without an id keeps this
            // instance's id.
            if (other.InteractionId.Length != 0)
            {
                InteractionId = other.InteractionId;
            }
            // If other has no action, this switch changes nothing. If other has the same case as
            // this instance, the existing action is merged into field by field. If the case
            // differs, the getter returns null, so a new empty action replaces the old one and
            // then takes other's values.
            switch (other.ActionCase)
            {
                case ActionOneofCase.Attack:
                    // Creating the empty instance through the setter also switches actionCase_ to
                    // Attack before the merge runs.
                    if (Attack == null) Attack = new AttackAction();
                    Attack.MergeFrom(other.Attack);
                    break;
                case ActionOneofCase.Gather:
                    if (Gather == null) Gather = new GatherAction();
                    Gather.MergeFrom(other.Gather);
                    break;
                case ActionOneofCase.PlaceFlag:
                    if (PlaceFlag == null) PlaceFlag = new PlaceFlagAction();
                    PlaceFlag.MergeFrom(other.PlaceFlag);
                    break;
                case ActionOneofCase.Travel:
                    if (Travel == null) Travel = new TravelAction();
                    Travel.MergeFrom(other.Travel);
                    break;
                case ActionOneofCase.Deploy:
                    if (Deploy == null) Deploy = new DeployAction();
                    Deploy.MergeFrom(other.Deploy);
                    break;
                case ActionOneofCase.Recall:
                    if (Recall == null) Recall = new RecallAction();
                    Recall.MergeFrom(other.Recall);
                    break;
                case ActionOneofCase.CollectYield:
                    if (CollectYield == null) CollectYield = new CollectYieldAction();
                    CollectYield.MergeFrom(other.CollectYield);
                    break;
                case ActionOneofCase.SetStance:
                    if (SetStance == null) SetStance = new SetStanceAction();
                    SetStance.MergeFrom(other.SetStance);
                    break;
                case ActionOneofCase.EquipCompanion:
                    if (EquipCompanion == null) EquipCompanion = new EquipCompanionAction();
                    EquipCompanion.MergeFrom(other.EquipCompanion);
                    break;
                case ActionOneofCase.UnequipCompanion:
                    if (UnequipCompanion == null) UnequipCompanion = new UnequipCompanionAction();
                    UnequipCompanion.MergeFrom(other.UnequipCompanion);
                    break;
                case ActionOneofCase.StockShop:
                    if (StockShop == null) StockShop = new StockShopAction();
                    StockShop.MergeFrom(other.StockShop);
                    break;
                case ActionOneofCase.UnstockShop:
                    if (UnstockShop == null) UnstockShop = new UnstockShopAction();
                    UnstockShop.MergeFrom(other.UnstockShop);
                    break;
                case ActionOneofCase.ShopBuy:
                    if (ShopBuy == null) ShopBuy = new ShopBuyAction();
                    ShopBuy.MergeFrom(other.ShopBuy);
                    break;
                case ActionOneofCase.ShopSell:
                    if (ShopSell == null) ShopSell = new ShopSellAction();
                    ShopSell.MergeFrom(other.ShopSell);
                    break;
                case ActionOneofCase.DropItem:
                    if (DropItem == null) DropItem = new DropItemAction();
                    DropItem.MergeFrom(other.DropItem);
                    break;
                case ActionOneofCase.PickupItem:
                    if (PickupItem == null) PickupItem = new PickupItemAction();
                    PickupItem.MergeFrom(other.PickupItem);
                    break;
                case ActionOneofCase.UseItem:
                    if (UseItem == null) UseItem = new UseItemAction();
                    UseItem.MergeFrom(other.UseItem);
                    break;
                case ActionOneofCase.AttackFlag:
                    if (AttackFlag == null) AttackFlag = new AttackFlagAction();
                    AttackFlag.MergeFrom(other.AttackFlag);
                    break;
                case ActionOneofCase.BurnFlag:
                    if (BurnFlag == null) BurnFlag = new BurnFlagAction();
                    BurnFlag.MergeFrom(other.BurnFlag);
                    break;
                case ActionOneofCase.RepairFlag:
                    if (RepairFlag == null) RepairFlag = new RepairFlagAction();
                    RepairFlag.MergeFrom(other.RepairFlag);
                    break;
                case ActionOneofCase.UpgradeFlag:
                    if (UpgradeFlag == null) UpgradeFlag = new UpgradeFlagAction();
                    UpgradeFlag.MergeFrom(other.UpgradeFlag);
                    break;
                case ActionOneofCase.SetFlagPolicy:
                    if (SetFlagPolicy == null) SetFlagPolicy = new SetFlagPolicyAction();
                    SetFlagPolicy.MergeFrom(other.SetFlagPolicy);
                    break;
                case ActionOneofCase.RenameFlag:
                    if (RenameFlag == null) RenameFlag = new RenameFlagAction();
                    RenameFlag.MergeFrom(other.RenameFlag);
                    break;
                // Merging into a fresh instance copies other's TravelToLocation values into this
                // instance's own object, not other's object itself.
                case ActionOneofCase.TravelToLocation:
                    if (TravelToLocation == null) TravelToLocation = new TravelToLocationAction();
                    TravelToLocation.MergeFrom(other.TravelToLocation);
                    break;
            }
            // Unknown fields from both sides are combined rather than replaced, so data preserved
            // in either message is kept.
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            // The stream's buffer reader calls InternalMergeFrom. Fields that are already set stay
            // set unless the input provides a new value for them.
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            // ReadTag returns 0 at the end of the input, or at the end of the current
            // length-limited nested message, which ends the loop.
            while ((tag = input.ReadTag()) != 0)
            {
                // Wire type 4 marks the end of a group. Returning here leaves the end-group tag
                // for the caller that opened the group.
                if ((tag & 7) == 4)
                {
                    return;
                }
                switch (tag)
                {
                    // Any tag not listed is kept as an unknown field instead of causing a failure.
                    // This includes a known field number arriving with an unexpected wire type,
                    // such as field 2 as a varint (tag 16).
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10:
                        // If the id appears more than once, each read overwrites the last, so the
                        // final value in the input wins.
                        InteractionId = input.ReadString();
                        break;
                    case 18:
                    {
                        // The new instance is seeded with the current Attack only when Attack is
                        // the active case. Repeated Attack fields in the stream therefore merge,
                        // while an Attack that follows a different action replaces that action.
                        var message = new AttackAction();
                        if (actionCase_ == ActionOneofCase.Attack) message.MergeFrom(Attack);
                        input.ReadMessage(message);
                        // Assigning through the property after the read sets actionCase_ to
                        // Attack.
                        Attack = message;
                        break;
                    }
                    case 26:
                    {
                        var message = new GatherAction();
                        if (actionCase_ == ActionOneofCase.Gather) message.MergeFrom(Gather);
                        input.ReadMessage(message);
                        Gather = message;
                        break;
                    }
                    case 34:
                    {
                        var message = new PlaceFlagAction();
                        if (actionCase_ == ActionOneofCase.PlaceFlag) message.MergeFrom(PlaceFlag);
                        input.ReadMessage(message);
                        PlaceFlag = message;
                        break;
                    }
                    case 42:
                    {
                        var message = new TravelAction();
                        if (actionCase_ == ActionOneofCase.Travel) message.MergeFrom(Travel);
                        input.ReadMessage(message);
                        Travel = message;
                        break;
                    }
                    case 50:
                    {
                        var message = new DeployAction();
                        if (actionCase_ == ActionOneofCase.Deploy) message.MergeFrom(Deploy);
                        input.ReadMessage(message);
                        Deploy = message;
                        break;
                    }
                    case 58:
                    {
                        var message = new RecallAction();
                        if (actionCase_ == ActionOneofCase.Recall) message.MergeFrom(Recall);
                        input.ReadMessage(message);
                        Recall = message;
                        break;
                    }
                    case 66:
                    {
                        var message = new CollectYieldAction();
                        if (actionCase_ == ActionOneofCase.CollectYield) message.MergeFrom(CollectYield);
                        input.ReadMessage(message);
                        CollectYield = message;
                        break;
                    }
                    case 74:
                    {
                        var message = new SetStanceAction();
                        if (actionCase_ == ActionOneofCase.SetStance) message.MergeFrom(SetStance);
                        input.ReadMessage(message);
                        SetStance = message;
                        break;
                    }
                    case 82:
                    {
                        var message = new EquipCompanionAction();
                        if (actionCase_ == ActionOneofCase.EquipCompanion) message.MergeFrom(EquipCompanion);
                        input.ReadMessage(message);
                        EquipCompanion = message;
                        break;
                    }
                    case 90:
                    {
                        var message = new UnequipCompanionAction();
                        if (actionCase_ == ActionOneofCase.UnequipCompanion) message.MergeFrom(UnequipCompanion);
                        input.ReadMessage(message);
                        UnequipCompanion = message;
                        break;
                    }
                    case 98:
                    {
                        var message = new StockShopAction();
                        if (actionCase_ == ActionOneofCase.StockShop) message.MergeFrom(StockShop);
                        input.ReadMessage(message);
                        StockShop = message;
                        break;
                    }
                    case 106:
                    {
                        var message = new UnstockShopAction();
                        if (actionCase_ == ActionOneofCase.UnstockShop) message.MergeFrom(UnstockShop);
                        input.ReadMessage(message);
                        UnstockShop = message;
                        break;
                    }
                    case 114:
                    {
                        var message = new ShopBuyAction();
                        if (actionCase_ == ActionOneofCase.ShopBuy) message.MergeFrom(ShopBuy);
                        input.ReadMessage(message);
                        ShopBuy = message;
                        break;
                    }
                    case 122:
                    {
                        var message = new ShopSellAction();
                        if (actionCase_ == ActionOneofCase.ShopSell) message.MergeFrom(ShopSell);
                        input.ReadMessage(message);
                        ShopSell = message;
                        break;
                    }
                    // 130 is the decoded tag value for field 16, not its first wire byte. ReadTag
                    // has already joined the two varint bytes into one number.
                    case 130:
                    {
                        var message = new DropItemAction();
                        if (actionCase_ == ActionOneofCase.DropItem) message.MergeFrom(DropItem);
                        input.ReadMessage(message);
                        DropItem = message;
                        break;
                    }
                    case 138:
                    {
                        var message = new PickupItemAction();
                        if (actionCase_ == ActionOneofCase.PickupItem) message.MergeFrom(PickupItem);
                        input.ReadMessage(message);
                        PickupItem = message;
                        break;
                    }
                    case 146:
                    {
                        var message = new UseItemAction();
                        if (actionCase_ == ActionOneofCase.UseItem) message.MergeFrom(UseItem);
                        input.ReadMessage(message);
                        UseItem = message;
                        break;
                    }
                    case 154:
                    {
                        var message = new AttackFlagAction();
                        if (actionCase_ == ActionOneofCase.AttackFlag) message.MergeFrom(AttackFlag);
                        input.ReadMessage(message);
                        AttackFlag = message;
                        break;
                    }
                    case 162:
                    {
                        var message = new BurnFlagAction();
                        if (actionCase_ == ActionOneofCase.BurnFlag) message.MergeFrom(BurnFlag);
                        input.ReadMessage(message);
                        BurnFlag = message;
                        break;
                    }
                    case 170:
                    {
                        var message = new RepairFlagAction();
                        if (actionCase_ == ActionOneofCase.RepairFlag) message.MergeFrom(RepairFlag);
                        input.ReadMessage(message);
                        RepairFlag = message;
                        break;
                    }
                    case 178:
                    {
                        var message = new UpgradeFlagAction();
                        if (actionCase_ == ActionOneofCase.UpgradeFlag) message.MergeFrom(UpgradeFlag);
                        input.ReadMessage(message);
                        UpgradeFlag = message;
                        break;
                    }
                    case 186:
                    {
                        var message = new SetFlagPolicyAction();
                        if (actionCase_ == ActionOneofCase.SetFlagPolicy) message.MergeFrom(SetFlagPolicy);
                        input.ReadMessage(message);
                        SetFlagPolicy = message;
                        break;
                    }
                    case 194:
                    {
                        var message = new RenameFlagAction();
                        if (actionCase_ == ActionOneofCase.RenameFlag) message.MergeFrom(RenameFlag);
                        input.ReadMessage(message);
                        RenameFlag = message;
                        break;
                    }
                    // Tag 202 is field 25, the last member. Any higher field number falls through
                    // to the default branch and is kept as unknown data.
                    case 202:
                    {
                        var message = new TravelToLocationAction();
                        if (actionCase_ == ActionOneofCase.TravelToLocation) message.MergeFrom(TravelToLocation);
                        input.ReadMessage(message);
                        TravelToLocation = message;
                        break;
                    }
                }
            }
        }

        /// <summary>Which member of the <c>action</c> oneof is set.</summary>
        public enum ActionOneofCase
        {
            /// <summary>
            /// Each value equals its member's field number, so a case maps straight to its wire
            /// field. None (0) means no action. Field 1, the id, has no entry here because it is
            /// not part of the oneof.
            /// </summary>
            None = 0,
            Attack = 2,
            Gather = 3,
            PlaceFlag = 4,
            Travel = 5,
            Deploy = 6,
            Recall = 7,
            CollectYield = 8,
            SetStance = 9,
            EquipCompanion = 10,
            UnequipCompanion = 11,
            StockShop = 12,
            UnstockShop = 13,
            ShopBuy = 14,
            ShopSell = 15,
            DropItem = 16,
            PickupItem = 17,
            UseItem = 18,
            AttackFlag = 19,
            BurnFlag = 20,
            RepairFlag = 21,
            UpgradeFlag = 22,
            SetFlagPolicy = 23,
            RenameFlag = 24,
            /// <summary>
            /// Adding a member means adding a value here and a matching branch in the copy
            /// constructor, Equals, GetHashCode, the writer, the size count, MergeFrom and the
            /// parse loop.
            /// </summary>
            TravelToLocation = 25,
        }
    }
}
