using System.Linq;
using BsonParser;
using DravaRia.AtgCommunication;
using GenericUIModule.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PelraVia.GeneratedCode;
using WendyBaseInterface.Modbus;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;

namespace DeviceUtility.Tests.TempProc
{
    /// <summary>
    /// The Modbus register map of the temperature/process cards (072's parser, chosen by the card
    /// type among the parsers of the App container): status values under "Data" with the data
    /// uids the profiles give them, in the configuration container that goes to the card, read
    /// back into the card's status tree and mapped. (The profiles' own writers of these values
    /// take unit ids from the i18n manager's WPF dictionaries; the values are set here by name.)
    /// </summary>
    [TestClass]
    public class TempProcModbusTests
    {
        [TestInitialize]
        public void CreateContainer()
        {
            AppContainer.Create();
        }

        [TestMethod]
        public void TempProcStatus_GivesItsOutputsChannelsAndAlarmsTheirRegisters()
        {
            var config = new AtgContainer { Index = 1 };
            var bson = ProfileHelper.GetStatusMetaData(config);
            bson.SetElement("Data.General.CardTypeId.C", (ushort)new ModuleTypes().Tempproccard);
            foreach (var name in new[] { "IO.AnalogOut2", "IO.DigitalOut6", "IO.DigitalIn2", "IO.BypassCH3b", "Channel1A.ChannelOK",
                "Channel2B.ValueMax", "Channel2A.Value", "Channel4B.Evaluation", "Alarm3.Limit2" })
            {
                bson.SetElement("Data." + name + ".C", 0f);
            }
            ProfileHelper.SetStatusMetaData(config, bson);
            ProfileHelper.UpdateDataMetaDataUid(config);

            var received = ProfileHelper.GetStatusMetaData(AtgContainer.FromBytes(config.GetBytes()));
            var root = (StatusNodeElement)new WendyStatusParser().GetStatusTree("root", received.Elements);
            var data = (StatusNodeElement)root["Data"];
            var set = new WendyModbusMappingSet(1, 7);

            new WendyModbusParser().Parse(set, data);

            ushort Uid(string path) => data[path].Uid.Value;
            ModbusMapping Map(string path) => set.BasicCardRange.ModbusMapping.Single(x => x.Uid == Uid(path));
            Assert.AreEqual((ushort)32, Map("IO.AnalogOut2").Address);
            Assert.AreEqual((ushort)38, Map("IO.DigitalOut6").Address);
            Assert.AreEqual((ushort)5, Map("IO.DigitalOut6").DestinationBit);
            Assert.AreEqual((ushort)39, Map("IO.DigitalIn2").Address);
            Assert.AreEqual((ushort)1, Map("IO.DigitalIn2").DestinationBit);
            Assert.AreEqual((ushort)40, Map("IO.BypassCH3b").Address);
            Assert.AreEqual((ushort)5, Map("IO.BypassCH3b").DestinationBit);
            Assert.AreEqual((ushort)60, Map("Channel1A.ChannelOK").Address);
            Assert.AreEqual((ushort)83, Map("Channel2B.ValueMax").Address);
            Assert.AreEqual((ushort)144, Map("Channel4B.Evaluation").Address);
            Assert.AreEqual((ushort)8, Map("Channel4B.Evaluation").DestinationBit);
            Assert.AreEqual((ushort)167, Map("Alarm3.Limit2").Address);
            // The main values of the channels again, in their own range.
            Assert.AreEqual((ushort)4, set.MainValuesTPCardRange.ModbusMapping.Single(x => x.Uid == Uid("Channel2A.Value")).Address);
            Assert.AreEqual(Uid("General.CardTypeId"), set.BasicCardRange.ModbusMapping.Single(x => x.Address == 0).Uid);
        }
    }
}
