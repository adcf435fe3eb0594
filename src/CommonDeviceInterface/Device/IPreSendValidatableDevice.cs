using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.Device
{
    /// <summary>
    /// Defines if current device configuration is valid for sending
    /// This interface is checked prior to sending configuration and may refuse so
    /// </summary>
    public interface IPreSendValidatableDevice
    {
        /// <summary>
        /// Returning false refuses the send.
        /// </summary>
        bool PreSendCheck(IDeviceConfig config);
    }
}
