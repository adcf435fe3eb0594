using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BsonParser;
using ByteSerializer;
using DravaRia;
using DravaRia.AtgCommunication;
using DryIoc;
using DryIoc.MefAttributedModel;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using PelraViaModule = PelraVia.PelraVia;
using Serializer = ByteSerializer.ByteSerializer;

namespace DeviceUtility.Tests.Blocks
{
    /// <summary>
    /// The device data model of PelraVia: the block types registered at start, raw frames parsed into
    /// typed blocks, and the status descriptors that point into the blocks.
    /// </summary>
    [TestClass]
    public class PelraViaTests
    {
        /// <summary>
        /// Header (component, index, revision, block type, body length) followed by the body.
        /// </summary>
        private static byte[] Block(byte component, byte index, ushort revision, uint type, byte[] body)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(component);
            writer.Write(index);
            writer.Write(revision);
            writer.Write(type);
            writer.Write((uint)body.Length);
            writer.Write(body);
            return stream.ToArray();
        }

        /// <summary>
        /// The blocks of the program assembly, as the module registers them at start.
        /// </summary>
        internal static BlockManager RegisteredManager()
        {
            var blockManager = new BlockManager();
            blockManager.RegisterBlocks(LoadableTypes.Of(typeof(BlockManager).Assembly));
            return blockManager;
        }

        [TestMethod]
        public void Start_RegistersTheProgramAssemblyOnce()
        {
            // The module as the container exports it, importing the block manager. PelraVia and
            // DravaRia are one assembly here: a second scan of it would throw.
            var blockManager = new Mock<IBlockManager>();
            var container = new Container().WithMefAttributedModel();
            container.RegisterExports(new Assembly[] { new LoadableTypes(typeof(PelraViaModule)) });
            container.RegisterInstance(blockManager.Object);

            container.Resolve<PelraViaModule>().OnInitialized(null);

            blockManager.Verify(x => x.RegisterBlocks(typeof(BasisInfo).Assembly), Times.Once());
            blockManager.Verify(x => x.RegisterBlocks(It.IsAny<Assembly>()), Times.Once());
        }

        [TestMethod]
        public void FrameOfTwoBlocks_ParsesIntoTypedBlocks()
        {
            var blockManager = RegisteredManager();
            Assert.AreEqual(typeof(BasisInfo), blockManager.GetType(10));
            Assert.AreEqual(typeof(DigitalIn), blockManager.GetType((uint)BlockType.BLOCK_DIGITAL_IN));

            var status = new byte[64];
            BitConverter.GetBytes((ushort)0x1234).CopyTo(status, 10);
            var frame = Block(16, 1, 3, 41, BitConverter.GetBytes(12.5f)).Concat(Block(41, 2, 0, 1104, status)).ToArray();
            var blocks = blockManager.CreateBlocksFromBytes(frame).ToList();

            Assert.AreEqual(2, blocks.Count);
            var tach = (TachIn)blocks[0];
            Assert.AreEqual(12.5f, tach._SimulationTachFreq);
            Assert.AreEqual((byte)16, tach.ComponentAddr);
            Assert.AreEqual((byte)1, tach.Index);
            Assert.AreEqual((ushort)3, tach.Revision);
            var logic = (LogicBlockStatus)blocks[1];
            Assert.AreEqual((ushort)0x1234, logic._Status[5]);
            Assert.AreEqual((byte)2, logic.Index);
        }

