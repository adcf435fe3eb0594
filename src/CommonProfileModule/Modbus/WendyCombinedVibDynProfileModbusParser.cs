/*
 * Registers Modbus mappings for profile type 101, in which two input channels are merged into one
 * combined channel. Parse acts only when called for channel 1. For each tag name it calls
 * node.MapUid with a callback, and that callback adds a mapping to one range of the given
 * WendyModbusMappingSet. The card block in BasicCardRange starts at register 60. Several tags,
 * such as Value, the alarm states, ChannelOK and RotationSpeed, are registered in more than one
 * range.
 */
using System.ComponentModel.Composition;
using GenericUIModule.ViewModels;
using WendyBaseInterface.Modbus;

namespace CommonProfileModule.Modbus
{
    [Export(typeof (IWendyProfileModbusParser))]
    public class WendyCombinedVibDynProfileModbusParser : IWendyProfileModbusParser
    {
        public const ushort ProfileTypeConst = 101;

        public ushort ProfileType => ProfileTypeConst;

        /// <summary>
        /// Each MapUid call passes a lambda that receives x and adds the mapping. The ranges and
        /// addresses are fixed; only set and node change from call to call.
        /// </summary>
        public void Parse(int channel, WendyModbusMappingSet set, StatusNodeElement node)
        {
            // The combined profile is described once for both channels, so a call for any other
            // channel adds nothing. Channel1 and Channel2 tags are mapped here under their own
            // prefixes instead.
            if (channel != 1)
            {
                return;
            }

            // Start register of this profile's block in BasicCardRange, and every BasicCardRange
            // address below is relative to it; for example, Value lands at 60 + 1 = 61.
            ushort offset = 60;
            string basetag = "ChannelCombined.";

            // Boolean mappings take a bit index as their third argument, so the three ChannelOK
            // flags share register 60 as bits 0, 1 and 2.
            node.MapUid(basetag + "ChannelOK", (x) => set.BasicCardRange.AddBooleanMapping(offset, x, 0));
            node.MapUid("Channel1.ChannelOK", (x) => set.BasicCardRange.AddBooleanMapping(offset, x, 1));
            node.MapUid("Channel2.ChannelOK", (x) => set.BasicCardRange.AddBooleanMapping(offset, x, 2));
            // Float32 values advance the address by 2 each, one step per pair of 16-bit registers:
            // 61, 63, 65, 67, 69, up to RotationSpeed at 71.
            node.MapUid(basetag + "Value", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 1), x));
            node.MapUid("Channel1.VoltageDC", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 3), x));
            node.MapUid("Channel1.Value0P", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 5), x));
            node.MapUid("Channel2.VoltageDC", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 7), x));
            node.MapUid("Channel2.Value0P", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 9), x));
            node.MapUid(basetag + "RotationSpeed", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 11), x));
            // Alarm states pack two bits per register, with alarm 1 in register 73 and alarm 2 in
            // register 74; alert is bit 0 and danger is bit 1.
            node.MapUid(basetag + "Alarm1.AlertState", (x) => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 13), x, 0));
            node.MapUid(basetag + "Alarm1.DangerState", (x) => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 13), x, 1));
            node.MapUid(basetag + "Alarm2.AlertState", (x) => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 14), x, 0));
            node.MapUid(basetag + "Alarm2.DangerState", (x) => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 14), x, 1));
            // Range and limit floats continue the two-register stride from 75 through 93.
            node.MapUid(basetag + "ValueRangeMin", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 15), x));
            node.MapUid(basetag + "ValueRangeMax", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 17), x));
            node.MapUid("Channel1.ValueRangeMin", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 19), x));
            node.MapUid("Channel1.ValueRangeMax", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 21), x));
            node.MapUid("Channel2.ValueRangeMin", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 23), x));
            node.MapUid("Channel2.ValueRangeMax", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 25), x));
            node.MapUid(basetag + "Alarm1.DangerLimit", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 27), x));
            node.MapUid(basetag + "Alarm1.AlertLimit", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 29), x));
            node.MapUid(basetag + "Alarm2.DangerLimit", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 31), x));
            node.MapUid(basetag + "Alarm2.AlertLimit", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 33), x));
            // Evaluation is a single UInt8 at 95, so the next register, 96, carries both
            // AlarmEnabled bits.
            node.MapUid(basetag + "Evaluation", (x) => set.BasicCardRange.AddUInt8Mapping((ushort)(offset + 35), x));
            node.MapUid(basetag + "Alarm1.AlarmEnabled", (x) => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 36), x, 0));
            node.MapUid(basetag + "Alarm2.AlarmEnabled", (x) => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 36), x, 1));
            // From here the same tags are registered again in other ranges, at addresses not tied
            // to offset; the combined Value takes slot 0 of MainValuesUMCardRange.
            node.MapUid(basetag + "Value", (x) => set.MainValuesUMCardRange.AddFloat32Mapping(0, x));
            node.MapUid(basetag + "Alarm1.AlertState", (x) => set.AlarmStatesRange.AddBooleanMapping(0, x, 0));
            node.MapUid(basetag + "Alarm1.DangerState", (x) => set.AlarmStatesRange.AddBooleanMapping(0, x, 1));
            node.MapUid(basetag + "Alarm2.AlertState", (x) => set.AlarmStatesRange.AddBooleanMapping(1, x, 0));
            node.MapUid(basetag + "Alarm2.DangerState", (x) => set.AlarmStatesRange.AddBooleanMapping(1, x, 1));
            node.MapUid(basetag + "ChannelOK", (x) => set.CokStateRange.AddBooleanMapping(0, x, 0));
            // Each channel's time data starts at 0 in its own range, TimeDataRange1 or
            // TimeDataRange2, and both calls pass the same third argument.
            node.MapUid("Channel1.TimeData", (x) => set.TimeDataRange1.AddTimeDataMapping(0, x, 2068));
            node.MapUid("Channel2.TimeData", (x) => set.TimeDataRange2.AddTimeDataMapping(0, x, 2068));
            // The three PointId strings sit at 60, 95 and 130 in DescriptionRange, 35 apart.
            node.MapUid("Channel1.PointId", (x) => set.DescriptionRange.AddStringMapping(60, x, 30));
            node.MapUid("Channel2.PointId", (x) => set.DescriptionRange.AddStringMapping(95, x, 30));
            node.MapUid(basetag + "PointId", (x) => set.DescriptionRange.AddStringMapping(130, x, 30));
            // The combined channel's single RotationSpeed tag fills both float slots of the
            // per-channel speed range, 0 and 2.
            node.MapUid(basetag + "RotationSpeed", (x) => set.UMCardSpeedPerChannelRange.AddFloat32Mapping(0, x));
            node.MapUid(basetag + "RotationSpeed", (x) => set.UMCardSpeedPerChannelRange.AddFloat32Mapping(2, x));
            // Per-channel values use float slot 0 for Channel1 and slot 2 for Channel2 in both the
            // DC voltage range and the special values range.
            node.MapUid("Channel1.VoltageDC", (x) => set.UMCardEddyCurrentDCVoltageDataRange.AddFloat32Mapping(0, x));
            node.MapUid("Channel2.VoltageDC", (x) => set.UMCardEddyCurrentDCVoltageDataRange.AddFloat32Mapping(2, x));
            node.MapUid("Channel1.Value0P", (x) => set.UMCardSpecialValuesDataRange.AddFloat32Mapping(0, x));
            node.MapUid("Channel2.Value0P", (x) => set.UMCardSpecialValuesDataRange.AddFloat32Mapping(2, x));
            node.MapUid(basetag + "Measurement.PhysicalQuantity", (x) => set.UMCardMeasurementPhysicalQuantityDataRange.AddUInt8Mapping(0, x));
        }
    }
}
