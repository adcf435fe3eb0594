using CommonDeviceInterfaces.Device;
using CommonUIInterfaces.UiMessages;

namespace CommonDeviceInterface.Device
{
    public interface IUserInteraction
    {
        /// <summary>
        /// Sends the current active configuration.
        /// Does procompt the user about what to do before.
        /// Try sending, if the device is virtual.
        /// Use DeviceCardId.SEVEN_SEGMENT in the MSU.
        /// </summary>
        ResultEnum SendConfiguration(string displayNameOfRebootingDevice, bool calledFromEditor = false);

        /// <summary>
        /// Sends a configuration to a device.
        /// </summary>
        /// <param name="confDev">The configurable device to send the configuration to.</param>
        /// <returns>
        /// Tuple: Result / drag and drop option
        /// </returns>
        System.Tuple<ResultEnum, ConfigDropOption> SendConfiguration(IConfigurableDevice confDev);

        /// <summary>
        /// Opens the config in editor.
        /// </summary>
        ResultEnum ShouldEditConfiguration();
    }
}
