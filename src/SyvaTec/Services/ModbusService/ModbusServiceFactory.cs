using System.ComponentModel.Composition;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;

namespace SyvaTec.Services.ModbusService
{
    /// <summary>
    /// Creates the Modbus service of a ComCard Pro system (interface exactly 2.0), between the OPC
    /// and the web server service.
    /// </summary>
    [Export(typeof(IWendyServiceFactory))]
    public class ModbusServiceFactory : IWendyServiceFactory
    {
        public int Sorting => 40;

        public IWendyService CreateService(IWendySystem parent)
        {
            if (parent?.InterfaceVersion?.Major == 2 && parent.InterfaceVersion.Minor == 0 && parent.InterfaceVersion.Build == 0 && parent.InterfaceVersion.Revision == 0)
            {
                return new ModbusServiceImpl(parent);
            }
            return null;
        }
    }
}
