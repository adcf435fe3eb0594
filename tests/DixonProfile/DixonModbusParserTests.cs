/*
 * Checks how the Dixon profile's Modbus parsers place register mappings into a
 * WendyModbusMappingSet. Each test resolves parsers from one application container built for the
 * whole class. It fills a BSON status document with ".C" value and ".UID" pairs, then turns that
 * document into a status tree with WendyStatusParser. It calls Parse with a channel number and
 * compares each range's mappings as (address, uid, target type, destination bit) tuples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BsonParser;
using DryIoc;
using GenericUIModule.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using WendyBaseInterface.Modbus;
using WendyBaseInterface.StatusParser;

namespace DeviceUtility.Tests.DixonProfile
{
    /// <summary>
    /// The Modbus register maps of the Dixon profile library (DixonProfileModule): the cylinder-pressure profile
    /// parser (profile type 4) and the energy-in-band-by-orders analysis parsers (types 17 and
    /// the combined one), as the App container exports them, run on a status tree that the
    /// program's WendyStatusParser makes from status metadata.
    /// </summary>
    [TestClass]
    public class DixonModbusParserTests
    {
        /// <summary>
        /// Shared by both tests and set once in CreateContainer; the tests here only resolve
        /// parsers from it.
        /// </summary>
        private static IContainer container;

        /// <summary>
        /// ClassInitialize runs before any test of the class, so the container is set before either
        /// test resolves from it.
        /// </summary>
        [ClassInitialize]
        public static void CreateContainer(TestContext context)
        {
            container = AppContainer.Create();
        }

        /// <summary>
        /// The filled document is written to bytes and read back into a new document, so the parser
        /// gets the elements as read from bytes, the way a received status arrives.
        /// </summary>
        private static StatusNodeElement StatusTree(Action<BsonDocument> fill)
        {
            var bson = new BsonDocument();
            fill(bson);
            var received = new BsonDocument();
            received.Read(bson.GetBytes());
            // The tree's root is named "Status"; the cast requires the parser to return a node
            // element for it.
            return (StatusNodeElement)new WendyStatusParser().GetStatusTree("Status", received.Elements);
        }

        /// <summary>
        /// Tuples compare by value, so CollectionAssert.AreEqual and Assert.AreEqual check these
        /// four fields and not the mapping objects.
        /// </summary>
        private static Tuple<ushort, ushort, byte, ushort> Entry(ModbusMapping m)
        {
            return Tuple.Create(m.Address, m.Uid, m.TargetType, m.DestinationBit);
        }

        [TestMethod]
        public void CylinderPressureChannel2_TakesRegisters180On_AndBit8OfThePhysicalQuantity()
        {
            // Single throws unless exactly one exported parser has profile type 4, so a duplicate
            // registration fails the test here.
            var parser = container.Resolve<IEnumerable<IWendyProfileModbusParser>>().Single(p => p.ProfileType == 4);
            var node = StatusTree(b =>
            {
                b.SetElement("Channel2.ChannelOK.C", true);
                b.SetElement("Channel2.ChannelOK.UID", (ushort)1);
                b.SetElement("Channel2.Speed.C", 300f);
                b.SetElement("Channel2.Speed.UID", (ushort)2);
                b.SetElement("Channel2.DegreesOfRodReversal.C", 12f);
                b.SetElement("Channel2.DegreesOfRodReversal.UID", (ushort)3);
                // Evaluation 48 (rod reversal) moves the plain alarm states to the Neg slots.
                b.SetElement("Channel2.Evaluation.C", (byte)48);
                b.SetElement("Channel2.Evaluation.UID", (ushort)4);
                b.SetElement("Channel2.Alarm.AlertState.C", false);
                b.SetElement("Channel2.Alarm.AlertState.UID", (ushort)5);
                b.SetElement("Channel2.Measurement.PhysicalQuantity.C", (byte)7);
                b.SetElement("Channel2.Measurement.PhysicalQuantity.UID", (ushort)6);
            });
            var set = new WendyModbusMappingSet(1, 3);

            // Channel 2 is parsed, so its card range entries start at register 180.
            parser.Parse(2, set, node);

            // Register, uid, data type (8 bit, 134 Float32, 128 UInt8), destination bit.
            CollectionAssert.AreEqual(new[]
            {
                Tuple.Create((ushort)180, (ushort)1, (byte)8, (ushort)0),
                Tuple.Create((ushort)181, (ushort)2, (byte)134, (ushort)0),
                Tuple.Create((ushort)205, (ushort)3, (byte)134, (ushort)0),
                Tuple.Create((ushort)208, (ushort)5, (byte)8, (ushort)0),
                Tuple.Create((ushort)219, (ushort)4, (byte)128, (ushort)0),
            }, set.BasicCardRange.ModbusMapping.Select(Entry).OrderBy(x => x.Item1).ToArray());
            // Channel 2's physical quantity sits in register 0 at destination bit 8, the high
            // byte, while every card range entry above uses bit 0.
            Assert.AreEqual(Tuple.Create((ushort)0, (ushort)6, (byte)128, (ushort)8), Entry(set.UMCardMeasurementPhysicalQuantityDataRange.ModbusMapping.Single()));
            // The evaluated value is channel 2's main value (register 2), its alarm state bit 2.
            Assert.AreEqual(Tuple.Create((ushort)2, (ushort)3, (byte)134, (ushort)0), Entry(set.MainValuesUMCardRange.ModbusMapping.Single()));
            // The alert state (uid 5) is mapped twice: to register 208 in the card range and here
            // to the alarm states range.
            Assert.AreEqual(Tuple.Create((ushort)1, (ushort)5, (byte)8, (ushort)2), Entry(set.AlarmStatesRange.ModbusMapping.Single()));
        }

        [TestMethod]
        public void EnergyInBandByOrders_SingleStartsAt80_CombinedAt100_Channel2At200()
        {
            // OfType keeps only the energy-in-band-by-orders parsers, and the two Single calls
            // require exactly one of type 17 and exactly one of any other type.
            var parsers = container.Resolve<IEnumerable<IWendyAnalyseModbusParser>>()
                .OfType<DixonProfileModule.Modbus.AbstractEnergyInBandByOrdersAnalyseModbusParser>().ToList();
            var single = parsers.Single(p => p.AnalyseType == 17);
            var combined = parsers.Single(p => p.AnalyseType != 17);
            // Each tree holds the same elements, so the three parses differ only in the channel
            // prefix, the parser and the channel number.
            Func<string, StatusNodeElement> tree = channel => StatusTree(b =>
            {
                b.SetElement(channel + ".Analysis.EnergyInBand1.Value.C", 1.5f);
                b.SetElement(channel + ".Analysis.EnergyInBand1.Value.UID", (ushort)1);
                b.SetElement(channel + ".Analysis.EnergyInBand3.DangerState.C", false);
                b.SetElement(channel + ".Analysis.EnergyInBand3.DangerState.UID", (ushort)2);
                b.SetElement(channel + ".Analysis.PhysicalQuantity.C", (byte)3);
                b.SetElement(channel + ".Analysis.PhysicalQuantity.UID", (ushort)3);
            });

            // Each parse gets its own set, so the mappings of one parse cannot show up in
            // another's asserts.
            var set1 = new WendyModbusMappingSet(1, 3);
            single.Parse(1, set1, tree("Channel1"));
            var set2 = new WendyModbusMappingSet(1, 3);
            combined.Parse(1, set2, tree("Channel1"));
            var set3 = new WendyModbusMappingSet(1, 3);
            single.Parse(2, set3, tree("Channel2"));

            // For the single parser on channel 1, the band 1 value (uid 1, Float32) is at 80 and
            // the band 3 danger state (uid 2) is at 96, bit 5, which is 16 registers past the
            // start.
            CollectionAssert.AreEqual(new[] { Tuple.Create((ushort)80, (ushort)1, (byte)134, (ushort)0), Tuple.Create((ushort)96, (ushort)2, (byte)8, (ushort)5) },
                set1.BasicCardRange.ModbusMapping.Select(Entry).OrderBy(x => x.Item1).ToArray());
            // The combined parser keeps the same 16-register gap from its start at 100: 100 and
            // 116.
            CollectionAssert.AreEqual(new ushort[] { 100, 116 }, set2.BasicCardRange.ModbusMapping.Select(m => m.Address).OrderBy(a => a).ToArray());
            // Channel 2 on the single parser is shifted by 120 from channel 1: 80 becomes 200 and
            // 96 becomes 216.
            CollectionAssert.AreEqual(new ushort[] { 200, 216 }, set3.BasicCardRange.ModbusMapping.Select(m => m.Address).OrderBy(a => a).ToArray());
            // Both channels share register 0 of the physical quantity range, channel 2 in the high byte.
            Assert.AreEqual(Tuple.Create((ushort)0, (ushort)3, (byte)128, (ushort)0), Entry(set1.UMCardAnalysisPhysicalQuantityDataRange.ModbusMapping.Single()));
            // Channel 1 used destination bit 8 - 8 = 0, the low byte; channel 2 uses bit 8.
            Assert.AreEqual(Tuple.Create((ushort)0, (ushort)3, (byte)128, (ushort)8), Entry(set3.UMCardAnalysisPhysicalQuantityDataRange.ModbusMapping.Single()));
        }
    }
}
