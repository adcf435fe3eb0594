/*
 * Builds the rows of a Modbus register table for reports from two sources: configured mapping sets
 * matched against live devices, or a user configuration stored in a BSON document. In the first
 * path, GetMbTable walks each in-use range of a mapping set and hands it to FillList. FillList
 * turns every mapping into one MBTableItem, adds extra rows for time-data mappings through
 * AddTimeDataItems, and labels the data source with Traverse. Traverse searches the device status
 * tree for the mapped element. In the second path, group titles are read first and then attached
 * to each configured element through CreateTableItem.
 */
using SyvaTec.Services.ModbusService;
using System;
using System.Collections.Generic;
using System.Linq;
using GenericUIModule.ViewModels;
using WendyBaseInterface.Modbus;
using BsonParser;
using WendyBaseInterface;
using SeldaRen.Services.ModbusService;

namespace SyvaTec.Services.ModbusService {
    /// <summary>
    /// Stateless helper: the table-building methods are static and return a new list on each call.
    /// </summary>
    public class ModbusReportHelper {
        /// <summary>
        /// Rows are appended in mapping-set order and, within a set, in the fixed range order
        /// below. The resulting table order therefore follows this sequence of nineteen range
        /// checks.
        /// </summary>
        public static List<MBTableItem> GetMbTable(IEnumerable<WendyModbusMappingSet> mappings, IEnumerable<WendyBaseInterface.WendyBaseDevice> allBobBaseDevice)
        {
            List<MBTableItem> table = new List<MBTableItem>();

            foreach (var ms in mappings)
            {
                // A range whose InUse flag is false contributes no rows at all, not even
                // placeholders.
                if (ms.BasicCardRange.InUse)
                    FillList(ms.BasicCardRange, table, allBobBaseDevice);
                if (ms.DescriptionRange.InUse)
                    FillList(ms.DescriptionRange, table, allBobBaseDevice);
                if (ms.TimeDataRange1.InUse)
                    FillList(ms.TimeDataRange1, table, allBobBaseDevice);
                if (ms.TimeDataRange2.InUse)
                    FillList(ms.TimeDataRange2, table, allBobBaseDevice);
                if (ms.CommandRange.InUse)
                    FillList(ms.CommandRange, table, allBobBaseDevice);
                if (ms.TriggerRange.InUse)
                    FillList(ms.TriggerRange, table, allBobBaseDevice);
                if (ms.TriggerRangeState.InUse)
                    FillList(ms.TriggerRangeState, table, allBobBaseDevice);
                if (ms.TriggerRangePretime.InUse)
                    FillList(ms.TriggerRangePretime, table, allBobBaseDevice);
                if (ms.CurrentTimeRange.InUse)
                    FillList(ms.CurrentTimeRange, table, allBobBaseDevice);
                if (ms.OnlineStateRange.InUse)
                    FillList(ms.OnlineStateRange, table, allBobBaseDevice);
                if (ms.MainValuesUMCardRange.InUse)
                    FillList(ms.MainValuesUMCardRange, table, allBobBaseDevice);
                if (ms.MainValuesTPCardRange.InUse)
                    FillList(ms.MainValuesTPCardRange, table, allBobBaseDevice);
                if (ms.AlarmStatesRange.InUse)
                    FillList(ms.AlarmStatesRange, table, allBobBaseDevice);
                if (ms.CokStateRange.InUse)
                    FillList(ms.CokStateRange, table, allBobBaseDevice);
                if (ms.SoftwareInputRange.InUse)
                    FillList(ms.SoftwareInputRange, table, allBobBaseDevice);
                if (ms.CardCommandsCoilRange.InUse)
                    FillList(ms.CardCommandsCoilRange, table, allBobBaseDevice);
                if (ms.SystemCommandsCoilRange.InUse)
                    FillList(ms.SystemCommandsCoilRange, table, allBobBaseDevice);
                if (ms.RebootComCardLeftRange.InUse)
                    FillList(ms.RebootComCardLeftRange, table, allBobBaseDevice);
                if (ms.RebootComCardRightRange.InUse)
                    FillList(ms.RebootComCardRightRange, table, allBobBaseDevice);

            }
            return table;
        }


