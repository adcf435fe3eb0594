/*
 * Extends the bootloader contract with a whole-system update for a device, optionally given
 * devices to preselect.
 */
using System.Collections.Generic;

using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.BootLoader
{
    public interface ISystemBootLoader : IBootLoader
    {
        bool CanUpdateSystem(IDevice device);

        void UpdateSystem(IDevice device, IEnumerable<IDevice> preSelect = null);
    }
}
