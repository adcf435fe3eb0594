using System;
using System.IO;
using System.Linq;
using BsonParser;
using CommonDeviceInterface.Device;
using DravaRia.AtgCommunication;
using GenericUIModule;
using GenericUIModule.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using WendyBaseInterface.StatusParser;

namespace DeviceUtility.Tests.GenericUI
{
    /// <summary>
    /// The status tree of GenericUIModule.ViewModels.StatusParser, built by its subclass
    /// WendyStatusParser (WendyBaseInterface) from status metadata with block data sources (made by PelraVia's
    /// BlockDataSourceHelper) and fed with the device's blocks.
    /// </summary>
    [TestClass]
    public class StatusTreeTests
    {
        private static readonly BlockAddress address = new BlockAddress(3, 1);

        [ClassInitialize]
        public static void CreateContainer(TestContext context)
        {
            // The block data sources read a block's bytes through the block manager.
            AppContainer.Create();
        }

        /// <summary>
        /// Status metadata as a device sends it: Speed (status word 2, scaled), Alarm (bit 2 of
        /// status word 5), a constant Limit and, with unknown, a source of a type the parser does
        /// not know.
        /// </summary>
        private static StatusNodeElement ParseStatusMetaData(bool unknown = false)
        {
            var bson = new BsonDocument();
            bson.SetElement("Data.Speed.DS", BlockDataSourceHelper.CreateBlockDataSource<FunctionStatus, ushort>(address, x => x._Status[2]));
            bson.SetElement("Data.Speed.S", 0.5f);
            bson.SetElement("Data.Speed.O", 1.0f);
            bson.SetElement("Data.Alarm.DS", BlockDataSourceHelper.CreateBlockDataSource<FunctionStatus, ushort>(address, x => x._Status[5], 2, 0x0004));
            bson.SetElement("Data.Limit.C", 7.5f);
            if (unknown)
            {
                bson.SetElement("Data.Time.DS", new BlockDataSource(address.Component, address.Index, 0, 0x03) { Lenght = 12 });
            }

            var received = new BsonDocument();
            received.Read(bson.GetBytes());
            return new WendyStatusParser().GetStatusTree("Status", received.Elements) as StatusNodeElement;
        }

        /// <summary>
        /// A FunctionStatus block (type 1103: 32 UInt16 status words) filled from its raw bytes, as
        /// the block manager fills a received block.
        /// </summary>
        private static AbstractBlock Block(byte component, byte index, ushort speed, ushort flags)
        {
            var stream = new MemoryStream();
            var bw = new BinaryWriter(stream);
            for (int i = 0; i < 32; i++)
            {
                bw.Write(i == 2 ? speed : i == 5 ? flags : (ushort)0);
            }
            var block = ByteSerializer.ByteSerializer.CreateAndFill<FunctionStatus>(stream.ToArray());
            block.ComponentAddr = component;
            block.Index = index;
            return block;
        }

        [TestMethod]
        public void StatusMetaDataAndBlocks_ParseIntoTreeWhoseElementsHoldTheValues()
        {
            var root = ParseStatusMetaData();

            root.HandleChange(Block(3, 1, 100, 0x0006));

            var speed = (NumericStatusValueElement)root["Data.Speed"];
            Assert.AreEqual(51.0, speed.Value);
            Assert.AreEqual(typeof(float), speed.NumDataType);
            Assert.IsTrue(((BoolStatusValueElement)root["Data.Alarm"]).Value);
            Assert.AreEqual(7.5, ((NumericStatusValueElement)root["Data.Limit"]).Value);
            Assert.AreEqual(2, root.NeededDataSourcesInactive.Count());
        }

        [TestMethod]
        public void ChangedBlock_UpdatesItsElements_OtherBlocksDoNot()
        {
            var root = ParseStatusMetaData();
            root.HandleChange(Block(3, 1, 100, 0x0004));

            root.HandleChange(Block(3, 1, 40, 0x0001));
            root.HandleChange(Block(3, 2, 900, 0x0004));

            Assert.AreEqual(21.0, ((NumericStatusValueElement)root["Data.Speed"]).Value);
            Assert.IsFalse(((BoolStatusValueElement)root["Data.Alarm"]).Value);
        }

        [TestMethod]
        public void SourceOfUnknownType_GivesNoElement_RestOfTreeStays()
        {
            var root = ParseStatusMetaData(unknown: true);

            Assert.IsNull(root["Data.Time"]);
            Assert.IsInstanceOfType(root["Data.Speed"], typeof(NumericStatusValueElement));
            Assert.AreEqual(3, ((StatusNodeElement)root["Data"]).Childern.Count);
        }

        /// <summary>
        /// A time data block (type 0x8B source as the monitor status data registers it) with 2049
        /// four-byte samples, more than the 8192 bytes that TimeData reads: the first 2048 are
        /// kept.
        /// </summary>
        [TestMethod]
        public void TimeDataOfMoreThan8192SampleBytes_KeepsTheFirst8192()
        {
            var bson = new BsonDocument();
            bson.SetElement("Data.Signal.DS", BlockDataSourceHelper.CreateTimeDataBlockDataSource(new BlockAddress(71, 1), 2068));
            var received = new BsonDocument();
            received.Read(bson.GetBytes());
            var root = new WendyStatusParser().GetStatusTree("Status", received.Elements) as StatusNodeElement;
            var stream = new MemoryStream();
            var bw = new BinaryWriter(stream);
            // Sample rate, current frame, sample count, scale, width code (6: UInt32).
            bw.Write(62500f);
            bw.Write(0u);
            bw.Write(2049u);
            bw.Write(1f);
            bw.Write(6u);
            for (uint i = 0; i < 2049; i++)
            {
                bw.Write(i);
            }

            root.HandleChange(new UnknownBlock { ComponentAddr = 71, Index = 1, BlockBytes = stream.ToArray() });

            double[] samples = ((TimeDataStatusValueElement)root["Data.Signal"]).Value.Samples;
            Assert.AreEqual(2048, samples.Length);
            Assert.AreEqual(2047.0, samples[2047]);
        }

        [TestMethod]
        public void WorstState_OfAWarningAndAnInitializingCard_IsTheAlarmInEitherOrder()
        {
            // A warning is shown as an alarm, which outranks a card still initializing.
            Assert.AreEqual(StateEnum.Alarm, UiStateAggregator.GetWorstState(StateEnum.Warning, StateEnum.Initializing));
            Assert.AreEqual(StateEnum.Alarm, UiStateAggregator.GetWorstState(StateEnum.Initializing, StateEnum.Warning));
        }
    }
}