        /// <summary>
        /// Reads numbered groups and elements from the document and returns one row per element
        /// that has a path. The device collection is not consulted here. Returns an empty list when
        /// doc is null.
        /// </summary>
        public static List<MBTableItem> GetMbTable( IEnumerable<WendyBaseDevice> allBobBaseDevice, BsonDocument doc ) {
            List<MBTableItem> mustDescriptions = new List<MBTableItem>();
            List<MuceGroup> groups = new List<MuceGroup>();
            int c = 1;
            if( doc == null )
                return mustDescriptions;
            // Groups are numbered from 1 upwards and read until the first missing or empty
            // subdocument. A gap, for example ".1", ".2", ".4", stops the scan after 2.
            while( doc.GetSubDocument( "Modbus.UserConfiguration.Groups" + $".{c}" )?.Elements.Count > 0 ) {
                MuceGroup group = new MuceGroup();
                // A group without an id falls back to 0 and one without a title falls back to "no
                // title".
                group.Id = doc.GetElementValueOrFallback<int>( "Modbus.UserConfiguration.Groups" + $".{c}.id", 0 );
                group.Title = doc.GetElementValueOrFallback<string>( "Modbus.UserConfiguration.Groups" + $".{c}.title", "no title" );
                groups.Add( group );
                c++;
            }
            // Elements use the same 1-based numbering and stop rule as groups, so the counter is
            // reset before the second scan.
            c = 1;
            while( doc.GetSubDocument( "Modbus.UserConfiguration.Elements" + $".{c}" )?.Elements.Count > 0 ) {
                string elePrefix = "Modbus.UserConfiguration.Elements" + $".{c}.";
                int groupId = doc.GetElementValue<int>( elePrefix + "group" );
                // The first group with a matching id supplies the title; an id with no matching
                // group gives an empty GroupInfo.
                string groupTitle = groups.FirstOrDefault( g => g.Id == groupId )?.Title ?? "";
                var mbTableItem = CreateTableItem( elePrefix, groupTitle, doc );
                // CreateTableItem returns null for elements without a path; such elements are
                // skipped.
                if( mbTableItem != null )
                    mustDescriptions.Add( mbTableItem );
                c++;
            }

            return mustDescriptions;
        }



        public ModbusReportHelper() {
        }

