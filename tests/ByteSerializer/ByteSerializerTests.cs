using System;
using System.Linq;
using System.Text;
using ByteSerializer;
using CommonServiceLocator;
using DravaRia;
using DravaRia.AtgCommunication;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using Serializer = ByteSerializer.ByteSerializer;

namespace DeviceUtility.Tests.Serialization
{
    /// <summary>
    /// Byte layout of the blocks of PelraVia, written and read through ByteSerializer (the container of
    /// DravaRia in tests/DravaRia).
    /// </summary>
    [TestClass]
    public class ByteSerializerTests
    {
        private const int HeaderLength = 12;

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

        [TestMethod]
        public void BitFields_PackIntoRunsOfTheirType()
        {
            // Five one-bit flags and an 11-bit field share one ushort, first field in bit 0.
            var card = new CardStatus { _flag_configured = 1, _flag_addressmismatch = 1, _flag_is_bootloader = 1, _flag_reserved = 0x5A5 };
            var bytes = card.ToByte();
            Assert.AreEqual(4 + 2 + 22, bytes.Length);
            Assert.AreEqual((ushort)(1 | 4 | 16 | (0x5A5 << 5)), BitConverter.ToUInt16(bytes, 4));
            var card2 = Serializer.CreateAndFill<CardStatus>(bytes);
            Assert.AreEqual(0, card2._flag_connected);
            Assert.AreEqual(1, card2._flag_is_bootloader);
            Assert.AreEqual(0x5A5, card2._flag_reserved);

            // One-bit byte fields fill bytes: relay 1's state is bit 72, input 1's force bit 136.
            var force = new BobRelayForceData { _ro_state_1 = 1, _di_force_1 = 1 };
            bytes = force.ToByte();
            Assert.AreEqual(34, bytes.Length);
            CollectionAssert.AreEqual(new[] { 9, 17 }, Enumerable.Range(0, 34).Where(i => bytes[i] != 0).ToArray());
            Assert.AreEqual(1, bytes[9]);
            Assert.AreEqual(1, bytes[17]);
            var force2 = Serializer.CreateAndFill<BobRelayForceData>(bytes);
            Assert.AreEqual(1, force2._ro_state_1);
            Assert.AreEqual(1, force2._di_force_1);
            Assert.AreEqual(0, force2._di_state_1);
        }

        [TestMethod]
        public void Utf8String_KeepsItsFixedLength()
        {
            // Eleven three-byte characters do not fit 32 bytes: ten stay, no character is split.
            var user = new UserStatus { _LoginName = "admin", _FirstName = "Jürgen", _LastName = new string('你', 11), _Role = UserRoleType.OPC_UA };
            var bytes = user.ToByte();

            CollectionAssert.AreEqual(Encoding.UTF8.GetBytes("Jürgen").Concat(new byte[25]).ToArray(), bytes.Skip(32).Take(32).ToArray());
            CollectionAssert.AreEqual(Encoding.UTF8.GetBytes(new string('你', 10)).Concat(new byte[2]).ToArray(), bytes.Skip(64).Take(32).ToArray());
            Assert.AreEqual(4, bytes[96]);
            var user2 = new UserStatus();
            Serializer.FillFields(user2, bytes);
            Assert.AreEqual("admin", user2._LoginName);
            Assert.AreEqual("Jürgen", user2._FirstName);
            Assert.AreEqual(new string('你', 10), user2._LastName);
            // A payload that ends inside a string field is refused.
            Assert.ThrowsExactly<ArgumentOutOfRangeException>(() => Serializer.CreateAndFill<UserStatus>(bytes.Take(40).ToArray()));
        }

        [TestMethod]
        public void PositionOfNestedArrayElement_PointsIntoTheBlockBody()
        {
            var block = new StatusData();
            block._OrderResult._Order[3]._Mag = 4.5f;
            var system = new SystemStatus();
            int monitor = 7;
            system._MonitoringStatus[monitor - 1] = 0x1234;

            var magnitude = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(new BlockAddress(BlockAddress.COMPONENT_STATUSDATA, 1), s => s._OrderResult._Order[3]._Mag);
            var monitoring = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(new BlockAddress(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1), s => s._MonitoringStatus[monitor - 1]);

            // Offsets count from the end of the block header, as the status parsers read them.
            Assert.AreEqual(0x86, magnitude.ScrDataType);
            Assert.AreEqual(4.5f, BitConverter.ToSingle(block.GetBlockBytes(), HeaderLength + magnitude.Offset));
            Assert.AreEqual(0x81, monitoring.ScrDataType);
            Assert.AreEqual(0x1234, BitConverter.ToUInt16(system.GetBlockBytes(), HeaderLength + monitoring.Offset));
            // An enum field reports its enum type, which the descriptors refuse.
            Assert.ThrowsExactly<Exception>(() => BlockDataSourceHelper.CreateBlockDataSource<UserStatus, UserRoleType>(new BlockAddress(42, 1), s => s._Role));
        }
    }
}
