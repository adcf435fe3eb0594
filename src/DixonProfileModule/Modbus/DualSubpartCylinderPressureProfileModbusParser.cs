/*
 * Registers the Modbus mappings for one channel of a two-channel cylinder pressure profile. Parse
 * takes a channel number, a mapping set and a status node, and for each element name it asks the
 * node to add a mapping into one of the set's register ranges. The channel fixes a base register
 * in the basic card range and the register or bit used in the shared ranges. The node's current
 * Evaluation value picks which measurement becomes the channel's main value and where the generic
 * alert and danger states and limits are read. The class is exported through MEF under the profile
 * parser interface with profile type 4.
 */
using System.ComponentModel.Composition;
using GenericUIModule.ViewModels;
using WendyBaseInterface.Modbus;

namespace DixonProfileModule.Modbus
{
    [Export(typeof(IWendyProfileModbusParser))]
    public class DualSubpartCylinderPressureProfileModbusParser : IWendyProfileModbusParser
    {
        /// <summary>
        /// As a const, the profile type 4 can be read without an instance, and ProfileType returns
        /// the same value.
        /// </summary>
        public const ushort ProfileTypeConst = 4;
        public ushort ProfileType => ProfileTypeConst;

        /// <summary>
        /// Mapping runs in stages: the fixed per-channel block in BasicCardRange, then entries that
        /// depend on Evaluation, then channel-specific entries in the ranges both channels share.
        /// </summary>
        public void Parse(int channel, WendyModbusMappingSet set, StatusNodeElement node)
        {
            // For any channel other than 1 or 2 these defaults stay in place (base register 0,
            // empty name prefix, devnode 0), and the channel switch further down adds nothing.
            ushort offsetAdd2 = 0;
            ushort devnode = 0;
            string Add = "";

            // The highest offset used below is +41, so channel 1 covers registers 60 to 101 and
            // channel 2 covers 180 to 221, and the two blocks never overlap.
            switch (channel)
            {
                case 1: offsetAdd2 = 60; Add = "Channel1."; devnode = 0; break;
                case 2: offsetAdd2 = 180; Add = "Channel2."; devnode = 8; break;
            }

           
            // Evaluation is read before it is itself mapped at +39, so its current value decides
            // the layout. If the element is missing or not numeric, the as-cast yields null and
            // every Evaluation-dependent mapping is skipped.
            var evaluation = node[Add + "Evaluation"] as NumericStatusValueElement;

            node.MapUid(Add + "ChannelOK", x => set.BasicCardRange.AddBooleanMapping(offsetAdd2, x, 0));

            // Each Float32 value spans two 16-bit registers, so offsets step by 2 from +1 to +25.
            // For example, channel 2 MaximumPressure lands at 180 + 7 = 187.
            node.MapUid(Add + "Speed", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 1), x));
            node.MapUid(Add + "DischargePressure", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 3), x));
            node.MapUid(Add + "SuctionPressure", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 5), x));
            node.MapUid(Add + "MaximumPressure", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 7), x));
            node.MapUid(Add + "MaximumPressureAngle", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 9), x));
            node.MapUid(Add + "MinimumPressure", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 11), x));
            node.MapUid(Add + "MinimumPressureAngle", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 13), x));
            node.MapUid(Add + "CompressionRatio", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 15), x));
            node.MapUid(Add + "PeakRodCompression", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 17), x));
            node.MapUid(Add + "PeakRodCompressionAngle", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 19), x));
            node.MapUid(Add + "PeakRodTension", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 21), x));
            node.MapUid(Add + "PeakRodTensionAngle", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 23), x));
            node.MapUid(Add + "DegreesOfRodReversal", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 25), x));

            if (evaluation != null)
            {
                // With code 48, the generic alert and danger states come from register +28 and the
                // limits from +33 and +35, the same places as the Neg entries below. Any other
                // code uses +27, +29 and +31, the Pos places.
                if ((int)evaluation.Value == 48)
                {
                    node.MapUid(Add + "Alarm.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offsetAdd2 + 28), x, 0));
                    node.MapUid(Add + "Alarm.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offsetAdd2 + 28), x, 1));
                    node.MapUid(Add + "Alarm.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 33), x));
                    node.MapUid(Add + "Alarm.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 35), x));
                }
                else
                {
                    node.MapUid(Add + "Alarm.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offsetAdd2 + 27), x, 0));
                    node.MapUid(Add + "Alarm.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offsetAdd2 + 27), x, 1));
                    node.MapUid(Add + "Alarm.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 29), x));
                    node.MapUid(Add + "Alarm.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 31), x));
                }
            }

            // Pos and Neg entries are mapped whatever the Evaluation value. Pos states use bits 0
            // and 1 of +27, Neg states use bits 0 and 1 of +28, and the four limits follow at +29
            // to +35.
            node.MapUid(Add + "Alarm.PosAlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offsetAdd2 + 27), x, 0));
            node.MapUid(Add + "Alarm.PosDangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offsetAdd2 + 27), x, 1));
            node.MapUid(Add + "Alarm.NegAlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offsetAdd2 + 28), x, 0));
            node.MapUid(Add + "Alarm.NegDangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offsetAdd2 + 28), x, 1));
            node.MapUid(Add + "Alarm.PosDangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 29), x));
            node.MapUid(Add + "Alarm.PosAlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 31), x));
            node.MapUid(Add + "Alarm.NegDangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 33), x));
            node.MapUid(Add + "Alarm.NegAlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 35), x));

            // The block ends with the measuring range at +37 and +38, the one-byte Evaluation at
            // +39 and two flags at +40 and +41.
            node.MapUid(Add + "MeasuringRange", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offsetAdd2 + 37), x));
            node.MapUid(Add + "Evaluation", x => set.BasicCardRange.AddUInt8Mapping((ushort)(offsetAdd2 + 39), x));
            node.MapUid(Add + "Alarm.AlarmEnabled", x => set.BasicCardRange.AddBooleanMapping((ushort)(offsetAdd2 + 40), x, 0));
            node.MapUid(Add + "MeasureResultValid", x => set.BasicCardRange.AddBooleanMapping((ushort)(offsetAdd2 + 41), x, 0));
            // Both channels use register 0 of this range. Only the last argument differs: devnode
            // gives 0 for channel 1 and 8 for channel 2.
            node.MapUid(Add + "Measurement.PhysicalQuantity", x => set.UMCardMeasurementPhysicalQuantityDataRange.AddUInt8Mapping(0, x, 1f, 0f, devnode));
            // Here the same element names are mapped a second time into ranges shared by both
            // channels, where the channels are told apart by register or bit rather than by base
            // offset.
            switch (channel)
            {
                case 1:
                    {

                        if (evaluation != null)
                        {
                            // Codes 36 to 48 pick which measurement becomes channel 1's main value
                            // at register 0. Codes 36 to 40 and 41 to 45 pick the same five
                            // values, and any other code maps no main value.
                            switch ((int)evaluation.Value)
                            {
                                case 36: node.MapUid(Add + "DischargePressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(0, x)); break;
                                case 37: node.MapUid(Add + "SuctionPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(0, x)); break;
                                case 38: node.MapUid(Add + "MaximumPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(0, x)); break;
                                case 39: node.MapUid(Add + "MinimumPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(0, x)); break;
                                case 40: node.MapUid(Add + "CompressionRatio", x => set.MainValuesUMCardRange.AddFloat32Mapping(0, x)); break;
                                case 41: node.MapUid(Add + "DischargePressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(0, x)); break;
                                case 42: node.MapUid(Add + "SuctionPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(0, x)); break;
                                case 43: node.MapUid(Add + "MaximumPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(0, x)); break;
                                case 44: node.MapUid(Add + "MinimumPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(0, x)); break;
                                case 45: node.MapUid(Add + "CompressionRatio", x => set.MainValuesUMCardRange.AddFloat32Mapping(0, x)); break;
                                case 46: node.MapUid(Add + "PeakRodCompression", x => set.MainValuesUMCardRange.AddFloat32Mapping(0, x)); break;
                                case 47: node.MapUid(Add + "PeakRodTension", x => set.MainValuesUMCardRange.AddFloat32Mapping(0, x)); break;
                                case 48: node.MapUid(Add + "DegreesOfRodReversal", x => set.MainValuesUMCardRange.AddFloat32Mapping(0, x)); break;
                            }
                        }
                        if (evaluation != null)
                        {
                            // With code 48, the generic states go to bits 2 and 3 of alarm
                            // register 0, matching the Neg bits below. Otherwise they go to bits 0
                            // and 1, matching the Pos bits.
                            if ((int)evaluation.Value == 48)
                            {
                                node.MapUid(Add + "Alarm.AlertState", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 2));
                                node.MapUid(Add + "Alarm.DangerState", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 3));
                            }
                            else
                            {
                                node.MapUid(Add + "Alarm.AlertState", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 0));
                                node.MapUid(Add + "Alarm.DangerState", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 1));
                            }
                        }
                        node.MapUid(Add + "Alarm.PosAlertState", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 0));
                        node.MapUid(Add + "Alarm.PosDangerState", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 1));
                        node.MapUid(Add + "Alarm.NegAlertState", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 2));
                        node.MapUid(Add + "Alarm.NegDangerState", x => set.AlarmStatesRange.AddBooleanMapping(0, x, 3));
                        // ChannelOK was already mapped in the basic block, so the same element
                        // also gets this entry in the channel OK range, using the overload without
                        // a bit argument.
                        node.MapUid(Add + "ChannelOK", x => set.CokStateRange.AddBooleanMapping(0, x)); //0, Channel ok Bit

                        // PointId has no place in the basic block and is mapped only here, as a
                        // string at 60 with length argument 30.
                        node.MapUid(Add + "PointId", x => set.DescriptionRange.AddStringMapping(60, x, 30));
                        break;
                    }
                case 2:
                    {
                        if (evaluation != null)

                        {
                            // This is the same code-to-measurement table as channel 1, but the
                            // main value goes to register 2, just after the two registers that
                            // channel 1's Float32 value occupies.
                            switch ((int)evaluation.Value)
                            {
                                case 36: node.MapUid(Add + "DischargePressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(2, x)); break;
                                case 37: node.MapUid(Add + "SuctionPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(2, x)); break;
                                case 38: node.MapUid(Add + "MaximumPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(2, x)); break;
                                case 39: node.MapUid(Add + "MinimumPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(2, x)); break;
                                case 40: node.MapUid(Add + "CompressionRatio", x => set.MainValuesUMCardRange.AddFloat32Mapping(2, x)); break;
                                case 41: node.MapUid(Add + "DischargePressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(2, x)); break;
                                case 42: node.MapUid(Add + "SuctionPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(2, x)); break;
                                case 43: node.MapUid(Add + "MaximumPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(2, x)); break;
                                case 44: node.MapUid(Add + "MinimumPressure", x => set.MainValuesUMCardRange.AddFloat32Mapping(2, x)); break;
                                case 45: node.MapUid(Add + "CompressionRatio", x => set.MainValuesUMCardRange.AddFloat32Mapping(2, x)); break;
                                case 46: node.MapUid(Add + "PeakRodCompression", x => set.MainValuesUMCardRange.AddFloat32Mapping(2, x)); break;
                                case 47: node.MapUid(Add + "PeakRodTension", x => set.MainValuesUMCardRange.AddFloat32Mapping(2, x)); break;
                                case 48: node.MapUid(Add + "DegreesOfRodReversal", x => set.MainValuesUMCardRange.AddFloat32Mapping(2, x)); break;

                            }
                        }
                        if (evaluation != null)
                        {
                            if ((int)evaluation.Value == 48)
                            {
                                // Channel 2 uses alarm register 1 with the same bit choice as
                                // channel 1: bits 2 and 3 for code 48, otherwise 0 and 1.
                                node.MapUid(Add + "Alarm.AlertState", x => set.AlarmStatesRange.AddBooleanMapping(1, x, 2));
                                node.MapUid(Add + "Alarm.DangerState", x => set.AlarmStatesRange.AddBooleanMapping(1, x, 3));
                            }
                            else
                            {
                                node.MapUid(Add + "Alarm.AlertState", x => set.AlarmStatesRange.AddBooleanMapping(1, x, 0));
                                node.MapUid(Add + "Alarm.DangerState", x => set.AlarmStatesRange.AddBooleanMapping(1, x, 1));
                            }
                        }


                        node.MapUid(Add + "Alarm.PosAlertState", x => set.AlarmStatesRange.AddBooleanMapping(1, x, 0));
                        node.MapUid(Add + "Alarm.PosDangerState", x => set.AlarmStatesRange.AddBooleanMapping(1, x, 1));
                        node.MapUid(Add + "Alarm.NegAlertState", x => set.AlarmStatesRange.AddBooleanMapping(1, x, 2));
                        node.MapUid(Add + "Alarm.NegDangerState", x => set.AlarmStatesRange.AddBooleanMapping(1, x, 3));
                        // Channel 2's OK flag is bit 8 of register 0, the same register that holds
                        // channel 1's flag.
                        node.MapUid(Add + "ChannelOK", x => set.CokStateRange.AddBooleanMapping(0, x, 8));

                        // Channel 2's point identifier starts at 95, which is 35 after channel 1's
                        // at 60, with the same length argument 30.
                        node.MapUid(Add + "PointId", x => set.DescriptionRange.AddStringMapping(95, x, 30));
                        break;
                    }
            }
        }


    }
}
