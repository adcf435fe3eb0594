using System.Linq;
using BsonParser;
using DravaRia.AtgCommunication;
using GenericUIModule.ViewModels;
using JalbeVex.Profile.OPCData;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using WendyBaseInterface.Modbus;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;

namespace DeviceUtility.Tests.RelayCard
{
    /// <summary>
    /// The Modbus register map of the relay card: the status metadata that the relay card profile
    /// writes for the card's inputs and outputs (JalbeVex HardwareState under "Data", with the data uids
    /// given as the profile gives them, in the metadata container that goes to the card), read
    /// back into the card's status tree, mapped by the program's Modbus parser with the relay
    /// card's parser from the App container.
    /// </summary>
    [TestClass]
    public class RelayCardModbusTests
    {
        [ClassInitialize]
        public static void CreateContainer(TestContext context)
        {
            AppContainer.Create();
        }

        [TestMethod]
        public void RelayCardStatus_GivesItsInputsAndOutputsTheirRegisters()
        {
            var meta = new AtgContainer { Index = 3 };
            var bson = ProfileHelper.GetStatusMetaData(meta);
            HardwareState.AddCardInfo(bson, "Data");
            HardwareState.AddHWStateFields(bson, "Data");
            ProfileHelper.SetStatusMetaData16k(meta, bson);
            ProfileHelper.UpdateDataMetaData16KUid(meta);

            var received = ProfileHelper.GetStatusMetaData(AtgContainer.FromBytes(meta.GetBytes()));
            var root = (StatusNodeElement)new WendyStatusParser().GetStatusTree("root", received.Elements);
            var data = (StatusNodeElement)root["Data"];
            var set = new WendyModbusMappingSet(1, 5);

            new WendyModbusParser().Parse(set, data);

            // Register and bit of an IO value, found by its uid.
            ushort Uid(string path) => data[path].Uid.Value;
            ModbusMapping Map(string path) => set.BasicCardRange.ModbusMapping.Single(x => x.Uid == Uid(path));
            // 66 inputs in registers 30 to 34, 16 a register; the 16 outputs in register 35.
            Assert.AreEqual((ushort)30, Map("IO.DigitalIn1").Address);
            Assert.AreEqual((ushort)0, Map("IO.DigitalIn1").DestinationBit);
            Assert.AreEqual((ushort)31, Map("IO.DigitalIn17").Address);
            Assert.AreEqual((ushort)0, Map("IO.DigitalIn17").DestinationBit);
            Assert.AreEqual((ushort)34, Map("IO.DigitalIn66").Address);
            Assert.AreEqual((ushort)1, Map("IO.DigitalIn66").DestinationBit);
            Assert.AreEqual((ushort)35, Map("IO.DigitalOut1").Address);
            Assert.AreEqual((ushort)35, Map("IO.DigitalOut16").Address);
            Assert.AreEqual((ushort)15, Map("IO.DigitalOut16").DestinationBit);
            Assert.AreEqual(82, set.BasicCardRange.ModbusMapping.Count(x => x.Address >= 30 && x.Address <= 35));
            // The card type that chose the relay card's parser, in register 0.
            Assert.AreEqual(Uid("General.CardTypeId"), set.BasicCardRange.ModbusMapping.Single(x => x.Address == 0).Uid);
        }
    }
}
