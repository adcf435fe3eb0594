namespace CommonDeviceInterfaces.Device
{
    using System;
    using System.Collections.Generic;
    using CommonDeviceInterface.Device;

    /// <summary>
    /// Describes a object that manages device creation
    /// </summary>
    public interface IDeviceManager
    {
        /// <summary>
        /// Gets the device groups.
        /// </summary>
        IEnumerable<IDeviceTypeGroup> DevicesGroups { get; }

        /// <summary>
        /// Gets a collection of supported devices.
        /// </summary>
        IEnumerable<DeviceSuportDescription> SuportDevices { get; }

        /// <summary>
        /// Creates the device.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <returns></returns>
        IDevice CreateDevice(DeviceSuportDescription description);

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <param name="Device">The device.</param>
        /// <returns></returns>
        Type GetDeviceType(DeviceSuportDescription Device);
    }
}
