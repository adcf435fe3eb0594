/*
 * An exported factory that creates the system log extension for a non-null, non-virtual system.
 * The system's interface version must be 1.0, 1.1 or 1.2, with zero build and revision. Any other
 * parent, including one without a version, gets null.
 */
using System.ComponentModel.Composition;

using CommonDeviceInterfaces.Device;

using WendyBaseInterface.WendySystem;

namespace SeldaRen.Services.SystemLog.SystemLogExtension
{
    [Export(typeof(IWendySystemExtensionFactory))]
    public class SystemLogExtensionFactory : IWendySystemExtensionFactory
    {
        public int UiOrder => 30;

        public IWendySystemExtension CreateService(IWendySystem parent)
        {
            if (parent != null)
            {
                // Virtual systems are refused, in line with SystemLogExtensionImpl, which never
                // makes virtual clones.
                if (!parent.Key.IsVirtual)
                {
                    if (parent.InterfaceVersion != null && parent.InterfaceVersion.Major == 1)
                    {
                        if (parent.InterfaceVersion.Minor == 2 || parent.InterfaceVersion.Minor == 1 || parent.InterfaceVersion.Minor == 0)
                        {
                            if (parent.InterfaceVersion.Build == 0 && parent.InterfaceVersion.Revision == 0)
                            {
                                return new SystemLogExtensionImpl(parent);
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
