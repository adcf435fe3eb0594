/*
 * Asks a rack handler, through one call, whether it is responseable.
 */
namespace CommonDeviceInterface.Device
{
    public interface IRackHandler
    {
        bool Responseable();
    }
}
