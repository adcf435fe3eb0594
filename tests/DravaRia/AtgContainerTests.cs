/*
 * Checks the DravaRia wire model against known bytes and behaviours. A class-wide setup points the
 * static service locator at a block manager, so blocks can resolve their type ids. Each container
 * test builds a fresh fixture container and then checks one thing: the byte round trip, deep
 * cloning with revision merging, BasisInfo version handling, XML round trips of device keys, or
 * state-machine dispatch. No test keeps or shares instance state; only the locator provider is
 * shared.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BsonParser;
using CommonServiceLocator;
using DravaRia;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.GeneratedCode;
using Serializer = ByteSerializer.ByteSerializer;

namespace DeviceUtility.Tests.Communication
{
    /// <summary>
    /// The wire model of DravaRia: the container and its blocks, the BasisInfo block, the device key
    /// and the state dispatch.
    /// </summary>
    [TestClass]
    public class AtgContainerTests
    {
        /// <summary>
        /// The type id given to the UnknownBlock in the fixture; the round trip must return it
        /// unchanged.
        /// </summary>
        private const uint UnregisteredType = 0xFFFFFF00;

        /// <summary>
        /// Runs once before any test in the class and replaces the process-wide locator provider,
        /// so every later GetInstance&lt;IBlockManager&gt; call gets this manager.
        /// </summary>
        [ClassInitialize]
        public static void RegisterBlocks(TestContext context)
        {
            // Blocks find their type ids through the block manager in the service locator, which
            // the PelraVia module fills with the blocks of the program.
            var blockManager = Blocks.PelraViaTests.RegisteredManager();
            var locator = new Mock<IServiceLocator>();
            locator.Setup(x => x.GetInstance<IBlockManager>()).Returns(blockManager);
            ServiceLocator.SetLocatorProvider(() => locator.Object);
        }

        /// <summary>
        /// Index 7, a BasisInfo with revision 3 and a card name, and a three-byte UnknownBlock at
        /// (90, 2); each test gets its own copy, so edits in one test cannot leak into another.
        /// </summary>
        private static AtgContainer CreateContainer()
        {
            var info = new BasisInfo { Revision = 3 };
            info.SetValue("Card.Name", "Pump 1");
            var unknown = new UnknownBlock { BlockType = UnregisteredType, BlockBytes = new byte[] { 1, 2, 3 } };
            var container = new AtgContainer { Index = 7 };
            container.SetBlock(new BlockAddress(BlockAddress.COMPONENT_METADATA, 1), info);
            container.SetBlock(new BlockAddress(90, 2), unknown);
            return container;
        }

        [TestMethod]
        public void FromBytes_GivesTheBlocksBackAndTheSameBytes()
        {
            var container = CreateContainer();
            var status = new SystemStatus { _SystemStatus = 0x80000001, _AmbienteTemperature = 41.5f };
            status._MonitoringStatus[3] = 0xBEEF;
            container.SetBlock(new BlockAddress(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1), status);
            // Expected length: 8 container header + 3 × 12 block headers + 2048 BasisInfo + 3
            // unknown bytes + 220 SystemStatus = 2315 bytes.
            var bytes = container.GetBytes();
            var copy = AtgContainer.FromBytes(bytes);

            // Container header 8 bytes, then each block's 12-byte header and its body.
            Assert.AreEqual(8 + 12 + 2048 + 12 + 3 + 12 + 220, bytes.Length);
            // Re-serializing the parsed copy must give identical bytes, which also proves block
            // order survives parsing.
            CollectionAssert.AreEqual(bytes, copy.GetBytes());
            Assert.AreEqual(7, copy.Index);
            var info = copy.GetBlock<BasisInfo>(new BlockAddress<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1));
            Assert.AreEqual("Pump 1", info.GetValue<string>("Card.Name"));
            Assert.AreEqual((ushort)3, info.Revision);
            var status2 = copy.GetBlock<SystemStatus>(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1);
            Assert.AreEqual(0x80000001u, status2._SystemStatus);
            Assert.AreEqual(41.5f, status2._AmbienteTemperature);
            Assert.AreEqual(0xBEEF, status2._MonitoringStatus[3]);
            // A block type the program does not know passes through with its bytes.
            var unknown = copy.AllBlocks.Single(x => x.Item1 == (short)((90 << 8) + 2)).Item2 as UnknownBlock;
            // The block was found under the short key (90 << 8) + 2 = 23042: component in the high
            // byte, index in the low byte.
            Assert.AreEqual(UnregisteredType, unknown.BlockType);
            CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, unknown.BlockBytes);
            // Dropping the last byte leaves the final block's body short, and parsing must throw
            // rather than return a partial container.
            Assert.ThrowsExactly<MalformedBlockException>(() => AtgContainer.FromBytes(bytes.Take(bytes.Length - 1).ToArray()));
        }

        [TestMethod]
        public void Clone_IsADeepCopy_AndMergeBlockRevisionCopiesRevisions()
        {
            var container = CreateContainer();
            var clone = (AtgContainer)container.Clone();

            // Changes to the clone's BasisInfo and revisions must not reach the original, so the
            // clone cannot share block objects with it.
            clone.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1).SetValue("Card.Name", "Pump 2");
            clone.IncrementAllBlockRevision();
            Assert.AreEqual("Pump 1", container.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1).GetValue<string>("Card.Name"));
            Assert.AreEqual((ushort)3, container.GetBlockRevisionByAddress((short)((BlockAddress.COMPONENT_METADATA << 8) + 1)));

            // Merging is called on the original with the clone as argument, and afterwards the
            // clone's raised revision is back at 3.
            container.MergeBlockRevision(clone);
            Assert.AreEqual((ushort)3, clone.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1).Revision);
            // 0x0101 packs component 1 and index 1; the test expects null for that key, not a
            // revision.
            Assert.IsNull(container.GetBlockRevisionByAddress(0x0101));
        }

        [TestMethod]
        public void BasisInfo_ReadsVersion1And2_AndDropsDamagedContent()
        {
            // Version 1: 2-byte version, 2-byte length, raw BSON; version 2 (written) deflated.
            var doc = new BsonDocument();
            doc.SetElement("Card.Serial", 4711u);
            var bson = doc.GetBytes();
            // Version-1 layout in a 2048-byte block: version at offset 0, BSON length at offset 2,
            // raw BSON from offset 4.
            var v1 = new byte[2048];
            BitConverter.GetBytes((ushort)1).CopyTo(v1, 0);
            BitConverter.GetBytes((ushort)bson.Length).CopyTo(v1, 2);
            bson.CopyTo(v1, 4);
            var info = new BasisInfo();
            Serializer.FillFields(info, v1);
            Assert.AreEqual(4711u, info.GetValue<uint>("Card.Serial"));

            info.SetValue("Card.Name", "Pump 1");
            var v2 = Serializer.ToByte(info);
            Assert.AreEqual(2048, v2.Length);
            Assert.AreEqual((ushort)2, BitConverter.ToUInt16(v2, 0));
            var info2 = new BasisInfo();
            Serializer.FillFields(info2, v2);
            Assert.AreEqual(4711u, info2.GetValue<uint>("Card.Serial"));
            Assert.AreEqual("Pump 1", info2.GetValue<string>("Card.Name"));

            // An unknown version number makes FillFields drop the content instead of guessing a
            // layout.
            v2[0] = 3;
            Serializer.FillFields(info2, v2);
            Assert.IsFalse(info2.PathExist("Card.Name"));
            // Content that does not fit the fixed block is refused.
            var big = new BasisInfo();
            // 3000 seeded random bytes become 4000 base64 characters. Random data hardly deflates,
            // so the result cannot fit the 2048-byte block and ToByte throws.
            var noise = new byte[3000];
            new Random(1).NextBytes(noise);
            big.SetValue("Noise", Convert.ToBase64String(noise));
            Assert.ThrowsExactly<OutOfMemoryException>(() => Serializer.ToByte(big));
        }

        /// <summary>
        /// A public wrapper type with a key property, so XmlSerializer writes and reads the key as
        /// an element.
        /// </summary>
        public class DeviceEntry
        {
            public AtgDeviceKey XmlKey { get; set; }
            public string Name { get; set; }
        }

        [TestMethod]
        public void DeviceKey_WrittenToXml_ReadsBackEqual()
        {
            var serializer = new XmlSerializer(typeof(DeviceEntry));
            var key = new AtgDeviceKey(12, 3, "SN-0815");
            var writer = new StringWriter();
            serializer.Serialize(writer, new DeviceEntry { XmlKey = key, Name = "Pump" });

            var entry = (DeviceEntry)serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.AreEqual(key, entry.XmlKey);
            Assert.AreEqual(key.GetHashCode(), entry.XmlKey.GetHashCode());
            Assert.AreEqual("Pump", entry.Name);
            Assert.IsFalse(entry.XmlKey.IsVirtual);
            Assert.AreNotEqual(key, new AtgDeviceKey(12, 4, "SN-0815"));
            // A key made without a serial is virtual. Two virtual keys with the same numbers stay
            // unequal, so each virtual key is distinct.
            var virtualKey = new AtgDeviceKey(12, 3);
            Assert.IsTrue(virtualKey.IsVirtual);
            Assert.AreNotEqual(virtualKey, new AtgDeviceKey(12, 3));
        }

        private class Tick : IStateMachineEvent { }
        private class Other : IStateMachineEvent { }
        /// <summary>
        /// Derives from Tick, to show that a handler for a base type is not chosen.
        /// </summary>
        private class SubTick : Tick { }

        private class CountingState : AbstractState
        {
            public int Defaults;
            public AbstractState Next;

            public AbstractState OnTick(Tick evt) { return Next; }
            /// <summary>
            /// Counts every event that has no handler for its exact type, and stays in the current
            /// state.
            /// </summary>
            public override AbstractState DefaultEvtHandler(IStateMachineEvent evt) { Defaults++; return this; }
            public override void EnterState() { }
        }

        [TestMethod]
        public void State_DispatchesByTheEventsOwnType()
        {
            var next = new CountingState();
            var state = new CountingState { Next = next };

            // Tick reaches OnTick. Other, SubTick and null all fall to the default handler, which
            // gives the count of 3.
            Assert.AreSame(next, state.OnStateMachineEvent(new Tick()));
            Assert.AreSame(state, state.OnStateMachineEvent(new Other()));
            Assert.AreSame(state, state.OnStateMachineEvent(new SubTick()));
            Assert.AreSame(state, state.OnStateMachineEvent(null));
            Assert.AreEqual(3, state.Defaults);
        }
    }
}
