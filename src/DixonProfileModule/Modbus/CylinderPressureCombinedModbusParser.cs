/*
 * Maps the status UIDs of a combined two-chamber channel onto Modbus register addresses, and is
 * offered as a MEF export under profile type 103. Parse hands each UID to the node through MapUid,
 * together with a callback that adds a boolean, float, byte or string mapping at a fixed address
 * in one of the mapping set's ranges. Basic-card addresses sit at fixed steps from a base of 60,
 * with each float two registers after the previous one. The Evaluation value already held by the
 * node decides which registers back the generic Alarm1/Alarm2 limits and states, and which single
 * value is also read from the main-values range.
 */
using System.ComponentModel.Composition;
using WendyBaseInterface.Modbus;

namespace DixonProfileModule.Modbus
{
    /// <summary>
    /// MEF discovers this class through the export attribute as one implementation of
    /// IWendyProfileModbusParser, and its ProfileType reports 103.
    /// </summary>
    [Export(typeof(IWendyProfileModbusParser))]
    class CylinderPressureCombinedModbusParser : IWendyProfileModbusParser
    {
        /// <summary>
        /// Static, so the profile number can be read without an instance; the instance property
        /// below returns this same value.
        /// </summary>
        public static readonly ushort ProfileTypeConst = 103;
        public ushort ProfileType => ProfileTypeConst;

