/*
 * Registers Modbus mappings for profile type 2, in which each of two channels carries its own
 * value, DC voltage and positive and negative alarm limits. Parse first picks a register offset, a
 * tag prefix and a bit position from the channel number. It then maps a shared layout into
 * BasicCardRange relative to that offset. A second switch adds mappings in other ranges whose
 * addresses are spelled out per channel. Every tag goes through node.MapUid with a callback that
 * adds the mapping to the given WendyModbusMappingSet.
 */
using System.ComponentModel.Composition;
using GenericUIModule.ViewModels;
using WendyBaseInterface.Modbus;

namespace CommonProfileModule.Modbus
{
    [Export(typeof(IWendyProfileModbusParser))]
    public class WendyDualSubpartDistStatProfileModbusParser : IWendyProfileModbusParser
    {
        public const ushort ProfileTypeConst = 2;

        public ushort ProfileType => ProfileTypeConst;

        public void Parse(int channel, WendyModbusMappingSet set , StatusNodeElement node)
        {
            // For a channel other than 1 or 2, these defaults stay in place: offset 0, no tag
            // prefix and bit 0. The second switch then adds nothing.
            ushort offset = 0;
            ushort destinationBit = 0;
            string basetag = "";

            switch (channel)
            {
                case 1:
                    {
                        offset = 60;
                        basetag = "Channel1.";
                        destinationBit = 0;
                    }
                    break;
                case 2:
                    {
                        // Channel 2's block starts 120 registers after channel 1's, so its Value
                        // lands at 180 + 1 = 181 instead of 61.
                        offset = 180;
                        basetag = "Channel2.";
                        // Used only for PhysicalQuantity, where both channels map register 0 of
                        // the same range.
                        destinationBit = 8;
                    }
                    break;
            }

            node.MapUid(basetag + "ChannelOK", (x) => set.BasicCardRange.AddBooleanMapping(offset, x, 0));
            // Float32 mappings step by two registers, with Value at offset + 1 and VoltageDC at
            // offset + 3.
            node.MapUid(basetag + "Value", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 1), x));
            node.MapUid(basetag + "VoltageDC", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 3), x));
            // Positive alarm states use bits 0 and 1 of offset + 5, and negative states use bits 0
            // and 1 of offset + 6. AlarmEnabled is registered at bit 2 of both registers.
            node.MapUid(basetag + "Alarm.PosAlertState", (x) => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 5), x, 0));
            node.MapUid(basetag + "Alarm.PosDangerState", (x) => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 5), x, 1));
            node.MapUid(basetag + "Alarm.AlarmEnabled", (x) => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 5), x, 2));
            node.MapUid(basetag + "Alarm.NegAlertState", (x) => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 6), x, 0));
            node.MapUid(basetag + "Alarm.NegDangerState", (x) => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 6), x, 1));
            node.MapUid(basetag + "Alarm.AlarmEnabled", (x) => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 6), x, 2));
            // Range and limit floats run from offset + 7 to offset + 17, and Evaluation follows as
            // one UInt8 at offset + 19.
            node.MapUid(basetag + "ValueRangeMin", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 7), x));
            node.MapUid(basetag + "ValueRangeMax", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 9), x));
            node.MapUid(basetag + "Alarm.PosDangerLimit", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 11), x));
            node.MapUid(basetag + "Alarm.PosAlertLimit", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 13), x));
            node.MapUid(basetag + "Alarm.NegDangerLimit", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 15), x));
            node.MapUid(basetag + "Alarm.NegAlertLimit", (x) => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 17), x));
            node.MapUid(basetag + "Evaluation", (x) => set.BasicCardRange.AddUInt8Mapping((ushort)(offset + 19), x));

            // Speed slots are two registers wide, so channel 1 uses slot 0 and channel 2 uses (2 -
            // 1) * 2 = 2.
            node.MapUid(basetag + "RotationSpeed", (x) => set.UMCardSpeedPerChannelRange.AddFloat32Mapping((ushort)(((channel - 1) * 2)), x));

            // These ranges do not follow the block offset, so each channel's addresses are written
            // out separately.
            switch (channel)
            {
                case 1:
                    {
                        node.MapUid(basetag + "Value", (x) => set.MainValuesUMCardRange.AddFloat32Mapping(0, x));
                        node.MapUid(basetag + "Alarm.PosAlertState", (x) => set.AlarmStatesRange.AddBooleanMapping(0, x, 0));
                        node.MapUid(basetag + "Alarm.PosDangerState", (x) => set.AlarmStatesRange.AddBooleanMapping(0, x, 1));
                        // All four alarm states of one channel share a single register: positive
                        // alert and danger at bits 0 and 1, negative alert and danger at bits 2
                        // and 3. Channel 2 uses register 1.
                        node.MapUid(basetag + "Alarm.NegAlertState", (x) => set.AlarmStatesRange.AddBooleanMapping(0, x, 2));
                        node.MapUid(basetag + "Alarm.NegDangerState", (x) => set.AlarmStatesRange.AddBooleanMapping(0, x, 3));
                        node.MapUid(basetag + "ChannelOK", (x) => set.CokStateRange.AddBooleanMapping(0, x, 0));
                        node.MapUid(basetag + "PointId", (x) => set.DescriptionRange.AddStringMapping(60, x, 30));
                        break;
                    }
                case 2:
                    {
                        node.MapUid(basetag + "Value", (x) => set.MainValuesUMCardRange.AddFloat32Mapping(2, x));
                        node.MapUid(basetag + "Alarm.PosAlertState", (x) => set.AlarmStatesRange.AddBooleanMapping(1, x, 0));
                        node.MapUid(basetag + "Alarm.PosDangerState", (x) => set.AlarmStatesRange.AddBooleanMapping(1, x, 1));
                        node.MapUid(basetag + "Alarm.NegAlertState", (x) => set.AlarmStatesRange.AddBooleanMapping(1, x, 2));
                        node.MapUid(basetag + "Alarm.NegDangerState", (x) => set.AlarmStatesRange.AddBooleanMapping(1, x, 3));
                        // Both channels' ChannelOK flags go to register 0 of CokStateRange, with
                        // channel 2 at bit 8 instead of bit 0.
                        node.MapUid(basetag + "ChannelOK", (x) => set.CokStateRange.AddBooleanMapping(0, x, 8));
                        // PointId strings sit at 60 for channel 1 and 95 for channel 2, the same
                        // positions the combined profile uses for Channel1 and Channel2.
                        node.MapUid(basetag + "PointId", (x) => set.DescriptionRange.AddStringMapping(95, x, 30));
                        break;
                    }
            }
            // Uses the same (channel - 1) * 2 slot rule as RotationSpeed.
            node.MapUid(basetag + "VoltageDC", (x) => set.UMCardEddyCurrentDCVoltageDataRange.AddFloat32Mapping((ushort)(((channel - 1) * 2)), x));
            // Both channels map PhysicalQuantity to register 0, and the trailing destinationBit, 0
            // or 8, is the only argument that differs between them.
            node.MapUid(basetag + "Measurement.PhysicalQuantity", (x) => set.UMCardMeasurementPhysicalQuantityDataRange.AddUInt8Mapping(0, x, 1f, 0f, destinationBit));
        }
    }
}
