/*
 * Maps one channel of a dual-sub-part Vib Dyn profile (ProfileType 1) onto Modbus register ranges
 * of a WendyModbusMappingSet. Parse uses the same layout as the eccentricity parser: a
 * channel-dependent offset, prefix and bit, a fixed block in BasicCardRange, then channel-specific
 * entries in shared ranges. It differs by leaving out OutOfSpeedRange, adding time data in a
 * separate range per channel, and mapping Value0P into the special-values range at (channel - 1) *
 * 2. Each call only passes node paths and mapping lambdas to MapUid.
 */
using System.ComponentModel.Composition;
using CommonProfileModule;
using GenericUIModule.ViewModels;
using WendyBaseInterface.Modbus;

namespace CommonProfileModule.Modbus
{
    /// <summary>
    /// The MEF Export attribute publishes this class under the IWendyProfileModbusParser contract,
    /// identified by ProfileType 1.
    /// </summary>
    [Export(typeof(IWendyProfileModbusParser))]
    public class WendyDualSubpartVibDynProfileModbusParser : IWendyProfileModbusParser
    {
        /// <summary>
        /// Die von diesem Modul definierte ProfileType-ID für den Dual-Sub-Part Vib Dyn Modus.
        /// </summary>
        public const ushort ProfileTypeConst = 1;

        /// <summary>
        /// Die von diesem Modul definierte ProfileType-ID für den Dual-Sub-Part Vib Dyn Modus.
        /// </summary>
        public ushort ProfileType
        {
            get { return ProfileTypeConst; }
        }

        /// <summary>
        /// Channels other than 1 and 2 keep offset 0, an empty prefix and bit 0, so the fixed block
        /// maps unprefixed paths from register 0 and no channel-specific entries are added.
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

            // For channel 1 (offset 60), Value is at 61, RotationSpeed at 63, VoltageDC at 65,
            // alarm states at 67, the four limits at 68 to 75, Evaluation at 76 and AlarmEnabled
            // at 77.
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
            // Unlike the eccentricity profile, nothing is mapped at offset + 18.
            node.MapUid($"{pathPrefix}Alarm.AlarmEnabled", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 17), x, 0, false));
            // RotationSpeed is mapped again, into the per-channel speed range at index 0 for
            // channel 1 or 2 for channel 2.
            node.MapUid($"{pathPrefix}RotationSpeed", x => set.UMCardSpeedPerChannelRange.AddFloat32Mapping((ushort)((channel - 1) * 2), x));

            // Value, alarm states and ChannelOK are also mapped into shared ranges; channel 2 uses
            // float slot 2, alarm register 1, or bit 8 of the same ChannelOK register.
            switch (channel)
            {
                case 1:
                    // Synthetische Hauptwerte
                    node.MapUid($"{pathPrefix}Value", x => set.MainValuesUMCardRange.AddFloat32Mapping(0, x));
                    node.MapUid($"{pathPrefix}Alarm.AlertState", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 0, false));
                    node.MapUid($"{pathPrefix}Alarm.DangerState", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 1, false));
                    node.MapUid($"{pathPrefix}ChannelOK", x => set.CokStateRange.AddBooleanMapping(0, x, 0, false));
                    // Each channel has its own time-data range, so both channels use the same
                    // positions (0 and 1034) without sharing registers.
                    node.MapUid($"{pathPrefix}TimeData", x => set.TimeDataRange1.AddTimeDataMapping(0, x, 0x818));
                    node.MapUid($"{pathPrefix}TimeDataId", x => set.TimeDataRange1.AddBooleanMapping(1034, x, 0, false));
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
                    // Channel 2 mirrors channel 1's time-data entries but in TimeDataRange2.
                    node.MapUid($"{pathPrefix}TimeData", x => set.TimeDataRange2.AddTimeDataMapping(0, x, 0x818));
                    node.MapUid($"{pathPrefix}TimeDataId", x => set.TimeDataRange2.AddBooleanMapping(1034, x, 0, false));
                    node.MapUid($"{pathPrefix}PointId", x => set.DescriptionRange.AddStringMapping(95, x, 30));
                    break;

            }
            // Spannungsextra-Werte
            node.MapUid($"{pathPrefix}VoltageDC", x => set.UMCardEddyCurrentDCVoltageDataRange.AddFloat32Mapping((ushort)((channel - 1) * 2), x));

            // Spezialextra-Werte
            node.MapUid($"{pathPrefix}Value0P", x => set.UMCardSpecialValuesDataRange.AddFloat32Mapping((ushort)((channel - 1) * 2), x));

            // Messgrößentypwert
            node.MapUid($"{pathPrefix}Measurement.PhysicalQuantity", x => set.UMCardMeasurementPhysicalQuantityDataRange.AddUInt8Mapping(0, x, 1f, 0f, destinationBit));
        }
    }
}
