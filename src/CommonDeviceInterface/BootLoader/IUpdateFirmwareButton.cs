/*
 * Lets something start a firmware update through one parameterless call.
 */
namespace CommonDeviceInterface.BootLoader
{
    public interface IUpdateFirmwareButton
    {
        void UpdateFirmware();
    }
}
