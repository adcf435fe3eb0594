namespace CommonDeviceInterfaces.Device
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Describes a device factory
    /// </summary>
    public interface IDeviceFactory
    {
        /// <summary>
        /// Gets the supported devices.
        /// </summary>
        IEnumerable<DeviceSuportDescription> SupportedDevices { get; }

        /// <summary>
        /// Creates the device.
        /// </summary>
        /// <param name="supportDescription">The support description.</param>
        /// <returns></returns>
        IDevice CreateDevice(DeviceSuportDescription supportDescription);

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <param name="supportDescription">The support description.</param>
        /// <returns></returns>
        Type GetDeviceType(DeviceSuportDescription supportDescription);
    }
}
