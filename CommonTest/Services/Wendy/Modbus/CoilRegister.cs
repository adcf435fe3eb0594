/*
 * Checks how ModbusReportHelper.GetMbTable labels boolean mappings in the table it builds. Each
 * test fills one WendyModbusMappingSet for rack 1, slot 1 with boolean and float mappings in
 * chosen ranges and marks those ranges in use. It then passes the set to CreateTable together with
 * a mocked device on the same rack and slot. Finally it counts rows whose DataType is exactly
 * "BOOL" and rows whose DataType starts with "BOOL at Bit ".
 */
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;
using FenbeRio;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using Prism.Events;
using WendyBaseInterface;
using WendyBaseInterface.Modbus;
using SeldaRen.Services.ModbusService;

namespace CommonTest.Services.Wendy.Modbus
{
    [TestClass]
    public class CoilRegister
    {
        [TestMethod]
        public void Show_Bool_ForCoilsAndDiscreteInputsCheck()
        {
            const byte rack = 1;
            const byte slot = 1;

            var wendyModbusMappingSet = new WendyModbusMappingSet(rack, slot);

            wendyModbusMappingSet.BasicCardRange.AddBooleanMapping(1, 1, 1, true);
            wendyModbusMappingSet.BasicCardRange.AddFloat32Mapping(20, 1, 1.0f);
            wendyModbusMappingSet.BasicCardRange.InUse = true;

            // Two CardCommandsCoilRange booleans and one BasicCardRange boolean are expected to
            // give two plain "BOOL" rows and one "BOOL at Bit" row. The coil-range booleans
            // therefore carry the plain label.
            wendyModbusMappingSet.CardCommandsCoilRange.AddBooleanMapping(1, 1, 1);
            wendyModbusMappingSet.CardCommandsCoilRange.AddBooleanMapping(5, 1, 1);
            wendyModbusMappingSet.CardCommandsCoilRange.InUse = true;

            IEnumerable<WendyModbusMappingSet> sets = new List<WendyModbusMappingSet> {wendyModbusMappingSet};

            var items = CreateTable(sets, rack, slot);

            var count = items.Count(x => x.DataType == "BOOL");
            Assert.AreEqual(2, count);

            var itemsAtBit = items.Count(x => x.DataType.StartsWith("BOOL at Bit "));
            Assert.AreEqual(1, itemsAtBit);
        }

        [TestMethod]
        public void Show_BoolAtBit_ForInputAndHolding()
        {
            const byte rack = 1;
            const byte slot = 1;

            var wendyModbusMappingSet = new WendyModbusMappingSet(rack, slot);

            wendyModbusMappingSet.BasicCardRange.AddBooleanMapping(1, 1, 1, true);
            wendyModbusMappingSet.BasicCardRange.AddFloat32Mapping(20, 1, 1.0f);
            wendyModbusMappingSet.BasicCardRange.InUse = true;

            // With booleans in both BasicCardRange and MainValuesUMCardRange and only one in the
            // coil range, the expected counts flip to one plain "BOOL" row and two "BOOL at Bit"
            // rows.
            wendyModbusMappingSet.MainValuesUMCardRange.AddBooleanMapping(1, 1, 1, true);
            wendyModbusMappingSet.MainValuesUMCardRange.AddFloat32Mapping(20, 1, 1.0f);
            wendyModbusMappingSet.MainValuesUMCardRange.InUse = true;

            wendyModbusMappingSet.CardCommandsCoilRange.AddBooleanMapping(2, 1, 1);
            wendyModbusMappingSet.CardCommandsCoilRange.InUse = true;

            IEnumerable<WendyModbusMappingSet> sets = new List<WendyModbusMappingSet> {wendyModbusMappingSet};

            var items = CreateTable(sets, rack, slot);

            var count = items.Count(x => x.DataType == "BOOL");
            Assert.AreEqual(1, count);

            var itemsAtBit = items.Count(x => x.DataType.StartsWith("BOOL at Bit "));
            Assert.AreEqual(2, itemsAtBit);
        }


        private List<MBTableItem> CreateTable(IEnumerable<WendyModbusMappingSet> mappingSets, byte rack,
                                              byte slot)
        {
            var wendy = new Mock<DixonMonitorDevice>();
            // ServiceLocator.Current must already provide an IEventAggregator when this runs.
            wendy.SetupGet(x => x.EventAggregator).Returns(ServiceLocator.Current.GetInstance<IEventAggregator>());
            // Verify is never called on these setups, so they only stub the device's init and
            // cleanup calls.
            wendy.Setup(x => x.InitUsefullServices()).Verifiable();
            wendy.Setup(x => x.InitStateMaschine()).Verifiable();
            wendy.Setup(x => x.InitEventSubscriptions()).Verifiable();
            wendy.Setup(x => x.CleanUp()).Verifiable();

            // The mocked device gets the same rack and slot numbers that the tests used to build
            // the mapping sets.
            wendy.Object.RackNo = rack;
            wendy.Object.SlotNo = slot;

            IEnumerable<WendyBaseDevice> devices = new List<WendyBaseDevice> {wendy.Object};

            return ModbusReportHelper.GetMbTable(mappingSets, devices);
        }
    }
}
