namespace CommonDeviceInterfaces.Device
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using CommonDeviceInterface.Device;

    /// <summary>
    /// Describes a object that can hold other devices
    /// </summary>
    public interface IDeviceContainer : ICleanUp
    {
        /// <summary>
        /// Contains all devices in this container
        /// </summary>
        ReadOnlyObservableCollection<IDevice> Devices { get; }

        /// <summary>
        /// Occures when the devicelist has been changed
        /// </summary>
        event EventHandler DeviceListChanged;

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        IDevice GetDevice(IDeviceKey key);

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <returns></returns>
        IEnumerable<IDevice> GetAllDevice();

        /// <summary>
        /// Removes the device.
        /// </summary>
        /// <param name="key">The key.</param>
        void RemoveDevice(IDeviceKey key);

        /// <summary>
        /// Removes the device.
        /// </summary>
        /// <param name="device">The device.</param>
        void RemoveDevice(IDevice device);

        /// <summary>
        /// Adds the device.
        /// </summary>
        /// <param name="device">The device.</param>
        void AddDevice(IDevice device);

        /// <summary>
        /// Determines whether this instance can hold the specified device object.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        bool CanHold(IDevice device);
    }
}
