using System.Collections.Generic;

using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.Device
{
    /// <summary>
    /// Device can be used as a parent of other configurable devices.
    /// </summary>
    public interface IDeviceWithConfigurableSubDevices
    {
        /// <summary>
        /// Obtains the configurable sub devices
        /// </summary>
        IEnumerable<IConfigurableDevice> GetConfigurableSubDevices();
    }
}
