/*
 * Exported through MEF as a boot-loader factory, it accepts only WendyBaseDevice instances whose
 * type matches the ComCard device type, builds loaders from the device's command and data-exchange
 * objects, and never offers downgrades.
 */
namespace ZalneTia.BootLoaderComCardPro
{
    [System.ComponentModel.Composition.Export(typeof(CommonDeviceInterface.BootLoader.IBootLoaderFactory))]
    public class BootLoaderCPFactory : CommonDeviceInterface.BootLoader.IBootLoaderFactory
    {
        public bool CanCreateBootLoader(CommonDeviceInterfaces.Device.IDevice dev)
        {
            var device = dev as WendyBaseInterface.WendyBaseDevice;
            if (device == null)
            {
                return false;
            }

            // A new ComCard type instance serves as the reference that the device's type is
            // compared against.
            GarnoTor.TelterenDeviceType type = new GarnoTor.TelterenComCardDeviceType();

            return type.DeviceTypeEqual(device.DeviceType);
        }

        public CommonDeviceInterface.BootLoader.IBootLoader CreateBootLoader(CommonDeviceInterfaces.Device.IDevice dev)
        {
            var device = dev as WendyBaseInterface.WendyBaseDevice;
            if (device == null)
            {
                // Non-WendyBaseDevice input yields null rather than an exception, and no
                // device-type check is repeated here.
                return null;
            }

            return new BootLoaderCPImpl(device.CommandExecution, device.EnhancedDataExechange);
        }

        public bool CanCreateDowngradeBootLoader(CommonDeviceInterfaces.Device.IDevice dev)
        {
            return false;
        }
    }
}