        /// <summary>
        /// Appends one row per mapping in the range to list; for time-data mappings it also appends
        /// two control rows. Rack and slot come from the mapping itself when it is a
        /// ModbusMappingExt, otherwise from the range defaults.
        /// </summary>
        static void FillList(ModbusRange mr , List<MBTableItem> list, IEnumerable<WendyBaseInterface.WendyBaseDevice> devs) {

            foreach (var mapping in mr.ModbusMapping)
            {
                MBTableItem item = new MBTableItem();
                // Register type codes 1 to 4 map to the four Modbus tables; any other code is
                // shown as "--".
                switch( mr.Registertype ) {
                case 4:
                        item.registerType = "Coils";
                        break;
                case 1:
                        item.registerType = "Discrete Input";
                        break;
                case 2:
                        item.registerType = "Input Register";
                        break;
                case 3:
                        item.registerType = "Holding Register";
                        break;
                    default:
                        item.registerType = "--";
                        break;

                }
                // The row address is the range start plus the mapping's offset within it, narrowed
                // to ushort.
                item.addr = (ushort)(mapping.Address + mr.StartAddr);
     


                // Target types not listed here leave DataType null.
                switch (mapping.TargetType)
                {
                    case ModbusDataTypes.UINT8:
                        item.DataType = "UINT8 at Bit "+ mapping.DestinationBit.ToString();
                        break;
                    case ModbusDataTypes.INT8:
                        item.DataType = "INT8 at Bit " + mapping.DestinationBit.ToString();
                        break;
                    case ModbusDataTypes.UINT16:
                        item.DataType = "UINT16";
                        break;
                    case ModbusDataTypes.INT16:
                        item.DataType = "INT16";
                        break;
                    case ModbusDataTypes.UINT32:
                        item.DataType = "UINT32";
                        break;
                    case ModbusDataTypes.INT32:
                        item.DataType = "INT32";
                        break;
                    case ModbusDataTypes.UINT64:
                        item.DataType = "UINT64";
                        break;
                    case ModbusDataTypes.INT64:
                        item.DataType = "INT64";
                        break;
                    case ModbusDataTypes.FLOAT32:
                        item.DataType = "FLOAT32";
                        break;
                    case ModbusDataTypes.FLOAT64:
                        item.DataType = "FLOAT64";
                        break;
                    case ModbusDataTypes.STRING:
                        item.DataType = "STRING[" + mapping.Length.ToString() + "]";
                        break;
                    case ModbusDataTypes.BOOL:
                        // Discrete inputs (1) and coils (4) are single bits, so a bool there needs
                        // no bit position; in a register it is one bit of 16.
                        if (mr.Registertype == 1 | mr.Registertype == 4)
                            item.DataType = "BOOL";
                        else
                            item.DataType = "BOOL at Bit " + mapping.DestinationBit.ToString();
                        break;
                    case ModbusDataTypes.BYTEARRAY:
                        item.DataType = "BYTE[" + mapping.Length.ToString() + "]";
                        break;
                    case ModbusDataTypes.TIMEDATA:
                        item.DataType = "TIMEDATA..." + mapping.Length.ToString();
                        // The freeze and activation rows are added to list here, before this
                        // mapping's own row, which is added at the end of the loop body.
                        AddTimeDataItems(mr, mapping, list, devs);
                        break;
                }

                

                
                // Only non-default settings are noted: scaling 1, offset 0 and source bit -1 count
                // as defaults. For example, scaling 10 and source bit 3 give "[Scaling:
                // 10][SourceBit: 3]".
                if(mapping.Scaling != 1)
                    item.Info = item.Info +  "[Scaling: " + mapping.Scaling.ToString() + "]";
                if (mapping.Offset != 0)
                    item.Info = item.Info + "[Offset: " + mapping.Offset.ToString() + "]";
                if (mapping.SourceBit != -1)
                    item.Info = item.Info + "[SourceBit: " + mapping.SourceBit.ToString() +  "]";

                ModbusMappingExt me = mapping as ModbusMappingExt;

                byte rack = 0;
                byte slot = 0;
                if (me!= null)
                {
                    rack = me.Rack_id;
                    slot = me.Slot_id;
                }

                else
                {
                    rack = mr.DefaultRackId;
                    slot = mr.DefaultSlotId;
                }

                // The first device at that rack and slot is used. Without one, DataScr, Rack and
                // Slot keep their defaults, yet the row is still added.
                WendyBaseDevice bd = devs.FirstOrDefault(x => x.RackNo == rack && x.SlotNo == slot);
                if (bd != null)
                {
                    // Traverse returns null when the mapped Uid is not in the tree, which leaves
                    // the string ending in "Slot{slot}.".
                    item.DataScr = $"Rack{rack}.Slot{slot}.{Traverse(bd.StatusRoot, mapping)}";

                    item.Rack = rack;
                    item.Slot = slot;
                }

                // Always set from the resolved rack and slot, zero-padded: rack 1, slot 5 gives
                // "Rack 01 / Slot 05".
                item.GroupInfo = $"Rack {rack:00} / Slot {slot:00}";



                list.Add(item);
            }
        }

        /// <summary>
        /// Builds a row from one user-configured element whose keys start with Prefix. Returns null
        /// when the element has no path, which the caller treats as "skip".
        /// </summary>
        static MBTableItem CreateTableItem( string Prefix, string prefixTitle, BsonDocument doc ) {
            string path = doc.GetElementValue<string>( Prefix + "path" );
            if( String.IsNullOrEmpty( path ) )
                return null;
            string type = doc.GetElementValue<string>( Prefix + "dataType" );
            // The address is stored as int in the document and narrowed to ushort.
            ushort addr = (ushort)doc.GetElementValue<int>( Prefix + "addr" );
            byte bitPos = doc.GetElementValue<byte>( Prefix + "bitpos" );
            // Only "BOOL" gets the bit position appended, for example "BOOL at Bit 3"; other type
            // strings pass through unchanged.
            type = type.Equals( "BOOL" ) ? $"{type} at Bit {bitPos}" : type;
            byte rack = MucePath.GetRackNo( path );
            byte slot = MucePath.GetSlotNo( path );
            // User-configured elements are always reported as input registers. DataScr is the part
            // of the path after the first "Data.". If "Data." is absent, IndexOf gives -1 and the
            // substring starts at index 4.
            return new MBTableItem {
                addr = addr,
                DataType = type,
                Slot = slot,
                Rack = rack,
                registerType = "Input Register",
                DataScr = path.Substring( path.IndexOf( "Data." ) + 5 ),
                GroupInfo = prefixTitle,


            };
        }


