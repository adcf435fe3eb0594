/*
 * Registers the Modbus mappings for the PeakVue analysis of one channel on a status node. It uses
 * the same channel bases, uid prefixes and destination bits as the order-analysis parser. The
 * PeakVue value is mapped both into the basic card range and into the UM card analysis range. The
 * class is exported through MEF under the parser interface.
 */
namespace CommonProfileModule.Modbus
{
  using System.ComponentModel.Composition;

  using WendyBaseInterface.Modbus;

  [Export(typeof(IWendyAnalyseModbusParser))]
  public class WendyPeakVueAnalyseModbusParser : IWendyAnalyseModbusParser
  {
    /// <summary>
    /// Returned by AnalyseType; it has the same number as AnalysisEnum.PeakVueAnalysis.
    /// </summary>
    public const ushort AnalyseTypeConst = 3;

    #region Implementation of IWendyAnalyseModbusParser

    public ushort AnalyseType
    {
      get
      {
        return WendyPeakVueAnalyseModbusParser.AnalyseTypeConst;
      }
    }

    public void Parse(int channel, WendyModbusMappingSet set, GenericUIModule.ViewModels.StatusNodeElement node)
    {
      var offset = (ushort)0;
      var destinationBit = (ushort)0;
      var mappingBasisName = "";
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
      // The layout from the channel base is: the float32 value at +0, the alert and danger states
      // as bits 0 and 1 of +2, and the limits at +3 and +5. These are followed by an int16 at +7,
      // the filter limits at +8 and +10, and the enable flag at +12, so channel 1 uses registers
      // 80 to 92.
      node.MapUid(mappingBasisName + "Analysis.PeakVue.Value", x => set.BasicCardRange.AddFloat32Mapping(offset, x, 1f, 0f));
      node.MapUid(mappingBasisName + "Analysis.PeakVue.AlertState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 2), x, 0));
      node.MapUid(mappingBasisName + "Analysis.PeakVue.DangerState", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 2), x, 1));
      node.MapUid(mappingBasisName + "Analysis.PeakVue.AlertLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 3), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Analysis.PeakVue.DangerLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 5), x, 1f, 0f));
      node.MapUid(mappingBasisName + "TimeDataId", x => set.BasicCardRange.AddInt16Mapping((ushort)(offset + 7), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Analysis.PeakVue.LowerFilterLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 8), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Analysis.PeakVue.UpperFilterLimit", x => set.BasicCardRange.AddFloat32Mapping((ushort)(offset + 10), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Analysis.PeakVue.AlarmEnabled", x => set.BasicCardRange.AddBooleanMapping((ushort)(offset + 12), x, 0));

      // Here the value's register depends only on the channel: 0 for channel 1 and 2 for channel
      // 2.
      node.MapUid(mappingBasisName + "Analysis.PeakVue.Value", x => set.UMCardAnalysisDataRange.AddFloat32Mapping((ushort)((channel - 1) * 2), x, 1f, 0f));
      node.MapUid(mappingBasisName + "Analysis.PhysicalQuantity", x => set.UMCardAnalysisPhysicalQuantityDataRange.AddUInt8Mapping(0, x, 1f, 0f, destinationBit));
    }

    #endregion Implementation of IWendyAnalyseModbusParser
  }
}
