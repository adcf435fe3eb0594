using System.ComponentModel.Composition;
using CommonProfileModule;
using GenericUIModule.ViewModels;
using WendyBaseInterface.Modbus;

namespace CommonProfileModule.Modbus
{
    /// <summary>
    /// Used for cards with no analysis; its Parse adds no mappings.
    /// </summary>
    [Export(typeof(IWendyAnalyseModbusParser))]
    public class WendyEmptyAnalyseModbusParser : IWendyAnalyseModbusParser
    {
        /// <summary>
        /// Die von diesem Modul definierte AnalyseType-ID für den Leermodus.
        /// </summary>
        public const ushort AnalyseTypeConst = 0x00;

        /// <summary>
        /// Die von diesem Modul definierte AnalyseType-ID für den Leermodus.
        /// </summary>
        public ushort AnalyseType
        {
            get { return AnalyseTypeConst; }
        }

        /// <summary>
        /// Leaves the set and node unchanged for every channel.
        /// </summary>
        public void Parse(int channel, WendyModbusMappingSet set, StatusNodeElement node)
        {
            // nothing to do
        }
    }
}
