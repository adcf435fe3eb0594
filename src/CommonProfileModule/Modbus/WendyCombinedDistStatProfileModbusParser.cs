/*
 * Registers, for profile type 102, where the values of a combined channel and its two sub-channels
 * live in Modbus registers. Parse is the only entry point. For channel 1 it pairs each status-node
 * UID with a callback that adds a boolean, float, byte or string mapping to one range of the given
 * mapping set. Several UIDs are bound more than once, so one value can appear both in the basic
 * card block and in dedicated ranges such as main values, alarm states or descriptions.
 */
namespace CommonProfileModule.Modbus
{
    using WendyBaseInterface.Modbus;
    using System.ComponentModel.Composition;
    using GenericUIModule.ViewModels;

    /// <summary>
    /// Exported through MEF under the parser interface contract, so any importer of that contract
    /// can receive it.
    /// </summary>
    [Export(typeof(IWendyProfileModbusParser))]
    public class WendyCombinedDistStatProfileModbusParser : IWendyProfileModbusParser
    {
        /// <summary>
        /// Kept as a const so the value can be compared without an instance, and ProfileType
        /// returns the same number.
        /// </summary>
        public const ushort ProfileTypeConst = 102;

        public ushort ProfileType
        { 
            get
            { 
                return ProfileTypeConst;
            } 
        }

