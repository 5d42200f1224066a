/*
 * Checks the generated protobuf contract types through their descriptors and with hand-built
 * frames. For every message in the three descriptor files, each field is set alone and must
 * serialize to exactly one entry under its own field number and wire type, then parse back equal
 * and non-empty; meanwhile one message collects all the fields and must round-trip and clone
 * equal. Set supplies a non-default value for each field type and WireTypeOf gives the wire type
 * the tag must carry. The second test round-trips concrete client and server frames and checks
 * that an unknown field survives re-serialization.
 */
using System;
using System.Collections;
using System.Linq;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Rallavik.Contracts.Protobuf.Common.V1;
using Rallavik.Contracts.Protobuf.World.V1;
using Xunit;

namespace WalkingSkeleton.Tests
{
    public class ContractsTests
    {
        [Fact]
        public void EveryMessageWritesEachFieldUnderItsDescriptorTagAndParsesBackEqual()
        {
            var files = new[] { CommonReflection.Descriptor, RealtimeReflection.Descriptor, WorldWorkerReflection.Descriptor };
            // Both files must hold the very same common descriptor instance as their first
            // dependency, not merely an equal one.
            Assert.Same(CommonReflection.Descriptor, RealtimeReflection.Descriptor.Dependencies[0]);
            Assert.Same(CommonReflection.Descriptor, WorldWorkerReflection.Descriptor.Dependencies[0]);
            var messages = files.SelectMany(f => f.MessageTypes).ToList();
            // A fixed total; adding or removing a message in any of the three files makes this
            // fail until the number is changed.
            Assert.Equal(148, messages.Count);
            foreach (MessageDescriptor md in messages)
            {
                IMessage all = md.Parser.ParseFrom(ByteString.Empty);
                Assert.Same(md, all.Descriptor);
                foreach (FieldDescriptor fd in md.Fields.InFieldNumberOrder())
                {
                    IMessage one = md.Parser.ParseFrom(ByteString.Empty);
                    Set(one, fd);
                    // A field outside any real oneof gives null and is always set; a oneof member
                    // is set only while its oneof is still empty, because setting a second member
                    // would clear the first, so all keeps the lowest-numbered member.
                    if (fd.RealContainingOneof?.Accessor.GetCaseFieldDescriptor(all) == null) Set(all, fd);
                    byte[] bytes = one.ToByteArray();
                    var input = new CodedInputStream(bytes);
                    uint tag = input.ReadTag();
                    // The tag is the field number shifted left three bits, ORed with the wire
                    // type; for example field 3 as an Int32 gives (3 << 3) | 0 = 24.
                    Assert.True(tag == WireFormat.MakeTag(fd.FieldNumber, WireTypeOf(fd.FieldType)), $"{md.Name}.{fd.Name}: tag {tag}");
                    input.SkipLastField();
                    // After skipping the one value the stream must be empty, proving nothing else
                    // was written; a message field set to an empty message still writes a
                    // zero-length entry, so it passes too.
                    Assert.True(input.IsAtEnd, $"{md.Name}.{fd.Name}: more than the one field written");
                    IMessage parsed = md.Parser.ParseFrom(bytes);
                    // Comparing with an empty message proves the value Set chose did not read back
                    // as the default.
                    Assert.True(one.Equals(parsed) && !parsed.Equals(md.Parser.ParseFrom(ByteString.Empty)), $"{md.Name}.{fd.Name}: parsed back unequal");
                }
                IMessage back = md.Parser.ParseFrom(all.ToByteArray());
                Assert.True(all.Equals(back) && all.GetHashCode() == back.GetHashCode(), md.Name + ": parsed back unequal");
                Assert.True(all.Equals(Clone(all)), md.Name + ": clone unequal");
            }
        }

