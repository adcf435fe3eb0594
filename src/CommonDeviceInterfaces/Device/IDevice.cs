namespace CommonDeviceInterfaces.Device
{
    using System.ComponentModel;
    using CommonDeviceInterface.Device;

    /// <summary>
    /// Describes a device
    /// </summary>
    public interface IDevice : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the key.
        /// </summary>
        IDeviceKey Key { get; }

        /// <summary>
        /// Gets the state.
        /// </summary>
        StateEnum State { get; }

        /// <summary>
        /// Indicates how many STATE flags are used to describe the device state.
        /// </summary>
        int StateCardinality { get; }

        /// <summary>
        /// Gets the state of the online.
        /// </summary>
        OnlineStateEnum OnlineState { get; }

        /// <summary>
        /// Gets the state of the config.
        /// </summary>
        ConfigStateEnum ConfigState { get; }

        /// <summary>
        /// Gets the device type.
        /// </summary>
        IDeviceType DeviceType { get; }

        /// <summary>
        /// Gets a display name in the format DeviceType - SerialNumber
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Creates the metr view.
        /// </summary>
        object View { get; }

        /// <summary>
        /// Gets the preview of an device 
        /// </summary>
        object PreView { get; }

        /// <summary>
        /// Executes the peak method 
        /// </summary>
        void Peak();

        /// <summary>
        /// Returns if the device can create an virtual clone device with an VirtualDeviceKey
        /// </summary>
        /// <returns></returns>
        bool CanCreateVirtualClone();

        /// <summary>
        /// Creates the virtual clone device with an VirtualDeviceKey.
        /// </summary>
        /// <returns></returns>
        IDevice CreateVirtualClone();

        /// <summary>
        /// Checks if the user is permitted to change the device firmware 
        /// </summary>
        /// <returns></returns>
        bool IsUserAllowedToChangeFirmware();
    }
}
