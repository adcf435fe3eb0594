/*
 * Verifies how ModbusReportHelper.GetMbTable labels boolean mappings. Each test fills some ranges
 * of a WendyModbusMappingSet for rack 1, slot 1, marks them InUse and builds the table through
 * CreateTable against one mocked monitor device. It then counts the rows whose DataType is exactly
 * "BOOL" against the rows whose DataType starts with "BOOL at Bit ".
 */
using WendyBaseInterface.Modbus;
using System.Collections.Generic;
using SyvaTec.Services.ModbusService;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Linq;
using FenbeRio;
using CommonServiceLocator;
using Moq;
using Prism.Events;
using WendyBaseInterface;

namespace CommonTest.Services.Telteren.Modbus
{
	[TestClass]
	public class CoilRegister
	{
		[TestMethod]
		public void Show_Bool_ForCoilsAndDiscreteInputsCheck()
		{
			byte rack = 1;
			byte slot = 1;
			var mappingSet = new WendyModbusMappingSet(rack, slot);

			mappingSet.BasicCardRange.AddBooleanMapping(1, 1,1,true,-1);
			mappingSet.BasicCardRange.AddFloat32Mapping(20,1,1,0,false);
			mappingSet.BasicCardRange.InUse = true;

			mappingSet.CardCommandsCoilRange.AddBooleanMapping(1, 1,1,true,-1);
			mappingSet.CardCommandsCoilRange.AddBooleanMapping(5, 1, 1, true, -1);
			mappingSet.CardCommandsCoilRange.InUse = true;

			// Two booleans sit in the coil range and one in the basic range. The asserts below
			// require two plain BOOL rows and one bit row.
			IEnumerable<WendyModbusMappingSet> mappingSets = new List<WendyModbusMappingSet> {mappingSet};

			var table = CreateTable(mappingSets, rack, slot);
			// expecting two bools for the coil addresses, both in range of the mappingSet.
			Assert.AreEqual(2,table.Count(x => x.DataType == "BOOL"));
			// expecting one BOOL at Bit position added at the %I0 
			Assert.AreEqual(1,table.Count(x => x.DataType.StartsWith("BOOL at Bit ")));
		}

		[TestMethod]
		public void Show_BoolAtBit_ForInputAndHolding()
		{
			byte rack = 1;
			byte slot = 1;
			var mappingSet = new WendyModbusMappingSet(rack, slot);

			// %I0.0
			mappingSet.BasicCardRange.AddBooleanMapping(0x01,1,1,true,-1);
			mappingSet.BasicCardRange.AddFloat32Mapping(20,1,1,0,false);
			mappingSet.BasicCardRange.InUse = true;

			//%ID0.0 has no describtion yet
			mappingSet.MainValuesUMCardRange.AddBooleanMapping(0x01,1,1,true,-1);
			mappingSet.MainValuesUMCardRange.AddFloat32Mapping(20,1,1,0,false);
			mappingSet.MainValuesUMCardRange.InUse = true;

			// %I0.1
			mappingSet.CardCommandsCoilRange.AddBooleanMapping(0x02,1,1,true,-1);
			mappingSet.CardCommandsCoilRange.InUse = true;

			// One boolean sits in each of three ranges, and the asserts require one plain BOOL row
			// and two bit rows. Together with the first test, these counts agree with coil-range
			// booleans showing as plain BOOL and basic and main-values booleans showing as bit
			// rows.
			IEnumerable<WendyModbusMappingSet> mappingSets = new List<WendyModbusMappingSet>  {mappingSet};

			var table = CreateTable(mappingSets, rack, slot);
			// expecting one Bool, for %I0
			Assert.AreEqual(1,table.Count(x => x.DataType == "BOOL"));
			// expecting two BOOL at Bit position added at the %I0.1 %ID0.0 )
			Assert.AreEqual(2,table.Count(x => x.DataType.StartsWith("BOOL at Bit ")));
		}

		/// <summary>
		/// Builds the report table for the given mapping sets against a single Moq mock of
		/// DixonMonitorDevice, which is given the same rack and slot as the mapping set.
		/// </summary>
		List<MBTableItem> CreateTable(IEnumerable<WendyModbusMappingSet> mappingSets, byte rack, byte slot)
		{
			Mock<DixonMonitorDevice> monitor = new Mock<DixonMonitorDevice>();
			// The event aggregator comes from ServiceLocator, so the locator must be configured
			// before this runs.
			monitor.SetupGet(x => x.EventAggregator).Returns(ServiceLocator.Current.GetInstance<IEventAggregator>());
			monitor.Setup(x => x.InitUsefullServices()).Verifiable();
			monitor.Setup(x => x.InitStateMaschine()).Verifiable();
			monitor.Setup(x => x.InitEventSubscriptions()).Verifiable();
			monitor.Setup(x => x.CleanUp()).Verifiable();
			monitor.Object.RackNo = rack;
			monitor.Object.SlotNo = slot;

			IEnumerable<WendyBaseDevice> devices = new List<WendyBaseDevice>{monitor.Object};

			return ModbusReportHelper.GetMbTable(mappingSets, devices);
		}
	}
}
