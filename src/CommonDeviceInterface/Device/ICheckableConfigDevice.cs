/*
 * Lets a device say whether a given config object may be sent to it.
 */
namespace CommonDeviceInterface.Device
{
    public interface ICheckableConfigDevice
    {
        bool CanSendConfigTo(object config);
    }
}
