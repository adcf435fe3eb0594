/*
 * Creates the OPC service for a parent system only when that system's interface version is exactly
 * 2.0.0.0. Any other version, a null parent or a null version gives null.
 */
using System.ComponentModel.Composition;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;

namespace SyvaTec.Services.OPCService
{
    [Export(typeof(IWendyServiceFactory))]
    public class OPCServiceFactory : IWendyServiceFactory
    {
        public int Sorting => 31;

        public IWendyService CreateService(IWendySystem parent)
        {
            if (parent?.InterfaceVersion?.Major == 2 && parent.InterfaceVersion.Minor == 0 && parent.InterfaceVersion.Build == 0 && parent.InterfaceVersion.Revision == 0)
            {
                return new OPCServiceImpl(parent);
            }

            return null;
        }
    }
}
