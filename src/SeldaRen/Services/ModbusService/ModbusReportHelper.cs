/*
 * Builds flat lists of Modbus table rows for reporting, from two sources. One overload walks the
 * mapping sets of the device configuration and, through FillList, turns each mapping of an in-use
 * range into a row. It resolves the row's source text by searching the status tree of the device
 * at the matching rack and slot with Travers. The other overload reads numbered groups and
 * elements from a BSON user configuration and turns each element into a row with CreateTableItem,
 * labelled with its group title. All methods are static and share no state, and each call returns
 * a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface;
using WendyBaseInterface.Modbus;
using GenericUIModule.ViewModels;
using BsonParser;

namespace SeldaRen.Services.ModbusService
{
    public class ModbusReportHelper
    {
        public static List<MBTableItem> GetMbTable(IEnumerable<WendyModbusMappingSet> mappings, IEnumerable<WendyBaseDevice> allBobBaseDevice)
        {
            List<MBTableItem> tmpList = new List<MBTableItem>();

            // Rows are appended per mapping set in the fixed order of the checks below, so the
            // list follows this range order rather than address order; a range whose InUse is
            // false adds nothing.
            foreach (WendyModbusMappingSet modbusMappingSet in mappings)
            {
                if (modbusMappingSet.BasicCardRange.InUse)
                    FillList(modbusMappingSet.BasicCardRange, tmpList, allBobBaseDevice);

                if (modbusMappingSet.DescriptionRange.InUse)
                    FillList(modbusMappingSet.DescriptionRange, tmpList, allBobBaseDevice);

                if (modbusMappingSet.TimeDataRange1.InUse)
                    FillList(modbusMappingSet.TimeDataRange1, tmpList, allBobBaseDevice);

                if (modbusMappingSet.TimeDataRange2.InUse)
                    FillList(modbusMappingSet.TimeDataRange2, tmpList, allBobBaseDevice);

                if (modbusMappingSet.CommandRange.InUse)
                    FillList(modbusMappingSet.CommandRange, tmpList, allBobBaseDevice);

                if (modbusMappingSet.TriggerRange.InUse)
                    FillList(modbusMappingSet.TriggerRange, tmpList, allBobBaseDevice);

                if (modbusMappingSet.TriggerRangeState.InUse)
                    FillList(modbusMappingSet.TriggerRangeState, tmpList, allBobBaseDevice);

                if (modbusMappingSet.TriggerRangePretime.InUse)
                    FillList(modbusMappingSet.TriggerRangePretime, tmpList, allBobBaseDevice);

                if (modbusMappingSet.CurrentTimeRange.InUse)
                    FillList(modbusMappingSet.CurrentTimeRange, tmpList, allBobBaseDevice);

                if (modbusMappingSet.OnlineStateRange.InUse)
                    FillList(modbusMappingSet.OnlineStateRange, tmpList, allBobBaseDevice);

                if (modbusMappingSet.MainValuesUMCardRange.InUse)
                    FillList(modbusMappingSet.MainValuesUMCardRange, tmpList, allBobBaseDevice);

                if (modbusMappingSet.MainValuesTPCardRange.InUse)
                    FillList(modbusMappingSet.MainValuesTPCardRange, tmpList, allBobBaseDevice);

                if (modbusMappingSet.AlarmStatesRange.InUse)
                    FillList(modbusMappingSet.AlarmStatesRange, tmpList, allBobBaseDevice);

                if (modbusMappingSet.CokStateRange.InUse)
                    FillList(modbusMappingSet.CokStateRange, tmpList, allBobBaseDevice);

                if (modbusMappingSet.SoftwareInputRange.InUse)
                    FillList(modbusMappingSet.SoftwareInputRange, tmpList, allBobBaseDevice);


                if (modbusMappingSet.CardCommandsCoilRange.InUse)
                    FillList(modbusMappingSet.CardCommandsCoilRange, tmpList, allBobBaseDevice);

                if (modbusMappingSet.SystemCommandsCoilRange.InUse)
                    FillList(modbusMappingSet.SystemCommandsCoilRange, tmpList, allBobBaseDevice);

                if (modbusMappingSet.RebootComCardLeftRange.InUse)
                    FillList(modbusMappingSet.RebootComCardLeftRange, tmpList, allBobBaseDevice);

                if (modbusMappingSet.RebootComCardRightRange.InUse)
                    FillList(modbusMappingSet.RebootComCardRightRange, tmpList, allBobBaseDevice);


            }

            return tmpList;
        }

        public static List<MBTableItem> GetMbTable(IEnumerable<WendyBaseDevice> allBobBaseDevice, BsonDocument doc)
        {
            List<MBTableItem> tmpList = new List<MBTableItem>();

            List<MuceGroup> Groups = new List<MuceGroup>();
            int GroupCnt = 1;
            // A null document gives an empty list.
            if (doc == null)
                return tmpList;

            // Groups are read under keys numbered from 1 upwards; the scan stops at the first
            // index whose subdocument is missing or empty, so no group after a gap is read. A
            // group without an id or title falls back to 0 and "no title".
            while (doc.GetSubDocument($"Modbus.UserConfiguration.Groups.{GroupCnt}")?.Elements.Count > 0)
            {
                MuceGroup g = new MuceGroup();
                g.Id = doc.GetElementValueOrFallback(
                    $"Modbus.UserConfiguration.Groups.{GroupCnt}.id", 0);
                g.Title = doc.GetElementValueOrFallback(
                    $"Modbus.UserConfiguration.Groups.{GroupCnt}.title", "no title");
                Groups.Add(g);
                GroupCnt++;
            }
            int MuceCnt = 1;
            // Elements use the same numbering, and their scan also ends at the first gap.
            while (doc.GetSubDocument($"Modbus.UserConfiguration.Elements.{MuceCnt}")?.Elements.Count > 0)
            {

                string Prefix = $"Modbus.UserConfiguration.Elements.{MuceCnt}.";

                int groupId = doc.GetElementValue<int>($"{Prefix}group");
                // The first group with that id supplies the label; an id that matches no group
                // leaves GroupInfo empty.
                MuceGroup grp = Groups.Where(g => g.Id == groupId).FirstOrDefault();
                string PrefixTitle = grp == null ? "" : grp.Title;
                // CreateTableItem returns null for an element without a path; such elements are
                // skipped.
                var MBDetail= CreateTableItem(Prefix, PrefixTitle, doc);
                if (MBDetail != null)
                    tmpList.Add(MBDetail);
                MuceCnt++;
            }





            return tmpList;
        }


        #region private
        /// <summary>
        /// Adds one row per mapping of the range, plus two control rows for each TIMEDATA mapping.
        /// </summary>
        private static void FillList(ModbusRange me, List<MBTableItem> list, IEnumerable<WendyBaseDevice> devs)
        {
            foreach (WendyBaseInterface.Modbus.ModbusMapping map in me.ModbusMapping)
            {
                var mbItem = new MBTableItem();

                // The register kind text comes from the range's Registertype code as listed; any
                // other code shows "--".
                switch (me.Registertype)
                {
                    case 0x04: mbItem.registerType = "Coils"; break;
                    case 0x01: mbItem.registerType = "Discrete Input"; break;
                    case 0x02: mbItem.registerType = "Input Register"; break;
                    case 0x03: mbItem.registerType = "Holding Register"; break;
                    default: mbItem.registerType = "--"; break;
                }

                // The row address is the mapping offset added to the range start, e.g. StartAddr
                // 1000 and Address 5 give 1005.
                mbItem.addr = (UInt16)(map.Address + me.StartAddr);

                switch (map.TargetType)
                {
                    case ModbusDataTypes.UINT8:
                        mbItem.DataType = "UINT8 at Bit " + map.DestinationBit.ToString();
                        break;
                    case ModbusDataTypes.INT8:
                        mbItem.DataType = "INT8 at Bit " + map.DestinationBit.ToString();
                        break;
                    case ModbusDataTypes.UINT16: mbItem.DataType = "UINT16"; break;
                    case ModbusDataTypes.INT16: mbItem.DataType = "INT16"; break;
                    case ModbusDataTypes.UINT32: mbItem.DataType = "UINT32"; break;
                    case ModbusDataTypes.INT32: mbItem.DataType = "INT32"; break;
                    case ModbusDataTypes.UINT64: mbItem.DataType = "UINT64"; break;
                    case ModbusDataTypes.INT64: mbItem.DataType = "INT64"; break;
                    case ModbusDataTypes.FLOAT32: mbItem.DataType = "FLOAT32"; break;
                    case ModbusDataTypes.FLOAT64: mbItem.DataType = "FLOAT64"; break;
                    case ModbusDataTypes.STRING: mbItem.DataType = "STRING[" + map.Length.ToString() + "]"; break;
                    case ModbusDataTypes.BOOL:
                        // For the codes labelled Discrete Input and Coils, a BOOL fills a whole
                        // single-bit entry, so no bit position is shown; for register types the
                        // bit is given.
                        if ((me.Registertype == 0x01) || (me.Registertype == 0x04))
                        {
                            mbItem.DataType = "BOOL";
                        }
                        else
                        {
                            mbItem.DataType = "BOOL at Bit " + map.DestinationBit.ToString();
                        }
                        break;
                    case ModbusDataTypes.BYTEARRAY: mbItem.DataType = "BYTE[" + map.Length.ToString() + "]"; break;
                    case ModbusDataTypes.TIMEDATA: mbItem.DataType = "TIMEDATA..." + map.Length.ToString();

                        // The freeze and activate rows are added before this mapping's own row,
                        // which is appended at the end of the loop body.
                        AddTimeDataItems(me, map, list, devs);

                        break;
                    default: break;
                }

                // Info starts null and collects a bracketed tag for each non-default setting, e.g.
                // Scaling 10 and Offset 0.5 give "[Scaling: 10][Offset: 0.5]"; with no such
                // setting it stays null.
                if (map.Scaling != 1)
                    mbItem.Info += "[Scaling: " + map.Scaling.ToString() + "]";

                if (map.Offset != 0.0f)
                    mbItem.Info += "[Offset: " + map.Offset.ToString() + "]";

                if (map.SourceBit != -1)
                    mbItem.Info += "[SourceBit: " + map.SourceBit.ToString() + "]";


                // store the source

                ModbusMappingExt mapExt = map as ModbusMappingExt;
                byte rack = 0;
                byte slot = 0;
                // A mapping of the extended type names its own rack and slot; otherwise the range
                // defaults apply.
                if (mapExt != null)
                {
                    rack = mapExt.Rack_id;
                    slot = mapExt.Slot_id;
                }
                else
                {
                    rack = me.DefaultRackId;
                    slot = me.DefaultSlotId;
                }

                // The first device at that rack and slot supplies the status tree; when none
                // exists, DataScr stays unset and Rack and Slot keep 0, yet GroupInfo below still
                // names the position that was looked up.
                var wendyBaseDevice = devs.FirstOrDefault(x => x.RackNo == rack && x.SlotNo == slot);
                if (wendyBaseDevice != null)
                {
                    // If Travers finds no matching element it returns null, and the source then
                    // ends with the rack and slot prefix alone.
                    mbItem.DataScr = $"Rack{rack}.Slot{slot}." + Travers(wendyBaseDevice.StatusRoot, map);
                    mbItem.Rack = rack;
                    mbItem.Slot = slot;
                }
                // The two-digit format gives e.g. "Rack 01 / Slot 03".
                mbItem.GroupInfo = $"Rack {rack:00} / Slot {slot:00}";

                list.Add(mbItem);
            }
        }
        /// <summary>
        /// Turns one BSON element under Prefix into a row, or returns null when its path is null or
        /// empty.
        /// </summary>
        private static MBTableItem CreateTableItem(string Prefix,string PrefixTitle,BsonDocument doc)
        {
            // Parameter:
            var path = doc.GetElementValue<string>($"{Prefix}path");
            if (String.IsNullOrEmpty(path))
            {
                return null;
            }
            var dataTypeString = doc.GetElementValue<string>($"{Prefix}dataType");
            // A type name that does not start with STRING must parse as a ModbusUserCfgGroupType
            // member; any other name makes Enum.Parse throw, and the exception leaves GetMbTable
            // without a list.
            if (!(dataTypeString.StartsWith("STRING")))
            {
                var dataType = (ModbusUserCfgGroupType)Enum.Parse(typeof(ModbusUserCfgGroupType), dataTypeString);
            }
               
            // The address is stored as an int and narrowed to ushort.
            ushort address = (ushort)doc.GetElementValue<int>($"{Prefix}addr");
            byte destinationBit = doc.GetElementValue<byte>($"{Prefix}bitpos");
            // Only an exact "BOOL" gets the bit position appended, e.g. bitpos 3 gives "BOOL at
            // Bit 3".
            dataTypeString = dataTypeString.Equals("BOOL")
                ? $"{dataTypeString} at Bit {destinationBit}"
                : dataTypeString;
            var isUnsigned = doc.GetElementValue<bool>($"{Prefix}unsigned");
            var length = doc.GetElementValue<int>($"{Prefix}len");

            // Rack and slot are derived from the path itself by MucePath.
            var rackId = MucePath.GetRackNo(path);
            var slotId = MucePath.GetSlotNo(path);
            var modbusMappingSet = new WendyModbusMappingSet(rackId, slotId);

            // Every user configuration row is labelled Input Register, and its source is the part
            // of the path after the first "Data.", e.g. "X.Data.Temp" gives "Temp".
            var item =  new MBTableItem()
            {
                addr = address,
                DataType = dataTypeString,
                Slot = slotId,
                Rack = rackId,
                registerType = "Input Register",
                DataScr = path.Substring(path.IndexOf("Data.")+5),
                GroupInfo = PrefixTitle
            };
            return item;
        }

        /// <summary>
        /// Adds the freeze and activate holding-register rows of a TIMEDATA mapping, using the
        /// range's freeze and activation addresses and bits. The device is looked up by the range's
        /// default rack and slot rather than by a per-mapping rack, and both rows share the same
        /// source text, which is empty when no device matches.
        /// </summary>
        private static void AddTimeDataItems(ModbusRange modbusRange, WendyBaseInterface.Modbus.ModbusMapping timeDataMapping, List<MBTableItem> list, IEnumerable<WendyBaseDevice> devs)
        {
            var wendyBaseDevice = devs.FirstOrDefault(x =>
                x.RackNo == modbusRange.DefaultRackId && x.SlotNo == modbusRange.DefaultSlotId);
            string datascr = "";
            if (wendyBaseDevice != null)
            {
                datascr = $"Rack{modbusRange.DefaultRackId}.Slot{modbusRange.DefaultSlotId}." +
                          Travers(wendyBaseDevice.StatusRoot, timeDataMapping);
            }
            var freeze = new MBTableItem();
            freeze.registerType = "Holding Register";
            freeze.addr = modbusRange.FreezeRegisterAddress;
            freeze.DataType = "BOOL at Bit " + modbusRange.FreezeDestinationBit.ToString();
            freeze.Rack = modbusRange.DefaultRackId;
            freeze.Slot = modbusRange.DefaultSlotId;
            freeze.Info = "Freeze";
            freeze.DataScr = datascr;
            list.Add(freeze);

            var activate = new MBTableItem();
            activate.registerType = "Holding Register";
            activate.addr = modbusRange.ActivationRegisterAddress;
            activate.DataType = "BOOL at Bit " + modbusRange.ActivationDestinationBit.ToString();
            activate.Rack = modbusRange.DefaultRackId;
            activate.Slot = modbusRange.DefaultSlotId;
            activate.Info = "Activate";
            activate.DataScr = datascr;
            list.Add(activate);
        }

        /// <summary>
        /// Searches the status tree depth-first for the element whose Uid equals the mapping's, and
        /// returns the dotted name path from ele down to it, or null when the subtree holds no
        /// match; the first match in child order wins.
        /// </summary>
        private static string Travers(AbstractStatusElement ele, WendyBaseInterface.Modbus.ModbusMapping mapping)
        {
            if (ele?.Uid == mapping.Uid)
            {
                if (ele is NumericStatusValueElement)
                {
                    // Integer target types print the floored value without decimals, e.g. 12.7
                    // gives "Name = 12" and -2.3 gives "Name = -3"; other types print up to three
                    // decimals, e.g. 3.14159 gives "3.142".
                    switch (mapping.TargetType)
                    {
                        case ModbusDataTypes.UINT32:
                        case ModbusDataTypes.UINT64:
                        case ModbusDataTypes.INT64:
                        case ModbusDataTypes.UINT8:
                        case ModbusDataTypes.INT8:
                        case ModbusDataTypes.UINT16:
                        case ModbusDataTypes.INT16:
                        case ModbusDataTypes.INT32:
                            return ele.Name + " = " + $"{Math.Floor(((NumericStatusValueElement)ele).Value):0}";
                        default:
                            return ele.Name + " = " + $"{((NumericStatusValueElement)ele).Value:0.###}";
                    }
                }
                else if (ele is TextStatusValueElement)
                {
                    return ele.Name + " = " + ((TextStatusValueElement)ele).Value;
                }
                else if (ele is BoolStatusValueElement)
                {
                    return ele.Name + " = " + ((BoolStatusValueElement)ele).Value;
                }

                // A matching element of any other kind contributes its name only.
                return ele.Name;
            }

            if (ele is StatusNodeElement)
            {
                // Each level prefixes its own name, so a match two levels down reads like
                // "Root.Node.Value = 5".
                foreach (AbstractStatusElement child in ((StatusNodeElement)ele).Childern)
                {
                    string descr = Travers(child, mapping);
                    if (descr != null)
                        return ele.Name + "." + descr;
                }
            }

            return null;
        }
        #endregion


    }
}