        public void Parse(int channel, WendyModbusMappingSet set, StatusNodeElement node)
        {
            // Any other channel number returns without registering anything, so this profile's
            // mappings are added only under channel 1.
            if (channel == 1)
            {
                // Base register of this profile's block in the basic card range, and every
                // BasicCardRange offset below is relative to it. For example, the Alarm2 negative
                // alert limit lands at 60 + 31 = 91.
                ushort offset = 60;
                string prefix = "ChannelCombined.";

                // Register 60 is a bit field: bit 0 is the combined channel's OK flag, and bits 1
                // and 2 are those of the two sub-channels.
                node.MapUid(prefix + "ChannelOK", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset), x, (ushort)(0), false));
                node.MapUid("Channel1.ChannelOK", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset), x, (ushort)(1), false));
                node.MapUid("Channel2.ChannelOK", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset), x, (ushort)(2), false));
                // Float32 entries take two registers each, which is why their offsets step by two:
                // the combined value is at 61–62, the sub-channel DC voltages at 63–64 and 65–66,
                // and rotation speed at 67–68.
                node.MapUid(prefix + "Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 1), x, 1, 0, false));
                node.MapUid("Channel1.VoltageDC", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 3), x, 1, 0, false));
                node.MapUid("Channel2.VoltageDC", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 5), x, 1, 0, false));
                node.MapUid(prefix + "RotationSpeed", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 7), x, 1, 0, false));
                
                // In this block each alarm uses two registers, one for the positive side and one
                // for the negative side, with bit 0 the alert state and bit 1 the danger state.
                node.MapUid(prefix + "Alarm1.PosAlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 9), x, (ushort)(0), false));
                node.MapUid(prefix + "Alarm1.PosDangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 9), x, (ushort)(1), false));
                node.MapUid(prefix + "Alarm1.NegAlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 10), x, (ushort)(0), false));
                node.MapUid(prefix + "Alarm1.NegDangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 10), x, (ushort)(1), false));

                node.MapUid(prefix + "Alarm2.PosAlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 11), x, (ushort)(0), false));
                node.MapUid(prefix + "Alarm2.PosDangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 11), x, (ushort)(1), false));
                node.MapUid(prefix + "Alarm2.NegAlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 12), x, (ushort)(0), false));
                node.MapUid(prefix + "Alarm2.NegDangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 12), x, (ushort)(1), false));

                // Range limits and alarm limits follow as consecutive float pairs from register 73
                // up to 92.
                node.MapUid(prefix + "ValueRangeMin", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 13), x, 1, 0, false));
                node.MapUid(prefix + "ValueRangeMax", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 15), x, 1, 0, false));
                node.MapUid(prefix + "Alarm1.PosDangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 17), x, 1, 0, false));
                node.MapUid(prefix + "Alarm1.PosAlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 19), x, 1, 0, false));
                node.MapUid(prefix + "Alarm1.NegDangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 21), x, 1, 0, false));
                node.MapUid(prefix + "Alarm1.NegAlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 23), x, 1, 0, false));
                node.MapUid(prefix + "Alarm2.PosDangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 25), x, 1, 0, false));
                node.MapUid(prefix + "Alarm2.PosAlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 27), x, 1, 0, false));
                node.MapUid(prefix + "Alarm2.NegDangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 29), x, 1, 0, false));
                node.MapUid(prefix + "Alarm2.NegAlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 31), x, 1, 0, false));
                
                // The evaluation byte sits alone at 93, and register 94 then packs the enabled
                // flags of both alarms as bits 0 and 1.
                node.MapUid(prefix + "Evaluation", x => set.BasicCardRange.AddUInt8Mapping((ushort)(offset + 33), x, 1, 0, 0, false));

                node.MapUid(prefix + "Alarm1.AlarmEnabled", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 34), x, (ushort)(0), false));
                node.MapUid(prefix + "Alarm2.AlarmEnabled", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 34), x, (ushort)(1), false));
                // Value2 occupies 95–96, the last registers of this profile's basic card block.
                node.MapUid(prefix + "Value2", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 35), x, 1, 0, false));

                // From here the same UIDs are bound again in other ranges, with offsets counted
                // from the start of each range rather than from 60.
                node.MapUid(prefix + "Value", x => set.MainValuesUMCardRange.AddFloat32Mapping((ushort)(0), x, 1, 0, false));
                node.MapUid(prefix + "Value2", x => set.MainValuesUMCardRange.AddFloat32Mapping((ushort)(2), x, 1, 0, false));

                // Unlike the basic card block, the alarm states range gives each alarm a single
                // register, with bits 0 to 3 holding positive alert, positive danger, negative
                // alert and negative danger.
                node.MapUid(prefix + "Alarm1.PosAlertState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)(0), x, (ushort)(0), false));
                node.MapUid(prefix + "Alarm1.PosDangerState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)(0), x, (ushort)(1), false));
                node.MapUid(prefix + "Alarm1.NegAlertState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)(0), x, (ushort)(2), false));
                node.MapUid(prefix + "Alarm1.NegDangerState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)(0), x, (ushort)(3), false));

                node.MapUid(prefix + "Alarm2.PosAlertState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)(1), x, (ushort)(0), false));
                node.MapUid(prefix + "Alarm2.PosDangerState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)(1), x, (ushort)(1), false));
                node.MapUid(prefix + "Alarm2.NegAlertState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)(1), x, (ushort)(2), false));
                node.MapUid(prefix + "Alarm2.NegDangerState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)(1), x, (ushort)(3), false));

                node.MapUid(prefix + "ChannelOK", x => set.CokStateRange.AddBooleanMapping((ushort)(0), x, (ushort)(0), false, -1));

                // Point identifiers of the two sub-channels and the combined channel start at 60,
                // 95 and 130 of the description range, 35 apart, each with 30 as the length
                // argument.
                node.MapUid("Channel1.PointId", x => set.DescriptionRange.AddStringMapping((ushort)60, x, (ushort)30, false));
                node.MapUid("Channel2.PointId", x => set.DescriptionRange.AddStringMapping((ushort)95, x, (ushort)30, false));
                node.MapUid(prefix +  "PointId", x => set.DescriptionRange.AddStringMapping((ushort)130, x, (ushort)30, false));

            	// The remaining entries go to dedicated ranges starting at their first offsets,
            	// with floats again two apart, so the sub-channel voltages sit at 0 and 2 of the
            	// eddy-current range.
            	node.MapUid(prefix + "RotationSpeed", x => set.UMCardSpeedPerChannelRange.AddFloat32Mapping((ushort)(0), x, 1, 0, false));
                node.MapUid(prefix + "RotationSpeed", x => set.UMCardSpeedPerChannelRange.AddFloat32Mapping((ushort)(2), x, 1, 0, false));
                node.MapUid("Channel1.VoltageDC", x => set.UMCardEddyCurrentDCVoltageDataRange.AddFloat32Mapping((ushort)(0), x, 1, 0, false));
                node.MapUid("Channel2.VoltageDC", x => set.UMCardEddyCurrentDCVoltageDataRange.AddFloat32Mapping((ushort)(2), x, 1, 0, false));

                node.MapUid(prefix + "Value2", x => set.UMCardSpecialValuesDataRange.AddFloat32Mapping((ushort)(0), x, 1, 0, false));
                node.MapUid(prefix + "Measurement.PhysicalQuantity", x => set.UMCardMeasurementPhysicalQuantityDataRange.AddUInt8Mapping((ushort)(0), x, 1, 0, 0, false));
             }
        }
    }
}
