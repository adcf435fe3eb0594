namespace CommonDeviceInterfaces.Device
{
    using System.ComponentModel;

    /// <summary>
    /// Describes a device which has a configuration and default configuration
    /// </summary>
    public interface IConfigurableDevice : IDevice, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the current configuration of the device
        /// </summary>
        IDeviceConfig RunningConfigGen { get; set; }

        /// <summary>
        /// Sends the config.
        /// </summary>
        /// <param name="config">The config.</param>
        void SendConfig(IDeviceConfig config);

        /// <summary>
        /// Receive device config
        /// </summary>
        /// <returns>The configuration from the device</returns>
        /// <remarks>
        /// Will set the LastChange and LastChangeBy value after receiving succsessfuly
        /// </remarks>
        IDeviceConfig RecvConfig();

        /// <summary>
        /// Returns if a config is acceptable and object can be sent to the device 
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        bool AcceptsConfig(IDeviceConfig config);

        /// <summary>
        /// Determines whether this instance has confirmed the reset of the device to factory default.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the device reset to factory default has been confirmed by the user
        /// </returns>
        bool HasConfirmedResetDeviceToFactoryDefault();

        /// <summary>
        /// Resets the device back to factory default.
        /// </summary>
        void ResetDeviceToFactoryDefault();

        /// <summary>
        /// Determines whether this instance has confirmed the delete of the configuration.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the device delete configuration has been confirmed by the user
        /// </returns>
        bool HasConfirmedDeleteConfiguration();

        /// <summary>
        /// Deletes the configuration from device.
        /// </summary>
        void DeleteConfiguration();

        /// <summary>
        /// Checks the state of the configuration.
        /// </summary>
        void CheckConfigState();

        /// <summary>
        /// Gets the version of the runningconfig
        /// The device delivers the current configuration versions (major version),
        /// as well as the support configuration versions and their relationship to the configuration version types.
        /// </summary>
        DeviceTypeVersionPriority RunningConfigVersion { get; }

        /// <summary>
        /// Checks if the user is permitted to edit the config
        /// </summary>
        /// <returns></returns>
        bool IsUserAllowedToConfigure();

        /// <summary>
        /// Checks if the user is permitted to delete the config
        /// </summary>
        /// <returns></returns>
        bool IsUserAllowedToDeleteConfiguration();

        /// <summary>
        /// Checks if the user is permitted to reset
        /// </summary>
        /// <returns></returns>
        bool IsUserAllowedToReset();
    }

    /// <summary>
    /// Describes a device with a strong typed configuration and default configuration
    /// </summary>
    /// <typeparam name="T">the strong config type of the device</typeparam>
    public interface IConfigurableDevice<T> : IConfigurableDevice where T : IDeviceConfig
    {
        /// <summary>
        /// Strongly typed view of the same configuration exposed as RunningConfigGen;
        /// implementations are expected to keep both properties pointing at one object, so setting
        /// either one must update the other, and RunningConfigGen must accept only instances of T.
        /// Because RunningConfigVersion derives from the running configuration, replacing
        /// RunningConfig can change the reported DeviceTypeVersionPriority, whose values step by
        /// 100 from Bob at 0 to Brodbent at 500 and compare by order. Callers should check
        /// AcceptsConfig before SendConfig, and confirm through the HasConfirmed methods and the
        /// IsUserAllowed checks before reset or delete.
        /// </summary>
        T RunningConfig { get; set; }
    }
}
