/*
 * Maps one channel of a dual-sub-part eccentricity profile onto Modbus register ranges of a
 * WendyModbusMappingSet. Parse derives an offset, path prefix and bit position from the channel,
 * then maps a fixed block of node paths into BasicCardRange relative to that offset. A second
 * switch adds channel-specific entries in shared ranges, and the final calls add DC voltage and
 * physical-quantity entries indexed by channel. No state is kept; each call only passes node paths
 * and mapping lambdas to MapUid.
 */
using System.ComponentModel.Composition;
using CommonProfileModule;
using GenericUIModule.ViewModels;
using WendyBaseInterface.Modbus;

namespace CommonProfileModule.Modbus
{
    /// <summary>
    /// The MEF Export attribute publishes this class under the IWendyProfileModbusParser contract,
    /// identified by ProfileType 3.
    /// </summary>
    [Export(typeof(IWendyProfileModbusParser))]
    public class WendyDualSubpartEccentricityProfileModbusParser : IWendyProfileModbusParser
    {
        /// <summary>
        /// Die von diesem Modul definierte ProfileType-ID für den Dual-Sub-Part Exzentrizitäts-Modus.
        /// </summary>
        public const ushort ProfileTypeConst = 3;

        /// <summary>
        /// Die von diesem Modul definierte ProfileType-ID für den Dual-Sub-Part Exzentrizitäts-Modus.
        /// </summary>
        public ushort ProfileType
        {
            get { return ProfileTypeConst; }
        }


        /// <summary>
        /// Only channels 1 and 2 are handled; any other value keeps offset 0, an empty prefix and
        /// bit 0, so the shared block maps unprefixed paths from register 0 and no channel-specific
        /// entries are added.
        /// </summary>
        public void Parse(int channel, WendyModbusMappingSet set, StatusNodeElement node)
        {
            ushort offset = 0;
            // Channel 1 gets 0 and channel 2 gets 8, placing each channel's physical-quantity byte
            // in a different half of register 0 of that range.
            ushort destinationBit = 0;
            var pathPrefix = "";
            switch (channel)
            {
                case 1:
                    offset = 60;
                    pathPrefix = "Channel1.";
                    destinationBit = 0;
                    break;
                case 2:
                    offset = 180;
                    pathPrefix = "Channel2.";
                    destinationBit = 8;
                    break;
            }

            // Float32 values take two registers, so positions step by 2; for channel 2 (offset
            // 180), Value lands at 181, RotationSpeed at 183, VoltageDC at 185 and both alarm
            // states at 187.
            node.MapUid($"{pathPrefix}ChannelOK", x => set.BasicCardRange.AddBooleanMapping(offset, x, 0, false));
            node.MapUid($"{pathPrefix}Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 1), x));
            node.MapUid($"{pathPrefix}RotationSpeed", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 3), x));
            node.MapUid($"{pathPrefix}VoltageDC", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 5), x));
            // Alert and danger states share one register, as bits 0 and 1.
            node.MapUid($"{pathPrefix}Alarm.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 7), x, 0, false));
            node.MapUid($"{pathPrefix}Alarm.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 7), x, 1, false));
            node.MapUid($"{pathPrefix}ValueRangeMin", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 8), x));
            node.MapUid($"{pathPrefix}ValueRangeMax", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 10), x));
            node.MapUid($"{pathPrefix}Alarm.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 12), x));
            node.MapUid($"{pathPrefix}Alarm.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 14), x));
            node.MapUid($"{pathPrefix}Evaluation", x => set.BasicCardRange.AddUInt8Mapping((ushort)(offset + 16), x));
            node.MapUid($"{pathPrefix}Alarm.AlarmEnabled", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 17), x, 0, false));
            node.MapUid($"{pathPrefix}OutOfSpeedRange", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 18), x, 0, false));
            // RotationSpeed is mapped a second time, into the per-channel speed range at index
            // (channel - 1) * 2, which is 0 for channel 1 and 2 for channel 2.
            node.MapUid($"{pathPrefix}RotationSpeed", x => set.UMCardSpeedPerChannelRange.AddFloat32Mapping((ushort)((channel - 1) * 2), x));

            // Value, alarm states and ChannelOK are mapped again into shared ranges; channel 2
            // uses the next float slot (2), alarm register 1, or bit 8 of the same ChannelOK
            // register.
            switch (channel)
            {
                case 1:
                    // Synthetische Hauptwerte
                    node.MapUid($"{pathPrefix}Value", x => set.MainValuesUMCardRange.AddFloat32Mapping(0, x));
                    node.MapUid($"{pathPrefix}Alarm.AlertState", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 0, false));
                    node.MapUid($"{pathPrefix}Alarm.DangerState", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 1, false));
                    node.MapUid($"{pathPrefix}ChannelOK", x => set.CokStateRange.AddBooleanMapping(0, x, 0, false));
                    // Point IDs are strings of length 30, at position 60 for channel 1 and 95 for
                    // channel 2.
                    node.MapUid($"{pathPrefix}PointId", x => set.DescriptionRange.AddStringMapping(60, x, 30));
                    break;
                case 2:
                    // Synthetische Hauptwerte
                    node.MapUid($"{pathPrefix}Value", x => set.MainValuesUMCardRange.AddFloat32Mapping(2, x));
                    node.MapUid($"{pathPrefix}Alarm.AlertState", x => set.AlarmStatesRange.AddBooleanMapping(1, x, 0, false));
                    node.MapUid($"{pathPrefix}Alarm.DangerState", x => set.AlarmStatesRange.AddBooleanMapping(1, x, 1, false));
                    node.MapUid($"{pathPrefix}ChannelOK", x => set.CokStateRange.AddBooleanMapping(0, x, 8, false));
                    node.MapUid($"{pathPrefix}PointId", x => set.DescriptionRange.AddStringMapping(95, x, 30));
                    break;

            }

            // Spannungsextra-Werte
            node.MapUid($"{pathPrefix}VoltageDC", x => set.UMCardEddyCurrentDCVoltageDataRange.AddFloat32Mapping((ushort)((channel - 1) * 2), x));

            // Messgrößentypwert
            node.MapUid($"{pathPrefix}Measurement.PhysicalQuantity", x => set.UMCardMeasurementPhysicalQuantityDataRange.AddUInt8Mapping(0, x, 1f, 0f, destinationBit));
        }
    }
}
