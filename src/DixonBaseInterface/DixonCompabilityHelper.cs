/*
 * Decides whether a device's com cards are compatible by finding the Wendy system above it and
 * checking that system's interface version. GetSystem climbs the project's parent chain, and the
 * project manager is resolved lazily through the service locator.
 */
using System;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using WendyBaseInterface.WendySystem;

namespace DixonBaseInterface
{
    public class DixonCompabilityHelper
    {
        public static bool IsEveryComCardInCorrespondingSystemCompatible(IConfigurableDevice targetDevice)
        {
            // If the device is OnlineState.Missing, the system is irrelevant (missing cards are not present on the device...)
            if (targetDevice.OnlineState == CommonDeviceInterface.Device.OnlineStateEnum.Missing)
                return true;

            var sys = GetSystem(targetDevice);
            // Accepted versions are major 1 with minor 3 or more, or major 2. For example, 1.2
            // fails, 1.3 and 2.0 pass, and 3.0 fails. A missing system or version also fails.
            if (sys != null
                && sys.InterfaceVersion != null
                && ((sys.InterfaceVersion.Major == 1 && sys.InterfaceVersion.Minor >= 3) || sys.InterfaceVersion.Major == 2))
                return true;

            return false;
        }

        private static readonly Lazy<IProjectManager> _projectManager = new Lazy<IProjectManager>(
            () => ServiceLocator.Current.GetInstance<IProjectManager>());

        private static IWendySystem GetSystem(CommonDeviceInterfaces.Device.IDevice device)
        {
            try
            {
                var wendy = device as IWendySystem;

                if (wendy != null)
                    return wendy;

                // Recurses upward until a device is an IWendySystem. Any exception during the
                // lookup, including a failed lazy resolve, yields null.
                var parent = _projectManager.Value?.CurrentProject?.GetParent(device)
                             as CommonDeviceInterfaces.Device.IDevice;

                return parent == null ? null : GetSystem(parent);
            }
            catch
            {
                return null;
            }
        }
    }
}
