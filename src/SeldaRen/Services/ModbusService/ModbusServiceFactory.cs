using System.ComponentModel.Composition;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;

namespace SeldaRen.Services.ModbusService
{
    [Export(typeof(IWendyServiceFactory))]
    public class ModbusServiceFactory : IWendyServiceFactory
    {
        public int Sorting => 40;
        public IWendyService CreateService(IWendySystem parent)
        {
            if (parent == null || parent.InterfaceVersion == null)
                return null;

            // Only interface versions 1.x.0.0 are served; any other version gets no service.
            if (parent.InterfaceVersion.Major != 1 ||
                parent.InterfaceVersion.Build != 0 ||
                parent.InterfaceVersion.Revision != 0)
                return null;

            switch (parent.InterfaceVersion.Minor)
            {
                // Minor 0 and 1 use the base service. Minor 2 uses the extended service with
                // false, and minor 3 to 5 use it with true. Any later minor returns null.
                case 0:
                case 1:

                    return new ModbusServiceImpl(parent);
                case 2:
                    return new ModbusServiceImplExt(parent, false);
                case 3:
                case 4:
                case 5:
                    return new ModbusServiceImplExt(parent, true);
                default:
                    return null;
            }
        }
    }
}
