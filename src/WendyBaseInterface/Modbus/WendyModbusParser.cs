/*
 * Builds the Modbus register layout for a card by visiting fixed element paths of a
 * StatusNodeElement and, for each one, adding a typed mapping to a named range of a
 * WendyModbusMappingSet at a fixed offset. Parse first fills the general card range and the
 * description range. It then passes the same set and node to a card-specific parser chosen by card
 * type id. Last it adds online-state, configuration-count, command, trigger and reboot mappings.
 * Several UIDs are added to more than one range, so one node value can appear at several Modbus
 * addresses.
 */
using GenericUIModule.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace WendyBaseInterface.Modbus
{
    public class WendyModbusParser
    {
        /// <summary>
        /// Every registered IWendyCardModbusParser, fetched once when the object is built; Parse
        /// searches this sequence each time it runs.
        /// </summary>
        IEnumerable<IWendyCardModbusParser> _cardParser;
        public WendyModbusParser()
        {
            // Needs CommonServiceLocator.ServiceLocator.Current to be configured before a parser
            // is constructed.
            _cardParser = CommonServiceLocator.ServiceLocator.Current.GetAllInstances<IWendyCardModbusParser>();
        }

        /// <summary>
        /// Each MapUid call gets an element path and a callback that takes x and adds a mapping to
        /// one range of set. The callback runs only as MapUid decides, so an unknown path adds
        /// nothing here.
        /// </summary>
        public void Parse(WendyModbusMappingSet set, StatusNodeElement node)
        {
            node.MapUid("General.CardTypeId", (x) => set.BasicCardRange.AddUInt16Mapping(0, x));
            node.MapUid("General.Rack", (x) => set.BasicCardRange.AddUInt16Mapping(1, x));
            node.MapUid("General.Slot", (x) => set.BasicCardRange.AddUInt16Mapping(2, x));
            // OnlineState is added again at offset 0 of OnlineStateRange further down, so the same
            // UID occupies two ranges.
            node.MapUid("General.OnlineState", (x) => set.BasicCardRange.AddBooleanMapping(3, x));
            // Warning and Danger both use register 4 and differ only by the third argument 8 that
            // Danger passes.
            node.MapUid("General.CardState.Warning", (x) => set.BasicCardRange.AddBooleanMapping(4, x));
            node.MapUid("General.CardState.Danger", (x) => set.BasicCardRange.AddBooleanMapping(4, x, 8));
            // The float starts at register 5 and the next field starts at 7, so it spans two
            // 16-bit registers.
            node.MapUid("General.Temperature", (x) => set.BasicCardRange.AddFloat32Mapping(5, x));
            node.MapUid("General.ConfigurationCount", (x) => set.BasicCardRange.AddUInt16Mapping(7, x));
            // The serial number starts at 8 and the firmware fields start at 19, which leaves the
            // 11 registers given as the third argument.
            node.MapUid("General.SerialNo", (x) => set.BasicCardRange.AddStringMapping(8, x, 11));
            node.MapUid("General.Firmware.Major", (x) => set.BasicCardRange.AddInt16Mapping(19, x));
            node.MapUid("General.Firmware.Minor", (x) => set.BasicCardRange.AddInt16Mapping(20, x));
            node.MapUid("General.Firmware.Patch", (x) => set.BasicCardRange.AddInt16Mapping(21, x));
            node.MapUid("General.Firmware.Revision", (x) => set.BasicCardRange.AddInt16Mapping(22, x));
            node.MapUid("General.LastDataChange.Year", (x) => set.BasicCardRange.AddInt16Mapping(23, x));
            node.MapUid("General.LastDataChange.Month", (x) => set.BasicCardRange.AddInt16Mapping(24, x));
            node.MapUid("General.LastDataChange.Day", (x) => set.BasicCardRange.AddInt16Mapping(25, x));
            node.MapUid("General.LastDataChange.Hour", (x) => set.BasicCardRange.AddInt16Mapping(26, x));
            node.MapUid("General.LastDataChange.Minute", (x) => set.BasicCardRange.AddInt16Mapping(27, x));
            node.MapUid("General.LastDataChange.Second", (x) => set.BasicCardRange.AddInt16Mapping(28, x));

            // The four names start at 0, 15, 30 and 45, so they are 15 registers apart, and each
            // passes 30 as its third argument.
            node.MapUid("General.CardName", (x) => set.DescriptionRange.AddStringMapping(0, x, 30));
            node.MapUid("General.MachineName", (x) => set.DescriptionRange.AddStringMapping(15, x, 30));
            node.MapUid("General.AreaName", (x) => set.DescriptionRange.AddStringMapping(30, x, 30));
            node.MapUid("General.PlantName", (x) => set.DescriptionRange.AddStringMapping(45, x, 30));

            // The card type is read back from the node itself. If the element is missing or is not
            // a NumericStatusValueElement, no card-specific mappings are added.
            var cardTypeNode = node["General.CardTypeId"] as NumericStatusValueElement;
            if (cardTypeNode != null)
            {
                // The value is cast to ushort before it is compared, and the first parser whose
                // CardType matches wins; a type with no registered parser is skipped silently.
                var parser = _cardParser.FirstOrDefault(x => x.CardType == (ushort)cardTypeNode.Value);
                if (parser != null)
                {
                    // Runs after the general and description mappings and before the command
                    // mappings below, so card-specific entries sit between them in each range's
                    // mapping list.
                    parser.Parse(set, node);
                }
            }

            node.MapUid("General.OnlineState", (x) => set.OnlineStateRange.AddBooleanMapping(0, x));

            // Same UID as BasicCardRange offset 7, placed again in its own range.
            node.MapUid("General.ConfigurationCount", (x) => set.CardConfigurationNumberRange.AddUInt16Mapping(0, x));

            // All sixteen reset-latch UIDs go to coil 0 of SystemCommandsCoilRange with identical
            // arguments.
            node.MapUid("Command.ResetLatch1", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            node.MapUid("Command.ResetLatch2", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            node.MapUid("Command.ResetLatch3", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            node.MapUid("Command.ResetLatch4", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            node.MapUid("Command.ResetLatch5", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            node.MapUid("Command.ResetLatch6", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            node.MapUid("Command.ResetLatch7", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            node.MapUid("Command.ResetLatch8", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            node.MapUid("Command.ResetLatch9", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            node.MapUid("Command.ResetLatch10", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            node.MapUid("Command.ResetLatch11", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            node.MapUid("Command.ResetLatch12", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            node.MapUid("Command.ResetLatch13", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            node.MapUid("Command.ResetLatch14", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            node.MapUid("Command.ResetLatch15", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));
            node.MapUid("Command.ResetLatch16", (x) => set.SystemCommandsCoilRange.AddBooleanMapping(0, x, 0, true));

            // The same sixteen UIDs are also mapped into register 0 of CommandRange.
            node.MapUid("Command.ResetLatch1", (x) => set.CommandRange.AddInt16Mapping(0, x));
            node.MapUid("Command.ResetLatch2", (x) => set.CommandRange.AddInt16Mapping(0, x));
            node.MapUid("Command.ResetLatch3", (x) => set.CommandRange.AddInt16Mapping(0, x));
            node.MapUid("Command.ResetLatch4", (x) => set.CommandRange.AddInt16Mapping(0, x));
            node.MapUid("Command.ResetLatch5", (x) => set.CommandRange.AddInt16Mapping(0, x));
            node.MapUid("Command.ResetLatch6", (x) => set.CommandRange.AddInt16Mapping(0, x));
            node.MapUid("Command.ResetLatch7", (x) => set.CommandRange.AddInt16Mapping(0, x));
            node.MapUid("Command.ResetLatch8", (x) => set.CommandRange.AddInt16Mapping(0, x));
            node.MapUid("Command.ResetLatch9", (x) => set.CommandRange.AddInt16Mapping(0, x));
            node.MapUid("Command.ResetLatch10", (x) => set.CommandRange.AddInt16Mapping(0, x));
            node.MapUid("Command.ResetLatch11", (x) => set.CommandRange.AddInt16Mapping(0, x));
            node.MapUid("Command.ResetLatch12", (x) => set.CommandRange.AddInt16Mapping(0, x));
            node.MapUid("Command.ResetLatch13", (x) => set.CommandRange.AddInt16Mapping(0, x));
            node.MapUid("Command.ResetLatch14", (x) => set.CommandRange.AddInt16Mapping(0, x));
            node.MapUid("Command.ResetLatch15", (x) => set.CommandRange.AddInt16Mapping(0, x));
            node.MapUid("Command.ResetLatch16", (x) => set.CommandRange.AddInt16Mapping(0, x));
            // ResetMinMaxValues is the only entry at offset 1 of CommandRange.
            node.MapUid("Command.ResetMinMaxValues", (x) => set.CommandRange.AddInt16Mapping(1, x));

            // Every lambda captures the variable offset itself, not its value at that moment. The
            // address it adds is therefore computed from offset at the moment MapUid calls it, and
            // the reassignments below change what any callback run later would see.
            ushort offset = 0;
            // Collection triggers 1 to 10 occupy offsets 0 to 9 of TriggerRange.
            node.MapUid("Command.CollectionTrigger1", (x) => set.TriggerRange.AddInt16Mapping(offset, x));
            node.MapUid("Command.CollectionTrigger2", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 1), x));
            node.MapUid("Command.CollectionTrigger3", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 2), x));
            node.MapUid("Command.CollectionTrigger4", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 3), x));
            node.MapUid("Command.CollectionTrigger5", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 4), x));
            node.MapUid("Command.CollectionTrigger6", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 5), x));
            node.MapUid("Command.CollectionTrigger7", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 6), x));
            node.MapUid("Command.CollectionTrigger8", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 7), x));
            node.MapUid("Command.CollectionTrigger9", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 8), x));
            node.MapUid("Command.CollectionTrigger10", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 9), x));

            // The software-trigger commands share TriggerRange with the collection triggers, at
            // offsets 25 to 34, so offsets 10 to 24 get nothing from this method.
            offset = (ushort)25;

            node.MapUid("Command.SoftwareTrigger.1.Command", (x) => set.TriggerRange.AddInt16Mapping(offset, x));
            node.MapUid("Command.SoftwareTrigger.2.Command", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 1), x));
            node.MapUid("Command.SoftwareTrigger.3.Command", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 2), x));
            node.MapUid("Command.SoftwareTrigger.4.Command", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 3), x));
            node.MapUid("Command.SoftwareTrigger.5.Command", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 4), x));
            node.MapUid("Command.SoftwareTrigger.6.Command", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 5), x));
            node.MapUid("Command.SoftwareTrigger.7.Command", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 6), x));
            node.MapUid("Command.SoftwareTrigger.8.Command", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 7), x));
            node.MapUid("Command.SoftwareTrigger.9.Command", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 8), x));
            node.MapUid("Command.SoftwareTrigger.10.Command", (x) => set.TriggerRange.AddInt16Mapping((ushort)(offset + 9), x));

            offset = (ushort)0;

            // Trigger states 1 to 10 start again at 0, this time in TriggerRangeState.
            node.MapUid("Command.SoftwareTrigger.1.State", (x) => set.TriggerRangeState.AddUInt16Mapping(offset, x));
            node.MapUid("Command.SoftwareTrigger.2.State", (x) => set.TriggerRangeState.AddUInt16Mapping((ushort)(offset + 1), x));
            node.MapUid("Command.SoftwareTrigger.3.State", (x) => set.TriggerRangeState.AddUInt16Mapping((ushort)(offset + 2), x));
            node.MapUid("Command.SoftwareTrigger.4.State", (x) => set.TriggerRangeState.AddUInt16Mapping((ushort)(offset + 3), x));
            node.MapUid("Command.SoftwareTrigger.5.State", (x) => set.TriggerRangeState.AddUInt16Mapping((ushort)(offset + 4), x));
            node.MapUid("Command.SoftwareTrigger.6.State", (x) => set.TriggerRangeState.AddUInt16Mapping((ushort)(offset + 5), x));
            node.MapUid("Command.SoftwareTrigger.7.State", (x) => set.TriggerRangeState.AddUInt16Mapping((ushort)(offset + 6), x));
            node.MapUid("Command.SoftwareTrigger.8.State", (x) => set.TriggerRangeState.AddUInt16Mapping((ushort)(offset + 7), x));
            node.MapUid("Command.SoftwareTrigger.9.State", (x) => set.TriggerRangeState.AddUInt16Mapping((ushort)(offset + 8), x));
            node.MapUid("Command.SoftwareTrigger.10.State", (x) => set.TriggerRangeState.AddUInt16Mapping((ushort)(offset + 9), x));

            offset = (ushort)0;

            // Pre-times use offsets 0 to 9 of their own range, and each passes 0.001f as a third
            // argument.
            node.MapUid("Command.SoftwareTrigger.1.PreTime", (x) => set.TriggerRangePretime.AddUInt16Mapping(offset, x, 0.001f));
            node.MapUid("Command.SoftwareTrigger.2.PreTime", (x) => set.TriggerRangePretime.AddUInt16Mapping((ushort)(offset + 1), x, 0.001f));
            node.MapUid("Command.SoftwareTrigger.3.PreTime", (x) => set.TriggerRangePretime.AddUInt16Mapping((ushort)(offset + 2), x, 0.001f));
            node.MapUid("Command.SoftwareTrigger.4.PreTime", (x) => set.TriggerRangePretime.AddUInt16Mapping((ushort)(offset + 3), x, 0.001f));
            node.MapUid("Command.SoftwareTrigger.5.PreTime", (x) => set.TriggerRangePretime.AddUInt16Mapping((ushort)(offset + 4), x, 0.001f));
            node.MapUid("Command.SoftwareTrigger.6.PreTime", (x) => set.TriggerRangePretime.AddUInt16Mapping((ushort)(offset + 5), x, 0.001f));
            node.MapUid("Command.SoftwareTrigger.7.PreTime", (x) => set.TriggerRangePretime.AddUInt16Mapping((ushort)(offset + 6), x, 0.001f));
            node.MapUid("Command.SoftwareTrigger.8.PreTime", (x) => set.TriggerRangePretime.AddUInt16Mapping((ushort)(offset + 7), x, 0.001f));
            node.MapUid("Command.SoftwareTrigger.9.PreTime", (x) => set.TriggerRangePretime.AddUInt16Mapping((ushort)(offset + 8), x, 0.001f));
            node.MapUid("Command.SoftwareTrigger.10.PreTime", (x) => set.TriggerRangePretime.AddUInt16Mapping((ushort)(offset + 9), x, 0.001f));

            offset = (ushort)0;

            // The one reboot UID is added at offset 0 of both the left and the right reboot range.
            node.MapUid("Command.RebootComCard", (x) => set.RebootComCardLeftRange.AddInt16Mapping(offset, x));

            node.MapUid("Command.RebootComCard", (x) => set.RebootComCardRightRange.AddInt16Mapping(offset, x));
        }
    }
}
