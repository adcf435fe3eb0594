/*
 * Builds a profile from a device config, checks whether a device is compatible with a config, and
 * transfers a config to a device.
 */
using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.Profile
{
    public interface IConfigProfileManager
    {
        AbstractConfigProfile CreateProfileFromConfig(IDeviceConfig config);
        bool DevicenIsCompatibleToConfig(IDeviceConfig config, IDevice device);
        IDeviceConfig Transfer(IDeviceConfig configContainer, IDevice device);
    }
}
