namespace CommonDeviceInterfaces.Device
{
    using CommonDeviceInterface.Device;

    /// <summary>
    /// Describes a editor for device configs
    /// </summary>
    public interface IConfigEditor
    {
        /// <summary>
        /// Edits the config.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <param name="deviceContext">The meter context.</param>
        /// <param name="configType">Type of the config.</param>
        void EditConfig(IDeviceConfig config, IConfigurableDevice deviceContext, ConfigTypeEnum configType);

        /// <summary>
        /// Sends the config.
        /// Including hold and persistently the config as an draft for the target device
        /// </summary>
        /// <param name="targetDevice">The meter.</param>
        /// <param name="config">The config.</param>
        void SendConfig(IConfigurableDevice targetDevice, IDeviceConfig config, bool calledFromEditor);

        /// <summary>
        /// Sets the config as newest draft.
        /// </summary>
        /// <param name="targetDevice">The meter.</param>
        /// <param name="config">The config.</param>
        void SetAsNewestDraftConfig(IConfigurableDevice targetDevice, IDeviceConfig config);

        /// <summary>
        /// Pasts the config to the target meter
        /// </summary>
        /// <param name="targetDevice">The meter.</param>
        /// <param name="config">The config.</param>
        void PastConfig(IConfigurableDevice targetDevice, IDeviceConfig config);

        /// <summary>
        /// Gets the state of the new config.
        /// </summary>
        /// <param name="targetDevice">The meter.</param>
        /// <returns></returns>
        ConfigStateEnum GetConfigState(IConfigurableDevice targetDevice);

        /// <summary>
        /// Sets the last change details
        /// </summary>
        /// <param name="config"></param>
        void SetLastChange(IDeviceConfig config);

        /// <summary>
        /// Reloads the draft config.
        /// </summary>
        void ReloadConfig();
    }
}
