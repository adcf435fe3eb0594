/*
 * Builds the Modbus register map for the band-analysis values of one channel. Each node.MapUid
 * call pairs a uid, made of a channel prefix and a field name, with a lambda that adds a mapping
 * into one range of the given mapping set. Parse first picks a base offset, prefix and bit
 * position from the channel number. It then maps band values, packed alert and danger bits,
 * per-band frequency ranges and limits, and an alarm flag into BasicCardRange. Next it maps the
 * band values again into UMCardAnalysisDataRange, and last it maps a byte-sized physical quantity.
 */
using System.ComponentModel.Composition;
using GenericUIModule.ViewModels;
using WendyBaseInterface.Modbus;

namespace CommonProfileModule.Modbus
{
    /// <summary>
    /// MEF exports the class under the interface type, so importers receive it only as an
    /// IWendyAnalyseModbusParser.
    /// </summary>
    [Export(typeof(IWendyAnalyseModbusParser))]
    public class WendyBandAnalyseModbusParser : IWendyAnalyseModbusParser
    {
        /// <summary>
        /// The constant fixes the type code at compile time, and the AnalyseType property returns
        /// that same value through the interface.
        /// </summary>
        public const ushort AnalyseTypeConst = 0x02;
        public ushort AnalyseType => AnalyseTypeConst;
        public void Parse(int channel, WendyModbusMappingSet set, StatusNodeElement node)
        {
            ushort offset = 0;
            ushort destinationBit = 0;
            string channelText = "";
            // Channel 1 uses base 80 and bit position 0, and channel 2 uses base 200 and bit
            // position 8. Any other channel matches no case, so offset and destinationBit stay 0
            // and the prefix stays empty. This gives bare uids such as "Band1.Value" at addresses
            // starting from 0.
            switch (channel)
            {
                case 0x01:
                    offset = 80;
                    channelText = "Channel1.Analysis.";
                    destinationBit = 0;
                    break;
                case 0x02:
                    offset = 200;
                    channelText = "Channel2.Analysis.";
                    destinationBit = 8;
                    break;
            }

            // The eight band values are 32-bit floats, and each takes two 16-bit registers, so
            // they sit at offset+0 through offset+14. For channel 1, Band8 is at 80+14 = 94.
            node.MapUid(channelText + "Band1.Value", x => set.BasicCardRange.AddFloat32Mapping(offset, x));
            node.MapUid(channelText + "Band2.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 2), x));
            node.MapUid(channelText + "Band3.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 4), x));
            node.MapUid(channelText + "Band4.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 6), x));
            node.MapUid(channelText + "Band5.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 8), x));
            node.MapUid(channelText + "Band6.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 10), x));
            node.MapUid(channelText + "Band7.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 12), x));
            node.MapUid(channelText + "Band8.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 14), x));

            // A single status register at offset+16 holds all sixteen alarm bits. Band n's alert
            // is at bit 2(n-1) and its danger at bit 2(n-1)+1, so Band5 alert is bit 8 and Band5
            // danger is bit 9.
            node.MapUid(channelText + "Band1.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 0));
            node.MapUid(channelText + "Band1.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 1));
            node.MapUid(channelText + "Band2.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 2));
            node.MapUid(channelText + "Band2.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 3));
            node.MapUid(channelText + "Band3.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 4));
            node.MapUid(channelText + "Band3.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 5));
            node.MapUid(channelText + "Band4.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 6));
            node.MapUid(channelText + "Band4.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 7));
            node.MapUid(channelText + "Band5.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 8));
            node.MapUid(channelText + "Band5.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 9));
            node.MapUid(channelText + "Band6.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 10));
            node.MapUid(channelText + "Band6.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 11));
            node.MapUid(channelText + "Band7.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 12));
            node.MapUid(channelText + "Band7.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 13));
            node.MapUid(channelText + "Band8.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 14));
            node.MapUid(channelText + "Band8.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 15));

            // From offset+17, each band takes four floats, which is eight registers, in the order
            // range min, range max, alert limit and danger limit. Band n therefore starts at
            // offset+17+8(n-1); for channel 2, Band3's minimum is at 200+33 = 233.
            node.MapUid(channelText + "Band1.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 17), x));
            node.MapUid(channelText + "Band1.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 19), x));
            node.MapUid(channelText + "Band1.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 21), x));
            node.MapUid(channelText + "Band1.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 23), x));

            node.MapUid(channelText + "Band2.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 25), x));
            node.MapUid(channelText + "Band2.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 27), x));
            node.MapUid(channelText + "Band2.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 29), x));
            node.MapUid(channelText + "Band2.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 31), x));

            node.MapUid(channelText + "Band3.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 33), x));
            node.MapUid(channelText + "Band3.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 35), x));
            node.MapUid(channelText + "Band3.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 37), x));
            node.MapUid(channelText + "Band3.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 39), x));

            node.MapUid(channelText + "Band4.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 41), x));
            node.MapUid(channelText + "Band4.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 43), x));
            node.MapUid(channelText + "Band4.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 45), x));
            node.MapUid(channelText + "Band4.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 47), x));

            node.MapUid(channelText + "Band5.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 49), x));
            node.MapUid(channelText + "Band5.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 51), x));
            node.MapUid(channelText + "Band5.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 53), x));
            node.MapUid(channelText + "Band5.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 55), x));

            node.MapUid(channelText + "Band6.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 57), x));
            node.MapUid(channelText + "Band6.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 59), x));
            node.MapUid(channelText + "Band6.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 61), x));
            node.MapUid(channelText + "Band6.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 63), x));

            node.MapUid(channelText + "Band7.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 65), x));
            node.MapUid(channelText + "Band7.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 67), x));
            node.MapUid(channelText + "Band7.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 69), x));
            node.MapUid(channelText + "Band7.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 71), x));

            node.MapUid(channelText + "Band8.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 73), x));
            node.MapUid(channelText + "Band8.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 75), x));
            node.MapUid(channelText + "Band8.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 77), x));
            // The Band8 danger limit at offset+79 covers registers +79 and +80, which are the last
            // ones before the alarm flag.
            node.MapUid(channelText + "Band8.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 79), x));

            // AlarmEnabled is bit 0 of register offset+81. Channel 1's block in BasicCardRange
            // therefore spans registers 80 to 161, and channel 2's spans 200 to 281.
            node.MapUid(channelText + "AlarmEnabled", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 81), x, 0));


            offset = 0;
            // The same band value uids are mapped a second time into UMCardAnalysisDataRange,
            // where the addresses do not depend on offset. Each band owns four registers starting
            // at 4(n-1), and (channel-1)*2 selects the first or the second float within them. For
            // example, Band3 of channel 2 is at 0x08 + 2 = 0x0A.
            node.MapUid(channelText + "Band1.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)((channel - 1) * 0x02), x));
            node.MapUid(channelText + "Band2.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(0x04 + (channel - 1) * 0x02), x));
            node.MapUid(channelText + "Band3.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(0x08 + (channel - 1) * 0x02), x));
            node.MapUid(channelText + "Band4.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(0x0C + (channel - 1) * 0x02), x));
            node.MapUid(channelText + "Band5.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(0x10 + (channel - 1) * 0x02), x));
            node.MapUid(channelText + "Band6.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(0x14 + (channel - 1) * 0x02), x));
            node.MapUid(channelText + "Band7.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(0x18 + (channel - 1) * 0x02), x));
            node.MapUid(channelText + "Band8.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(0x1C + (channel - 1) * 0x02), x));

            // Both channels map PhysicalQuantity to register 0 of the physical quantity range as
            // an 8-bit value. The destinationBit set in the switch, 0 for channel 1 and 8 for
            // channel 2, places the two channels at different bit positions within that one
            // register.
            node.MapUid(channelText + "PhysicalQuantity", x => set.UMCardAnalysisPhysicalQuantityDataRange.AddUInt8Mapping(0, x, destinationBit: destinationBit));
        }
    }
}
