/*
 * Tests that the Modbus register map of a card is built from status metadata and that the
 * card-specific parser is called only for its own card type. Each test parses a tree made by
 * StatusTree into a fresh WendyModbusMappingSet and checks addresses, uids, types and bits per
 * range. The mocked card parser is registered once per class, so every test shares it. Its Verify
 * calls are filtered by the test's own set, so calls made by other tests do not count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BsonParser;
using DryIoc;
using GenericUIModule.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using WendyBaseInterface.Modbus;
using WendyBaseInterface.StatusParser;

namespace DeviceUtility.Tests.WendyBase
{
    /// <summary>
    /// The Modbus register map of a Wendy card (WendyBaseInterface WendyModbusParser into a WendyModbusMappingSet)
    /// made from a status tree that the test builds from status metadata with the program's
    /// WendyStatusParser; the card-specific parsers come from the App container.
    /// </summary>
    [TestClass]
    public class WendyModbusParserTests
    {
        /// <summary>
        /// Matches the type the mocked card parser reports; a tree with any other CardTypeId value,
        /// such as 0x7E, leaves the mock uncalled.
        /// </summary>
        private const ushort CardType = 0x7F;

        /// <summary>
        /// Static because ClassInitialize is static; one mock serves all tests of the class.
        /// </summary>
        private static Mock<IWendyCardModbusParser> cardParser;

        [ClassInitialize]
        public static void CreateContainer(TestContext context)
        {
            var container = AppContainer.Create();
            cardParser = new Mock<IWendyCardModbusParser>();
            cardParser.SetupGet(x => x.CardType).Returns(CardType);
            // Registered before any test parses, so the container holds this parser when
            // WendyModbusParser looks up parsers by card type.
            container.RegisterInstance<IWendyCardModbusParser>(cardParser.Object);
        }

        /// <summary>
        /// Status metadata of a card: each value with its Modbus uid (UID).
        /// </summary>
        private static StatusNodeElement StatusTree(ushort cardType)
        {
            // Each value has a ".C" element for the value and a ".UID" element for its Modbus uid;
            // the C value's type gives the register type.
            var bson = new BsonDocument();
            bson.SetElement("General.CardTypeId.C", cardType);
            bson.SetElement("General.CardTypeId.UID", (ushort)1);
            bson.SetElement("General.Slot.C", (ushort)4);
            bson.SetElement("General.Slot.UID", (ushort)2);
            bson.SetElement("General.OnlineState.C", true);
            bson.SetElement("General.OnlineState.UID", (ushort)3);
            bson.SetElement("General.CardState.Warning.C", false);
            bson.SetElement("General.CardState.Warning.UID", (ushort)4);
            bson.SetElement("General.CardState.Danger.C", false);
            bson.SetElement("General.CardState.Danger.UID", (ushort)5);
            bson.SetElement("General.Temperature.C", 41.5f);
            bson.SetElement("General.Temperature.UID", (ushort)6);
            bson.SetElement("General.SerialNo.C", "SN-0042");
            bson.SetElement("General.SerialNo.UID", (ushort)7);
            // No uid: takes no register.
            bson.SetElement("General.Rack.C", (ushort)1);
            bson.SetElement("Command.ResetLatch1.C", false);
            bson.SetElement("Command.ResetLatch1.UID", (ushort)8);
            bson.SetElement("Command.ResetLatch2.C", false);
            bson.SetElement("Command.ResetLatch2.UID", (ushort)9);

            // The document is written to bytes and read back, so the parser gets elements as they
            // are read from bytes, not as set here.
            var received = new BsonDocument();
            received.Read(bson.GetBytes());
            return (StatusNodeElement)new WendyStatusParser().GetStatusTree("Status", received.Elements);
        }

        /// <summary>
        /// A tuple compares by value, so CollectionAssert can match a mapping against the expected
        /// entries.
        /// </summary>
        private static Tuple<ushort, ushort, byte, ushort> Entry(ModbusMapping m)
        {
            return Tuple.Create(m.Address, m.Uid, m.TargetType, m.DestinationBit);
        }

        [TestMethod]
        public void StatusTree_GivesTheRegisterMapOfTheCard()
        {
            // Rack 2 and slot 4 become the defaults of every range, as the Rack_id and Slot_id
            // check below shows.
            var set = new WendyModbusMappingSet(2, 4);

            new WendyModbusParser().Parse(set, StatusTree(CardType));

            // Register, uid, data type (129 UInt16, 8 bit, 134 Float32, 2 string), destination bit.
            CollectionAssert.AreEqual(new[]
            {
                Tuple.Create((ushort)0, (ushort)1, (byte)129, (ushort)0),
                Tuple.Create((ushort)2, (ushort)2, (byte)129, (ushort)0),
                Tuple.Create((ushort)3, (ushort)3, (byte)8, (ushort)0),
                Tuple.Create((ushort)4, (ushort)4, (byte)8, (ushort)0),
                Tuple.Create((ushort)4, (ushort)5, (byte)8, (ushort)8),
                Tuple.Create((ushort)5, (ushort)6, (byte)134, (ushort)0),
                Tuple.Create((ushort)8, (ushort)7, (byte)2, (ushort)0),
            }, set.BasicCardRange.ModbusMapping.Select(Entry).ToArray());
            Assert.AreEqual((ushort)11, set.BasicCardRange.ModbusMapping.Single(x => x.Uid == 7).Length);
            Assert.IsTrue(set.BasicCardRange.ModbusMapping.Cast<ModbusMappingExt>().All(x => x.Rack_id == 2 && x.Slot_id == 4 && !x.Writable));
            Assert.AreEqual(3, set.OnlineStateRange.ModbusMapping.Single().Uid);
            // Both latch resets share coil 0 (writable) and command register 0.
            CollectionAssert.AreEqual(new ushort[] { 8, 9 }, set.SystemCommandsCoilRange.ModbusMapping.Where(x => x.Address == 0 && x.Writable).Select(x => x.Uid).ToArray());
            CollectionAssert.AreEqual(new ushort[] { 8, 9 }, set.CommandRange.ModbusMapping.Where(x => x.Address == 0).Select(x => x.Uid).ToArray());
            // Once for this set: the tree's CardTypeId equals the mock's CardType.
            cardParser.Verify(x => x.Parse(set, It.IsAny<StatusNodeElement>()), Times.Once());
        }

        [TestMethod]
        public void CardOfAnotherType_GetsNoCardSpecificMappings()
        {
            var set = new WendyModbusMappingSet(2, 4);

            new WendyModbusParser().Parse(set, StatusTree(0x7E));

            cardParser.Verify(x => x.Parse(set, It.IsAny<StatusNodeElement>()), Times.Never());
            // The 7 uids of General are still mapped; only the card-specific step is skipped.
            Assert.AreEqual(7, set.BasicCardRange.ModbusMapping.Count);
        }

        [TestMethod]
        public void RegisterMap_IsWrittenToBson()
        {
            var set = new WendyModbusMappingSet(2, 4);
            new WendyModbusParser().Parse(set, StatusTree(CardType));
            var bson = new BsonDocument();

            // Each mapping is written under MP.n, with n its 1-based position in the range. For
            // example, MP.5 is the fifth entry, the Danger bit: address 4, uid 5, bit 8. MP.7 is
            // the serial string with length 11.
            set.BasicCardRange.WriteToBson(bson, "Modbus.1");

            Assert.AreEqual("Basic Card Data", bson.GetElementValue<string>("Modbus.1.N"));
            Assert.AreEqual((ushort)300, bson.GetElementValue<ushort>("Modbus.1.L"));
            Assert.AreEqual((ushort)4, bson.GetElementValue<ushort>("Modbus.1.MP.5.A"));
            Assert.AreEqual((ushort)5, bson.GetElementValue<ushort>("Modbus.1.MP.5.UID"));
            Assert.AreEqual((ushort)8, bson.GetElementValue<ushort>("Modbus.1.MP.5.DB"));
            // Rack and slot are the range's defaults, so no mapping carries its own.
            Assert.IsFalse(bson.PathExist("Modbus.1.MP.5.RID"));
            Assert.AreEqual((ushort)11, bson.GetElementValue<ushort>("Modbus.1.MP.7.L"));
        }

        [TestMethod]
        public void SameRegisterAndBitTwice_IsRefused()
        {
            var set = new WendyModbusMappingSet(2, 4);
            // Takes register 4, bit 0.
            set.BasicCardRange.AddBooleanMapping(4, 1);

            // ThrowsExactly fails if a subclass of Exception is thrown; only the plain Exception
            // type passes.
            var ex = Assert.ThrowsExactly<Exception>(() => set.BasicCardRange.AddBooleanMapping(4, 2));

            Assert.AreEqual("Address in use", ex.Message);
            // The same register with destination bit 1 is free, so it is added and the range then
            // holds two mappings.
            set.BasicCardRange.AddBooleanMapping(4, 2, 1);
            Assert.AreEqual(2, set.BasicCardRange.ModbusMapping.Count);
        }
    }
}
