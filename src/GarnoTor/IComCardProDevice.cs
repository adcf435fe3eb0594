/*
 * Contract for a device that can report its MAC address as a string.
 */
namespace GarnoTor
{
    public interface IComCardProDevice
    {
        string GetMacAddress();
    }
}
