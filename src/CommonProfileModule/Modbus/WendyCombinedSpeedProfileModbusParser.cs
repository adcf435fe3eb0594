/*
 * Registers the Modbus register layout for a two-channel speed profile by binding status-node UIDs
 * to registers in the ranges of a WendyModbusMappingSet. Parse does all the work in one call. It
 * first maps each channel's values and flags into BasicCardRange, then four alarm blocks, then
 * copies selected values into smaller summary ranges. Each mapping is handed to node.MapUid as a
 * lambda that takes an input and adds a typed mapping to a range. Several UIDs are mapped more
 * than once, into different ranges, and the class keeps no state between calls.
 */
using WendyBaseInterface;
using System.ComponentModel.Composition;
using System.Windows;
using GenericUIModule.ViewModels;
using log4net;
using WendyBaseInterface.Modbus;

namespace CommonProfileModule.Modbus
{
    /// <summary>
    /// MEF exports the class under IWendyProfileModbusParser, so a container can discover it and
    /// supply it through that interface.
    /// </summary>
    [Export(typeof(IWendyProfileModbusParser))]
    public class WendyCombinedSpeedProfileModbusParser : IWendyProfileModbusParser
    {
        /// <summary>
        /// Profile number returned by ProfileType; being const, it can also be read without an
        /// instance.
        /// </summary>
        public const ushort ProfileTypeConst = 100;
        public ushort ProfileType => ProfileTypeConst;

