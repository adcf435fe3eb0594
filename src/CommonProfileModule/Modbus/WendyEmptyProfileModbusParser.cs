using System.ComponentModel.Composition;
using CommonProfileModule;
using GenericUIModule.ViewModels;
using WendyBaseInterface.Modbus;

namespace CommonProfileModule.Modbus
{
    /// <summary>
    /// Used for cards with no profile, under ProfileType 0.
    /// </summary>
    [Export(typeof(IWendyProfileModbusParser))]
    internal class WendyEmptyProfileModbusParser : IWendyProfileModbusParser
    {
        /// <summary>
        /// Die von diesem Modul definierte ProfileType-ID für den Leermodus.
        /// </summary>
        public ushort ProfileType
        {
            get { return 0; }
        }

        /// <summary>
        /// Adds no mappings for any channel.
        /// </summary>
        public void Parse(int channel, WendyModbusMappingSet set, StatusNodeElement node)
        {
            // do nothing
        }
    }
}
