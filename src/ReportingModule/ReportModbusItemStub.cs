/*
 * Supplies a fixed set of thirty sample Modbus report rows, so report layouts can be built and
 * previewed without reading a device. GetReportData builds a new list of new item objects on every
 * call, hands it to a ModbusReportSource and sorts that source's ReportData by mapping category,
 * then group name, then rack, then slot. No field holds state between calls. The sort is deferred
 * by LINQ, so it runs when the caller first enumerates the result and runs again on each later
 * enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonAdministrativeInterface.Reporting;

namespace ReportingModule
{
  /// <summary>
  /// Has no fields and no constructor logic, so every instance returns the same data and an
  /// instance can be created wherever sample rows are needed.
  /// </summary>
  public class ReportModbusItemStub
  {
    /// <summary>
    /// Returns five blocks of six rows each. The first three blocks are rack 1, slots 14, 2 and 3,
    /// with no group or category set. The fourth is rack 2 slot 3 with group "Rack 02 / Slot 03",
    /// five rows named Static and one named Dynamic. The fifth is rack 2 slot 3 again, with every
    /// row named Dynamic and RegisterMappingCategory set to -1. Each block repeats the same
    /// register layout, so a register number appears once per block, and the repeats across blocks
    /// are intended.
    /// </summary>
    public IEnumerable<ReportModbusItem> GetReportData()
    {
      // All four keys sort ascending, and rows with equal keys keep their listed order because
      // LINQ ordering is stable. Only the last block sets RegisterMappingCategory, to -1, so those
      // six rows come before any row whose category compares greater than -1. The eighteen rack 1
      // rows set neither of the first two keys, so they tie there and are split by slot: slot 2
      // rows first, then slot 3, then slot 14, because Slot is compared as a number, not as text.
      // Within one slot the rows keep the order 6210 to 6212, then 11 to 13.
      return (new ModbusReportSource(new List<ReportModbusItem>()
      {
        new ReportModbusItem()
        {
          // Each block lists holding registers 6210, 6211 and 6212, typed Bool and named General,
          // then input registers 11, 12 and 13, typed String, Bool and NUmeric and named Test1 to
          // Test3. Type, Offset and Value are plain strings rather than typed values. Every row
          // uses channel "Channel1", offset "0" and value "0".
          Register="Holding Register",
          RegisterNo=6210,
          Type="Bool",
          Offset="0",
          Rack=1,
          Slot=14,
          Channel="Channel1",
          Name="General",
          Value="0",
        },
        new ReportModbusItem()
        {
          Register="Holding Register",
          RegisterNo=6211,
          Type="Bool",
          Offset="0",
          Rack=1,
          Slot=14,
          Channel="Channel1",
          Name="General",
          Value="0",
        },
        new ReportModbusItem()
        {
          Register="Holding Register",
          RegisterNo=6212,
          Type="Bool",
          Offset="0",
          Rack=1,
          Slot=14,
          Channel="Channel1",
          Name="General",
          Value="0",
        },
        new ReportModbusItem()
        {
          Register="Input Register",
          RegisterNo=11,
          Type="String",
          Offset="0",
          Rack=1,
          Slot=14,
          Channel="Channel1",
          Name="Test1",
          Value="0",
        },
        new ReportModbusItem()
        {
          Register="Input Register",
          RegisterNo=12,
          Type="Bool",
          Offset="0",
          Rack=1,
          Slot=14,
          Channel="Channel1",
          Name="Test2",
          Value="0",
        },
        new ReportModbusItem()
        {
          Register="Input Register",
          RegisterNo=13,
          Type="NUmeric",
          Offset="0",
          Rack=1,
          Slot=14,
          Channel="Channel1",
          Name="Test3",
          Value="0",
        },


        new ReportModbusItem()
        {
          Register="Holding Register",
          RegisterNo=6210,
          Type="Bool",
          Offset="0",
          Rack=1,
          Slot=2,
          Channel="Channel1",
          Name="General",
          Value="0",
        },
        new ReportModbusItem()
        {
          Register="Holding Register",
          RegisterNo=6211,
          Type="Bool",
          Offset="0",
          Rack=1,
          Slot=2,
          Channel="Channel1",
          Name="General",
          Value="0",
        },
        new ReportModbusItem()
        {
          Register="Holding Register",
          RegisterNo=6212,
          Type="Bool",
          Offset="0",
          Rack=1,
          Slot=2,
          Channel="Channel1",
          Name="General",
          Value="0",
        },
        new ReportModbusItem()
        {
          Register="Input Register",
          RegisterNo=11,
          Type="String",
          Offset="0",
          Rack=1,
          Slot=2,
          Channel="Channel1",
          Name="Test1",
          Value="0",
        },
        new ReportModbusItem()
        {
          Register="Input Register",
          RegisterNo=12,
          Type="Bool",
          Offset="0",
          Rack=1,
          Slot=2,
          Channel="Channel1",
          Name="Test2",
          Value="0",
        },
        new ReportModbusItem()
        {
          Register="Input Register",
          RegisterNo=13,
          Type="NUmeric",
          Offset="0",
          Rack=1,
          Slot=2,
          Channel="Channel1",
          Name="Test3",
          Value="0",
        },

        new ReportModbusItem()
        {
          Register="Holding Register",
          RegisterNo=6210,
          Type="Bool",
          Offset="0",
          Rack=1,
          Slot=3,
          Channel="Channel1",
          Name="General",
          Value="0",
        },
        new ReportModbusItem()
        {
          Register="Holding Register",
          RegisterNo=6211,
          Type="Bool",
          Offset="0",
          Rack=1,
          Slot=3,
          Channel="Channel1",
          Name="General",
          Value="0",
        },
        new ReportModbusItem()
        {
          Register="Holding Register",
          RegisterNo=6212,
          Type="Bool",
          Offset="0",
          Rack=1,
          Slot=3,
          Channel="Channel1",
          Name="General",
          Value="0",
        },
        new ReportModbusItem()
        {
          Register="Input Register",
          RegisterNo=11,
          Type="String",
          Offset="0",
          Rack=1,
          Slot=3,
          Channel="Channel1",
          Name="Test1",
          Value="0",
        },
        new ReportModbusItem()
        {
          Register="Input Register",
          RegisterNo=12,
          Type="Bool",
          Offset="0",
          Rack=1,
          Slot=3,
          Channel="Channel1",
          Name="Test2",
          Value="0",
        },
        new ReportModbusItem()
        {
          Register="Input Register",
          RegisterNo=13,
          Type="NUmeric",
          Offset="0",
          Rack=1,
          Slot=3,
          Channel="Channel1",
          Name="Test3",
          Value="0",
        },

        new ReportModbusItem()
        {
            GroupName = "Rack 02 / Slot 03",
            RegisterMappingCategoryName = "Static",
            Register ="Holding Register",
          RegisterNo=6210,
          Type="Bool",
          Offset="0",
          Rack=2,
          Slot=3,
          Channel="Channel1",
          Name="General",
          Value="0",
        },
        new ReportModbusItem()
        {
            GroupName = "Rack 02 / Slot 03",
            RegisterMappingCategoryName = "Static",
            Register ="Holding Register",
          RegisterNo=6211,
          Type="Bool",
          Offset="0",
          Rack=2,
          Slot=3,
          Channel="Channel1",
          Name="General",
          Value="0",
        },
        new ReportModbusItem()
        {
            GroupName = "Rack 02 / Slot 03",
            RegisterMappingCategoryName = "Static",
            Register ="Holding Register",
          RegisterNo=6212,
          Type="Bool",
          Offset="0",
          Rack=2,
          Slot=3,
          Channel="Channel1",
          Name="General",
          Value="0",
        },
        new ReportModbusItem()
        {
            GroupName = "Rack 02 / Slot 03",
            RegisterMappingCategoryName = "Static",
            Register ="Input Register",
          RegisterNo=11,
          Type="String",
          Offset="0",
          Rack=2,
          Slot=3,
          Channel="Channel1",
          Name="Test1",
          Value="0",
        },
        new ReportModbusItem()
        {
            GroupName = "Rack 02 / Slot 03",
            RegisterMappingCategoryName = "Static",
            Register ="Input Register",
          RegisterNo=12,
          Type="Bool",
          Offset="0",
          Rack=2,
          Slot=3,
          Channel="Channel1",
          Name="Test2",
          Value="0",
        },
        new ReportModbusItem()
        {
            GroupName = "Rack 02 / Slot 03",
            RegisterMappingCategoryName = "Dynamic",
            Register ="Input Register",
          RegisterNo=13,
          Type="NUmeric",
          Offset="0",
          Rack=2,
          Slot=3,
          Channel="Channel1",
          Name="Test3",
          Value="0",
        },

        new ReportModbusItem()
        {
            GroupName = "Rack 02 / Slot 03",
            RegisterMappingCategoryName = "Dynamic",
            RegisterMappingCategory = -1,
            Register ="Holding Register",
          RegisterNo=6210,
          Type="Bool",
          Offset="0",
          Rack=2,
          Slot=3,
          Channel="Channel1",
          Name="General",
          Value="0",
        },
        new ReportModbusItem()
        {
            GroupName = "Rack 02 / Slot 03",
            RegisterMappingCategoryName = "Dynamic",
            RegisterMappingCategory = -1,
            Register ="Holding Register",
          RegisterNo=6211,
          Type="Bool",
          Offset="0",
          Rack=2,
          Slot=3,
          Channel="Channel1",
          Name="General",
          Value="0",
        },
        new ReportModbusItem()
        {
            GroupName = "Rack 02 / Slot 03",
            RegisterMappingCategoryName = "Dynamic",
            RegisterMappingCategory = -1,
            Register ="Holding Register",
          RegisterNo=6212,
          Type="Bool",
          Offset="0",
          Rack=2,
          Slot=3,
          Channel="Channel1",
          Name="General",
          Value="0",
        },
        new ReportModbusItem()
        {
            GroupName = "Rack 02 / Slot 03",
            RegisterMappingCategoryName = "Dynamic",
            RegisterMappingCategory = -1,
            Register ="Input Register",
          RegisterNo=11,
          Type="String",
          Offset="0",
          Rack=2,
          Slot=3,
          Channel="Channel1",
          Name="Test1",
          Value="0",
        },
        new ReportModbusItem()
        {
            GroupName = "Rack 02 / Slot 03",
            RegisterMappingCategoryName = "Dynamic",
            RegisterMappingCategory = -1,
            Register ="Input Register",
          RegisterNo=12,
          Type="Bool",
          Offset="0",
          Rack=2,
          Slot=3,
          Channel="Channel1",
          Name="Test2",
          Value="0",
        },
        new ReportModbusItem()
        {
            GroupName = "Rack 02 / Slot 03",
            RegisterMappingCategoryName = "Dynamic",
            RegisterMappingCategory = -1,
            Register ="Input Register",
          RegisterNo=13,
          Type="NUmeric",
          Offset="0",
          Rack=2,
          Slot=3,
          Channel="Channel1",
          Name="Test3",
          Value="0",
        },
      }).ReportData.OrderBy(x => x.RegisterMappingCategory).
      ThenBy(x=>x.GroupName).ThenBy(x=>x.Rack).ThenBy(x=>x.Slot));
    }
  }
}