        [TestMethod]
        public void WrongSizeAndUnknownType_KeepTheirBytes_AndParsingGoesOn()
        {
            var frame = Block(16, 1, 0, 41, new byte[6])
                .Concat(Block(7, 2, 0, 0xFFFF0u, new byte[] { 1, 2, 3 }))
                .Concat(Block(16, 3, 0, 41, BitConverter.GetBytes(2f))).ToArray();

            var blocks = RegisteredManager().CreateBlocksFromBytes(frame).ToList();

            Assert.AreEqual(3, blocks.Count);
            var malformed = (MalformedBlock)blocks[0];
            Assert.AreEqual(41u, malformed.BlockType);
            Assert.AreEqual(6, malformed.BlockBytes.Length);
            Assert.AreEqual((byte)1, malformed.Index);
            var unknown = (UnknownBlock)blocks[1];
            Assert.AreEqual(0xFFFF0u, unknown.BlockType);
            CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, unknown.BlockBytes);
            Assert.AreEqual((byte)7, unknown.ComponentAddr);
            Assert.AreEqual(2f, ((TachIn)blocks[2])._SimulationTachFreq);
        }

        [TestMethod]
        public void CutFrame_Throws()
        {
            var blockManager = RegisteredManager();
            var block = Block(16, 1, 0, 41, BitConverter.GetBytes(2f));

            // Cut inside the second header, and inside the body.
            Assert.ThrowsExactly<MalformedBlockException>(() => blockManager.CreateBlocksFromBytes(block.Concat(block.Take(5)).ToArray()));
            Assert.ThrowsExactly<MalformedBlockException>(() => blockManager.CreateBlocksFromBytes(block.Take(block.Length - 1).ToArray()));
        }

        [TestMethod]
        public void RegisteringATypeIdTwice_Throws()
        {
            var blockManager = RegisteredManager();

            // This assembly holds a second block with id 1, the id of Sensor.
            var ex = Assert.ThrowsExactly<Exception>(() => blockManager.RegisterBlocks(typeof(PelraViaTests).Assembly));

            StringAssert.Contains(ex.Message, "BlockTypeId Conflict");
            Assert.AreEqual(typeof(Sensor), blockManager.GetType(1));
        }

        [TestMethod]
        public void NewCurrentOutBlock_HasAMeasuringRangeOfNonZeroSpan()
        {
            // The container creates the block that a profile fills; an output without a source
            // keeps this range.
            var block = new AtgContainer().GetBlock<CurrentOut>((byte)7, (byte)1);

            Assert.IsTrue(block.Measrangemin < block.Measrangemax, $"{block.Measrangemin}..{block.Measrangemax}");
        }

        [TestMethod]
        public void StatusDescriptor_PointsAtItsField()
        {
            var doc = new BsonDocument();
            Zalmevan2MonitorStatusData.AddSystemStatusData(doc);

            // Where the second current output state lies: the first byte that changes with it.
            var block = new SystemStatusExt();
            var before = Serializer.ToByte(block);
            block._CurrentOutStatus[1] = 0xFFFF;
            var after = Serializer.ToByte(block);
            var offset = Enumerable.Range(0, before.Length).First(i => before[i] != after[i]);

            var raw = doc.GetElementValue<BlockDataSource>("Developer.Status.System.CurrentOutState.2.Raw.DS");
            Assert.AreEqual((byte)0x19, raw.Component);
            Assert.AreEqual((byte)1, raw.Index);
            Assert.AreEqual(offset, (int)raw.Offset);
            Assert.AreEqual((byte)0x81, raw.ScrDataType);
            var flag = doc.GetElementValue<BlockDataSource>("Developer.Status.System.CurrentOutState.2.STATUS_CURR_OUT_SUPPRESSED.DS");
            Assert.AreEqual(offset, (int)flag.Offset);
            Assert.AreEqual((ushort)2, flag.Lenght);
            Assert.AreEqual((byte)0x08, flag.ScrDataType);
            Assert.AreEqual((uint)new CurrentOutStateConst().STATUS_CURR_OUT_SUPPRESSED, flag.BitMask);
        }
    }

    /// <summary>
    /// A block that takes the id of Sensor.
    /// </summary>
    [BlockType(1)]
    public class SecondSensorBlock : AbstractBlock, ByteSerializable
    {
        [IncludeInStream]
        public byte _Value;
    }
}