        /// <summary>
        /// Adds the two holding-register control rows of a time-data range. Both always use the
        /// range's default rack and slot, even when the mapping carries its own.
        /// </summary>
        static void AddTimeDataItems(ModbusRange modbusRange, ModbusMapping timeDataMapping, List<MBTableItem> list, IEnumerable<WendyBaseDevice> devs) {
            WendyBaseDevice bd = devs.FirstOrDefault(x => x.RackNo == modbusRange.DefaultRackId && x.SlotNo == modbusRange.DefaultSlotId);
            // Stays empty when no device sits at the default rack and slot; both rows share this
            // value.
            string dataScr = "";
            if (bd != null)
                dataScr = $"Rack{modbusRange.DefaultRackId}.Slot{modbusRange.DefaultSlotId}.{Traverse(bd.StatusRoot, timeDataMapping)}";

            // Freeze row: the register and bit come from the range, not from the mapping.
            MBTableItem timeDataFreezeItem = new MBTableItem();
            timeDataFreezeItem.registerType = "Holding Register";
            timeDataFreezeItem.addr = modbusRange.FreezeRegisterAddress;
            timeDataFreezeItem.DataType = "BOOL at Bit " + modbusRange.FreezeDestinationBit.ToString();
            timeDataFreezeItem.Rack = modbusRange.DefaultRackId;
            timeDataFreezeItem.Slot = modbusRange.DefaultSlotId;
            timeDataFreezeItem.Info = "Freeze";
            timeDataFreezeItem.DataScr = dataScr;
            list.Add(timeDataFreezeItem);

            // Activation row: built like the freeze row but from the range's activation register
            // and bit.
            MBTableItem timeDataActivationItem = new MBTableItem();
            timeDataActivationItem.registerType = "Holding Register";
            timeDataActivationItem.addr = modbusRange.ActivationRegisterAddress;
            timeDataActivationItem.DataType = "BOOL at Bit " + modbusRange.ActivationDestinationBit.ToString();
            timeDataActivationItem.Rack = modbusRange.DefaultRackId;
            timeDataActivationItem.Slot = modbusRange.DefaultSlotId;
            timeDataActivationItem.Info = "Activate";
            timeDataActivationItem.DataScr = dataScr;
            list.Add(timeDataActivationItem);
        }


        /// <summary>
        /// Depth-first search of the status tree for the element whose Uid equals the mapping's.
        /// Returns the dotted name path from ele down to the match, for example "Node.Sub.Value =
        /// 3", or null when nothing matches.
        /// </summary>
        static string Traverse(AbstractStatusElement ele , ModbusMapping mapping)
        {
            // A matching Uid ends the search even on a node element; element types without a value
            // return just the name.
            if (ele?.Uid == mapping.Uid)
            {
                if (ele is NumericStatusValueElement)
                {
                    // Integer target types show the value floored with no decimals, so 12.7 as
                    // INT16 gives "12". All other types show up to three decimals, so 12.34567
                    // gives "12.346".
                    switch (mapping.TargetType)
                    {
                        case ModbusDataTypes.INT32:
                        case ModbusDataTypes.INT64:
                        case ModbusDataTypes.UINT8:
                        case ModbusDataTypes.INT8:
                        case ModbusDataTypes.UINT16:
                        case ModbusDataTypes.INT16:
                        case ModbusDataTypes.UINT32:
                        case ModbusDataTypes.UINT64:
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
                    return ele.Name + " = " + ((BoolStatusValueElement)ele).Value.ToString() ;
                }
                else
                    return ele.Name;
            }

            else if (ele is StatusNodeElement)
                foreach (AbstractStatusElement child in ((StatusNodeElement)ele).Childern)
                {
                    // The first child subtree that finds the match wins; later children are not
                    // visited.
                    string s = Traverse(child, mapping);
                    if (s != null)
                       return ele.Name + "." + s;
                }
                // Reached when ele is null, is a non-matching leaf, or is a node with no matching
                // descendant.
                return null;
        }
    }

/// <summary>
/// One report row; fields are public and set directly by the builders above.
/// </summary>
public class MBTableItem    //Modbustabelle
{
    public string registerType;
    public ushort addr;
    public string DataScr;
    public string DataType;
    public string Info;
    public byte Rack;
    public byte Slot;
    public string GroupInfo;
    public int GroupCounter;

    public MBTableItem() { }
}
}
