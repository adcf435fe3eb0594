using CommonDeviceInterface.BootLoader;
using CommonDeviceInterfaces;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using System.ComponentModel.Composition;
using WendyBaseInterface;
using WendyBaseInterface.WendyProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace ZalneTia.BootLoaderComCard
{
    /// <summary>
    /// Exported through MEF so the card updater can be found without a direct reference to this
    /// type.
    /// </summary>
    [Export(typeof(IBootLoaderFactory))]
    public class BootLoaderCCFactory : IBootLoaderFactory
    {
        public bool CanCreateBootLoader(IDevice dev)
        {
            WendyBaseDevice d = dev as WendyBaseDevice;
            if (d == null)
            {
                return false;
            }

            // Only Wendy, Zalmevan and Dixon communication card types support this update; other
            // devices are rejected.
            return
                new WendyComCardDeviceType().DeviceTypeEqual(d.DeviceType) ||
                new ZalmevanBaseInterface.ZalmevanComCardDeviceType().DeviceTypeEqual(d.DeviceType) ||
                new DixonComCardDeviceType().DeviceTypeEqual(d.DeviceType);
            
        }

        public IBootLoader CreateBootLoader(IDevice dev)
        {
            WendyBaseDevice d = dev as WendyBaseDevice;
            if (d == null)
            {
                // Returns null rather than throwing for devices that are not Wendy based.
                return null;
            }
            return new BootLoaderCCImpl(d.CommandExecution, d.EnhancedDataExechange);
        }

        /// <summary>
        /// Downgrade updates are never offered by this factory.
        /// </summary>
        public bool CanCreateDowngradeBootLoader(IDevice dev)
        {
            return false;
        }
    }
}