        /// <summary>
        /// Several UIDs are handed to MapUid more than once with different ranges or addresses:
        /// Speed three times, the alarm state UIDs up to three times, and one chamber or rod value
        /// a second time depending on Evaluation. Whatever MapUid does with repeated UIDs therefore
        /// applies to these entries.
        /// </summary>
        public void Parse(int channel, WendyModbusMappingSet set, GenericUIModule.ViewModels.StatusNodeElement node)
        {
            // Only channel 1 produces mappings, and any other channel returns with the node
            // untouched. The combined entries, which also cover the Channel1 and Channel2 OK and
            // PointId UIDs, are therefore set up once and not once per channel.
            if (channel != 1)
            {
                return;
            }

            // Serves both as the base register of the basic-card block and as the start of the
            // description strings. Floats take two registers each, so their addresses step by 2:
            // Speed at 61, Chamber1.DischargePressure at 63, up to DegreesOfRodReversal at 99.
            ushort offset = 60;
            var prefix = "ChannelCombined.";
            // The three ChannelOK flags share register 60 and differ only by bit: bit 0 for the
            // combined channel, bit 1 for channel 1 and bit 2 for channel 2.
            node.MapUid(prefix + "ChannelOK", x => set.BasicCardRange.AddBooleanMapping(offset, x, 0));
            node.MapUid("Channel1." + "ChannelOK", x => set.BasicCardRange.AddBooleanMapping(offset, x, 1));
            node.MapUid("Channel2." + "ChannelOK", x => set.BasicCardRange.AddBooleanMapping(offset, x, 2));
            node.MapUid(prefix + "Speed", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 1), x, 1));
            // Chamber 1 and chamber 2 values of each quantity alternate: chamber 1 sits at offsets
            // 3, 7, 11 and so on, and chamber 2 two registers after each of them.
            node.MapUid(prefix + "Chamber1.DischargePressure", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 3), x, 1));
            node.MapUid(prefix + "Chamber2.DischargePressure", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 5), x, 1));
            node.MapUid(prefix + "Chamber1.SuctionPressure", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 7), x, 1));
            node.MapUid(prefix + "Chamber2.SuctionPressure", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 9), x, 1
            ));
            node.MapUid(prefix + "Chamber1.MaximumPressure", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 11), x, 1
            ));
            node.MapUid(prefix + "Chamber2.MaximumPressure", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 13), x, 1
            ));
            node.MapUid(prefix + "Chamber1.MaximumPressureAngle", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 15
            ), x, 1));
            node.MapUid(prefix + "Chamber2.MaximumPressureAngle", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 17
            ), x, 1));
            node.MapUid(prefix + "Chamber1.MinimumPressure", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 19), x, 1
            ));
            node.MapUid(prefix + "Chamber2.MinimumPressure", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 21), x, 1
            ));
            node.MapUid(prefix + "Chamber1.MinimumPressureAngle", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 23
            ), x, 1));
            node.MapUid(prefix + "Chamber2.MinimumPressureAngle", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 25
            ), x, 1));
            node.MapUid(prefix + "Chamber1.CompressionRatio", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 27), x, 1
            ));
            node.MapUid(prefix + "Chamber2.CompressionRatio", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 29), x, 1
            ));
            // Rod load values follow the chamber pairs, each with its angle in the next float
            // slot: compression at 91, its angle at 93, tension at 95 and its angle at 97.
            node.MapUid(prefix + "PeakRodCompression", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 31), x, 1
            ));
            node.MapUid(prefix + "PeakRodCompressionAngle", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 33), x, 1
            ));
            node.MapUid(prefix + "PeakRodTension", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 35), x, 1));
            node.MapUid(prefix + "PeakRodTensionAngle", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 37), x, 1
            ));
            node.MapUid(prefix + "DegreesOfRodReversal", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 39), x, 1
            ));
            // Each alarm has one register per direction, with alert in bit 0 and danger in bit 1:
            // Alarm1 positive at 101 and negative at 102, Alarm2 positive at 103 and negative at
            // 104.
            node.MapUid(prefix + "Alarm1.PosAlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 41), x, 0));
            node.MapUid(prefix + "Alarm1.PosDangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 41), x, 1));
            node.MapUid(prefix + "Alarm1.NegAlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 42), x, 0));
            node.MapUid(prefix + "Alarm1.NegDangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 42), x, 1));
            node.MapUid(prefix + "Alarm2.PosAlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 43), x, 0));
            node.MapUid(prefix + "Alarm2.PosDangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 43), x, 1));
            node.MapUid(prefix + "Alarm2.NegAlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 44), x, 0));
            node.MapUid(prefix + "Alarm2.NegDangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 44), x, 1));
            // MeasuringRange occupies registers 105 and 106, so the limit block begins at 107.
            node.MapUid(prefix + "MeasuringRange", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 45), x, 1));

            // Reads the Evaluation entry the node holds at call time. The as-cast gives null when
            // the entry is absent or is not a NumericStatusValueElement, and both
            // evaluation-dependent blocks below are then skipped, leaving only the
            // direction-specific limit and state mappings.
            var evaluation = node[prefix + "Evaluation"] as GenericUIModule.ViewModels.NumericStatusValueElement;

            if (evaluation != null)
            {
                // Evaluation 48 binds the direction-neutral Alarm1/Alarm2 limits and states to the
                // negative-direction registers, and any other value binds them to the positive
                // ones. For example, with 48 Alarm1.DangerLimit reads offset+51 = 111, the same
                // register as Alarm1.NegDangerLimit; otherwise it reads 107, shared with
                // Alarm1.PosDangerLimit.
                if ((int)evaluation.Value == 48)
                {
                    node.MapUid(prefix + "Alarm1.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 51), x, 1));
                    node.MapUid(prefix + "Alarm1.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 53), x, 1));
                    node.MapUid(prefix + "Alarm2.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 59), x, 1));
                    node.MapUid(prefix + "Alarm2.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 61), x, 1));

                    node.MapUid(prefix + "Alarm1.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 42), x, 0));
                    node.MapUid(prefix + "Alarm1.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 42), x, 1));
                    node.MapUid(prefix + "Alarm2.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 44), x, 0));
                    node.MapUid(prefix + "Alarm2.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 44), x, 1));

                    // In the alarm-states range the negative direction uses bits 2 and 3 of each
                    // alarm's word (word 0 for Alarm1, word 1 for Alarm2), matching the
                    // NegAlert/NegDanger mappings further down.
                    node.MapUid(prefix + "Alarm1.AlertState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)0, x, 2));
                    node.MapUid(prefix + "Alarm1.DangerState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)0, x, 3));
                    node.MapUid(prefix + "Alarm2.AlertState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)1, x, 2));
                    node.MapUid(prefix + "Alarm2.DangerState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)1, x, 3));
                }
                else
                {
                    node.MapUid(prefix + "Alarm1.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 47), x, 1));
                    node.MapUid(prefix + "Alarm1.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 49), x, 1));
                    node.MapUid(prefix + "Alarm2.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 55), x, 1));
                    node.MapUid(prefix + "Alarm2.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 57), x, 1));

                    node.MapUid(prefix + "Alarm1.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 41), x, 0));
                    node.MapUid(prefix + "Alarm1.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 41), x, 1));
                    node.MapUid(prefix + "Alarm2.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 43), x, 0));
                    node.MapUid(prefix + "Alarm2.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 43), x, 1));

                    // The positive direction uses bits 0 and 1 of the same words, matching the
                    // PosAlert/PosDanger mappings further down.
                    node.MapUid(prefix + "Alarm2.AlertState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)1, x, 0));
                    node.MapUid(prefix + "Alarm2.DangerState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)1, x, 1));

                    node.MapUid(prefix + "Alarm1.AlertState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)0, x, 0));
                    node.MapUid(prefix + "Alarm1.DangerState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)0, x, 1));
                }
            }

            // Limits for both directions are mapped whatever Evaluation holds, in danger/alert
            // pairs: Alarm1 positive at 107/109 and negative at 111/113, Alarm2 positive at
            // 115/117 and negative at 119/121.
            node.MapUid(prefix + "Alarm1.PosDangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 47), x, 1));
            node.MapUid(prefix + "Alarm1.PosAlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 49), x, 1));
            node.MapUid(prefix + "Alarm1.NegDangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 51), x, 1));
            node.MapUid(prefix + "Alarm1.NegAlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 53), x, 1));
            node.MapUid(prefix + "Alarm2.PosDangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 55), x, 1));
            node.MapUid(prefix + "Alarm2.PosAlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 57), x, 1));
            node.MapUid(prefix + "Alarm2.NegDangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 59), x, 1));
            node.MapUid(prefix + "Alarm2.NegAlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 61), x, 1));

            // Evaluation itself is a byte at 123. Its mapping is registered after its value was
            // already consulted above.
            node.MapUid(prefix + "Evaluation", x => set.BasicCardRange.AddUInt8Mapping((ushort)(offset + 63), x, 1f, 0, 0));
            // Both alarm-enable flags share register 124, with bit 0 for Alarm1 and bit 1 for
            // Alarm2.
            node.MapUid(prefix + "Alarm1.AlarmEnabled", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 64), x, 0));
            node.MapUid(prefix + "Alarm2.AlarmEnabled", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 64), x, 1));
            node.MapUid(prefix + "MeasureResultValid", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 65), x, 0));
            // Both chamber inputs read register 126 and differ only in the last argument, 0 versus
            // 8.
            node.MapUid(prefix + "ChamberInput1", x => set.BasicCardRange.AddUInt8Mapping((ushort)(offset + 66), x, 1f, 0, 0));
            node.MapUid(prefix + "ChamberInput2", x => set.BasicCardRange.AddUInt8Mapping((ushort)(offset + 66), x, 1f, 0, 8));

            if (evaluation != null)
            {
                // The Evaluation code picks one quantity that is also fed from address 0 of the
                // main-values range. Codes 36 to 40 pick chamber 1 values, 41 to 45 the chamber 2
                // ones and 46 to 48 the rod values, while any other code adds nothing. Code 48 is
                // also the value that moved the alarm mappings to the negative registers above.
                switch ((int)evaluation.Value)
                {
                    case 36: //DischargePressure
                            node.MapUid(prefix + "Chamber1.DischargePressure", x => set.MainValuesUMCardRange.AddFloat32Mapping((ushort)(0), x, 1));
                        break;

                    case 37: //SuctionPressure
                            node.MapUid(prefix + "Chamber1.SuctionPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping((ushort)(0), x, 1));
                        break;

                    case 38: //MaximumPressure
                            node.MapUid(prefix + "Chamber1.MaximumPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping((ushort)(0), x, 1));
                        break;

                    case 39: //MinimumPressure
                            node.MapUid(prefix + "Chamber1.MinimumPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping((ushort)(0), x, 1));
                        break;

                    case 40: //CompressionRatio
                            node.MapUid(prefix + "Chamber1.CompressionRatio", x => set.MainValuesUMCardRange.AddFloat32Mapping((ushort)(0), x, 1));
                        break;

                    case 41: //DischargePressure
                            node.MapUid(prefix + "Chamber2.DischargePressure", x => set.MainValuesUMCardRange.AddFloat32Mapping((ushort)(0), x, 1));
                        break;

                    case 42: //SuctionPressure
                            node.MapUid(prefix + "Chamber2.SuctionPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping((ushort)(0), x, 1));
                        break;

                    case 43: //MaximumPressure
                        node.MapUid(prefix + "Chamber2.MaximumPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping((ushort)(0), x, 1));
                        break;

                    case 44: //MinimumPressure
                        node.MapUid(prefix + "Chamber2.MinimumPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping((ushort)(0), x, 1));
                        break;

                    case 45: //CompressionRatio
                            node.MapUid(prefix + "Chamber2.CompressionRatio", x => set.MainValuesUMCardRange.AddFloat32Mapping((ushort)(0), x, 1));
                        break;

                    case 46: // PeakRodCompression
                        node.MapUid(prefix + "PeakRodCompression", x => set.MainValuesUMCardRange.AddFloat32Mapping((ushort)(0), x, 1));
                        break;

                    case 47: // PeakRodTension
                        node.MapUid(prefix + "PeakRodTension", x => set.MainValuesUMCardRange.AddFloat32Mapping((ushort)(0), x, 1));
                        break;

                    case 48: // DegreesOfRodReversal
                        node.MapUid(prefix + "DegreesOfRodReversal", x => set.MainValuesUMCardRange.AddFloat32Mapping((ushort)(0), x, 1));
                        break;
                }
            }

            // Each alarm has one word in the alarm-states range, word 0 for Alarm1 and word 1 for
            // Alarm2. Bits 0 to 3 hold positive alert, positive danger, negative alert and
            // negative danger.
            node.MapUid(prefix + "Alarm1.PosAlertState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)0, x, 0));
            node.MapUid(prefix + "Alarm1.PosDangerState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)0, x, 1));
            node.MapUid(prefix + "Alarm1.NegAlertState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)0, x, 2));
            node.MapUid(prefix + "Alarm1.NegDangerState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)0, x, 3));
            node.MapUid(prefix + "Alarm2.PosAlertState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)1, x, 0));
            node.MapUid(prefix + "Alarm2.PosDangerState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)1, x, 1));
            node.MapUid(prefix + "Alarm2.NegAlertState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)1, x, 2));
            node.MapUid(prefix + "Alarm2.NegDangerState", x => set.AlarmStatesRange.AddBooleanMapping((ushort)1, x, 3));

            // The combined ChannelOK is also mapped to bit 0 of word 0 in the channel-OK state
            // range, alongside its basic-card bit at register 60.
            node.MapUid(prefix + "ChannelOK", x => set.CokStateRange.AddBooleanMapping((ushort)0, x, 0));
            // Point identifiers are strings in the description range, each given a size argument
            // of 30, with start addresses 35 apart: channel 1 at 60, channel 2 at 95 and the
            // combined channel at 130.
            node.MapUid("Channel1.PointId", x => {
                set.DescriptionRange.AddStringMapping(offset, x, 30);
            });
            node.MapUid("Channel2.PointId", x => {
                set.DescriptionRange.AddStringMapping((ushort)(offset + 35), x, 30);

            });
            node.MapUid(prefix + "PointId", x => {
                set.DescriptionRange.AddStringMapping((ushort)(offset + 70), x, 30);
            });

            //Cards that only contain the speed(e.g.UM card)
            node.MapUid(prefix + "Speed", x => set.UMCardSpeedPerChannelRange.AddFloat32Mapping((ushort)(0), x, 1));
            // Speed is mapped once more in the per-channel speed range, at address 2 as well as at
            // address 0.
            node.MapUid(prefix + "Speed", x => set.UMCardSpeedPerChannelRange.AddFloat32Mapping((ushort)(2), x, 1));

            //Cards that only contain one main value that can be seen in the local display
            node.MapUid(prefix + "Measurement.PhysicalQuantity", x => set.UMCardMeasurementPhysicalQuantityDataRange.AddUInt8Mapping((ushort)(0), x, 1)); 

        }
    }
}
