/*
 * Registers the Modbus mappings for the eight bands of one analysis channel. Parse first picks a
 * base register, a name prefix and a byte position from the channel number, then checks the node
 * once to choose between two naming schemes. Each name is then passed to MapUid together with a
 * lambda that takes the resolved uid and adds a Float32, Boolean or UInt8 mapping to one of three
 * ranges of the mapping set. Band values are mapped twice: once in the channel's own block of
 * BasicCardRange and once in the analysis data range, which both channels share.
 */
using GenericUIModule.ViewModels;
using System.ComponentModel.Composition;
using WendyBaseInterface.Modbus;

namespace CommonProfileModule.Modbus {
  /// <summary>
  /// The Export under the interface type lets MEF composition supply this class wherever
  /// IWendyAnalyseModbusParser instances are imported.
  /// </summary>
  [Export(typeof(IWendyAnalyseModbusParser))]
  public class WendyEnergyInBandAnalyseModbusParser : IWendyAnalyseModbusParser {

    /// <summary>
    /// This is a compile-time constant, so other code can compare against this parser's type
    /// without creating an instance; AnalyseType only returns it.
    /// </summary>
    public const ushort AnalyseTypeConst = 4;

    public ushort AnalyseType { get { return AnalyseTypeConst; } }

    /// <summary>
    /// channel is expected to be 1 or 2. Any other value leaves offset 0, prefix empty and
    /// destinationBit 0, so the names get no channel prefix and the basic mappings start at
    /// register 0.
    /// </summary>
    public void Parse(int channel, WendyModbusMappingSet set, StatusNodeElement node) {
      ushort offset = 0;
      // This is used only by the final physical quantity mapping, where it places this channel's
      // byte within a register that both channels share.
      ushort destinationBit = 0;     
      string prefix = "";
      switch(channel) {
        case 1:
          // Channel 1 uses registers offset to offset+81 of BasicCardRange, which is 80 to 161.
          offset = 80;
          prefix = "Channel1.Analysis.";
          destinationBit = 0;
          break;
        case 2:
          // Channel 2 uses registers 200 to 281, so the two channel blocks never overlap.
          offset = 200;
          prefix = "Channel2.Analysis.";
          // Channel 2 takes bit 8, so its physical quantity sits in the upper 8 bits of the shared
          // register, and channel 1's sits in the lower 8.
          destinationBit = 8;
          break;
      }
      // This is the default name stem, used when the node has no IntervalBand entry for this
      // channel.
      string analysisName = "EnergyInBand";
      // If an IntervalBand1 entry exists under the prefix, every name below uses IntervalBand
      // instead, for example "Channel1.Analysis.IntervalBand3.AlertLimit". Register addresses stay
      // the same in both naming schemes.
      if(node[prefix + "IntervalBand1"] != null) analysisName = "IntervalBand";


      // IntervalBand.Value
      node.MapUid(prefix + analysisName + "1.Value", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset), uid: x, scaling: 1.0f, offset: 0.0f));
      // Each Float32 spans two 16-bit registers, hence the step of 2. Band n's value is at offset
      // + 2*(n-1), so band 8 of channel 1 is at registers 94 and 95.
      node.MapUid(prefix + analysisName + "2.Value", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 2), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "3.Value", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 4), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "4.Value", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 6), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "5.Value", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 8), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "6.Value", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 10), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "7.Value", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 12), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "8.Value", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 14), uid: x, scaling: 1.0f, offset: 0.0f));
      // AlertState & DangerState
      node.MapUid(prefix + analysisName + "1.AlertState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 0));
      // All sixteen alarm flags share the one register at offset+16. Band n's alert is bit 2*(n-1)
      // and its danger is the next bit up; for example, band 5 uses bits 8 and 9.
      node.MapUid(prefix + analysisName + "1.DangerState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 1));
      node.MapUid(prefix + analysisName + "2.AlertState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 2));
      node.MapUid(prefix + analysisName + "2.DangerState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 3));
      node.MapUid(prefix + analysisName + "3.AlertState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 4));
      node.MapUid(prefix + analysisName + "3.DangerState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 5));
      node.MapUid(prefix + analysisName + "4.AlertState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 6));
      node.MapUid(prefix + analysisName + "4.DangerState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 7));
      node.MapUid(prefix + analysisName + "5.AlertState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 8));
      node.MapUid(prefix + analysisName + "5.DangerState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 9));
      node.MapUid(prefix + analysisName + "6.AlertState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 10));
      node.MapUid(prefix + analysisName + "6.DangerState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 11));
      node.MapUid(prefix + analysisName + "7.AlertState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 12));
      node.MapUid(prefix + analysisName + "7.DangerState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 13));
      node.MapUid(prefix + analysisName + "8.AlertState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 14));
      node.MapUid(prefix + analysisName + "8.DangerState", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 16), uid: x, destinationBit: 15));
      // FrequencyRange, AlertLimit & DangerLimit
      node.MapUid(prefix + analysisName + "1.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 17), uid: x, scaling: 1.0f, offset: 0.0f));
      // The settings start at offset+17, right after the single status register, with four Float32
      // values per band. That makes 8 registers per band: min at offset+17+8*(n-1), then max,
      // alert and danger each 2 registers further on. For channel 2 band 3, min is at 200+33 =
      // 233.
      node.MapUid(prefix + analysisName + "1.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 19), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "1.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 21), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "1.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 23), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "2.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 25), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "2.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 27), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "2.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 29), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "2.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 31), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "3.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 33), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "3.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 35), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "3.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 37), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "3.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 39), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "4.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 41), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "4.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 43), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "4.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 45), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "4.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 47), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "5.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 49), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "5.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 51), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "5.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 53), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "5.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 55), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "6.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 57), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "6.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 59), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "6.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 61), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "6.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 63), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "7.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 65), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "7.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 67), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "7.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 69), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "7.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 71), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "8.FrequencyRangeMin", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 73), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "8.FrequencyRangeMax", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 75), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "8.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 77), uid: x, scaling: 1.0f, offset: 0.0f));
      // Band 8's danger limit fills offset+79 and offset+80, so the alarm enable flag follows at
      // offset+81, bit 0. For channel 1 that is register 161.
      node.MapUid(prefix + analysisName + "8.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping(addr: (ushort)(offset + 79), uid: x, scaling: 1.0f, offset: 0.0f));
      // Alarm Enabled
      node.MapUid(prefix + "AlarmEnabled", x => set.BasicCardRange.AddBooleanMapping(addr: (ushort)(offset + 81), uid: x, destinationBit: 0));

      // Analyisis Data ranges
      offset = 0;
      // In this range the two channels are interleaved. Band n owns four registers starting at
      // 4*(n-1): channel 1's Float32 fills the first two and channel 2's the next two. For channel
      // 2 band 3 the address is 8 + 2 = 10. The range spans registers 0 to 31, and offset is zero
      // here, so it adds nothing.
      node.MapUid(prefix + analysisName + "1.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping(addr: (ushort)((channel - 1) * 2 + offset), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "2.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping(addr: (ushort)(4 + (channel - 1) * 2 + offset), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "3.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping(addr: (ushort)(8 + (channel - 1) * 2 + offset), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "4.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping(addr: (ushort)(12 + (channel - 1) * 2 + offset), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "5.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping(addr: (ushort)(16 + (channel - 1) * 2 + offset), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "6.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping(addr: (ushort)(20 + (channel - 1) * 2 + offset), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "7.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping(addr: (ushort)(24 + (channel - 1) * 2 + offset), uid: x, scaling: 1.0f, offset: 0.0f));
      node.MapUid(prefix + analysisName + "8.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping(addr: (ushort)(28 + (channel - 1) * 2 + offset), uid: x, scaling: 1.0f, offset: 0.0f));
      // Both channels map a UInt8 at register 0 of this range. destinationBit is 0 for channel 1
      // and 8 for channel 2, so each channel gets its own 8 bits of that single register.
      node.MapUid(prefix + "PhysicalQuantity", x => set.UMCardAnalysisPhysicalQuantityDataRange.AddUInt8Mapping(addr: 0, uid: x, scaling: 1.0f, offset: 0.0f, destinationBit: destinationBit));
    }
  }
}
