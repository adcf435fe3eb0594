/*
 * Maps the Modbus registers of one order-band analysis channel onto uid-keyed entries of a status
 * node. Parse picks a register base and uid prefix from the channel number. It then checks the
 * node for interval-band entries to choose the band naming. Next it registers each band's value,
 * alarm flags, order range and limits in BasicCardRange relative to that base, followed by the
 * trailing channel settings. Finally it maps the band values again in UMCardAnalysisDataRange at
 * fixed channel-interleaved addresses, and the physical quantity byte in its own range. Subclasses
 * supply AnalyseType and where channel 1's block begins, while channel 2's block always starts at
 * 200.
 */
using GenericUIModule.ViewModels;
using WendyBaseInterface.Modbus;

namespace DixonProfileModule.Modbus
{
    /// <summary>
    /// Subclasses differ only in AnalyseType and Channel1Offset, because Parse is not virtual and
    /// the whole register layout below is the same for every subclass. Mapping both channels takes
    /// one Parse call for each channel number.
    /// </summary>
    public abstract class AbstractEnergyInBandByOrdersAnalyseModbusParser : IWendyAnalyseModbusParser
    {
        public abstract ushort AnalyseType { get; }

        /// <summary>
        /// 通道一偏移
        /// </summary>
        public abstract ushort Channel1Offset { get; }

        /// <summary>
        /// 通道二偏移
        /// <para>通道二偏移固定等于200</para>
        /// </summary>
        public ushort Channel2Offset => 200;