        public void Parse(int channel, WendyModbusMappingSet set, StatusNodeElement node)
        {
            // Any channel other than 1 returns before touching node, because one call with channel
            // 1 lays out both channels and all alarms.
            if (channel != 1)
            {
                return;
            }

            // Channel1 Data

            ushort offset = 60;

            // The channel 1 block starts at register 60. Each Float32 spans two 16-bit registers,
            // so the eleven floats sit at 60, 62 and so on up to 80, and the status flags follow
            // at 82.
            node.MapUid("Channel1.Speed", input => set.BasicCardRange.AddFloat32Mapping(offset, input));
            node.MapUid("Channel1.SpeedMin", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 2), input));
            node.MapUid("Channel1.SpeedMax", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 4), input));
            node.MapUid("Channel1.SpeedDiff", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 6), input));
            node.MapUid("Channel1.Acceleration", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 8), input));
            node.MapUid("Channel1.SensorVoltageMin", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 10), input));
            node.MapUid("Channel1.SensorVoltageMax", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 12), input));
            node.MapUid("Channel1.TriggerLevelMin", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 14), input));
            node.MapUid("Channel1.TriggerLevelMax", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 16), input));
            node.MapUid("Channel1.CurrentTeeth", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 18), input));
            node.MapUid("Channel1.SpeedRangeMax", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 20), input));
            // Overflow through ChannelOK share register 82 (offset + 22), and each one reads its
            // own bit, 0 to 5, of that register.
            node.MapUid("Channel1.Overflow", input => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 22), input, 0));
            node.MapUid("Channel1.Standstill", input => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 22), input, 1));
            node.MapUid("Channel1.SensorError", input => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 22), input, 2));
            node.MapUid("Channel1.GapWarning", input => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 22), input, 3));
            node.MapUid("Channel1.RotDirection", input => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 22), input, 4));
            node.MapUid("Channel1.ChannelOK", input => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 22), input, 5));

            // Channel2 Data

            node.MapUid("Channel2.Speed", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 23), input));
            // Channel 2 starts right after channel 1's status register. Its floats sit at 83
            // through 103 (offset + 23 to offset + 43), two registers apart as in channel 1.
            node.MapUid("Channel2.SpeedMin", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 25), input));
            node.MapUid("Channel2.SpeedMax", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 27), input));
            node.MapUid("Channel2.SpeedDiff", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 29), input));
            node.MapUid("Channel2.Acceleration", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 31), input));
            node.MapUid("Channel2.SensorVoltageMin", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 33), input));
            node.MapUid("Channel2.SensorVoltageMax", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 35), input));
            node.MapUid("Channel2.TriggerLevelMin", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 37), input));
            node.MapUid("Channel2.TriggerLevelMax", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 39), input));
            node.MapUid("Channel2.CurrentTeeth", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 41), input));
            node.MapUid("Channel2.SpeedRangeMax", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 43), input));
            // Channel 2 flags use bits 0 to 5 of register 105 (offset + 45), in the same bit order
            // as channel 1.
            node.MapUid("Channel2.Overflow", input => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 45), input, 0));
            node.MapUid("Channel2.Standstill", input => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 45), input, 1));
            node.MapUid("Channel2.SensorError", input => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 45), input, 2));
            node.MapUid("Channel2.GapWarning", input => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 45), input, 3));
            node.MapUid("Channel2.RotDirection", input => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 45), input, 4));
            node.MapUid("Channel2.ChannelOK", input => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 45), input, 5));

            // These are the first two alarm blocks, named Alarm1 and Alarm2. Each block is seven
            // registers long from 106, so i = 0 covers 106 to 112 and i = 1 covers 113 to 119.
            for (int i = 0; i <= 1; i++)
            {
                var prefix = $"Alarm{i + 1}.";
                // offset is reassigned here, and every lambda in this method reads this same
                // variable. So the register a lambda maps is offset's value at the moment MapUid
                // invokes it.
                offset = (ushort)(106 + 7 * i);

                // DataSource and Function are single UInt16 registers at offset and offset + 1.
                // Limit and Hysteresis are Float32 pairs at offset + 2 and offset + 4, and State
                // is a boolean at offset + 6.
                node.MapUid(prefix + "DataSource",  input => set.BasicCardRange.AddUInt16Mapping(offset, input));
                node.MapUid(prefix + "Function", input => set.BasicCardRange.AddUInt16Mapping((ushort)(offset + 1), input));
                node.MapUid(prefix + "Limit", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 2), input));
                node.MapUid(prefix + "Hysteresis", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 4), input));
                // State uses the overload without a bit argument, unlike the channel flags.
                node.MapUid(prefix + "State", input => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 6), input));
                // Limit2 lies outside the seven-register block, in a separate area from 134: i = 0
                // gives 134 and i = 1 gives 136.
                node.MapUid(prefix + "Limit2",
                    input => set.BasicCardRange.AddFloat32Mapping((ushort)(134 + i * 2), input));
            }

            // Keeps the 7-register spacing for i = 2 and 3, at offsets 120 and 127. The prefix
            // adds 2 rather than 1, so these blocks are named Alarm4 and Alarm5.
            for (var i = 2; i <= 3; i++)
            {
                var prefix = $"Alarm{i + 2}.";
                offset = (ushort)(106 + 7 * i);

                node.MapUid(prefix + "DataSource", input => set.BasicCardRange.AddUInt16Mapping(offset, input));
                node.MapUid(prefix + "Function", input => set.BasicCardRange.AddUInt16Mapping((ushort)(offset + 1), input));
                node.MapUid(prefix + "Limit", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 2), input));
                node.MapUid(prefix + "Hysteresis", input => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 4), input));
                node.MapUid(prefix + "State", input => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 6), input));
                // Limit2 for these blocks sits at 138 and 140, continuing the two-register steps
                // after 134 and 136.
                node.MapUid(prefix + "Limit2",
                    input => set.BasicCardRange.AddFloat32Mapping((ushort)(134 + i * 2), input));
            }

            // Main Values

            node.MapUid("Channel1.Speed", input => set.MainValuesUMCardRange.AddFloat32Mapping(0, input));
            // Both channel speeds are also mapped into MainValuesUMCardRange, at registers 0 and
            // 2, alongside their BasicCardRange mappings.
            node.MapUid("Channel2.Speed", input => set.MainValuesUMCardRange.AddFloat32Mapping(2, input));

            // Alarm states are also packed into register 0 of AlarmStatesRange. Alarm1 uses the
            // overload without a bit, and Alarm2, Alarm4 and Alarm5 use bits 1, 2 and 3.
            node.MapUid("Alarm1.State", input => set.AlarmStatesRange.AddBooleanMapping(0, input));
            node.MapUid("Alarm2.State", input => set.AlarmStatesRange.AddBooleanMapping(0, input, 1));
            node.MapUid("Alarm4.State", input => set.AlarmStatesRange.AddBooleanMapping(0, input, 2));
            node.MapUid("Alarm5.State", input => set.AlarmStatesRange.AddBooleanMapping(0, input, 3));
            // Both ChannelOK flags share register 0 of CokStateRange, and channel 2 passes 8 as
            // its bit.
            node.MapUid("Channel1.ChannelOK", input => set.CokStateRange.AddBooleanMapping(0, input));
            node.MapUid("Channel2.ChannelOK", input => set.CokStateRange.AddBooleanMapping(0, input, 8));
            // PointId strings come from DescriptionRange at registers 60 and 95, each with a
            // length argument of 30.
            node.MapUid("Channel1.PointId", input => set.DescriptionRange.AddStringMapping(60, input, 30));
            node.MapUid("Channel2.PointId", input => set.DescriptionRange.AddStringMapping(95, input, 30));

            // UMCardSpeedPerChannelRange gets a third mapping of each speed, at registers 0 and 2.
            node.MapUid("Channel1.Speed", input => set.UMCardSpeedPerChannelRange.AddFloat32Mapping(0, input));
            node.MapUid("Channel2.Speed", input => set.UMCardSpeedPerChannelRange.AddFloat32Mapping(2, input));
            node.MapUid("Channel1.PhysicalQuantity", input => set.UMCardMeasurementPhysicalQuantityDataRange.AddUInt8Mapping(0, input));
            // Both PhysicalQuantity values read register 0. Channel 2 adds the arguments 1f, 0f
            // and 8, the same 8 it passes in CokStateRange.
            node.MapUid("Channel2.PhysicalQuantity", input => set.UMCardMeasurementPhysicalQuantityDataRange.AddUInt8Mapping(0, input, 1f, 0f, 8));
        }
    }
}
