/*
 * Exported through MEF as a bootloader factory that accepts only WendyBaseDevice instances whose
 * device type yields a target hardware name, and builds a WendyBootLoaderUMTPImpl around the
 * device and that name. The same hardware test decides both CanCreateBootLoader and
 * CreateBootLoader, so a device is accepted exactly when CreateBootLoader returns non-null.
 * Downgrade bootloaders are never offered.
 */
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using System.ComponentModel.Composition;

namespace ZalneTia.BootLoaderUMTP
{
    /// <summary>
    /// Bootloader of the measurement (UM) and temperature (TP) cards of every family: the card's
    /// base type gives the target hardware that the packages must name.
    /// </summary>
    [Export(typeof(IBootLoaderFactory))]
    class WendyBootLoaderUMTPFactory : IBootLoaderFactory
    {
        public bool CanCreateBootLoader(IDevice dev)
        {
            return dev is WendyBaseInterface.WendyBaseDevice && GetTargetHardware(dev) != null;
        }

        public IBootLoader CreateBootLoader(IDevice dev)
        {
            if (dev is WendyBaseInterface.WendyBaseDevice device && GetTargetHardware(dev) != null)
            {
                return new WendyBootLoaderUMTPImpl(device, GetTargetHardware(dev));
            }
            return null;
        }

        public bool CanCreateDowngradeBootLoader(IDevice dev)
        {
            return false;
        }

        private static string GetTargetHardware(IDevice dev)
        {
            // A null device, or a device type that is not IDowngradeableDeviceType, gives a null
            // base type and so no target hardware.
            switch ((dev?.DeviceType as IDowngradeableDeviceType)?.BaseType)
            {
                case BaseDeviceTypeEnum.DEVICETYPE_UM:
                    return "A6500-UM";
                case BaseDeviceTypeEnum.DEVICETYPE_TP:
                    return "A6500-TP";
                default:
                    return null;
            }
        }
    }
}
