/*
 * Registers the Modbus register mappings for the order-analysis values of one channel on a status
 * node. Parse picks a register base, a bit and a uid prefix from the channel number. It then calls
 * MapUid once per value, each time with a callback that adds a typed mapping to a range of the
 * mapping set. Most values go to the basic card range at fixed distances from the channel base.
 * The peak and phase values are mapped a second time into the UM card analysis range, where both
 * channels share blocks. The class is exported through MEF under the parser interface.
 */
namespace CommonProfileModule.Modbus
{
  using System.ComponentModel.Composition;

  using WendyBaseInterface.Modbus;

  [Export(typeof(IWendyAnalyseModbusParser))]
  public class WendyOrderAnalyseModbusParser : IWendyAnalyseModbusParser
  {
    /// <summary>
    /// Returned by AnalyseType; it has the same number as AnalysisEnum.OrderAnalysis.
    /// </summary>
    public const ushort AnalyseTypeConst = 1;

    #region Implementation of IWendyAnalyseModbusParser

    public ushort AnalyseType
    {
      get
      {
        return WendyOrderAnalyseModbusParser.AnalyseTypeConst;
      }
    }

    public void Parse(int channel, WendyModbusMappingSet set, GenericUIModule.ViewModels.StatusNodeElement node)
    {
      var offset = (ushort)0;
      var destinationBit = (ushort)0;
      var mappingBasisName = "";
      // Channel 1 uses base 80 and bit 0, and channel 2 uses base 200 and bit 8. Any other channel
      // number keeps base 0, bit 0 and an empty prefix, so its uids have no channel part.
      switch(channel)
      {
        case 1:
          offset = 80;
          mappingBasisName = "Channel1.";
          destinationBit = 0;
          break;
        case 2:
          offset = 200;
          mappingBasisName = "Channel2.";
          destinationBit = 8;
          break;
      }

      // Both channels read register 0 of the physical-quantity range and differ only in the
      // destination bit, 0 or 8. This uid is built before the order prefix is appended below.
      node.MapUid(mappingBasisName + "Analysis.PhysicalQuantity", x => set.UMCardAnalysisPhysicalQuantityDataRange.AddUInt8Mapping(0, x, 1f, 0f, destinationBit));

      // From here on, every uid is "ChannelN.Analysis.Order." plus the value name, for example
      // "Channel2.Analysis.Order.Nb.Peak".
      mappingBasisName += "Analysis.Order.";

      // Each float32 covers two registers, so the phase and peak of one order sit at base and
      // base+2, and the next order starts four registers later. For channel 2, Nb.Peak maps to 200
      // + 6 = 206.
      node.MapUid(mappingBasisName + "Na.Phase", x => set.BasicCardRange.AddFloat32Mapping(offset, x, 1f, 0f));
      node.MapUid(mappingBasisName + "Na.Peak", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 2), x, 1f, 0f));

      node.MapUid(mappingBasisName + "Nb.Phase", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 4), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Nb.Peak", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 6), x, 1f, 0f));

      node.MapUid(mappingBasisName + "Nc.Phase", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 8), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Nc.Peak", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 10), x, 1f, 0f));

      node.MapUid(mappingBasisName + "Nd.Phase", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 12), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Nd.Peak", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 14), x, 1f, 0f));

      node.MapUid(mappingBasisName + "Ne.Phase", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 16), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Ne.Peak", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 18), x, 1f, 0f));

      // The difference values repeat the five-order Phase, Peak layout, starting 20 registers
      // after the channel base.
      node.MapUid(mappingBasisName + "Na.PhaseDif", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 20), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Na.PeakDif", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 22), x, 1f, 0f));

      node.MapUid(mappingBasisName + "Nb.PhaseDif", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 24), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Nb.PeakDif", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 26), x, 1f, 0f));

      node.MapUid(mappingBasisName + "Nc.PhaseDif", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 28), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Nc.PeakDif", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 30), x, 1f, 0f));

      node.MapUid(mappingBasisName + "Nd.PhaseDif", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 32), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Nd.PeakDif", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 34), x, 1f, 0f));

      node.MapUid(mappingBasisName + "Ne.PhaseDif", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 36), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Ne.PeakDif", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 38), x, 1f, 0f));

