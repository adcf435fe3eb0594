using System.ComponentModel.Composition;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;

namespace SyvaTec.Services.AuditLogService
{
    /// <summary>
    /// Creates the audit log service of a ComCard Pro system (interface exactly 2.0), after the
    /// system's other services.
    /// </summary>
    [Export(typeof(IWendyServiceFactory))]
    public class AuditLogServiceFactory : IWendyServiceFactory
    {
        public int Sorting => 61;

        public IWendyService CreateService(IWendySystem parent)
        {
            if (parent?.InterfaceVersion?.Major == 2 && parent.InterfaceVersion.Minor == 0 && parent.InterfaceVersion.Build == 0 && parent.InterfaceVersion.Revision == 0)
            {
                return new AuditLogServiceImpl(parent);
            }
            return null;
        }
    }
}
