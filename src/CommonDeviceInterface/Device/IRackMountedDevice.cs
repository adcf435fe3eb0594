using CommonDeviceInterfaces.Device;

namespace CommonDeviceInterface.Device
{
    /// <summary>
    /// A device that is mounted in a slot of a rack (a card): racks and slots take, move and clone
    /// devices of this kind.
    /// </summary>
    public interface IRackMountedDevice : IDevice, IRackMounted
    {
    }
}
