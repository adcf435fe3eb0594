/*
 * Raises an event carrying an AutoDiscoverItem when it discovers a device.
 */
using System;

namespace CommonDeviceInterface.IPConnect
{
    public interface IIpAutoDiscoverService
    {
        event EventHandler<AutoDiscoverItem> OnDeviceDiscovered;
    }
}