        /// <summary>
        /// Parse reads no register values itself. It hands node.MapUid one lambda per uid, and each
        /// lambda adds the matching register entry to set for the item it receives. Each entry's
        /// address is built from offset, from the literals below and from channel.
        /// </summary>
        public void Parse(int channel, WendyModbusMappingSet set, StatusNodeElement node)
        {
            // Any channel other than 1 or 2 leaves offset 0, an empty channelText and
            // destinationBit 0.
            ushort offset = 0;
            ushort destinationBit = 0;
            // Every uid is channelText, then prefix and band number, then a field name. For
            // example, channel 1, interval-band naming and AlertLimit of band 3 give
            // Channel1.Analysis.IntervalBand3.AlertLimit.
            string channelText = "";

            #region 参数获取
            // For example, channel 2 gives offset 200 whatever Channel1Offset a subclass returns.
            // Band 1's value then sits at BasicCardRange 200 and 201.
            switch (channel)
            {
                case 1:
                    // Channel1Offset comes from the subclass, so channel 1's block runs from that
                    // value up to Channel1Offset+68.
                    offset = this.Channel1Offset;
                    channelText = "Channel1.Analysis.";
                    destinationBit = 0;
                    break;
                case 2:
                    offset = this.Channel2Offset;
                    channelText = "Channel2.Analysis.";
                    // Both channels share one physical-quantity register. Channel 1 uses the low
                    // byte from bit 0, and channel 2 the high byte from bit 8.
                    destinationBit = 8;
                    break;
            }
            #endregion

            #region 判定区BasicCardRange
            //light和spectrum 就使用EnergyInBand1, intervalband工艺使用intervalBand1
            string prefix = "EnergyInBand";
            // Interval-band nodes expose IntervalBand1 instead of EnergyInBand1. Only band 1 is
            // probed, and the chosen prefix then applies to all eight bands.
            if (node[channelText + "IntervalBand1"] != null) prefix = "IntervalBand";

            // Each channel block holds 69 registers (offset+0 through offset+68). That fits below
            // the fixed channel 2 start of 200 only if Channel1Offset is at most 131. Band values
            // are float32 at two registers each: band n sits at offset+2(n-1), so band 8 is at
            // offset+14.
            node.MapUid($"{channelText}{prefix}1.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 0), x, 1, 0));
            // Every address in this method is a literal added to offset. Resizing or inserting a
            // field therefore means renumbering every later mapping by hand. For example, band 2
            // of channel 2 resolves to 202 and 203, directly after band 1 at 200 and 201.
            node.MapUid($"{channelText}{prefix}2.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 2), x, 1, 0));
            node.MapUid($"{channelText}{prefix}3.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 4), x, 1, 0));
            node.MapUid($"{channelText}{prefix}4.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 6), x, 1, 0));
            node.MapUid($"{channelText}{prefix}5.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 8), x, 1, 0));
            node.MapUid($"{channelText}{prefix}6.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 10), x, 1, 0));
            node.MapUid($"{channelText}{prefix}7.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 12), x, 1, 0));
            node.MapUid($"{channelText}{prefix}8.Value", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 14), x, 1, 0));

            // All sixteen states share the single register offset+16. Band n uses bit 2(n-1) for
            // alert and bit 2(n-1)+1 for danger, so band 8 danger is bit 15.
            node.MapUid($"{channelText}{prefix}1.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 0));
            // Alert and danger for one band use adjacent bits, so band 1 takes bits 0 and 1. For
            // channel 2, all sixteen flags are read from register 216.
            node.MapUid($"{channelText}{prefix}1.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 1));
            node.MapUid($"{channelText}{prefix}2.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 2));
            node.MapUid($"{channelText}{prefix}2.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 3));
            node.MapUid($"{channelText}{prefix}3.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 4));
            node.MapUid($"{channelText}{prefix}3.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 5));
            node.MapUid($"{channelText}{prefix}4.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 6));
            node.MapUid($"{channelText}{prefix}4.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 7));
            node.MapUid($"{channelText}{prefix}5.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 8));
            node.MapUid($"{channelText}{prefix}5.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 9));
            node.MapUid($"{channelText}{prefix}6.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 10));
            node.MapUid($"{channelText}{prefix}6.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 11));
            node.MapUid($"{channelText}{prefix}7.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 12));
            node.MapUid($"{channelText}{prefix}7.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 13));
            node.MapUid($"{channelText}{prefix}8.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 14));
            node.MapUid($"{channelText}{prefix}8.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 16), x, 15));

            // Each band's settings take 6 registers starting at offset+17+6(n-1): int16 min, int16
            // max, float32 alert limit, float32 danger limit. For example, band 8 starts at
            // 17+42=59, and its danger limit ends at offset+64.
            node.MapUid($"{channelText}{prefix}1.OrderRangeMin", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 17), x, 1, 0));
            // The order range bounds are signed 16-bit values in one register each. The speed
            // bounds near the end of the block are unsigned instead.
            node.MapUid($"{channelText}{prefix}1.OrderRangeMax", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 18), x, 1, 0));
            // AlertLimit's float32 covers offset+19 and offset+20, so DangerLimit starts at
            // offset+21 and band 2's minimum follows at offset+23.
            node.MapUid($"{channelText}{prefix}1.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 19), x, 1, 0));
            node.MapUid($"{channelText}{prefix}1.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 21), x, 1, 0));
            node.MapUid($"{channelText}{prefix}2.OrderRangeMin", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 23), x, 1, 0));
            node.MapUid($"{channelText}{prefix}2.OrderRangeMax", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 24), x, 1, 0));
            node.MapUid($"{channelText}{prefix}2.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 25), x, 1, 0));
            node.MapUid($"{channelText}{prefix}2.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 27), x, 1, 0));
            node.MapUid($"{channelText}{prefix}3.OrderRangeMin", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 29), x, 1, 0));
            node.MapUid($"{channelText}{prefix}3.OrderRangeMax", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 30), x, 1, 0));
            node.MapUid($"{channelText}{prefix}3.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 31), x, 1, 0));
            node.MapUid($"{channelText}{prefix}3.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 33), x, 1, 0));
            node.MapUid($"{channelText}{prefix}4.OrderRangeMin", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 35), x, 1, 0));
            node.MapUid($"{channelText}{prefix}4.OrderRangeMax", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 36), x, 1, 0));
            node.MapUid($"{channelText}{prefix}4.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 37), x, 1, 0));
            node.MapUid($"{channelText}{prefix}4.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 39), x, 1, 0));
            node.MapUid($"{channelText}{prefix}5.OrderRangeMin", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 41), x, 1, 0));
            node.MapUid($"{channelText}{prefix}5.OrderRangeMax", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 42), x, 1, 0));
            node.MapUid($"{channelText}{prefix}5.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 43), x, 1, 0));
            node.MapUid($"{channelText}{prefix}5.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 45), x, 1, 0));
            node.MapUid($"{channelText}{prefix}6.OrderRangeMin", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 47), x, 1, 0));
            node.MapUid($"{channelText}{prefix}6.OrderRangeMax", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 48), x, 1, 0));
            node.MapUid($"{channelText}{prefix}6.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 49), x, 1, 0));
            node.MapUid($"{channelText}{prefix}6.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 51), x, 1, 0));
            node.MapUid($"{channelText}{prefix}7.OrderRangeMin", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 53), x, 1, 0));
            node.MapUid($"{channelText}{prefix}7.OrderRangeMax", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 54), x, 1, 0));
            node.MapUid($"{channelText}{prefix}7.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 55), x, 1, 0));
            node.MapUid($"{channelText}{prefix}7.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 57), x, 1, 0));
            // With channel 2, band 8's settings run from 200+59=259 through 264. That leaves 265
            // to 268 for the trailing fields.
            node.MapUid($"{channelText}{prefix}8.OrderRangeMin", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 59), x, 1, 0));
            node.MapUid($"{channelText}{prefix}8.OrderRangeMax", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 60), x, 1, 0));
            node.MapUid($"{channelText}{prefix}8.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 61), x, 1, 0));
            node.MapUid($"{channelText}{prefix}8.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 63), x, 1, 0));

            // Trailing channel settings follow directly after band 8, at offsets 65 to 68.
            node.MapUid($"{channelText}AlarmEnabled", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 65), x, 0));
            // Speed bounds are unsigned 16-bit values at offset+66 and offset+67. They come
            // between the two boolean registers AlarmEnabled and IsValid, which both use bit 0.
            node.MapUid($"{channelText}SpeedRangeMin", x => set.BasicCardRange.AddUInt16Mapping((ushort)(offset + 66), x, 1, 0));
            node.MapUid($"{channelText}SpeedRangeMax", x => set.BasicCardRange.AddUInt16Mapping((ushort)(offset + 67), x, 1, 0));
            // IsValid is the last register of the 69-register block, which is register 268 for
            // channel 2.
            node.MapUid($"{channelText}IsValid", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 68), x, 0));
            #endregion

            #region 结果区UMCardAnalysisDataRange
            // The lambdas above capture the variable offset, not its value. Any mapping run after
            // this reset therefore sees 0.
            offset = 0;
            // In the result range the two channels interleave per band. Band n of channel c sits
            // at 4(n-1)+2(c-1), so band 3 of channel 2 is at 8+2=10. This holds only for channel 1
            // or 2.
            node.MapUid($"{channelText}{prefix}1.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)((channel - 1) * 2 + 0), x, 1, 0));
            // The Value uids here are the same strings already passed to MapUid for
            // BasicCardRange, so each band value gets one MapUid call per range. For example, band
            // 2 lands at 4 for channel 1 and at 6 for channel 2.
            node.MapUid($"{channelText}{prefix}2.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(4 + (channel - 1) * 2), x, 1, 0));
            node.MapUid($"{channelText}{prefix}3.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(8 + (channel - 1) * 2), x, 1, 0));
            node.MapUid($"{channelText}{prefix}4.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(12 + (channel - 1) * 2), x, 1, 0));
            node.MapUid($"{channelText}{prefix}5.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(16 + (channel - 1) * 2), x, 1, 0));
            node.MapUid($"{channelText}{prefix}6.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(20 + (channel - 1) * 2), x, 1, 0));
            node.MapUid($"{channelText}{prefix}7.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(24 + (channel - 1) * 2), x, 1, 0));
            // Band 8 of channel 2 lands at 28+2=30, so both channels together fill registers 0
            // through 31 of the result range.
            node.MapUid($"{channelText}{prefix}8.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(28 + (channel - 1) * 2), x, 1, 0));
            // Both channels write register 0, and only destinationBit separates the two bytes.
            node.MapUid($"{channelText}PhysicalQuantity", x => set.UMCardAnalysisPhysicalQuantityDataRange.AddUInt8Mapping((ushort)0, x, 1f, 0f, destinationBit));
            #endregion
        }
    }
}
