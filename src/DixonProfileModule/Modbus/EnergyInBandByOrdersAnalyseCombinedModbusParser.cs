/*
 * Exported through MEF as an analyse parser, it reuses the shared energy-in-band-by-orders
 * parsing, supplying analyse type 16 and a channel 1 offset of 100.
 */
using System.ComponentModel.Composition;
using WendyBaseInterface.Modbus;

namespace DixonProfileModule.Modbus
{
    [Export(typeof(IWendyAnalyseModbusParser))]
    public class EnergyInBandByOrdersAnalyseCombinedModbusParser : AbstractEnergyInBandByOrdersAnalyseModbusParser
    {
        public const ushort AnalyseTypeConst = 16;
        public override ushort AnalyseType => AnalyseTypeConst;

        public override ushort Channel1Offset => 100;
    }
}
