/*
 * Publishes through MEF a factory that lets the communication-card boot loader handle a device,
 * and builds that boot loader from the device's command-execution and enhanced data-exchange
 * channels. Both CanCreateBootLoader and CreateBootLoader need the device to be a WendyBaseDevice.
 * Only CanCreateBootLoader also checks the card type, so callers should ask it first. Downgrade
 * boot loaders are never offered.
 */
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
    [Export(typeof(IBootLoaderFactory))]
    public class BootLoaderCCFactory : IBootLoaderFactory
    {
        public bool CanCreateBootLoader(IDevice dev)
        {
            WendyBaseDevice device = dev as WendyBaseDevice;
            if (device == null)
            {
                return false;
            }

            // Only Wendy, Zalmevan and Dixon communication card types support this update; other
            // devices are rejected.
            return
                new WendyComCardDeviceType().DeviceTypeEqual(device.DeviceType) ||
                new ZalmevanBaseInterface.ZalmevanComCardDeviceType().DeviceTypeEqual(device.DeviceType) ||
                new DixonComCardDeviceType().DeviceTypeEqual(device.DeviceType);
            
        }

        public IBootLoader CreateBootLoader(IDevice dev)
        {
            WendyBaseDevice device = dev as WendyBaseDevice;
            if (device == null)
            {
                // Any IDevice that is not a WendyBaseDevice gets null here instead of an
                // exception.
                return null;
            }
            return new BootLoaderCCImpl(device.CommandExecution, device.EnhancedDataExechange);
        }

        public bool CanCreateDowngradeBootLoader(IDevice dev)
        {
            return false;
        }
    }
}