      // The four alarm 1 states share register base+40 and are told apart by bits 0 to 3. Alarm 2
      // uses the same bit layout in base+41.
      node.MapUid(mappingBasisName + "Alarm1.PeakAlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 40), x, 0));
      node.MapUid(mappingBasisName + "Alarm1.PhaseAlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 40), x, 1));
      node.MapUid(mappingBasisName + "Alarm1.PeakDangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 40), x, 2));
      node.MapUid(mappingBasisName + "Alarm1.PhaseDangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 40), x, 3));

      node.MapUid(mappingBasisName + "Alarm2.PeakAlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 41), x, 0));
      node.MapUid(mappingBasisName + "Alarm2.PhaseAlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 41), x, 1));
      node.MapUid(mappingBasisName + "Alarm2.PeakDangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 41), x, 2));
      node.MapUid(mappingBasisName + "Alarm2.PhaseDangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 41), x, 3));

      // The two flags below each sit at bit 0 of their own register, base+42 and base+43.
      node.MapUid(mappingBasisName + "RunsAtNominalSpeed", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 42), x, 0));

      node.MapUid(mappingBasisName + "OrderValid", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 43), x, 0));
      // Each alarm block starts with a one-register uint16 order id followed by five float32
      // values. Alarm 1 therefore fills base+44 to base+54, and alarm 2 fills base+55 to base+65.
      node.MapUid(mappingBasisName + "Alarm1.SelectedOrderId", x => set.BasicCardRange.AddUInt16Mapping((ushort)(offset + 44), x));
      node.MapUid(mappingBasisName + "Alarm1.PhaseAlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 45), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Alarm1.PhaseDangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 47), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Alarm1.PeakAlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 49), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Alarm1.PeakDangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 51), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Alarm1.PhaseBaseline", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 53), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Alarm2.SelectedOrderId", x => set.BasicCardRange.AddUInt16Mapping((ushort)(offset + 55), x));
      node.MapUid(mappingBasisName + "Alarm2.PhaseAlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 56), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Alarm2.PhaseDangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 58), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Alarm2.PeakAlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 60), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Alarm2.PeakDangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 62), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Alarm2.PhaseBaseline", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 64), x, 1f, 0f));
      // The five order numbers are int16 values of one register each, from base+66 to base+70,
      // followed by the alarm-enabled flag at bit 0 of base+71. Channel 1 thus uses registers 80
      // to 151 and channel 2 uses 200 to 271.
      node.MapUid(mappingBasisName + "Order.Na", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 66), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Order.Nb", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 67), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Order.Nc", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 68), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Order.Nd", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 69), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Order.Ne", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 70), x, 1f, 0f));
      node.MapUid(mappingBasisName + "AlarmEnabled", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 71), x, 0));

      offset = 0;

      // The same phase and peak uids are mapped again into the UM card analysis range, which
      // ignores the channel base. Each value has a four-register block holding one float32 per
      // channel: channel 1 at the block start and channel 2 two registers later. For example,
      // Nb.Peak is at 12 for channel 1 and 14 for channel 2. For a channel of 0 the expression is
      // negative and the ushort cast wraps, so Na.Phase becomes 65534.
      node.MapUid(mappingBasisName + "Na.Phase", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)((channel - 1) * 2), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Na.Peak", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(4 + (channel - 1) * 2), x, 1f, 0f));

      node.MapUid(mappingBasisName + "Nb.Phase", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(8 + (channel - 1) * 2), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Nb.Peak", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(12 + (channel - 1) * 2), x, 1f, 0f));

      node.MapUid(mappingBasisName + "Nc.Phase", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(16 + (channel - 1) * 2), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Nc.Peak", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(20 + (channel - 1) * 2), x, 1f, 0f));

      node.MapUid(mappingBasisName + "Nd.Phase", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(24 + (channel - 1) * 2), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Nd.Peak", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(28 + (channel - 1) * 2), x, 1f, 0f));

      node.MapUid(mappingBasisName + "Ne.Phase", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(32 + (channel - 1) * 2), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Ne.Peak", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)(36 + (channel - 1) * 2), x, 1f, 0f));
    }

    #endregion Implementation of IWendyAnalyseModbusParser
  }
}