        [Fact]
        public void FramesRoundTripThroughBytes()
        {
            var move = new ClientFrame { Sequence = 7, Move = new ClientMove { InputSequence = 3, Target = new WorldPosition { Longitude = 18.07, Latitude = 59.33 } } };
            var interact = new ClientFrame { Sequence = 8, Interact = new InteractCommand { InteractionId = "i-1", Gather = new GatherAction { NodeId = "node-9" } } };
            var snapshot = new EntitySnapshot { SnapshotSequence = 42, PartitionId = "p-1", ServerNowUnixMs = 1_700_000_000_000, Tunables = new WorldTunables { MovementRadiusMeters = 250.5 } };
            snapshot.Entities.Add(new EntityState { EntityId = "e-1", Kind = EntityKind.Enemy, Position = new WorldPosition { Longitude = -0.12, Latitude = 51.5 }, Vitals = new CombatantVitals { Hp = 5, MaxHp = 10 } });
            snapshot.Entities.Add(new EntityState { EntityId = "e-2", Kind = EntityKind.Player, Busy = new BusyState { Action = "gather", EndsAtUnixMs = 99 } });
            var server = new ServerFrame { Sequence = 9, Snapshot = snapshot };

            ClientFrame moveBack = ClientFrame.Parser.ParseFrom(move.ToByteArray());
            Assert.Equal(ClientFrame.FrameOneofCase.Move, moveBack.FrameCase);
            Assert.Equal(move, moveBack);
            Assert.Equal(59.33, moveBack.Move.Target.Latitude);
            ClientFrame interactBack = ClientFrame.Parser.ParseFrom(interact.ToByteArray());
            Assert.Equal(ClientFrame.FrameOneofCase.Interact, interactBack.FrameCase);
            Assert.Equal(InteractCommand.ActionOneofCase.Gather, interactBack.Interact.ActionCase);
            Assert.Equal("node-9", interactBack.Interact.Gather.NodeId);
            ServerFrame serverBack = ServerFrame.Parser.ParseFrom(server.ToByteArray());
            Assert.Equal(ServerFrame.FrameOneofCase.Snapshot, serverBack.FrameCase);
            Assert.Equal(server, serverBack);
            Assert.Equal(new[] { "e-1", "e-2" }, serverBack.Snapshot.Entities.Select(e => e.EntityId));
            Assert.Equal(EntityKind.Enemy, serverBack.Snapshot.Entities[0].Kind);
            Assert.Equal(250.5, serverBack.Snapshot.Tunables.MovementRadiusMeters);
            byte[] newer = server.ToByteArray().Concat(new byte[] { 0x98, 0x06, 0x2A }).ToArray(); // field 99 = 42, unknown to this client
            Assert.Equal(newer, ServerFrame.Parser.ParseFrom(newer).ToByteArray());
        }

        /// <summary>
        /// Clone is found by reflection on the concrete generated class, since IMessage itself has
        /// no Clone.
        /// </summary>
        private static IMessage Clone(IMessage message) => (IMessage)message.GetType().GetMethod("Clone", Type.EmptyTypes).Invoke(message, null);

        private static void Set(IMessage message, FieldDescriptor fd)
        {
            // Values tie to the field number so fields differ: field 2 as Int32 gives 2007, field
            // 1 as Int64 gives 1 << 40 = 1099511627776, field 5 as String gives "v5"; an enum
            // takes the last declared value.
            object value = fd.FieldType switch
            {
                FieldType.Int32 => (object)(fd.FieldNumber * 1000 + 7),
                FieldType.Int64 => (long)fd.FieldNumber << 40,
                FieldType.Bool => true,
                FieldType.Double => fd.FieldNumber + 0.25,
                FieldType.String => "v" + fd.FieldNumber,
                FieldType.Bytes => ByteString.CopyFromUtf8("b" + fd.FieldNumber),
                FieldType.Enum => Enum.ToObject(fd.EnumType.ClrType, fd.EnumType.Values.Last().Number),
                FieldType.Message => fd.MessageType.Parser.ParseFrom(ByteString.Empty),
                _ => throw new InvalidOperationException(fd.Name + ": " + fd.FieldType),
            };
            // A repeated field gets the live list from the accessor and one element appended; a
            // singular field is assigned.
            if (fd.IsRepeated) ((IList)fd.Accessor.GetValue(message)).Add(value);
            else fd.Accessor.SetValue(message, value);
        }

        /// <summary>
        /// Double and the fixed 64-bit types are 8-byte Fixed64, the 32-bit fixed types and Float
        /// are Fixed32, strings, bytes and messages are length-delimited, and every other type,
        /// including bool and enum, is a varint.
        /// </summary>
        private static WireFormat.WireType WireTypeOf(FieldType type) => type switch
        {
            FieldType.Double or FieldType.Fixed64 or FieldType.SFixed64 => WireFormat.WireType.Fixed64,
            FieldType.Float or FieldType.Fixed32 or FieldType.SFixed32 => WireFormat.WireType.Fixed32,
            FieldType.String or FieldType.Bytes or FieldType.Message => WireFormat.WireType.LengthDelimited,
            _ => WireFormat.WireType.Varint,
        };
    }
}
