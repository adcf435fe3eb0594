/*
 * Offers one parameterless clean-up call for objects that need it.
 */
namespace CommonDeviceInterface.Device
{
    public interface ICleanUp
    {
        void CleanUp();
    }
}
